/// <summary>
/// "Other event" values of a buff, tested by IsOtherEven; they follow those of eOSC.
/// </summary>
public enum eOtherEven
{
	EOE_ADD_BUF_ALWAYS = 11,
	EOE_HATCHOVER = 12,
	EOE_MOVING_END = 13,
}
