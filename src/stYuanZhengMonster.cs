/// <summary>
/// The monsters of an expedition (yuan zheng) level: the map it is fought on and its wave.
/// </summary>
public class stYuanZhengMonster
{
    public int m_iMapId;
    public stMonsterWave m_Monster;
}
