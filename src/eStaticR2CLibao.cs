/// <summary>
/// Sub-command byte of a server reply, read by CNetReceiver.net_r2c_libao.
/// </summary>
public enum eStaticR2CLibao
{
    eR2C_RetReceiveGift1,
    eR2C_RetReceiveGift2,
    eR2C_RetReceiveGift3,
    eR2C_RetReceiveGift4,
    eR2C_RetReceiveBuy,
}
