/// <summary>
/// Game-to-client messages written as a short.
/// </summary>
public enum G2C_MSG
{
	G2C_MSG_PLAYER_ACTION = CmdDefine.c2r_attack_state,
}
