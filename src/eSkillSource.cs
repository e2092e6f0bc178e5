/// <summary>
/// Skill sources with explicit values: ESkillSource_None 0, ESkillSource_JunXian 1.
/// </summary>
public enum eSkillSource
{
	ESkillSource_None = 0,
	ESkillSource_JunXian = 1,
}
