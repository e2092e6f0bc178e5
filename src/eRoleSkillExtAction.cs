/// <summary>
/// What a role does around a skill.
/// </summary>
public enum eRoleSkillExtAction
{
	none = 0,
	turnBack,
	fall,
	disapear_up,
}
