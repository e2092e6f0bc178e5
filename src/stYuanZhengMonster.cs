/// <summary>
/// Pairs a map id with the monster wave it holds.
/// </summary>
public class stYuanZhengMonster
{
    public int m_iMapId;
    public stMonsterWave m_Monster;
}
