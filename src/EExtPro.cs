/// <summary>
/// Attribute ids (CRoleDefine.ATTR_*) of a servant slot, passed to GetAttr without a cast.
/// </summary>
public static class EExtPro
{
	public const int Level = CRoleDefine.ATTR_LEVEL_BASE;
	public const int Career = CRoleDefine.ATTR_METIER_BASE;
	public const int Star = CRoleDefine.ATTR_START_LVL;
}
