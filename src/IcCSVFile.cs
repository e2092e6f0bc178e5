/*
 * Splits a text table into trimmed cells, one string array per line, and reads them through the
 * cursor described below. Numeric reads turn empty cells into 0. Bad or missing cells are reported
 * as IcLog warnings that name the table and, when given, the caller's section text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 表格文本读取（制表符或逗号分隔，一行一记录）
/// A cursor walks the cells: each TextGet reads the current cell, then moves to the next cell
/// (NEXTWORD) or to the first cell of the next line (NEXTLINE). A read past the end of a line
/// fails, so a row that is cut short stops the caller's load.
/// </summary>
public class IcCSVFile
{
	public const int NEXTWORD = 0;
	public const int NEXTLINE = 1;

	private List<string[]> m_lines = new List<string[]>();
	private int m_iLine = 0;
	private int m_iWord = 0;
	private string m_strName = string.Empty;

	public IcCSVFile(TextAsset asset, string name)
	{
		m_strName = name;
		if (asset != null)
		{
			Parse(asset.text);
		}
	}

	public IcCSVFile(string text)
	{
		Parse(text);
	}

	void Parse(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		// A leading byte order mark would otherwise stick to the first cell and break keyword
		// matches on it.
		text = text.TrimStart('\uFEFF');
		// One separator is chosen for the whole text: a single tab anywhere makes every line
		// tab-separated, and commas then stay inside cells.
		char sep = text.IndexOf('\t') >= 0 ? '\t' : ',';
		// Windows and old Mac line ends become plain newlines first; a trailing newline yields a
		// last line with one empty cell.
		string[] lines = text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
		for (int i = 0; i < lines.Length; ++i)
		{
			string[] words = lines[i].Split(sep);
			for (int j = 0; j < words.Length; ++j)
			{
				words[j] = words[j].Trim();
			}
			m_lines.Add(words);
		}
	}

	//跳到关键字处
	public bool SkipToKeyWord(string keyWord, int mode = NEXTWORD)
	{
		for (int i = m_iLine; i < m_lines.Count; ++i)
		{
			string[] words = m_lines[i];
			// On the cursor's own line the search starts at the current cell, which is included;
			// later lines are searched from their first cell.
			for (int j = (i == m_iLine ? m_iWord : 0); j < words.Length; ++j)
			{
				if (words[j] == keyWord)
				{
					m_iLine = i;
					m_iWord = j;
					// The cursor lands past the keyword, so after "yinku" the next read returns
					// the cell that follows it; when nothing matches the cursor stays where it
					// was.
					Move(mode);
					return true;
				}
			}
		}
		return false;
	}

	public void NextLine()
	{
		m_iLine++;
		m_iWord = 0;
	}

	void Move(int mode)
	{
		if (mode == NEXTLINE)
		{
			NextLine();
		}
		else
		{
			m_iWord++;
		}
	}

	bool GetWord(out string word, int mode, string section)
	{
		word = null;
		// A failed read leaves the cursor unmoved and the out value null.
		if (m_iLine >= m_lines.Count || m_iWord >= m_lines[m_iLine].Length)
		{
			IcLog.LogWarning(string.Format("{0}: no cell at line {1}, word {2} {3}", m_strName, m_iLine + 1, m_iWord + 1, section));
			return false;
		}
		word = m_lines[m_iLine][m_iWord];
		Move(mode);
		return true;
	}

	public bool TextGetString(out string value, int mode = NEXTWORD, string section = null)
	{
		return GetWord(out value, mode, section);
	}

	public bool TextGetInt(out int value, int mode = NEXTWORD, string section = null)
	{
		value = 0;
		string word;
		if (!GetWord(out word, mode, section))
		{
			return false;
		}
		// An empty cell counts as a successful read of 0.
		if (word.Length == 0)
		{
			return true;
		}
		if (!int.TryParse(word, out value))
		{
			float f;
			if (!float.TryParse(word, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f))
			{
				IcLog.LogWarning(string.Format("{0}: \"{1}\" at line {2} is not a number {3}", m_strName, word, m_iLine + 1, section));
				return false;
			}
			// Decimal text is accepted and truncated toward zero: "3.7" gives 3 and "-2.5" gives
			// -2.
			value = (int)f;
		}
		return true;
	}

	public bool TextGetFloat(out float value, int mode = NEXTWORD, string section = null)
	{
		value = 0f;
		string word;
		if (!GetWord(out word, mode, section))
		{
			return false;
		}
		if (word.Length == 0)
		{
			return true;
		}
		// Parsed with the invariant culture, so "1.5" reads as 1.5 whatever the device locale.
		if (!float.TryParse(word, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value))
		{
			IcLog.LogWarning(string.Format("{0}: \"{1}\" at line {2} is not a number {3}", m_strName, word, m_iLine + 1, section));
			return false;
		}
		return true;
	}
}
