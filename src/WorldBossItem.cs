/// <summary>
/// Pairs an item id with its number for the world boss.
/// </summary>
public struct WorldBossItem
{
    public int itemId;
    public int num;
}
