/// <summary>
/// Limits of the expedition (yuan zheng) maps: its levels, each with one award box
/// (CRoleDefine.MAX_YUANZHENG_LEVEL).
/// </summary>
public enum SMapConstDefine
{
	YUANZHENG_MAX_GUANQIA = CRoleDefine.MAX_YUANZHENG_LEVEL,
	YUANZHENG_MAX_BOX = CRoleDefine.MAX_YUANZHENG_LEVEL,
}
