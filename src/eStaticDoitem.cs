/// <summary>
/// Sub-command byte of a server reply, read by CNetReceiver.net_r2c_do_item.
/// </summary>
public enum eStaticDoitem
{
    eR2C_ItemShenZhouZhu_Result,
    eR2C_UseMakeItem_Ret,
}
