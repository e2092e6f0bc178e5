/// <summary>
/// Sub-commands of EGameMsg.cmd_game.
/// </summary>
public enum ECmdGame
{
	eUpSkill = 0,
}
