/// <summary>
/// Attribute ids of the arena tower: a role attribute and a saved attribute (CRoleDefine).
/// </summary>
public enum EPA
{
	EPA_ARENA_ROLE_ROLE_TYPE = CRoleDefine.ATTR_TITLE_CHECK,
	EPA_NaiLi = CRoleDefine.SAVE_ATTR_NAILI,
}
