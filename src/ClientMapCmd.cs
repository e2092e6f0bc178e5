/// <summary>
/// Friend requests over the map connection.
/// </summary>
public enum ClientMapCmd
{
	CMC_DETAIL_INFO = CmdDefine.c2l_friend_command,
}
