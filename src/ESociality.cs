/// <summary>
/// Relation states of a friend entry: the state bits of IcFriendData (bit 2 marks a blacklisted entry).
/// </summary>
public enum ESociality
{
	EsoicalityBlack = 2,
}
