using UnityEngine;

/// <summary>
/// Monsters that spawn around one point of a wave.
/// </summary>
public class stMonsterCluster
{
    public Vector3 coordinate;
    public stMonsterData[] datas;
}
