/// <summary>
/// Sub-commands of ClientMsgType.Cmd_GuildFight, sent as a byte.
/// </summary>
public enum ClientGuildFightCmdType
{
	GuildFightCmdType_ShowMain = 0,
	GuildFightCmdType_Declare,
	GuildFightCmdType_AnswerTheir,
	GuildFightCmdType_TheirPassPort,
	GuildFightCmdType_Gong,
	GuildFightCmdType_TiXing,
	GuildFightCmdType_UserList,
}
