/// <summary>
/// Bounds of the VIP level.
/// </summary>
public enum EVipLvlBound
{
    EVLB_Upper = CRoleDefine.MAX_VIP_LEVEL,
}
