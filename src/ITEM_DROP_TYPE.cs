/// <summary>
/// Item ids of a guild copy's award list.
/// </summary>
public enum ITEM_DROP_TYPE
{
	ITEM_TYPE_MATERIAL = 1,
	ITEM_TYPE_BINDVIGORDRUG = 2,
}
