/// <summary>
/// Tracks gem slots per equipment part: EquipPartGemInfo creates four RoleGemSlotInfo records keyed
/// by slot index 0 to 3, each tagged with the role id and part, and each starting unopened.
/// </summary>
public class RoleGemSlotInfo
{
    public int slotIndex = 0;
    public int gemID = 0;
    public int serventId = 0;
    public EEquipPart parttype;
	public GemSlotState state = GemSlotState.GemSlotState_unOpen;
}


public class EquipPartGemInfo
{
	public EEquipPart equipPart;
	/// <summary>
	/// key; index   value; RoleGemSlotInfo
	/// </summary>
	public System.Collections.Generic.Dictionary<int,RoleGemSlotInfo> equipInfo = new System.Collections.Generic.Dictionary<int,RoleGemSlotInfo>();
	public EquipPartGemInfo(int roleid,EEquipPart part)
	{
        this.equipPart = part;
        // The loop runs four times, so keys 0, 1, 2 and 3 are each added once and Add never meets
        // a duplicate key.
        for (int i = 0; i < 4; i++)
        {
            RoleGemSlotInfo slotinfo = new RoleGemSlotInfo();
            slotinfo.slotIndex = i;
            slotinfo.serventId = roleid;
            slotinfo.parttype = this.equipPart;
            this.equipInfo.Add(i, slotinfo);
        }
    }

}
