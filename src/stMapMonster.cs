/// <summary>
/// The monster waves of a challenge map, in wave order.
/// </summary>
public class stMapMonster
{
    public stMonsterWave[] m_monterWaves;
}
