/*
 * The table loads lazily on the first access to Infos; later queries and server updates all change
 * those same ChengJiuInfo objects. m_oPage holds each id's page and is filled in the same loop, so
 * every loaded id has a page for GetChengJiuList.
 */
using System.Collections.Generic;

/// <summary>
/// 成就数据：表 otherdata/attrres/chengjiu（一行为 编号、分页、名字、说明、需要进度、奖励类型、奖励数量）
/// 给出各成就，服务器消息更新进度与领奖状态。
/// </summary>
public class IcChengJiuDataManage
{
	const string FileName = "otherdata/attrres/chengjiu";

	Dictionary<int, ChengJiuInfo> m_oInfo = null;
	Dictionary<int, int> m_oPage = new Dictionary<int, int>();

	void Load()
	{
		// Set before reading so that a missing or broken table leaves an empty set and is not
		// reloaded on every access; rows read before a failure are kept.
		m_oInfo = new Dictionary<int, ChengJiuInfo>();
		IcCSVFile csv = CGameWorld.GetResources().GetCSVFile(FileName);
		int count;
		// The cell after "yinku" holds the row count, and NEXTLINE then moves the cursor to the
		// first row.
		if (csv == null || !csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD) || !csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
		{
			return;
		}
		for (int i = 0; i < count; ++i)
		{
			ChengJiuInfo info = new ChengJiuInfo();
			int page;
			if (!csv.TextGetInt(out info.m_iId) || !csv.TextGetInt(out page) || !csv.TextGetString(out info.m_szName)
				|| !csv.TextGetString(out info.m_szDesc) || !csv.TextGetInt(out info.m_iNeedNum)
				|| !csv.TextGetInt(out info.m_iAwardType) || !csv.TextGetInt(out info.m_iAwardNum))
			{
				return;
			}
			// A repeated id overwrites the earlier row.
			m_oInfo[info.m_iId] = info;
			m_oPage[info.m_iId] = page;
			// Skips any cells after the seventh, so each row is read from its first column.
			csv.NextLine();
		}
	}

	Dictionary<int, ChengJiuInfo> Infos
	{
		get
		{
			if (m_oInfo == null)
			{
				Load();
			}
			return m_oInfo;
		}
	}

	//一条成就：编号、进度、是否已领奖
	public void ReadOneChengJiuInfo(CG_CmdPacket pPacket, bool bAward)
	{
		// All three fields are read before the lookup, so an unknown id is skipped and the packet
		// stays aligned for the next record.
		int id = pPacket.ReadInt();
		int now = pPacket.ReadInt();
		bool taken = pPacket.ReadSByte() != 0;
		ChengJiuInfo info;
		if (Infos.TryGetValue(id, out info))
		{
			info.m_iNowNum = now;
			// When bAward is true, the reward is marked taken whatever the packet flag says.
			info.m_bTakeAward = taken || bAward;
		}
	}

	public void ReadAllChengJiuInfo(CG_CmdPacket pPacket)
	{
		// A short count comes first, then that many records in ReadOneChengJiuInfo's layout.
		int count = pPacket.ReadShort();
		for (int i = 0; i < count; ++i)
		{
			ReadOneChengJiuInfo(pPacket, false);
		}
	}

	public List<ChengJiuInfo> GetChengJiuList(emChengJiuPage ePage)
	{
		List<ChengJiuInfo> list = new List<ChengJiuInfo>();
		foreach (KeyValuePair<int, ChengJiuInfo> kv in Infos)
		{
			if (m_oPage[kv.Key] == (int)ePage)
			{
				list.Add(kv.Value);
			}
		}
		return list;
	}

	//有完成未领奖的成就
	public bool IsHasFinishedChengJiu()
	{
		foreach (ChengJiuInfo info in Infos.Values)
		{
			if (info.IsFinished() && !info.m_bTakeAward)
			{
				return true;
			}
		}
		return false;
	}

	public void ClearAllData()
	{
		foreach (ChengJiuInfo info in Infos.Values)
		{
			// Only server progress is reset; the loaded table stays.
			info.m_iNowNum = 0;
			info.m_bTakeAward = false;
		}
	}
}
