/// <summary>
/// Columns of a passive skill's level table that hold its upgrade conditions; the last is the money (CSkillDefine.SATTR_NEED_MONEY).
/// </summary>
public enum ValueName
{
	PASSIVE0_CONDITION_VAL0 = 23,
	PASSIVE0_CONDITION_VAL1 = 24,
	PASSIVE0_CONDITION_VAL2 = 25,
	PASSIVE0_CONDITION_VAL3 = 26,
	PASSIVE0_CONDITION_VAL4 = CSkillDefine.SATTR_NEED_MONEY,
}
