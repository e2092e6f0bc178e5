/// <summary>
/// Short names of the role attribute ids the settlement panels read (CRoleDefine.ATTR_*).
/// </summary>
public static class RA
{
	public const int Lvl = CRoleDefine.ATTR_LEVEL_BASE;
	public const int Exp = CRoleDefine.ATTR_EXP_BASE;
}
