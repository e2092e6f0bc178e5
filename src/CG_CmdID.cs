/// <summary>
/// Friend requests over the login connection, the route CmdDefine.c2l_friend_command.
/// </summary>
public enum CG_CmdID
{
	CG_DETAIL_INFO = CmdDefine.c2l_friend_command,
}
