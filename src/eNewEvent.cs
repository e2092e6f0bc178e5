/// <summary>
/// Script events of a role; HpLower3 starts the hp-threshold events.
/// </summary>
public enum eNewEvent
{
	HpLower3 = 3,
}
