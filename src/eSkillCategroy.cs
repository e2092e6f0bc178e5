/// <summary>
/// Skill categories; Ordinary, at 0, is the only member and the default.
/// </summary>
public enum eSkillCategroy
{
	Ordinary = 0,
}
