/*
 * Keeps the chat history that the chat window shows. Every incoming or local message passes
 * through AddLog. AddLog appends it to the all-channel list and, for guild messages, also to the
 * guild list; each list is capped at MAX_LOG by dropping the oldest entry. The window polls
 * IsFinishSend and compares LogCount with the count it last drew; the Send methods only write
 * outgoing chat packets.
 */
using System.Collections.Generic;

public class IcChatUIData
{
	public const int MAX_LOG = IcUIDefine.RETAIN_CHATLOG_NUM;

	List<LogData> m_oChatList = new List<LogData>();
	List<LogData> m_oGuildChatList = new List<LogData>();
	public int LogCount = 0;                   //记录总数，界面据此认出新记录

	public bool IsFinishSend = false;          //有新记录待界面取走
	public LogData CurrentLogData = null;      //最新一条记录

	public List<LogData> GetChatList()
	{
		return m_oChatList;
	}

	public List<LogData> GetGuildChatList()
	{
		return m_oGuildChatList;
	}

	public void AddLog(LogData data)
	{
		// Counts every message ever added, even once the lists are capped, so a change shows even
		// when list lengths stay the same.
		LogCount++;
		Append(m_oChatList, data);
		if (data.m_type == (int)EMChatChannel.C_Channel_Guild)
		{
			Append(m_oGuildChatList, data);
		}
		CurrentLogData = data;
		IsFinishSend = true;
	}

	static void Append(List<LogData> list, LogData data)
	{
		list.Add(data);
		// Each add grows the list by one, so removing a single oldest entry keeps the count at
		// MAX_LOG or below.
		if (list.Count > MAX_LOG)
		{
			list.RemoveAt(0);
		}
	}

	//本地系统消息进聊天
	public static void PushMessage(string msg)
	{
		PushMessage(msg, Language.Get("Hero_System"));
	}

	public static void PushMessage(string msg, string sender)
	{
		// With no UI manager yet, the message is dropped.
		IcUIManager ui = CGameWorld.GetUIManager();
		if (ui == null)
		{
			return;
		}
		LogData data = new LogData();
		data.m_type = (int)EMChatChannel.C_Channel_System;
		data.m_sender = sender;
		data.m_msg = msg;
		ui.GetChatUIData().AddLog(data);
	}

	public void SendSystem(string msg)
	{
		PushMessage(msg);
	}

	//收到聊天：频道、发送者、名字所指角色ID、接收者、VIP等级、时间(秒)、内容
	public void SetChatInfo(CG_CmdPacket pPacket)
	{
		// The reads must follow the server's field order listed above; one mismatch shifts every
		// later field.
		LogData data = new LogData();
		data.m_type = pPacket.ReadSByte();
		data.m_sender = pPacket.ReadString();
		data.m_id = pPacket.ReadInt();
		data.m_target = pPacket.ReadString();
		data.m_vipLvl = pPacket.ReadSByte();
		data.m_time = CUtil.GetStringSystemTime(pPacket.ReadInt());
		data.m_msg = pPacket.ReadString();
		AddLog(data);
	}

	void Write(CG_CmdPacket pPack, EMChatChannel channel, string msg, string target)
	{
		pPack.WriteByte((sbyte)channel);
		pPack.WriteString(msg);
		// Written in order: channel, message, a zero byte, then the target name, which is an empty
		// string when there is none.
		pPack.WriteByte((sbyte)0);
		pPack.WriteString(target ?? string.Empty);
	}

	public void SendWorldChat(CG_CmdPacket pPack, string msg)
	{
		Write(pPack, EMChatChannel.C_Channel_World, msg, null);
	}

	public void SendPrivateChat(CG_CmdPacket pPack, string msg, string targetName)
	{
		Write(pPack, EMChatChannel.C_Channel_Whisper, msg, targetName);
	}

	public void SendGuildChat(CG_CmdPacket pPack, string msg)
	{
		Write(pPack, EMChatChannel.C_Channel_Guild, msg, null);
	}

	public void SendTeamChat(CG_CmdPacket pPack, string msg)
	{
		Write(pPack, EMChatChannel.C_Channel_Team, msg, null);
	}

	public void SendSystemChat(CG_CmdPacket pPack, string msg)
	{
		Write(pPack, EMChatChannel.C_Channel_System, msg, null);
	}
}
