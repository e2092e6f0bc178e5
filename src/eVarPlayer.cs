/// <summary>
/// Player variables; eVP_ClearVar_1..8 are cleared each day.
/// </summary>
public enum eVarPlayer
{
	eVP_UseIndex_0 = 0,
	eVP_ClearVar_1,
	eVP_ClearVar_2,
	eVP_ClearVar_3,
	eVP_ClearVar_4,
	eVP_ClearVar_5,
	eVP_ClearVar_6,
	eVP_ClearVar_7,
	eVP_ClearVar_8,
	eVar_DailyAccumGem,
	eVar_GrowthPlanIndex,
	eVar_MonthVIP,
	eVP_MaxLen = CRoleDefine.CONST_MAX_PLAYER_VAR_COUNT,
}
