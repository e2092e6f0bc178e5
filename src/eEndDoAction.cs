/// <summary>
/// What a buff does at each tick (the SKILL_END_DO_ codes of CSkillDefine).
/// </summary>
public enum eEndDoAction
{
	EDA_NONE = 0,
	EDA_ROUND = CSkillDefine.SKILL_END_DO_BUFFER_DAMAGE_ROUND,
	EDA_GANRAN = CSkillDefine.SKILL_END_DO_BUFFER_USE_ROUND,
}
