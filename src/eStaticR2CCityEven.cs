/// <summary>
/// Sub-command byte of a server reply, read by CNetReceiver.net_r2c_city_even.
/// </summary>
public enum eStaticR2CCityEven
{
    eR2C_PURCHASECHECK,
}
