/// <summary>
/// Day counters of IcPlayer.GetDoEven: the group of daily authorities (CRoleDefine.AUTHORITY_* indexes).
/// </summary>
public enum EFunctionType
{
	EFT_DailyEvent = CRoleDefine.SAVE_ATTR_ONEDAY_AUTHORITY,
}
