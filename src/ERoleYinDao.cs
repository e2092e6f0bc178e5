/// <summary>
/// Saved attributes (CRoleDefine.SAVE_ATTR_*) of the guide.
/// </summary>
public enum ERoleYinDao
{
	ERY_YinDao = CRoleDefine.SAVE_ATTR_YIN_DAO,
}
