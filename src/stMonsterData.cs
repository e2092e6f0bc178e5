/// <summary>
/// A monster type and how many of it a cluster spawns.
/// </summary>
public class stMonsterData
{
    public int typeId;
    public int count;
}
