/// <summary>
/// "Other event" value of a buff that revives its target; it follows those of eOtherEven.
/// </summary>
public enum eBuffType
{
	eBuffType_Revival = 14,
}
