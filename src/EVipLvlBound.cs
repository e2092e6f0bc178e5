/// <summary>
/// Exposes CRoleDefine.MAX_VIP_LEVEL as the enum value EVLB_Upper.
/// </summary>
public enum EVipLvlBound
{
    EVLB_Upper = CRoleDefine.MAX_VIP_LEVEL,
}
