/// <summary>
/// Participant states are implicitly numbered from Unknown, 0, to Done, 5, in declared order.
/// </summary>
public enum GK_TurnBasedParticipantStatus
{
	Unknown,
	Invited,
	Declined,
	Matching,
	Active,
	Done
}
