/// <summary>
/// 图片数字标签的类型，与 eScreenText 取值相同
/// </summary>
public enum IcLabelType
{
	None = eScreenText.None,
	VIP = eScreenText.Vip,
}
