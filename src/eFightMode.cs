/// <summary>
/// Whether the player controls the fight or auto fight does.
/// </summary>
public enum eFightMode
{
	eFightMode_PlayerControl = 0,
	eFightMode_autoFight = 1,
}
