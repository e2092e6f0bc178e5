/// <summary>
/// Game limits shared by the player's formation code.
/// </summary>
public static class ConstantDefineManager
{
	/// <summary>
	/// Servants in the formation, as CRoleDefine.MAX_ZHEN_SERVANT.
	/// </summary>
	public const int ZHEN_SERVANTS_MAX_COUT = CRoleDefine.MAX_ZHEN_SERVANT;
}
