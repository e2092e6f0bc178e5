/// <summary>
/// Where a task NPC stands: its type id, its map and its server cell coordinates (task NPC position
/// table).
/// </summary>
public struct NPCPOSINFO
{
    public int id;
    public int mapId;
    public int x;
    public int z;
}
