/// <summary>
/// The award of one expedition (yuan zheng) level: the level a role needs, and up to five award
/// entries (CRoleDefine.MAX_YUANZHENG_AWARD_COUNT) given as type and value.
/// </summary>
public class stYuanZhengAward
{
	public int m_iMinLvl;
	public int m_iAwardNum;
	public int[] m_iAwardType = new int[CRoleDefine.MAX_YUANZHENG_AWARD_COUNT];
	public int[] m_iAwardValue = new int[CRoleDefine.MAX_YUANZHENG_AWARD_COUNT];
}
