/// <summary>
/// "Other event" codes of a buff, tested by IsOtherEven (CSkillDefine.SKILL_OTHER_EVEN_*).
/// </summary>
public enum eOtherEven
{
	EOE_ADD_BUF_ALWAYS = 7,
	EOE_MOVING_END = 8,
	EOE_HATCHOVER = CSkillDefine.SKILL_OTHER_EVEN_HATCH,
}
