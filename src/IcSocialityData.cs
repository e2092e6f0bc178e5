/*
 * Keeps the friend list and a queue of incoming friend notices, and exchanges friend commands with
 * the server over the login connection. Every send method writes the same leading short, a
 * subcommand byte and its arguments. ReceFriendData reads a subcommand byte and dispatches on it,
 * filling m_oListFriend through ReadCmd and AddFriend, and m_oFriendMsg through DoMsg and
 * AddFriendMsgEvent. The two stamina counters come from the server and are checked locally against
 * caps of 10 and 3 before sending. State bits link the parts: bit 2 splits the list, bit 8 marks a
 * friend already given stamina, and bit 16 blocks SendAddZhuZhanFriend.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class IcSocialityData
{
	/// <summary>
	/// Count reported by the server; SendAddTiLi refuses at 10, and canSendTili uses 10 minus it.
	/// </summary>
	public int m_iAddTiLiNum;

	/// <summary>
	/// Count reported by the server; SendGetTiLi refuses at 3, and hasOperate uses 3 minus it.
	/// </summary>
	public int m_iGetTiLiNum;

	/// <summary>
	/// Re-sorted by Compare after each AddFriend and capped at 60 entries; it holds both groups
	/// that state bit 2 separates.
	/// </summary>
	public List<IcFriendData> m_oListFriend = new List<IcFriendData>();

	/// <summary>
	/// Holds at most one notice per target id, because AddFriendMsgEvent drops any later notice for
	/// an id already queued.
	/// </summary>
	public List<strFriendMsg> m_oFriendMsg = new List<strFriendMsg>();

	/// <summary>
	/// Request by name: the id slot is written as 0, and the name follows the message text.
	/// </summary>
	public void SendQingQiuAdd(string strName, string strInfo)
	{
		if (string.IsNullOrEmpty(strName))
		{
			return;
		}
		CNet loginNet = CGameWorld.GetApp().LoginNet;
		if (loginNet != null)
		{
			CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
			if (cG_CmdPacket != null)
			{
				cG_CmdPacket.WriteShort(1090);
				cG_CmdPacket.WriteByte(5);
				cG_CmdPacket.WriteInt(0);
				cG_CmdPacket.WriteString(strInfo);
				cG_CmdPacket.WriteString(strName);
				loginNet.Send(cG_CmdPacket);
			}
		}
	}

	/// <summary>
	/// Request by id: ids below 1 send nothing, and no name is written.
	/// </summary>
	public void SendQingQiuAdd(int iTarId, string strInfo)
	{
		if (iTarId < 1)
		{
			return;
		}
		CNet loginNet = CGameWorld.GetApp().LoginNet;
		if (loginNet != null)
		{
			CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
			if (cG_CmdPacket != null)
			{
				cG_CmdPacket.WriteShort(1090);
				cG_CmdPacket.WriteByte(5);
				cG_CmdPacket.WriteInt(iTarId);
				cG_CmdPacket.WriteString(strInfo);
				loginNet.Send(cG_CmdPacket);
			}
		}
	}

	/// <summary>
	/// Returns true once a packet is handed to Send, whatever Send returns; writes subcommand 7
	/// when agreeing and 8 when refusing.
	/// </summary>
	public bool SendQingQiuReplay(int iTarId, bool bAgree)
	{
		CNet loginNet = CGameWorld.GetApp().LoginNet;
		if (loginNet != null)
		{
			CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
			if (cG_CmdPacket != null)
			{
				cG_CmdPacket.WriteShort(1090);
				if (bAgree)
				{
					cG_CmdPacket.WriteByte(7);
				}
				else
				{
					cG_CmdPacket.WriteByte(8);
				}
				cG_CmdPacket.WriteInt(iTarId);
				loginNet.Send(cG_CmdPacket);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Also called from case 10 of ReceFriendData, right after the entry has been removed locally.
	/// </summary>
	public bool SendDeleteFriend(int iTarId)
	{
		CNet loginNet = CGameWorld.GetApp().LoginNet;
		if (loginNet != null)
		{
			CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
			if (cG_CmdPacket != null)
			{
				cG_CmdPacket.WriteShort(1090);
				cG_CmdPacket.WriteByte(11);
				cG_CmdPacket.WriteInt(iTarId);
				loginNet.Send(cG_CmdPacket);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Performs no checks; the id and text are sent exactly as given.
	/// </summary>
	public void SendSayFriend(int iTarId, string strInfo)
	{
		CNet loginNet = CGameWorld.GetApp().LoginNet;
		if (loginNet != null)
		{
			CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
			if (cG_CmdPacket != null)
			{
				cG_CmdPacket.WriteShort(1090);
				cG_CmdPacket.WriteByte(4);
				cG_CmdPacket.WriteInt(iTarId);
				cG_CmdPacket.WriteString(strInfo);
				loginNet.Send(cG_CmdPacket);
			}
		}
	}

	/// <summary>
	/// strName must be non-empty on both paths, even though only the add path writes it. Adding
	/// uses the by-name request layout under subcommand 31. Removal sends subcommand 10 with the id
	/// and a short 2, the same value as the state bit that GetFriendList filters on.
	/// </summary>
	public bool SendBlackFriend(string strName, int iTarId, bool bAdd)
	{
		if (string.IsNullOrEmpty(strName))
		{
			return false;
		}
		CNet loginNet = CGameWorld.GetApp().LoginNet;
		if (loginNet != null)
		{
			CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
			if (cG_CmdPacket != null)
			{
				cG_CmdPacket.WriteShort(1090);
				if (bAdd)
				{
					cG_CmdPacket.WriteByte(31);
					cG_CmdPacket.WriteInt(0);
					cG_CmdPacket.WriteString(string.Empty);
					cG_CmdPacket.WriteString(strName);
				}
				else
				{
					cG_CmdPacket.WriteByte(10);
					cG_CmdPacket.WriteInt(iTarId);
					cG_CmdPacket.WriteShort(2);
				}
				loginNet.Send(cG_CmdPacket);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Checks locally before sending: the friend must be listed, must not have bit 8 set, and fewer
	/// than 10 gifts may have been counted. Both refusals show the same message.
	/// </summary>
	public void SendAddTiLi(int iTarId)
	{
		IcFriendData icFriendData = this.FindFriend(iTarId);
		if (icFriendData == null)
		{
			return;
		}
		if (icFriendData.IsState(8))
		{
			Language.ShowToClientMsg(EToClientMsg.Msg_Err_IsGiveTiLi, new object[0]);
			return;
		}
		if (this.m_iAddTiLiNum >= 10)
		{
			Language.ShowToClientMsg(EToClientMsg.Msg_Err_IsGiveTiLi, new object[0]);
			return;
		}
		CNet loginNet = CGameWorld.GetApp().LoginNet;
		if (loginNet != null)
		{
			CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
			if (cG_CmdPacket != null)
			{
				cG_CmdPacket.WriteShort(1090);
				cG_CmdPacket.WriteByte(42);
				cG_CmdPacket.WriteInt(iTarId);
				loginNet.Send(cG_CmdPacket);
			}
		}
	}

	/// <summary>
	/// A positive id needs that target's queued notice to be of type 43; FindFriendMsg returns 0
	/// when none is queued, which also fails. A zero or negative id asks for all targets and needs
	/// only some type-43 notice in the queue.
	/// </summary>
	public void SendGetTiLi(int iTarId)
	{
		if (this.m_iGetTiLiNum >= 3)
		{
			Language.ShowToClientMsg(EToClientMsg.Msg_Err_IsMaxGetTili, new object[0]);
			return;
		}
		if (iTarId > 0)
		{
			if (this.FindFriendMsg(iTarId) != 43)
			{
				Language.ShowToClientMsg(EToClientMsg.Msg_Err_NoGiveTiLi, new object[0]);
				return;
			}
		}
		else if (!this.FindFriendMsgByType(43))
		{
			Language.ShowToClientMsg(EToClientMsg.Msg_Err_NoGiveTiLi, new object[0]);
			return;
		}
		CNet loginNet = CGameWorld.GetApp().LoginNet;
		if (loginNet != null)
		{
			CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
			if (cG_CmdPacket != null)
			{
				cG_CmdPacket.WriteShort(1090);
				cG_CmdPacket.WriteByte(44);
				cG_CmdPacket.WriteInt(iTarId);
				loginNet.Send(cG_CmdPacket);
			}
		}
	}

	/// <summary>
	/// Empties the friends, both counters and the notice queue.
	/// </summary>
	public void ClearAllData()
	{
		this.ClearAllFriend();
		this.m_oFriendMsg.Clear();
	}

	/// <summary>
	/// Leaves the notice queue untouched, so case 2 of ReceFriendData can reload friends without
	/// losing queued notices.
	/// </summary>
	private void ClearAllFriend()
	{
		this.m_iAddTiLiNum = 0;
		this.m_iGetTiLiNum = 0;
		this.m_oListFriend.Clear();
	}

	/// <summary>
	/// Refuses null and any entry past the 60th. The whole list is re-sorted after each insert,
	/// while entries whose line or level change later keep their place until the next insert.
	/// </summary>
	private bool AddFriend(IcFriendData pFriend)
	{
		if (pFriend == null)
		{
			return false;
		}
		if (this.m_oListFriend.Count >= 60)
		{
			return false;
		}
		this.m_oListFriend.Add(pFriend);
		this.m_oListFriend.Sort(new Comparison<IcFriendData>(IcSocialityData.Compare));
		return true;
	}

	public int GetFriendNum()
	{
		return this.m_oListFriend.Count;
	}

	public IcFriendData FindFriend(int iId)
	{
		for (int i = 0; i < this.m_oListFriend.Count; i++)
		{
			if (this.m_oListFriend[i].m_iDataId == iId)
			{
				return this.m_oListFriend[i];
			}
		}
		return null;
	}

	public IcFriendData FindFriendByName(string szName)
	{
		for (int i = 0; i < this.m_oListFriend.Count; i++)
		{
			if (this.m_oListFriend[i].m_strName == szName)
			{
				return this.m_oListFriend[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns false when the id is not listed; otherwise edits the bits as SetState(iState, bAdd)
	/// does.
	/// </summary>
	public bool UpdateFriendState(int iId, int iState, bool bAdd)
	{
		IcFriendData icFriendData = this.FindFriend(iId);
		if (icFriendData == null)
		{
			return false;
		}
		icFriendData.SetState(iState, bAdd);
		return true;
	}

	/// <summary>
	/// The id is read first and the line byte only when the friend is found, so on a miss the line
	/// byte stays unread in the packet.
	/// </summary>
	public bool FriendUpLine(CG_CmdPacket pPacket)
	{
		int iDataId = pPacket.ReadInt();
		IcFriendData icFriendData = this.FindFriend(iDataId);
		if (icFriendData == null)
		{
			return false;
		}
		sbyte line = pPacket.ReadSByte();
		IcLog.Log(string.Format("friend line = {0}", line), null);
		return icFriendData.UpdateLine(line);
	}

	/// <summary>
	/// Removes only the first entry with the id, and returns false when none matches.
	/// </summary>
	public bool RemoveFriend(int iId)
	{
		for (int i = 0; i < this.m_oListFriend.Count; i++)
		{
			if (this.m_oListFriend[i].m_iDataId == iId)
			{
				this.m_oListFriend.RemoveAt(i);
				return true;
			}
		}
		return false;
	}

	public List<IcFriendData> GetFriendList(bool bFriend = true, bool bCheckLine = false)
	{
		List<IcFriendData> list = new List<IcFriendData>();
		for (int i = 0; i < this.m_oListFriend.Count; i++)
		{
			if (this.m_oListFriend[i] != null)
			{
				if (bFriend != this.m_oListFriend[i].IsState(2))
				{
					if (!bCheckLine || this.m_oListFriend[i].m_iLine != 0)
					{
						list.Add(this.m_oListFriend[i]);
					}
				}
			}
		}
		list.Sort(new Comparison<IcFriendData>(IcSocialityData.Compare));
		return list;
	}

	public int GetFriendCount(bool bFriend = true)
	{
		int count = 0;
		for (int i = 0; i < this.m_oListFriend.Count; i++)
		{
			if (this.m_oListFriend[i] != null)
			{
				if (bFriend != this.m_oListFriend[i].IsState(2))
				{
					count++;
				}
			}
		}
		// count starts at 0 and only increases, so this expression always returns count itself.
		return (count >= 0) ? count : 0;
	}

	private static int Compare(IcFriendData x, IcFriendData y)
	{
		if (x == null)
		{
			if (y == null)
			{
				return 0;
			}
			return 1;
		}
		else
		{
			if (y == null)
			{
				return -1;
			}
			if (x.m_iLine > y.m_iLine)
			{
				return -1;
			}
			if (x.m_iLine < y.m_iLine)
			{
				return 1;
			}
			if (x.m_iLevel > y.m_iLevel)
			{
				return -1;
			}
			if (x.m_iLevel < y.m_iLevel)
			{
				return 1;
			}
			return 0;
		}
	}

	/// <summary>
	/// Reads one subcommand byte and handles it. Returns false only for a null packet or a failed
	/// add in case 31, and true otherwise, including unknown subcommands, which are only logged.
	/// </summary>
	public bool ReceFriendData(CG_CmdPacket pPacket)
	{
		if (pPacket == null)
		{
			return false;
		}
		sbyte command = pPacket.ReadSByte();
		switch (command)
		{
		case 1:
		case 3:
			this.FriendUpLine(pPacket);
			break;
		case 2:
		{
			// Full list: counters and friends are replaced, then count entries follow. Entries
			// that AddFriend rejects, such as those past 60, are dropped, and the notice queue is
			// kept.
			this.ClearAllFriend();
			this.m_iAddTiLiNum = pPacket.ReadSByte();
			this.m_iGetTiLiNum = pPacket.ReadSByte();
			sbyte count = pPacket.ReadSByte();
			for (sbyte i = 0; i < count; i += 1)
			{
				IcFriendData icFriendData = new IcFriendData();
				icFriendData.ReadCmd(pPacket, true);
				if (!this.AddFriend(icFriendData))
				{
					icFriendData = null;
				}
			}
			break;
		}
		case 4:
			this.DoMsg(4, pPacket);
			break;
		case 5:
			this.DoMsg(5, pPacket);
			break;
		case 6:
		{
			// Batch of notices, each led by its own type byte. The loop stops at the first DoMsg
			// failure, because that entry's remaining fields were not read.
			short count = pPacket.ReadShort();
			for (int i = 0; i < count; i++)
			{
				sbyte iMsgType = pPacket.ReadSByte();
				if (!this.DoMsg(iMsgType, pPacket))
				{
					break;
				}
			}
			break;
		}
		case 7:
		{
			// The new friend is announced only if AddFriend accepts it.
			IcFriendData icFriendData = new IcFriendData();
			icFriendData.ReadCmd(pPacket, true);
			if (this.AddFriend(icFriendData))
			{
				string msg = string.Format(Language.Get("FormatAddFriendOk"), icFriendData.m_strName);
				IcMessageQueue.PushMessage(msg);
			}
			break;
		}
		case 8:
		{
			string s = pPacket.ReadString();
			string msg = string.Format(Language.Get("FormatUnAgreeAddFriend"), s);
			IcMessageQueue.PushMessage(msg);
			break;
		}
		case 10:
		{
			// Sets BRemoveBlacklist and sends a delete for the same id. When a case 11 packet
			// later arrives with the flag set, it takes the other branch, clears the flag and
			// skips the normal removal notice.
			int dataid = pPacket.ReadInt();
			int unused = pPacket.ReadShort();
			this.RemoveFriend(dataid);
			CGameWorld.GetUIDataManager().BRemoveBlacklist = true;
			CGameWorld.GetSocialityData().SendDeleteFriend(dataid);
			break;
		}
		case 11:
		{
			int dataid = pPacket.ReadInt();
			if (!CGameWorld.GetUIDataManager().BRemoveBlacklist)
			{
				// The name is looked up before RemoveFriend because the entry is gone afterwards.
				// The notice and panel refresh happen only if an entry was actually removed.
				IcFriendData icFriendData = this.FindFriend(dataid);
				string msg = string.Empty;
				if (icFriendData != null)
				{
					msg = string.Format(Language.Get("FormatDeleteFriendOk"), icFriendData.m_strName);
				}
				if (this.RemoveFriend(dataid))
				{
					IcMessageQueue.PushMessage(msg);
					if (IcCommonUIManager.Instance.SocialityPanelManage)
					{
						IcCommonUIManager.Instance.SocialityPanelManage.InitTrigger();
					}
				}
			}
			else
			{
				CGameWorld.GetUIDataManager().BRemoveBlacklist = false;
				IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_BlackList;
				if (IcCommonUIManager.Instance.SocialityPanelManage)
				{
					IcCommonUIManager.Instance.SocialityPanelManage.InitTrigger();
				}
				IcMessageQueue.PushMessage(Language.Get("TextBtn_Delete"));
			}
			break;
		}
		case 13:
			IcMessageBox.ShowMessage(Language.Get("TextNoPlayer"));
			break;
		case 27:
			IcMessageBox.ShowMessage(Language.GetToClientMsg(EToClientMsg.Msg_Err_NoFriend));
			break;
		case 30:
		{
			int dataid = pPacket.ReadInt();
			short level = pPacket.ReadShort();
			IcFriendData icFriendData = this.FindFriend(dataid);
			if (icFriendData == null)
			{
				break;
			}
			icFriendData.m_iLevel = level;
			break;
		}
		case 31:
		{
			IcFriendData icFriendData;
			icFriendData = new IcFriendData();
			icFriendData.ReadCmd(pPacket, true);
			// A new id is added, while an existing one only gets bit 2 set. A failed add returns
			// false before the panel refresh and the message.
			if (this.FindFriend(icFriendData.m_iDataId) == null)
			{
				if (!this.AddFriend(icFriendData))
				{
					icFriendData = null;
					return false;
				}
			}
			else
			{
				this.UpdateFriendState(icFriendData.m_iDataId, 2, true);
			}
			if (IcCommonUIManager.Instance.SocialityPanelManage)
			{
				IcCommonUIManager.Instance.SocialityPanelManage.InitTrigger();
			}
			string msg = string.Format(Language.Get("FormatAddBackFriendOk"), icFriendData.m_strName);
			IcMessageQueue.PushMessage(msg);
			break;
		}
		case 32:
		{
			// A zero byte shows the no-player message. Otherwise the following fields are read in
			// order, with two more read only when the extra byte is positive.
			sbyte found = pPacket.ReadSByte();
			if (found == 0)
			{
				IcMessageBox.ShowMessage(Language.Get("TextNoPlayer"));
			}
			else
			{
				short input = pPacket.ReadShort();
				long input2 = (long)pPacket.ReadInt();
				sbyte input3 = pPacket.ReadSByte();
				short zhanli = pPacket.ReadShort();
				string playername = pPacket.ReadString();
				sbyte extra = pPacket.ReadSByte();
				if (extra > 0)
				{
					string text = pPacket.ReadString();
					long unused = (long)pPacket.ReadInt();
				}
			}
			break;
		}
		case 40:
			// Zeroes both counters and clears bits 8 and 16 on every listed friend.
			this.ResetTiLiInfo();
			break;
		case 42:
		{
			// Any result other than Msg_Succes is shown and ends the case; a success also carries
			// the target id and the updated give count.
			EToClientMsg toClientMsg = (EToClientMsg)pPacket.ReadSByte();
			if (toClientMsg != EToClientMsg.Msg_Succes)
			{
				Language.ShowToClientMsg(toClientMsg, new object[0]);
			}
			else
			{
				int iTarId = pPacket.ReadInt();
				this.m_iAddTiLiNum = pPacket.ReadSByte();
				IcFriendData icFriendData = this.FindFriend(iTarId);
				if (icFriendData != null)
				{
					// Bit 8 is set after changeMessageState so that a pending notice from this
					// friend is only marked, its stamina still to collect.
					IcSocialityPanelManage socialityPanelManage = IcCommonUIManager.Instance.SocialityPanelManage;
					this.changeMessageState(iTarId, 2);
					icFriendData.SetState(8, true);
					if (socialityPanelManage != null)
					{
						socialityPanelManage.AddTiLiSucces(icFriendData, this.m_iAddTiLiNum);
					}
				}
			}
			break;
		}
		case 43:
			this.DoMsg(43, pPacket);
			break;
		case 44:
		{
			EToClientMsg toClientMsg = (EToClientMsg)pPacket.ReadSByte();
			if (toClientMsg != EToClientMsg.Msg_Succes)
			{
				Language.ShowToClientMsg(toClientMsg, new object[0]);
			}
			else
			{
				int iTarId = pPacket.ReadInt();
				// A positive id marks or removes that target's notice. Otherwise every type-43
				// notice is processed at once, matching the all-targets request that SendGetTiLi
				// sends for ids of 0 or less.
				if (iTarId > 0)
				{
					this.changeMessageState(iTarId, 1);
				}
				else
				{
					this.FreeAllQingQiuByTiLi();
				}
				this.m_iGetTiLiNum = pPacket.ReadSByte();
				IcSocialityPanelManage socialityPanelManage = IcCommonUIManager.Instance.SocialityPanelManage;
				if (socialityPanelManage != null)
				{
					socialityPanelManage.ReadGetTiLi();
				}
			}
			break;
		}
		case 55:
		{
			// Values 0 and 1 pick different messages; any other value shows nothing.
			sbyte whose = pPacket.ReadSByte();
			if (whose != 0)
			{
				if (whose == 1)
				{
					IcMessageBox.ShowMessage(Language.Get("TextOtherFriendFull"));
				}
			}
			else
			{
				IcMessageBox.ShowMessage(Language.Get("TextMyFriendFull"));
			}
			break;
		}
		case 56:
			IcMessageBox.ShowMessage(Language.Get("TextNoPlayer"));
			break;
		case 58:
			CGameWorld.GetTeamManager().ReadInviteMsg(pPacket);
			break;
		case 59:
			CGameWorld.GetTeamManager().ReadAllFriendBigBoss(pPacket);
			break;
		case 60:
			CGameWorld.GetTeamManager().RefuseMyFriendInvite(pPacket);
			break;
		case 62:
		{
			IcSocialityPanelManage socialityPanelManage = IcCommonUIManager.Instance.SocialityPanelManage;
			if (socialityPanelManage != null)
			{
				socialityPanelManage.ReadFriendSelect(pPacket, false);
			}
			break;
		}
		case 63:
		{
			IcSocialityPanelManage socialityPanelManage = IcCommonUIManager.Instance.SocialityPanelManage;
			if (socialityPanelManage != null)
			{
				socialityPanelManage.ReadFriendSelect(pPacket, true);
			}
			break;
		}
		case 64:
		{
			// The wait opened by SendAddZhuZhanFriend is closed before the result is checked, so
			// it also ends on failure.
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeZhuZhan);
			EToClientMsg toClientMsg = (EToClientMsg)pPacket.ReadSByte();
			if (toClientMsg != EToClientMsg.Msg_Succes)
			{
				Language.ShowToClientMsg(toClientMsg, new object[0]);
			}
			else
			{
				int iDataId = pPacket.ReadInt();
				int iState = pPacket.ReadShort();
				IcFriendData icFriendData = this.FindFriend(iDataId);
				if (icFriendData != null)
				{
					// The server's value replaces the whole state mask, not just one bit. The
					// world map reads the rest of the packet only when the friend is found.
					icFriendData.m_iState = iState;
					IcWorldMapUI worldMapUIManage = IcCommonUIManager.Instance.WorldMapUIManage;
					if (null != worldMapUIManage)
					{
						worldMapUIManage.FriendZhuZhanReturn(pPacket);
					}
				}
			}
			break;
		}
		default:
			IcLog.LogError(string.Format("unhandled l2c_friend_command command= {0}", command), null);
			break;
		}
		return true;
	}

	/// <summary>
	/// Bit 16 on the friend refuses the request locally. The wait starts only when Send reports
	/// success, and case 64 of ReceFriendData closes it.
	/// </summary>
	public bool SendAddZhuZhanFriend(int iDataId)
	{
		IcFriendData icFriendData = this.FindFriend(iDataId);
		if (icFriendData == null)
		{
			return false;
		}
		if (icFriendData.IsState(16))
		{
			Language.ShowToClientMsg(EToClientMsg.Msg_Err_IsZhuZhan, new object[0]);
			return false;
		}
		CNet loginNet = CGameWorld.GetApp().LoginNet;
		if (loginNet != null)
		{
			CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
			if (cG_CmdPacket != null)
			{
				cG_CmdPacket.WriteShort(1090);
				cG_CmdPacket.WriteByte(64);
				cG_CmdPacket.WriteInt(iDataId);
				if (loginNet.Send(cG_CmdPacket))
				{
					CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeZhuZhan, null);
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// The mask 24 is 8 plus 16, so a single SetState call clears both bits.
	/// </summary>
	private void ResetTiLiInfo()
	{
		this.m_iAddTiLiNum = 0;
		this.m_iGetTiLiNum = 0;
		IcFriendData icFriendData = null;
		for (int i = 0; i < this.m_oListFriend.Count; i++)
		{
			icFriendData = this.m_oListFriend[i];
			if (icFriendData != null)
			{
				icFriendData.SetState(24, false);
			}
		}
	}

	/// <summary>
	/// Reads a target id, then a name, then content and a time. Type 4 takes the name from the
	/// friend list instead of the packet and fails for unknown friends. Empty content gets a
	/// default text only for types 5 and 43; other types return false. Any false return leaves the
	/// rest of that entry unread.
	/// </summary>
	private bool DoMsg(sbyte iType, CG_CmdPacket pPacket)
	{
		int iTarId = pPacket.ReadInt();
		string text = string.Empty;
		if (iType != 4)
		{
			text = pPacket.ReadString();
		}
		else
		{
			IcFriendData icFriendData = this.FindFriend(iTarId);
			if (icFriendData != null)
			{
				text = icFriendData.m_strName;
			}
			else
			{
				return false;
			}
		}
		if (string.IsNullOrEmpty(text))
		{
			return false;
		}
		string content = pPacket.ReadString();
		if (string.IsNullOrEmpty(content))
		{
			if (iType == 5)
			{
				content = string.Format("[00ffff]{0}[-] {1}", text, Language.Get("TextOtherAddFriend"));
			}
			else
			{
				if (iType != 43)
				{
					return false;
				}
				// The default gift text is formatted with the name and the fixed number 5.
				content = string.Format(Language.Get("FormatGiveYouTili"), text, 5);
			}
		}
		int iTime = pPacket.ReadInt();
		this.AddFriendMsgEvent(iType, iTarId, text, content, iTime);
		return true;
	}

	/// <summary>
	/// Example: with a notice from id 7 already queued, a later notice from id 7 of any type is
	/// dropped, and the city button is not updated.
	/// </summary>
	private void AddFriendMsgEvent(sbyte iType, int iTarId, string strName, string strInfo, int iTime)
	{
		strFriendMsg strFriendMsg = new strFriendMsg();
		strFriendMsg.m_iType = iType;
		strFriendMsg.m_iTarId = iTarId;
		strFriendMsg.m_strTarName = strName;
		strFriendMsg.m_strInfo = strInfo;
		strFriendMsg.m_iDoTime = iTime;
		for (int i = 0; i < this.m_oFriendMsg.Count; i++)
		{
			if (this.m_oFriendMsg[i] != null && this.m_oFriendMsg[i].m_iTarId == iTarId)
			{
				return;
			}
		}
		this.m_oFriendMsg.Add(strFriendMsg);
		IcCityHandleUI cityHandUIManage = IcCommonUIManager.Instance.CityHandUIManage;
		if (cityHandUIManage != null)
		{
			cityHandUIManage.UpdateFriendButton();
		}
	}

	/// <summary>
	/// Returns the earliest queued notice of the given type, or null.
	/// </summary>
	public strFriendMsg GetFriendTopMsg(sbyte iType)
	{
		strFriendMsg strFriendMsg = null;
		for (int i = 0; i < this.m_oFriendMsg.Count; i++)
		{
			strFriendMsg = this.m_oFriendMsg[i];
			if (strFriendMsg != null)
			{
				if (strFriendMsg.m_iType == iType)
				{
					return strFriendMsg;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Only the first notice for the target is touched. An unmarked notice is removed if the friend
	/// already has bit 8; otherwise it takes nowstate. A marked notice is removed. Trace:
	/// collecting first sets state 1, and a later gift finds it marked and removes it. Giving first
	/// sets state 2, and a later collect removes it.
	/// </summary>
	private void changeMessageState(int iTarId, int nowstate)
	{
		for (int i = 0; i < this.m_oFriendMsg.Count; i++)
		{
			if (this.m_oFriendMsg[i] != null && this.m_oFriendMsg[i].m_iTarId == iTarId)
			{
				if (this.m_oFriendMsg[i].state == 0)
				{
					IcFriendData icFriendData = CGameWorld.GetSocialityData().FindFriend(iTarId);
					if (icFriendData != null && icFriendData.IsState(8))
					{
						this.m_oFriendMsg.RemoveAt(i);
					}
					else
					{
						this.m_oFriendMsg[i].state = nowstate;
					}
				}
				else
				{
					this.m_oFriendMsg.RemoveAt(i);
				}
				break;
			}
		}
	}

	private void FreeFriendMsg(int iTarId)
	{
		for (int i = 0; i < this.m_oFriendMsg.Count; i++)
		{
			if (this.m_oFriendMsg[i] != null && this.m_oFriendMsg[i].m_iTarId == iTarId)
			{
				this.m_oFriendMsg.RemoveAt(i);
				break;
			}
		}
	}

	/// <summary>
	/// Unmarked type-43 notices become state 1, and marked ones are removed. The index advances
	/// only when nothing was removed, so no entry is skipped.
	/// </summary>
	private void FreeAllQingQiuByTiLi()
	{
		int i = 0;
		while (i < this.m_oFriendMsg.Count)
		{
			if (this.m_oFriendMsg[i].m_iType == 43)
			{
				if (this.m_oFriendMsg[i].state == 0)
				{
					this.m_oFriendMsg[i].state = 1;
					i++;
					continue;
				}
				this.m_oFriendMsg.RemoveAt(i);
				continue;
			}
			else
			{
				i++;
			}
		}
	}

	/// <summary>
	/// Returns the type of the first notice for the target, or 0 when none is queued.
	/// </summary>
	private sbyte FindFriendMsg(int iTarId)
	{
		for (int i = 0; i < this.m_oFriendMsg.Count; i++)
		{
			if (this.m_oFriendMsg[i] != null && this.m_oFriendMsg[i].m_iTarId == iTarId)
			{
				return this.m_oFriendMsg[i].m_iType;
			}
		}
		return 0;
	}

	private bool FindFriendMsgByType(int iType)
	{
		for (int i = 0; i < this.m_oFriendMsg.Count; i++)
		{
			if (this.m_oFriendMsg[i] != null && this.m_oFriendMsg[i].m_iType == iType)
			{
				return true;
			}
		}
		return false;
	}

	public List<strFriendMsg> GetFriendMsgList(sbyte iType)
	{
		List<strFriendMsg> list = new List<strFriendMsg>();
		strFriendMsg strFriendMsg = null;
		for (int i = 0; i < this.m_oFriendMsg.Count; i++)
		{
			strFriendMsg = this.m_oFriendMsg[i];
			if (strFriendMsg != null)
			{
				if (strFriendMsg.m_iType == iType)
				{
					list.Add(strFriendMsg);
				}
			}
		}
		return list;
	}

	public bool IsFriendMsgByType(sbyte iType)
	{
		for (int i = 0; i < this.m_oFriendMsg.Count; i++)
		{
			if (this.m_oFriendMsg[i] != null && this.m_oFriendMsg[i].m_iType == iType)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True when a gift is possible. Otherwise it is true only if fewer than 3 collections are
	/// counted and some unmarked type-43 notice comes from a listed friend. Notices from targets no
	/// longer in the list are ignored.
	/// </summary>
	public bool hasOperate()
	{
		if (this.canSendTili())
		{
			return true;
		}
		List<strFriendMsg> friendMsgList = this.GetFriendMsgList(43);
		int left = 3 - this.m_iGetTiLiNum;
		if (left <= 0)
		{
			return false;
		}
		IcFriendData icFriendData = null;
		int pending = 0;
		for (int i = 0; i < friendMsgList.Count; i++)
		{
			icFriendData = this.FindFriend(friendMsgList[i].m_iTarId);
			if (icFriendData != null)
			{
				if (friendMsgList[i].state == 0)
				{
					pending++;
				}
			}
		}
		return pending > 0;
	}

	/// <summary>
	/// The loop stops at the first friend without bit 8, so giftable is only 0 or 1. Example:
	/// m_iAddTiLiNum of 10 gives left 0 and a false result even when giftable friends exist.
	/// Entries with bit 2 never count.
	/// </summary>
	public bool canSendTili()
	{
		int left = 10 - this.m_iAddTiLiNum;
		List<IcFriendData> friendList = this.GetFriendList(true, false);
		int count = friendList.Count;
		int giftable = 0;
		for (int i = 0; i < count; i++)
		{
			if (!friendList[i].IsState(8))
			{
				giftable++;
				break;
			}
		}
		return giftable > 0 && left > 0;
	}
}
