/// <summary>
/// Saved attributes (CRoleDefine.SAVE_ATTR_*) of the pray (qi yuan) activity.
/// </summary>
public enum RoleAttributeType
{
	ACTIVITY_QIYUAN = CRoleDefine.SAVE_ATTR_QIYUAN,
}
