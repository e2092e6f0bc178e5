/*
 * Tracks taken invite awards: set A holds award ids, set B holds level tiers. GetCanTakeAwardB
 * rebuilds both sets from a server packet. A take request sends kind 0 or 1 with its value over
 * the login connection and waits with the promotion wait type; the sets are not changed locally
 * when a request is sent.
 */
using System.Collections.Generic;

/// <summary>
/// 推广活动：邀请奖励 A（按奖励编号）与 B（按等级档）的领取状态
/// </summary>
public class IcPromotionManage
{
	HashSet<int> m_oTakenA = new HashSet<int>();
	HashSet<int> m_oTakenB = new HashSet<int>();

	public bool IsInviteAwardATaken(int id)
	{
		return m_oTakenA.Contains(id);
	}

	public bool IsInviteAwardBTaken(int index)
	{
		return m_oTakenB.Contains(index);
	}

	public void TakeInviteAwardA(int id)
	{
		SendTake(0, id);
	}

	public void TakeInviteAwardB(int lvl)
	{
		SendTake(1, lvl);
	}

	void SendTake(int kind, int value)
	{
		CNet net = CGameWorld.GetApp().LoginNet;
		CG_CmdPacket pPacket = net.BeginWrite();
		pPacket.WriteShort(CmdDefine.c2l_team);
		// Both kinds use the same subcommand, and the kind byte after it tells A from B.
		pPacket.WriteByte((sbyte)eStaticL2CTeam.eR2C_Take_Award_A);
		pPacket.WriteByte((sbyte)kind);
		pPacket.WriteInt(value);
		net.SendNew(pPacket, EWaitType.EWaitTypePromotion);
	}

	//已领奖励：A 的编号表与 B 的档位表
	public void GetCanTakeAwardB(CG_CmdPacket pPacket)
	{
		m_oTakenA.Clear();
		m_oTakenB.Clear();
		// Both counts are signed bytes. A ids are read as ints and B tiers as signed bytes.
		int countA = pPacket.ReadSByte();
		for (int i = 0; i < countA; ++i)
		{
			m_oTakenA.Add(pPacket.ReadInt());
		}
		int countB = pPacket.ReadSByte();
		for (int i = 0; i < countB; ++i)
		{
			m_oTakenB.Add(pPacket.ReadSByte());
		}
	}
}
