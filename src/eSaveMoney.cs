/// <summary>
/// Saved counters (GetSaveAttr) that hold money.
/// </summary>
public enum eSaveMoney
{
    eSM_Gold = CRoleDefine.SAVE_ATTR_TONGBI,
}
