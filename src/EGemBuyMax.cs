/// <summary>
/// Holds one member, EGemBuyMax_Num, fixed at five.
/// </summary>
public enum EGemBuyMax
{
	EGemBuyMax_Num = 5,
}
