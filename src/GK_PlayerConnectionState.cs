/// <summary>
/// Unknown is 0, so a default value reads as unknown; Connected is 1 and Disconnected 2.
/// </summary>
public enum GK_PlayerConnectionState
{
	Unknown,
	Connected,
	Disconnected
}
