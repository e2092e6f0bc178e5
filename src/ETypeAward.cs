/// <summary>
/// Award kinds: an item is zero and JiangHun is one.
/// </summary>
public enum ETypeAward
{
	ETypeAward_Item = 0,
	ETypeAward_JiangHun = 1,
}
