/// <summary>
/// One wave of a challenge map: its clusters of monsters.
/// </summary>
public class stMonsterWave
{
    public stMonsterCluster[] clusters;
}
