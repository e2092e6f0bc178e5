/*
 * Requests a ranking list over the login connection and parses the reply into m_oPkData and
 * m_iMyRank. It then passes both, with the caller's index and the read type, to the ranking panel
 * when that panel exists.
 */
using System.Collections.Generic;

public class IcPkDataManage
{
	public List<stPkData> m_oPkData = new List<stPkData>();
	public int m_iMyRank = 0;

	//请求排行（type 1国战 0跨服）
	public void SendUpdateCanPKPlayer(int type, int cmd)
	{
		CNet net = CGameWorld.GetApp().LoginNet;
		CG_CmdPacket pPacket = net.BeginWrite();
		pPacket.WriteShort(CmdDefine.c2l_pk_check_even);
		// The cmd byte is written before the type byte.
		pPacket.WriteByte((sbyte)cmd);
		pPacket.WriteByte((sbyte)type);
		net.Send(pPacket);
	}

	//读取排行：类型、自己名次、条数，每条为名字、战力、圣殿、将领数与各将领类型与等级
	public void RaadPkInfo(CG_CmdPacket pPacket, int index, int cmd)
	{
		int type = pPacket.ReadSByte();
		m_iMyRank = pPacket.ReadInt();
		int count = pPacket.ReadShort();
		// The list is cleared only after the header is read; each entry builds its own list of
		// generals.
		m_oPkData.Clear();
		for (int i = 0; i < count; ++i)
		{
			stPkData data = new stPkData();
			data.m_iName = pPacket.ReadString();
			data.m_iZhanLi = pPacket.ReadInt();
			data.m_iShengDian = pPacket.ReadInt();
			// The number of generals is a signed byte, followed by a short type id and a short
			// level for each general.
			int jiang = pPacket.ReadSByte();
			for (int j = 0; j < jiang; ++j)
			{
				stPkData.stPkJiang pJiang = new stPkData.stPkJiang();
				pJiang.iTypeId = pPacket.ReadShort();
				pJiang.iLvl = pPacket.ReadShort();
				data.m_iPkJiangInfo.Add(pJiang);
			}
			m_oPkData.Add(data);
		}
		IcRankingPanelManage panel = IcCommonUIManager.Instance.RankingPanelManage;
		if (panel != null)
		{
			panel.UpdateRankKuaGuoKuaFu(index, type, m_iMyRank, m_oPkData);
		}
	}
}
