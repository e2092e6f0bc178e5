/// <summary>
/// Gem purchase counters.
/// </summary>
public enum EGemBuyMax
{
	EGemBuyMax_Num = 5,
}
