/// <summary>
/// The challenge command (CmdDefine.c2r_challenge) and its sub-commands, sent as a byte.
/// </summary>
public enum c2r_challenge
{
	challenge_join = 0,
	challenge_join_ok,
	challenge_exit,
	challenge_other_exit,
	challenge_reset_pipei,
	challenge_select_role,
	challenge_select_end,
	challenge_select_timeout,
	challenge_fight_begin,
	challenge_fight_end,
	CMD_MM_CHALLENGE = CmdDefine.c2r_challenge,
}
