/// <summary>
/// Attribute ids of the arena tower: a role attribute and a saved attribute (CRoleDefine). The
/// role type is the side (phyle) that the arena's ERA_FACTION also sets: a copy fights the role's.
/// </summary>
public enum EPA
{
	EPA_ARENA_ROLE_ROLE_TYPE = CRoleDefine.ATTR_PHYLE_BASE,
	EPA_NaiLi = CRoleDefine.SAVE_ATTR_NAILI,
}
