/// <summary>
/// Saved player values (SAVE_ATTR_ of CRoleDefine).
/// </summary>
public enum EPlayerIntType
{
	EPT_Gold = 0,
}
