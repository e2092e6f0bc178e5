/// <summary>
/// Groups an equip type with an index and an attr value.
/// </summary>
public struct TEquipSub
{
	public int equipType;
	public int index;
	public int attr;
}
