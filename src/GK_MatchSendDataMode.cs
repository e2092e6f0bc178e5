/// <summary>
/// Chooses reliable, 0, or unreliable, 1, delivery for match data.
/// </summary>
public enum GK_MatchSendDataMode
{
	RELIABLE,
	UNRELIABLE
}
