/// <summary>
/// Player variables (IcPlayer.GetPlayerVar, CRoleDefine.CONST_PLAYER_VAR_*): the consumption of the
/// seven-day activity.
/// </summary>
public enum EUInt32VarIndex
{
	EPIVI_Vip = CRoleDefine.CONST_PLAYER_VAR_7DAY_USE_VIPMONEY,
}
