/// <summary>
/// 登录服给出的一个角色栏位：角色编号、模板、名字、等级、7个外观槽与2个伙伴
/// </summary>
public class IcLoginRoleInfo
{
	/// <summary>
	/// These sizes also fix how many pairs ReadInfo reads, so the packet must carry exactly 7
	/// appearance pairs and 2 partner pairs.
	/// </summary>
	public const int SHOW_NUM = 7;
	public const int SERVANT_NUM = 2;

	/// <summary>
	/// ReadInfo does not set this, so it keeps whatever value it was given before.
	/// </summary>
	public int m_iDataId = 0;
	public IcRoleInfo m_pRoleTmp = null;
	public string m_strName = string.Empty;
	public int m_iLevel = 0;
	public int[] m_iShow = new int[SHOW_NUM];
	public int[] m_iEffect = new int[SHOW_NUM];
	public short[] m_iServant = new short[SERVANT_NUM];
	public sbyte[] m_iServantLvl = new sbyte[SERVANT_NUM];

	//类型(short)、名字、等级(short)、7组外观(short)与特效(sbyte)、2组伙伴类型(short)与等级(sbyte)
	public void ReadInfo(CG_CmdPacket pPacket)
	{
		int typeId = pPacket.ReadShort();
		// A type id with no template leaves m_pRoleTmp null.
		m_pRoleTmp = CGameWorld.GetRoleManager().FindCreatureTP(typeId);
		m_strName = pPacket.ReadString();
		m_iLevel = pPacket.ReadShort();
		for (int i = 0; i < SHOW_NUM; ++i)
		{
			// Each slot reads its short and then its sbyte, interleaved slot by slot rather than
			// as two separate runs.
			m_iShow[i] = pPacket.ReadShort();
			m_iEffect[i] = pPacket.ReadSByte();
		}
		for (int i = 0; i < SERVANT_NUM; ++i)
		{
			m_iServant[i] = pPacket.ReadShort();
			m_iServantLvl[i] = pPacket.ReadSByte();
		}
	}
}
