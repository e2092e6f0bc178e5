/// <summary>
/// A skill's attributes that the sword and summon effects read (the SATTR_ indices of CSkillDefine).
/// </summary>
public enum ESkillAttr
{
	ESATTR_SHOCK_PROB = CSkillDefine.SATTR_CAMERA_SHAKE_RATE,
	ESATTR_FLY_ID = CSkillDefine.SATTR_FLY_ID,
	ESATTR_IMPACT_ID = CSkillDefine.SATTR_TARGET_EFFECT_ID,
	ESATTR_SUMMON_TYPE = CSkillDefine.SATTR_SUMMON_ID,
	ESATTR_BEZIER_AMOUNT = CSkillDefine.SATTR_ATTACH_RAND,
	ESATTR_SECTOR_ANGLE = CSkillDefine.SATTR_ANGLE,
	ESATTR_AMOUNT = CSkillDefine.SATTR_JIDA_PLAY_TIMES,
	ESATTR_MONSTER_SPEED = CSkillDefine.SATTR_DAMAGE_MP_MIN,
	ESATTR_MODEL_SPEED = CSkillDefine.SATTR_DAMAGE_MP_MAX,
}
