/// <summary>
/// Command ids of the payment service requests; the check result comes back on r2c_city_even as
/// eStaticR2CCityEven.eR2C_PURCHASECHECK.
/// </summary>
public enum ServiceCmdId
{
    service_none_sale_product_send = CmdDefine.c2r_city_even,
}
