/// <summary>
/// What an event trigger does.
/// </summary>
public enum eTriggerEventType
{
	eTriggerEventCommand = 0,
}
