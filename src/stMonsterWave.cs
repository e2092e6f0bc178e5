/// <summary>
/// One wave as an array of stMonsterCluster entries, null until set.
/// </summary>
public class stMonsterWave
{
    public stMonsterCluster[] clusters;
}
