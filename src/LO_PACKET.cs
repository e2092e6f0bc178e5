/// <summary>
/// Sub-commands that CItemManager sends under ECMD.
/// </summary>
public enum LO_PACKET
{
    LO_CS_USE_ITEM = CmdDefine.CMD_ITEM_USER,
    LO_CS_VIP_SHOP_BUY = CmdDefine.SHOP_VIPBUY,
    LO_CS_VIP_SHOP = CmdDefine.SHOP_UPDATEVIPSHOP,
}
