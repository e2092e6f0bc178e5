/*
 * Holds chat text and attached objects, then writes them into a packet and resets.
 */
using System.Collections.Generic;

/// <summary>
/// 聊天中附带发送的数据（物品链接等）
/// </summary>
public class IcSendInfoData
{
	List<object> m_oData = new List<object>();
	string m_strText = string.Empty;

	public bool HaveData()
	{
		return m_oData.Count > 0;
	}

	public List<object> GetDatalist()
	{
		return m_oData;
	}

	//写入：频道、文字、附带物品数与编号、私聊对象；写完即清空
	public void WriteInfo(CG_CmdPacket pPack, sbyte channel)
	{
		pPack.WriteByte(channel);
		pPack.WriteString(m_strText);
		// The count is written as a single signed byte.
		pPack.WriteByte((sbyte)m_oData.Count);
		for (int i = 0; i < m_oData.Count; ++i)
		{
			CIsObject obj = m_oData[i] as CIsObject;
			// An entry that is not a CIsObject is written as id 0.
			pPack.WriteLong64(obj != null ? obj.m_oId : 0);
		}
		pPack.WriteString(string.Empty);
		// A new list is made rather than clearing the old one, so a list already returned by
		// GetDatalist keeps its items.
		m_oData = new List<object>();
		m_strText = string.Empty;
	}
}
