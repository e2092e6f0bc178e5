/// <summary>
/// Saved counters (GetSaveAttr) spent by exchanges.
/// </summary>
public enum EItemExchangeType
{
    EItemExchange_MONEY = CRoleDefine.SAVE_ATTR_TONGBI,
}
