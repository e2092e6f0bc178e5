/// <summary>
/// Client-to-server commands written as a short.
/// </summary>
public enum E2SCommand
{
	CMD_Find = CmdDefine.c2r_role_state,
}
