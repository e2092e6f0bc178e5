public enum EShopUiIndex
{
    ESysUi_Vip,        // 显示第一个UI 商店
    ESysUi_RongYu,     // 显示第二个UI 荣誉货币
    /// <summary>
    /// Equals the count, 2.
    /// </summary>
    ESysUi_Max,
}
