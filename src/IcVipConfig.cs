/*
 * Loads the VIP description table on the first lookup and keeps each VIP level's lines as a list.
 * GetVipContents returns false for a level with no row. A read failure stops the load but keeps
 * the levels already read, and the file is not read again.
 */
using System.Collections.Generic;

/// <summary>
/// VIP 特权说明，读 otherdata/config/vipcontents：一行为 VIP等级、行数、各行
/// </summary>
public class IcVipConfig
{
	const string FileName = "otherdata/config/vipcontents";

	Dictionary<int, List<string>> m_oContents = null;

	void Load()
	{
		m_oContents = new Dictionary<int, List<string>>();
		IcCSVFile csv = CGameWorld.GetResources().GetCSVFile(FileName);
		int count;
		if (csv == null || !csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD) || !csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
		{
			return;
		}
		for (int i = 0; i < count; ++i)
		{
			int vip, lines;
			if (!csv.TextGetInt(out vip) || !csv.TextGetInt(out lines))
			{
				return;
			}
			List<string> list = new List<string>();
			for (int j = 0; j < lines; ++j)
			{
				string text;
				if (!csv.TextGetString(out text))
				{
					return;
				}
				list.Add(text);
			}
			// A repeated VIP level replaces the earlier lines.
			m_oContents[vip] = list;
			csv.NextLine();
		}
	}

	public bool GetVipContents(int vipLevel, out List<string> contents)
	{
		if (m_oContents == null)
		{
			Load();
		}
		return m_oContents.TryGetValue(vipLevel, out contents);
	}
}
