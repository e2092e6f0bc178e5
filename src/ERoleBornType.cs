/// <summary>
/// How a role appears on the map (the ROLE_BORN_ values of CRoleDefine).
/// </summary>
public enum ERoleBornType
{
	EBT_NORMAL = 0,
	EBT_FROM_GROUND = 2,
	EBT_CLIMB = 3,
	EBT_DOOR = 4,
}
