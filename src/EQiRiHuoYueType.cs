/// <summary>
/// Holds one member, EQiRiHuoYueType_Max, with value seven.
/// </summary>
public enum EQiRiHuoYueType
{
	EQiRiHuoYueType_Max = 7,
}
