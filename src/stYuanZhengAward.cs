/// <summary>
/// The award of one expedition (yuan zheng) level: the level a role needs, and up to five award
/// entries given as type and value.
/// </summary>
public class stYuanZhengAward
{
	public int m_iMinLvl;
	public int m_iAwardNum;
	public int[] m_iAwardType = new int[5];
	public int[] m_iAwardValue = new int[5];
}
