using UnityEngine;

/// <summary>
/// One node of the world map as stored in otherdata/map/worldMap (a JSON list): a land, or a level
/// on a land's trace. serialId is the land id for a land and the level's serial id for a level.
/// </summary>
public class CWorldNode
{
    public enum Category
    {
        Land = 0,
        Level = 1,
    }

    public Category category = Category.Land;
    public int serialId = 0;
    public int landId = -1;
    public int dungeonId = 0;
    /// <value> IcWorldLevel.LevelType as int </value>
    public int levelType = 0;
    public string name = string.Empty;
    public string description = string.Empty;
    public Vector3 position = Vector3.zero;
}
