/// <summary>
/// Re-exports CRoleDefine.MAX_ZHEN_SERVANT as a compile-time constant under a shared name.
/// </summary>
public static class ConstantDefineManager
{
	public const int ZHEN_SERVANTS_MAX_COUT = CRoleDefine.MAX_ZHEN_SERVANT;
}
