/// <summary>
/// Day counters of IcPlayer.GetDoEven: the daily limited events (CRoleDefine.EVEN_* indexes).
/// </summary>
public enum ERoleLimitType
{
	ERLT_HeroShiLian = CRoleDefine.SAVE_ATTR_ONEDAY_EVEN,
}
