/// <summary>
/// A monster type id paired with a count.
/// </summary>
public class stMonsterData
{
    public int typeId;
    public int count;
}
