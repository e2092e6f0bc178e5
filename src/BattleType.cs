/// <summary>
/// Battle types written to a role's PVP_TYPE attribute.
/// </summary>
public enum BattleType
{
	GuildAttack = 0,
	GuildDefend,
}
