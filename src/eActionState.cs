/// <summary>
/// EAS_SD (lock the target onto the caster) is a bit of a skill's event mask, tested by IsEven (CSkillDefine.SKILL_MY_TO_ENEMY_EVEN); EAS_SM_CD_NUM is the count of shared cool-down skill ids (CSkillDefine.MAX_SAME_COOLDOWN).
/// </summary>
public enum eActionState
{
	EAS_SD = CSkillDefine.SKILL_MY_TO_ENEMY_EVEN,
	EAS_SM_CD_NUM = CSkillDefine.MAX_SAME_COOLDOWN,
}
