/// <summary>
/// "Other event" code of a buff that revives its target (CSkillDefine.SKILL_OTHER_EVEN_REVIVE).
/// </summary>
public enum eBuffType
{
	eBuffType_Revival = CSkillDefine.SKILL_OTHER_EVEN_REVIVE,
}
