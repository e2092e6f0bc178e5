using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;

/// <summary>
/// Markup helpers for "#cNN" colour, "#fNN" emoticon and "#uNN" link tags, each closed by "/c" or
/// "/u"; tag letters match in either case.
/// </summary>
public static class IcRichTextUtil
{
	public enum Corner
	{
		topLeft = 1,
		bottomLeft = 2,
		topRight = 4,
		bottomRight = 5
	}

	/// <summary>
	/// Returns the tag length at index, or 0 if none: a closing "/x" is always 2, an opening tag is
	/// 2 plus its digits. "#c05" gives 4 with integer 5.
	/// </summary>
	public static int ParseSymbol(string text, int index, out int integer)
	{
		int length = text.Length;
		integer = 0;
		int result = 0;
		if (index + 1 >= length)
		{
			return result;
		}
		char c = text[index + 1];
		switch (c)
		{
		case 'c':
		case 'C':
		{
			// Only '/' counts as a closer; any other lead character, '#' included, is read as an
			// opener here.
			if (text[index] == '/')
			{
				return 2;
			}
			if (index + 2 >= length)
			{
				return result;
			}
			// Digits are capped by IcRichText.textBit, so a longer run stops early and the rest
			// stays plain text.
			int num = ParseInteger(text, index + 2, IcRichText.textBit, out integer);
			if (num <= 0)
			{
				return result;
			}
			return num + 2;
		}
		case 'f':
		case 'F':
		{
			if (text[index] == '/')
			{
				return 2;
			}
			if (index + 2 >= length)
			{
				return result;
			}
			int num = ParseInteger(text, index + 2, IcRichText.faceBit, out integer);
			if (num <= 0)
			{
				return result;
			}
			return num + 2;
		}
		case 'u':
		case 'U':
		{
			if (text[index] == '/')
			{
				return 2;
			}
			if (index + 2 >= length)
			{
				return result;
			}
			int num = ParseInteger(text, index + 2, IcRichText.linkBit, out integer);
			if (num <= 0)
			{
				return result;
			}
			return num + 2;
		}
		default:
		{
			return result;
		}
		}
	}

	/// <summary>
	/// Reads at most maxBit decimal digits from index and returns how many were read. With no
	/// digit, decimalVal is -1 and 0 is returned.
	/// </summary>
	public static int ParseInteger(string text, int index, int maxBit, out int decimalVal)
	{
		int result = 0;
		int length = text.Length;
		decimalVal = 0;
		int num2;
		for (num2 = index; num2 < length && num2 - index < maxBit; num2++)
		{
			char c = text[num2];
			if (c >= '0' && c <= '9')
			{
				decimalVal = decimalVal * 10 + int.Parse(c.ToString());
				result++;
			}
			else
			{
				break;
			}
		}
		if (num2 == index)
		{
			decimalVal = -1;
		}
		return result;
	}

	/// <summary>
	/// Parses "W,H" with up to four digits each, e.g. "120,80" gives (120, 80). Any malformed input
	/// gives zero.
	/// </summary>
	public static Vector2 ParseGraphSize(string text, int index)
	{
		if (!string.IsNullOrEmpty(text))
		{
			int length = text.Length;
			if (index >= 0 && index < length)
			{
				int decimalVal = 0;
				int decimalVal2 = 0;
				int num = ParseInteger(text, index, 4, out decimalVal);
				if (num > 0)
				{
					int num2 = int.Parse(text.Substring(index, num));
					if (decimalVal == num2)
					{
						index += num;
						if (index < length && text[index] == ',')
						{
							num = ParseInteger(text, ++index, 4, out decimalVal2);
							if (num > 0)
							{
								int num3 = int.Parse(text.Substring(index, num));
								if (decimalVal2 == num3)
								{
									return new Vector2((float)decimalVal, (float)decimalVal2);
								}
							}
						}
					}
				}
			}
		}
		return Vector3.zero;
	}

	/// <summary>
	/// Replaces from the last symbol back so earlier locations, taken from the unchanged text, stay
	/// valid while lengths shift.
	/// </summary>
	public static void RecodeSymbol(StringBuilder sb, BetterList<IcRichText.Symbol> symbols)
	{
		int size = symbols.size;
		string text = sb.ToString();
		for (int num = size - 1; num >= 0; num--)
		{
			IcRichText.Symbol symbol = symbols.buffer[num];
			Vector2 location = symbol.location;
			int num2 = (int)location.x;
			int num3 = (int)location.y;
			// location holds (start, length), not (start, end).
			string oldValue = text.Substring(num2, num3);
			sb = sb.Replace(oldValue, symbol.replacer, num2, num3);
		}
	}

	public static void RecodeSymbol(StringBuilder sb, IcRichText.Symbol symbol)
	{
		string @string = sb.ToString();
		IcRichText.Symbol symbol2 = symbol;
		Vector2 location = symbol2.location;
		int num = (int)location.x;
		int num2 = (int)location.y;
		string oldValue = @string.Substring(num, num2);
		sb = sb.Replace(oldValue, symbol2.replacer, num, num2);
	}

	/// <summary>
	/// Returns (start, length) of the last "#uNN" tag with a valid colour, through its "/u" if
	/// found; zero when there is none.
	/// </summary>
	public static Vector2 FindLastHyperLink(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return Vector2.zero;
		}
		string text2 = text;
		int length = text2.Length;
		int num = -1;
		int num2 = 0;
		while (length > 0)
		{
			int num3 = text2.LastIndexOf("#u", StringComparison.OrdinalIgnoreCase);
			if (num3 < 0)
			{
				return Vector2.zero;
			}
			int integer = 0;
			num2 = ParseSymbol(text2, num3, out integer);
			if (num2 >= 3 && IcColorDB.isValidColor(integer))
			{
				num = num3;
				break;
			}
			// Cuts the text before the rejected "#u" and searches again so the next earlier tag is
			// tried.
			text2 = text.Substring(0, num3);
			length = text2.Length;
		}
		if (num < 0)
		{
			return Vector2.zero;
		}
		int num4 = num + num2;
		if (num4 < text.Length)
		{
			text2 = text.Substring(num4, text.Length - 1 - num4);
			int num5 = text2.IndexOf("/u", StringComparison.OrdinalIgnoreCase);
			if (num5 >= 0)
			{
				return new Vector2(num, num2 + num5 + 2);
			}
		}
		return new Vector2(num, text.Length - 1 - num);
	}

	/// <summary>
	/// Strips a dangling tag at the end so a cut string does not show half markup; a trailing valid
	/// colour opener is removed recursively.
	/// </summary>
	public static string TrimTailSymbol(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return text;
		}
		char[] anyOf = new char[2] { '#', '/' };
		int num = text.LastIndexOfAny(anyOf);
		if (num >= 0)
		{
			int length = text.Length;
			int integer = 0;
			int num2 = ParseSymbol(text, num, out integer);
			if (num2 < 2)
			{
				return text;
			}
			if (num + num2 == length)
			{
				char c = text[num + 1];
				if (c == 'f' || c == 'F')
				{
					return text.Substring(0, num);
				}
				if (c == 'c' || c == 'C')
				{
					if (IcColorDB.isValidColor(integer))
					{
						text = text.Substring(0, num);
						text = TrimTailSymbol(text);
					}
				}
			}
			else if (text[num] == '/' && (text[num + 1] == 'u' || text[num + 1] == 'U'))
			{
				return text;
			}
			Vector2 vector = FindLastHyperLink(text);
			if (vector.Equals(Vector2.zero))
			{
				return text;
			}
			int num3 = (int)vector.x;
			int num4 = (int)vector.y;
			// Trims only when the last link reaches the end of the text.
			if (num3 + num4 < length - 1)
			{
				return text;
			}
			return text.Substring(0, num3);
		}
		return text;
	}

	public static bool IsSameChar(char a, char b)
	{
		a = char.ToUpper(a);
		b = char.ToUpper(b);
		return a == b;
	}

	/// <summary>
	/// Keeps the first count sprites; count 0 or less clears the list. Removal runs backward so
	/// RemoveAt leaves lower indices in place.
	/// </summary>
	public static void TrimSpriteList(BetterList<UISprite> list, int count, bool destroy)
	{
		if (list == null)
		{
			return;
		}
		if (count < 0)
		{
			count = 0;
		}
		if (count == 0)
		{
			if (destroy)
			{
				for (int i = 0; i < list.size; i++)
				{
					UISprite uISprite = list.buffer[i];
					if (uISprite != null)
					{
						CUtil.Destroy(uISprite.gameObject);
					}
				}
			}
			list.Clear();
			return;
		}
		int size = list.size;
		if (size <= count)
		{
			return;
		}
		for (int num = size - 1; num > count - 1; num--)
		{
			UISprite uISprite2 = list.buffer[num];
			if (uISprite2 != null)
			{
				if (destroy)
				{
					CUtil.Destroy(uISprite2.gameObject);
				}
				list.RemoveAt(num);
			}
		}
	}

	/// <summary>
	/// Takes the quad whose first vertex is at startIndex, which must be a multiple of 4, and maps
	/// each corner key to its vertex slot 0-3.
	/// </summary>
	public static void GetCornerOffsetFast(BetterList<Vector3> list, int startIndex, Dictionary<int, int> cornerDic)
	{
		if (cornerDic == null)
		{
			return;
		}
		cornerDic.Clear();
		if (list != null && startIndex % 4 == 0 && list.size >= startIndex + 4)
		{
			Vector3 vector = list.buffer[startIndex];
			Vector3 vector2 = list.buffer[startIndex + 1];
			Vector3 vector3 = list.buffer[startIndex + 2];
			bool flag = vector.x > vector3.x;
			bool flag2 = vector.y > vector3.y;
			bool flag3 = ((!Mathf.Approximately(vector2.x, vector.x)) ? (!flag) : flag);
			bool flag4 = ((!Mathf.Approximately(vector2.y, vector.y)) ? (!flag2) : flag2);
			// Key is 1 or 2 for left, 4 or 5 for right, matching Corner; 6 - key gives the
			// diagonal corner.
			int key = ((!flag) ? 0 : 3) + ((!flag2) ? 2 : 1);
			int key2 = ((!flag3) ? 0 : 3) + ((!flag4) ? 2 : 1);
			cornerDic.Add(key, 0);
			cornerDic.Add(key2, 1);
			cornerDic.Add(6 - key, 2);
			cornerDic.Add(6 - key2, 3);
		}
	}

	public static string ColorFormat(int colorIndex)
	{
		if (IcColorDB.isValidColor(colorIndex))
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendFormat("#c{0}", colorIndex.ToString("D2"));
			return stringBuilder.ToString();
		}
		return null;
	}

	public static string ColorFormat(int colorIndex, string formatter, params object[] args)
	{
		string text = string.Format(formatter, args);
		text = ColorString(colorIndex, text);
		return text;
	}

	/// <summary>
	/// Gives "#cNN...text.../c" with a two-digit colour, e.g. 3 gives "#c03"; null for empty text
	/// or an invalid colour.
	/// </summary>
	public static string ColorString(int colorIndex, string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return null;
		}
		if (IcColorDB.isValidColor(colorIndex))
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendFormat("#c{0}{1}/c", colorIndex.ToString("D2"), text);
			return stringBuilder.ToString();
		}
		return null;
	}

	public static string LinkFormat(int linkColor)
	{
		if (IcColorDB.isValidColor(linkColor))
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendFormat("#u{0}", linkColor.ToString("D2"));
			return stringBuilder.ToString();
		}
		return null;
	}

	public static string LinkFormat(int linkColor, string formatter, params object[] args)
	{
		string text = string.Format(formatter, args);
		text = LinkString(linkColor, text);
		return text;
	}

	public static string LinkString(int linkColor, string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return null;
		}
		if (IcColorDB.isValidColor(linkColor))
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendFormat("#u{0}{1}/u", linkColor.ToString("D2"), text);
			return stringBuilder.ToString();
		}
		return null;
	}

	public static string FaceFormat(int faceIndex)
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.AppendFormat("#f{0}", faceIndex.ToString("D2"));
		return stringBuilder.ToString();
	}
}
