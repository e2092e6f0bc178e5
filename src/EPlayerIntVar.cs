/// <summary>
/// Enum alias for the CRoleDefine constant CONST_PLAYER_VAR_VIPMONEY_TOTAL.
/// </summary>
public enum EPlayerIntVar
{
    EPIV_VipMoney = CRoleDefine.CONST_PLAYER_VAR_VIPMONEY_TOTAL,
}
