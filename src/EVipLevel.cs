/// <summary>
/// Vip levels (CRoleDefine.MAX_VIP_LEVEL).
/// </summary>
public enum EVipLevel
{
	EVipLevel_Max = 15,
}
