/// <summary>
/// Slots of a guild's attributes (IcGuildDataManage.GUILD_ATTR_*).
/// </summary>
public enum EGuildAttr
{
	EGA_Level = IcGuildDataManage.GUILD_ATTR_LEVEL,
	EGA_Exp = IcGuildDataManage.GUILD_ATTR_EXP,
}
