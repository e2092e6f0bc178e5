/// <summary>
/// Player variables (IcPlayer.GetPlayerVar, CRoleDefine.CONST_PLAYER_VAR_*) of the seven-day
/// activity: bit n set when award tier n was taken.
/// </summary>
public enum ECharDataEx
{
	ECDE_OperationState = CRoleDefine.CONST_PLAYER_VAR_7DAY_GETCONSUMEAWARD,
}
