public enum EShopMoneyType
{
    EShopMoneyType_VipMoney = 0,   // 元宝类型
    EShopMoneyType_RongYu,         // 荣誉类型
    EShopMoneyType_FengMoShi,      // 魔石类型
	EShopMoneyType_GongXian,	   // 贡献类型
	/// <summary>
	/// Equals the count, 4.
	/// </summary>
	EShopMoneyType_Max,
}
