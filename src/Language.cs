/*
 * Loads the language table on the first Get and serves UI text from it, with server result codes
 * looked up by their enum name. ShowToClientMsg turns such a code into text, fills in any
 * arguments and pushes the result to the message queue.
 */
using System.Collections.Generic;
using UnityEngine;

public enum LanguageCode
{
	ZH,
	EN
}

/// <summary>
/// 多语言文本：按键取字符串，文本表 config/language 随 Resources 发布（一行一条：键[Tab]文本）
/// </summary>
public class Language
{
	public const string TablePath = "config/language";

	static Dictionary<string, string> m_oText = null;

	static void Load()
	{
		m_oText = new Dictionary<string, string>();
		TextAsset asset = Resources.Load(TablePath, typeof(TextAsset)) as TextAsset;
		if (asset == null)
		{
			IcLog.LogError(string.Format("{0} not found.", TablePath));
			return;
		}
		// A leading byte order mark is stripped so that the first key still matches.
		string[] lines = asset.text.TrimStart('\uFEFF').Replace("\r\n", "\n").Split('\n');
		for (int i = 0; i < lines.Length; ++i)
		{
			int tab = lines[i].IndexOf('\t');
			if (tab <= 0)
			{
				continue;
			}
			// Only the first tab splits the line, so a text may contain tabs; an escaped \n
			// becomes a line break, and a later duplicate key wins.
			m_oText[lines[i].Substring(0, tab)] = lines[i].Substring(tab + 1).Replace("\\n", "\n");
		}
	}

	//取文本，无此键时返回键本身
	public static string Get(string key)
	{
		if (m_oText == null)
		{
			Load();
		}
		string text;
		// A null key skips the lookup and returns null.
		if (key != null && m_oText.TryGetValue(key, out text))
		{
			return text;
		}
		return key;
	}

	public static string GetToClientMsg(EToClientMsg eMsg)
	{
		return Get(eMsg.ToString());
	}

	//服务器结果提示
	public static void ShowToClientMsg(EToClientMsg eMsg, params object[] args)
	{
		string text = GetToClientMsg(eMsg);
		// Without args the text is not formatted, so any braces in it are shown as written.
		if (args != null && args.Length > 0)
		{
			text = string.Format(text, args);
		}
		IcMessageQueue.PushMessage(text);
	}
}
