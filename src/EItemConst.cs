/// <summary>
/// Item ids of the award list of a hero's decomposition.
/// </summary>
public enum EItemConst
{
	ITEM_BUY_BUYPRICE = 1,
	ITEM_SHIZI_GENG = 2,
}
