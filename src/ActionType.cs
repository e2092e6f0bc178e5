/// <summary>
/// Actions of a guild fight; a defender's fight attribute is scaled by action / MaxActionType.
/// </summary>
public enum ActionType
{
	GuildAttack = 0,
	GuildDefense,
	MaxActionType,
}
