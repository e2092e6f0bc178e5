/// <summary>
/// Player-variable indexes as int constants taken from CRoleDefine, usable wherever a constant is
/// required.
/// </summary>
public static class EPlayerVar
{
    public const int EPV_Recharge = CRoleDefine.CONST_PLAYER_VAR_VIPMONEY_TOTAL;           //累计充值
    public const int EPV_DailyConsume = CRoleDefine.CONST_PLAYER_VAR_DAY_USE_VIPMONEY;     //当日消费
    public const int EPV_DailyConsume_Geted = CRoleDefine.CONST_PLAYER_VAR_DAY_GETCONSUMEAWARD;
    public const int EPV_GrowthPlan = CRoleDefine.CONST_PLAYER_VAR_GROW_AWARD;             //成长计划，按位记领取
    /// <summary>
    /// Has the same index as EPV_GrowthPlan, so both names read one stored value.
    /// </summary>
    public const int EPV_GrowthPlanBought = CRoleDefine.CONST_PLAYER_VAR_GROW_AWARD;       //非0即已购买
}
