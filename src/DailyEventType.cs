/// <summary>
/// Day counters of IcPlayer.GetDoEven: the daily activity group (CRoleDefine.HUODONG_* indexes).
/// </summary>
public enum DailyEventType
{
	DET_FB_COUNT = CRoleDefine.SAVE_ATTR_ONEDAY_HUODONG,
}
