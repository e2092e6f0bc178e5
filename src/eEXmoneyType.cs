/// <summary>
/// Money kinds of the shop rows.
/// </summary>
public static class eEXmoneyType
{
    public const EShopMoneyType eMoneytype_YUANBAO = EShopMoneyType.EShopMoneyType_VipMoney;
}
