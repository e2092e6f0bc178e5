/*
 * Query builds the static map on first use and never rebuilds it, so a missing file leaves every
 * key returned unchanged.
 */
using System.Collections.Generic;

/// <summary>
/// 界面音效表 otherdata/audio/uisound（一行为 键、文件名）：按键查文件名，表中没有的键即文件名
/// </summary>
public class IcAudioData
{
	const string FileName = "otherdata/audio/uisound";

	static Dictionary<string, string> m_oSound = null;

	static void Load()
	{
		m_oSound = new Dictionary<string, string>();
		IcCSVFile csv = CGameWorld.GetResources().GetCSVFile(FileName);
		int count;
		// The table must have the word yinku followed by a row count before its rows.
		if (csv == null || !csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD) || !csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
		{
			return;
		}
		for (int i = 0; i < count; ++i)
		{
			string key, file;
			if (!csv.TextGetString(out key) || !csv.TextGetString(out file))
			{
				// A short row stops loading, keeping the rows read before it.
				return;
			}
			m_oSound[key] = file;
			csv.NextLine();
		}
	}

	public static string Query(string key)
	{
		if (m_oSound == null)
		{
			Load();
		}
		string file;
		return m_oSound.TryGetValue(key, out file) ? file : key;
	}
}
