/// <summary>
/// Slots of an item's data (CIsData): the first role attribute's id and, one after it, its value; then the
/// second's. EIA_Props001 (the extra bag slots) is a saved attribute and EIA_Job a role attribute.
/// </summary>
public enum EItemAttr
{
	EIA_RoleAttr1_Attr = 1,
	EIA_RoleAttr2_Attr = 3,
	EIA_Props001 = CRoleDefine.SAVE_ATTR_BAG_COUNT,
	EIA_Job = CRoleDefine.ATTR_METIER_BASE,
}
