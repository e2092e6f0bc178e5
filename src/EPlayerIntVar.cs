/// <summary>
/// Player variable indexes (IcPlayer.GetPlayerVar), on the numbers of CRoleDefine.
/// </summary>
public enum EPlayerIntVar
{
    EPIV_VipMoney = CRoleDefine.CONST_PLAYER_VAR_VIPMONEY_TOTAL,
}
