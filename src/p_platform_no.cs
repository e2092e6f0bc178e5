/// <summary>
/// Store platform byte of ServiceCmdId.service_none_sale_product_send.
/// </summary>
public enum p_platform_no
{
    p_platform_google,
    p_platform_ios,
}
