/// <summary>
/// Relation states of a friend entry.
/// </summary>
public enum ESociality
{
	EsoicalityFriend = 0,
	EsoicalityBlack = 1,
}
