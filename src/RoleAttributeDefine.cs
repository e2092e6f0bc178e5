/// <summary>
/// Attribute ids of the recruit panels (CRoleDefine.ATTR_*) and the player variable of the red
/// envelope (CRoleDefine.CONST_PLAYER_VAR_HONGBAO).
/// </summary>
public enum RoleAttributeDefine
{
	ROLE_ATTR_OCCUPATION = CRoleDefine.ATTR_METIER_BASE,
	ROLE_ATTR_RARE = CRoleDefine.ATTR_START_LVL,
	RED_PACKAGE = CRoleDefine.CONST_PLAYER_VAR_HONGBAO,
}
