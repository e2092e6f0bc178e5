/// <summary>
/// Unknown, 0, is the default, followed by Open 1, Ended 2 and Matching 3.
/// </summary>
public enum GK_TurnBasedMatchStatus
{
	Unknown,
	Open,
	Ended,
	Matching
}
