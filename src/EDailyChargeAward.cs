/// <summary>
/// _Max equals six, the count of the numbered entries before it.
/// </summary>
public enum EDailyChargeAward
{
	EDailyChargeAward_0 = 0,
	EDailyChargeAward_1,
	EDailyChargeAward_2,
	EDailyChargeAward_3,
	EDailyChargeAward_4,
	EDailyChargeAward_5,
	EDailyChargeAward_Max,
}
