/// <summary>
/// Day counters of IcPlayer.GetDoEven: today's uses, indexed by EUseNumType.
/// </summary>
public enum EPlayerFlag
{
	EPF_ShiLIanNum = CRoleDefine.SAVE_ATTR_USE_NUM_DAY,
}
