/// <summary>
/// Decimal digits.
/// </summary>
public enum eEvenNum
{
	enEvenNum_9 = 9,
	enEvenNum_10 = 10,
}
