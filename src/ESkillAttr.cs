/// <summary>
/// Skill attribute indexes (the skill's attribute array, see eBufferAttr).
/// </summary>
public enum ESkillAttr
{
	ESATTR_SHOCK_PROB = 0,
	ESATTR_FLY_ID,
	ESATTR_BEZIER_AMOUNT,
	ESATTR_AMOUNT,
	ESATTR_SECTOR_ANGLE,
	ESATTR_IMPACT_ID,
	ESATTR_SUMMON_TYPE,
	ESATTR_MONSTER_SPEED,
	ESATTR_MODEL_SPEED,
}
