/// <summary>
/// 装备子表的一项：装备类型、序号、属性
/// </summary>
public struct TEquipSub
{
	public int equipType;
	public int index;
	public int attr;
}
