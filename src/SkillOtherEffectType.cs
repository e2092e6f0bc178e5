/// <summary>
/// "Other event" codes of a skill that change how its effect is shown (CSkillDefine.SKILL_OTHER_EVEN_*).
/// </summary>
public enum SkillOtherEffectType
{
	ESOET_FIGHT_EFFECTED = 9,
	ESOET_CLONE = CSkillDefine.SKILL_OTHER_EVEN_CLONE,
	ESOET_SUMMON = CSkillDefine.SKILL_OTHER_EVEN_ANIMAL,
	ESOET_THRUST = CSkillDefine.SKILL_OTHER_EVEN_LINK,
}
