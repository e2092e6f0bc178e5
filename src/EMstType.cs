/// <summary>
/// Sub-commands of PacketHeader.PH_G2M_Mapex.
/// </summary>
public enum EMstType
{
    MstMakeEquipUpgrade = CmdDefine.CMD_ITEM_ADVANCE,
}
