/// <summary>
/// Dungeon difficulty. The values index IcDungeonInfo.maps and are the dungeon panel's tab index
/// (0 normal, 1 elite, 2 hero), so they stay consecutive from 0; simple is the normal mode.
/// </summary>
public enum eDungeonDifficulty
{
    normal = 0,
    hard = 1,
    nightmare = 2,

    simple = normal,
}
