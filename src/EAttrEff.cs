/// <summary>
/// Columns of a hero skill's level table (CSkillInfo.GetLevelInfo) and the skill's cooling attribute.
/// </summary>
public enum EAttrEff
{
	EAE_RequireLv = 0,
	EAE_SkillExp,
	EAE_CoolingLmt,
}
