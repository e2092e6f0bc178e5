/// <summary>
/// Trigger event kinds; eTriggerEventCommand, at 0, is the only member.
/// </summary>
public enum eTriggerEventType
{
	eTriggerEventCommand = 0,
}
