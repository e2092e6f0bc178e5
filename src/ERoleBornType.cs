/// <summary>
/// How a role appears on the map (the ROLE_BORN_ values of CRoleDefine).
/// </summary>
public enum ERoleBornType
{
	EBT_NORMAL = CRoleDefine.ROLE_BORN_NONE,
	EBT_DOOR = CRoleDefine.ROLE_BORN_ALPHA,
	EBT_FROM_GROUND = CRoleDefine.ROLE_BORN_DRILL,
	EBT_CLIMB = CRoleDefine.ROLE_BORN_CLIMB,
}
