/// <summary>
/// One award of the world boss: item id and amount.
/// </summary>
public struct WorldBossItem
{
    public int itemId;
    public int num;
}
