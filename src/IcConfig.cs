/*
 * Loads config.txt from Resources as an INI file. Every section except Main becomes a CConfig
 * keyed by its section name, and Main's Config value picks the current one. Load returns false
 * when the file is missing or the named section does not exist, and GetCurConfig is null until a
 * load succeeds.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 游戏配置：读 Resources/config/config.txt，[Main] 的 Config 项指定当前使用哪一节
/// </summary>
public class IcConfig
{
	public const string FilePath = "config/config";

	public static string PathWorldMap = "map/worldmap";
	public static string PathArenaTower = "map/arenatower";
	public static string PathTarLvlEffect = "effect/ui/tarlvl";
	public static string PathTarLandEffect = "effect/ui/tarland";
	public static string PathLoginShow = "map/loginshow";
	public static Color AmbientLight = new Color(0.5f, 0.5f, 0.5f, 1f);

	Dictionary<string, CConfig> m_oConfig = new Dictionary<string, CConfig>();
	CConfig m_pCurConfig = null;

	public bool Load()
	{
		TextAsset asset = Resources.Load(FilePath, typeof(TextAsset)) as TextAsset;
		if (asset == null)
		{
			IcLog.LogError(string.Format("{0} not found.", FilePath));
			return false;
		}
		IcIniFile ini = new IcIniFile(asset.text, FilePath);
		foreach (KeyValuePair<string, CIniSection> kv in ini.sections)
		{
			if (kv.Key == "Main")
			{
				continue;
			}
			CIniSection sec = kv.Value;
			CConfig config = new CConfig();
			config.m_strName = kv.Key;
			config.m_strDesc = sec.GetValue("Desc");
			config.m_strUrlHead = sec.GetValue("UrlHead");
			config.m_strUrlArea = sec.GetValue("UrlArea");
			config.m_strSiteKey = sec.GetValue("SiteKey");
			// A missing or non-numeric value leaves the field at 0, because TryParse writes 0 when
			// it fails.
			int.TryParse(sec.GetValue("NoticeId"), out config.m_iNoticeId);
			int.TryParse(sec.GetValue("InnerCopy"), out config.m_iInnerCopy);
			int.TryParse(sec.GetValue("BigCopy"), out config.m_iGameBigCopy);
			int.TryParse(sec.GetValue("CopyRight"), out config.m_iGameCopyRight);
			int.TryParse(sec.GetValue("PackCopy"), out config.m_iGamePackCopy);
			int.TryParse(sec.GetValue("SmallCopy"), out config.m_iGameSmallCopy);
			m_oConfig[kv.Key] = config;
		}
		CIniSection main = ini.GetSection("Main");
		if (main != null)
		{
			// Resolved after all sections are read, so Main may name a section at any place in the
			// file.
			m_oConfig.TryGetValue(main.GetValue("Config"), out m_pCurConfig);
		}
		if (m_pCurConfig == null)
		{
			IcLog.LogError(string.Format("{0}: no current config.", FilePath));
			return false;
		}
		return true;
	}

	public CConfig GetCurConfig()
	{
		return m_pCurConfig;
	}
}
