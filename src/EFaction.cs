/// <summary>
/// Faction written to ERoleAttr.ERA_FACTION.
/// </summary>
public enum EFaction
{
	EF_ONE = 1,
	EF_TWO = 2,
}
