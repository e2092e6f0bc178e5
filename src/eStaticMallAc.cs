/// <summary>
/// Sub-command byte of a server reply, read by CNetReceiver.net_r2c_shop_item.
/// </summary>
public enum eStaticMallAc
{
    eS2C_RetSellItem,
    eS2C_RetSellAllItem,
    eR2C_BuyItemRet,
    eR2C_LimitActivityInfo,
}
