/// <summary>
/// Skill categories.
/// </summary>
public enum eSkillCategroy
{
	Ordinary = 0,
}
