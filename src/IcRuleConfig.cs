/*
 * Each table is read lazily on its first query and then cached for all later calls. Rules are
 * looked up by type, and loading tips by the first level range that holds the level. A read
 * failure ends that load at once, so the records read before it stay and the rest are dropped.
 */
using System.Collections.Generic;

/// <summary>
/// 规则说明与加载界面提示，读 otherdata/config/rule 与 otherdata/config/loadingtip：
/// rule 一行为 类型、标题、行数、各行；loadingtip 一行为 最低等级、最高等级、条数、各条
/// </summary>
public class IcRuleConfig
{
	const string RuleFile = "otherdata/config/rule";
	const string LoadingFile = "otherdata/config/loadingtip";

	/// <summary>
	/// Both level bounds are inclusive.
	/// </summary>
	class stLoadingRange
	{
		public int iMinLvl;
		public int iMaxLvl;
		public stLogingData data;
	}

	Dictionary<int, stRuleData> m_oRule = null;
	List<stLoadingRange> m_oLoading = null;

	void LoadRule()
	{
		// The map is created before reading, so a missing or bad file leaves it empty but non-null
		// and the load is never retried.
		m_oRule = new Dictionary<int, stRuleData>();
		IcCSVFile csv = CGameWorld.GetResources().GetCSVFile(RuleFile);
		int count;
		// The record count follows the marker keyword; without it nothing is loaded.
		if (csv == null || !csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD) || !csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
		{
			return;
		}
		for (int i = 0; i < count; ++i)
		{
			int type, lines;
			stRuleData rule = new stRuleData();
			rule.m_contents = new List<string>();
			// A failed field read returns at once, so this rule and every later one are dropped.
			if (!csv.TextGetInt(out type) || !csv.TextGetString(out rule.m_strTitle) || !csv.TextGetInt(out lines))
			{
				return;
			}
			for (int j = 0; j < lines; ++j)
			{
				string text;
				if (!csv.TextGetString(out text))
				{
					return;
				}
				rule.m_contents.Add(text);
			}
			// A repeated type overwrites the earlier rule.
			m_oRule[type] = rule;
			// This moves to the next record, skipping any extra fields left on the line.
			csv.NextLine();
		}
	}

	void LoadLoading()
	{
		m_oLoading = new List<stLoadingRange>();
		IcCSVFile csv = CGameWorld.GetResources().GetCSVFile(LoadingFile);
		int count;
		if (csv == null || !csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD) || !csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
		{
			return;
		}
		for (int i = 0; i < count; ++i)
		{
			stLoadingRange range = new stLoadingRange();
			range.data = new stLogingData();
			if (!csv.TextGetInt(out range.iMinLvl) || !csv.TextGetInt(out range.iMaxLvl) || !csv.TextGetInt(out range.data.iCount))
			{
				return;
			}
			range.data.contents = new string[range.data.iCount];
			for (int j = 0; j < range.data.iCount; ++j)
			{
				if (!csv.TextGetString(out range.data.contents[j]))
				{
					return;
				}
			}
			m_oLoading.Add(range);
			csv.NextLine();
		}
	}

	public bool GetRuleContents(ERule_Type eType, out stRuleData rule)
	{
		if (m_oRule == null)
		{
			LoadRule();
		}
		// The enum is cast to int to match the keys stored by LoadRule.
		return m_oRule.TryGetValue((int)eType, out rule);
	}

	public bool GetLoadingContents(int lvl, out stLogingData data)
	{
		if (m_oLoading == null)
		{
			LoadLoading();
		}
		// Ranges are checked in file order and the first match wins; with 1–10 and 5–20, level 7
		// returns the 1–10 tips.
		for (int i = 0; i < m_oLoading.Count; ++i)
		{
			if (lvl >= m_oLoading[i].iMinLvl && lvl <= m_oLoading[i].iMaxLvl)
			{
				data = m_oLoading[i].data;
				return true;
			}
		}
		// No range covers the level, or the file gave no records.
		data = null;
		return false;
	}
}
