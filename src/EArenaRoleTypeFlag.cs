/// <summary>
/// Role type written to a role's EPA_ARENA_ROLE_ROLE_TYPE attribute in the arena tower.
/// </summary>
public enum EArenaRoleTypeFlag
{
	EART_None = 0,
	EART_Opponent,
	EART_Copy,
}
