/// <summary>
/// Sub-command byte of a server reply, read by CNetReceiver.net_r2c_vip.
/// </summary>
public enum eStaticR2CVip
{
    eR2C_UD_VipMoney,
    eR2C_UD_VipLvl,
    eR2C_ShouFirstCharge,
    eR2C_BuyCallBack,
}
