/// <summary>
/// Guild commands: the login route CmdDefine.c2l_guild_command, the map route CmdDefine.c2r_guild_command, and two commands of their own.
/// </summary>
public enum ClientMsgType
{
	Cmd_Guild = CmdDefine.c2l_guild_command,
	Cmd_GuildJuanXian = CmdDefine.c2r_guild_command,
	Cmd_GuildCreate = 1127,
	Cmd_GuildFight = 1128,
}
