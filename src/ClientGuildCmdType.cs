/// <summary>
/// Sub-commands of ClientMsgType.Cmd_Guild (and Cmd_GuildJuanXian), sent as a byte.
/// </summary>
public enum ClientGuildCmdType
{
	/// <summary>
	/// Values count up from zero in declaration order, so inserting or reordering a member changes
	/// the number sent for every later command.
	/// </summary>
	GuildCmdType_List = 0,
	GuildCmdType_SearchGuild,
	GuildCmdType_Request_MyGuildInfo,
	GuildCmdType_Request_MemberList,
	GuildCmdType_ApplyList,
	GuildCmdType_AddMe_Request,
	GuildCmdType_AddMe_ALLOW,
	GuildCmdType_AddMe_Refuse,
	GuildCmdType_Yaoqing,
	GuildCmdType_Kick,
	GuildCmdType_Quit_Guild,
	GuildCmdType_PassHZ,
	GuildCmdType_ChangeGong,
	GuildCmdType_Change_Guild_Xuanyan,
	GuildCmdType_DetermineNameReq,
	GuildCmdType_JuanXian_Req,
	GuildCmdType_LookLog,
	GuildCmdType_ArrayTar,
	GuildCmdType_GuildFightApply,
	GuildCmdType_GuildFightInfo,
	GuildCmdType_LuanZhanRank,
	/// <summary>
	/// The mercenary commands share this numbering after the guild ones, so MecenaryCmdType_GetList
	/// is 21.
	/// </summary>
	MecenaryCmdType_GetList,
	MecenaryCmdType_RemoveMy_Req,
	MecenaryCmdType_UseOther_Req,
}
