/// <summary>
/// Team sub-commands written as a byte.
/// </summary>
public enum CMD_TEAM_OP
{
	CMD_TEAM_OP_DRAW_CARD = 0,
}
