/// <summary>
/// Seven-day activity tasks.
/// </summary>
public enum EQiRiHuoYueType
{
	EQiRiHuoYueType_Max = 7,
}
