/// <summary>
/// Four difficulties numbered 0 to 3; ESLDKD_Max equals four, their count.
/// </summary>
public enum EShiLianDongKouDiff
{
	ESLDKD_PuTong = 0,
	ESLDKD_DiYu,
	ESLDKD_LianYu,
	ESLDKD_FourthDifficulty,
	ESLDKD_Max,
}
