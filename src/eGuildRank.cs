public enum eGuildRank
{
	GUILD_MEMBER = 0,   // 成员
	GUILD_GROUPER,      // 会长
}
