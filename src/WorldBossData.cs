/// <summary>
/// The world boss result that the server sends: rank and awards. Only the first itemCount entries
/// of items are valid.
/// </summary>
public struct WorldBossData
{
    public int rank;
    public int itemCount;
    public WorldBossItem[] items;
}
