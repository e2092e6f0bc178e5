/// <summary>
/// Daily sign-in awards: days are 1..EDayAward_Max, level awards 0..EDayAward_Level-1.
/// </summary>
public enum EDayAward
{
	EDayAward_Day = 1,
	EDayAward_Level = 20,
	EDayAward_Max = 30,
}
