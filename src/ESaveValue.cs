/// <summary>
/// Saved daily counters whose VIP allowance comes from stVipLevel; GetVipMaxNum accepts the range
/// from Save_Index_AddDayNumMax to Save_Index_AddAuthorityNum.
/// </summary>
public enum ESaveValue
{
    Save_Index_AddDayNumMax = CRoleDefine.SAVE_ATTR_ONEDAY_EVEN,
    Save_Index_HuoDongNumMax = CRoleDefine.SAVE_ATTR_ONEDAY_HUODONG,
    Save_Index_AddAuthorityNum = CRoleDefine.SAVE_ATTR_ONEDAY_AUTHORITY,
}
