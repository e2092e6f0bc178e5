/// <summary>
/// Extra skill actions for a role, from none at 0 to disapear_up at 3.
/// </summary>
public enum eRoleSkillExtAction
{
	none = 0,
	turnBack,
	fall,
	disapear_up,
}
