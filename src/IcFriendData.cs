/*
 * Holds one friend-list entry decoded from a server packet by ReadCmd, with a bit-mask state that
 * SetState and IsState edit and test; UpdateLine stores a new line value and may post a chat
 * notice.
 */
using UnityEngine;
public class IcFriendData
{
	public int m_iDataId;

	public string m_strName = string.Empty;

	public short m_iType;

	public sbyte m_iLine;

	public string m_strGuildName = string.Empty;

	public short m_iLevel;

	public int m_iState;

	public int m_iZhanLi;

	public int gettiliState;

	public bool ReadCmd(CG_CmdPacket pPacket, bool bNoSele = true)
	{
		// When the id is below 1, only the id has been read; the method returns false and leaves
		// the other fields unread in the packet.
		this.m_iDataId = pPacket.ReadInt();
		if (this.m_iDataId < 1)
		{
			return false;
		}
		this.m_iType = pPacket.ReadShort();
		this.m_iLine = pPacket.ReadSByte();
		this.m_iLevel = pPacket.ReadShort();
		this.m_iZhanLi = pPacket.ReadInt();
		this.m_strName = pPacket.ReadString();
		this.m_strGuildName = pPacket.ReadString();
		if (bNoSele)
		{
			this.m_iState = (int)pPacket.ReadShort();
		}
		return true;
	}

	public void SetState(int iState, bool bAdd)
	{
		if (bAdd)
		{
			this.m_iState |= iState;
		}
		else
		{
			// Clearing inverts the mask first, so SetState(24, false) clears bits 8 and 16 and
			// keeps every other bit.
			iState = ~iState;
			this.m_iState &= iState;
		}
	}

	public void SetState(int iState)
	{
		this.m_iState = iState;
	}

	public bool IsState(int iSate)
	{
		return (this.m_iState & iSate) != 0;
	}

	public bool UpdateLine(sbyte iLine)
	{
		this.m_iLine = iLine;
		string msg = string.Format(Language.Get(string.Format("FriendLine_{0}", iLine)), this.m_strName);
		if (!this.IsState(2))
		{
			IcChatUIData.PushMessage(msg, string.Format("[00ffff]{0}[-]", Language.Get("TextTiShi")));
		}
		return true;
	}

	public bool IsOnLine()
	{
		return 1 == this.m_iLine;
	}
}
