/// <summary>
/// Sub-commands of ClientMsgType.Cmd_GuildCreate, sent as a byte.
/// </summary>
public enum ClientGuildCreateCmdType
{
	GuildCreateCmdType_Req = 0,
	MecenaryCmdType_AddMy,
	MecenaryCmdType_Look_Req,
	MecenaryCmdType_GetOtherInfo_Req,
}
