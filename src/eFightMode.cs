/// <summary>
/// Whether the player or the AI fights.
/// </summary>
public enum eFightMode
{
	eFightMode_PlayerControl = 0,
	eFightMode_autoFight = 1,
}
