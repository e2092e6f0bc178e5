/// <summary>
/// Separates a map dungeon, 0, from a team dungeon, implicitly 1.
/// </summary>
public enum EMapDungeonType
{
    EDT_MAP = 0,
    EDT_TEAM,
}
