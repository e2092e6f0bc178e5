/*
 * Builds and parses an inline rich-text markup in which a color opener "#c", a face opener "#f" or
 * a link opener "#u" is followed by a decimal index, and "/c", "/f" or "/u" closes it.
 * ParseInteger reads the index digits, and ParseSymbol measures a whole tag from its first
 * character. FindLastHyperLink and TrimTailSymbol build on ParseSymbol to find, and cut off, a
 * link or an unfinished tag at the end of a string. The Format and String helpers write tags back
 * out with a zero-padded index. The remaining helpers replace recorded symbol spans, shrink sprite
 * lists and map quad vertices to corners.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;

public static class IcRichTextUtil
{
	/// <summary>
	/// These values match the keys GetCornerOffsetFast computes: 0 for left or 3 for right, plus 1
	/// for top or 2 for bottom. Each corner's opposite is therefore 6 minus its value.
	/// </summary>
	public enum Corner
	{
		topLeft = 1,
		bottomLeft = 2,
		topRight = 4,
		bottomRight = 5
	}

	/// <summary>
	/// Returns the length of the tag whose first character is at index, or 0 when no tag is there.
	/// A closer, where text[index] is '/', gives 2. An opener gives 2 plus its digit count and puts
	/// its index in integer. The opener's first character is not checked to be '#'. For example,
	/// "#c05" at index 0 gives 4 and integer 5 when IcRichText.textBit allows two digits, and "#cx"
	/// gives 0.
	/// </summary>
	public static int ParseSymbol(string text, int index, out int integer)
	{
		int length = text.Length;
		integer = 0;
		int result = 0;
		// A tag needs at least two characters, so an index on the last character yields 0.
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
			if (text[index] == '/')
			{
				return 2;
			}
			if (index + 2 >= length)
			{
				return result;
			}
			// An opener must carry digits, so a bare "#c" returns 0 rather than 2.
			int digits = ParseInteger(text, index + 2, IcRichText.textBit, out integer);
			if (digits <= 0)
			{
				return result;
			}
			return digits + 2;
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
			int digits = ParseInteger(text, index + 2, IcRichText.faceBit, out integer);
			if (digits <= 0)
			{
				return result;
			}
			return digits + 2;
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
			int digits = ParseInteger(text, index + 2, IcRichText.linkBit, out integer);
			if (digits <= 0)
			{
				return result;
			}
			return digits + 2;
		}
		default:
		{
			return result;
		}
		}
	}

	/// <summary>
	/// Reads at most maxBit decimal digits from index, accumulating them into decimalVal, and
	/// returns how many it read. When it reads none, decimalVal is -1. That happens when the first
	/// character is not a digit, index is past the end, or maxBit is not positive. For example,
	/// "12ab" with maxBit 4 returns 2 and 12, and "123456" with maxBit 4 returns 4 and 1234.
	/// </summary>
	public static int ParseInteger(string text, int index, int maxBit, out int decimalVal)
	{
		int result = 0;
		int length = text.Length;
		decimalVal = 0;
		int i;
		for (i = index; i < length && i - index < maxBit; i++)
		{
			char c = text[i];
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
		if (i == index)
		{
			decimalVal = -1;
		}
		return result;
	}

	/// <summary>
	/// Parses a "width,height" pair of up to four digits each at index, so "120,80" gives (120,
	/// 80). A missing number, a missing comma or a bad index gives a zero vector, the same result
	/// an explicit "0,0" produces.
	/// </summary>
	public static Vector2 ParseGraphSize(string text, int index)
	{
		if (!string.IsNullOrEmpty(text))
		{
			int length = text.Length;
			if (index >= 0 && index < length)
			{
				int width = 0;
				int height = 0;
				int digits = ParseInteger(text, index, 4, out width);
				if (digits > 0)
				{
					int parsedWidth = int.Parse(text.Substring(index, digits));
					if (width == parsedWidth)
					{
						index += digits;
						if (index < length && text[index] == ',')
						{
							digits = ParseInteger(text, ++index, 4, out height);
							if (digits > 0)
							{
								int parsedHeight = int.Parse(text.Substring(index, digits));
								if (height == parsedHeight)
								{
									return new Vector2((float)width, (float)height);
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
	/// Replaces each symbol's span with its replacer inside sb; location.x is the span's start and
	/// location.y its length. Going from the last symbol to the first keeps earlier starts valid
	/// when a replacer changes the length, provided the list is ordered by start. Each old value is
	/// cut from a snapshot taken before any replacement.
	/// </summary>
	public static void RecodeSymbol(StringBuilder sb, BetterList<IcRichText.Symbol> symbols)
	{
		int size = symbols.size;
		string text = sb.ToString();
		for (int i = size - 1; i >= 0; i--)
		{
			IcRichText.Symbol symbol = symbols.buffer[i];
			Vector2 location = symbol.location;
			int start = (int)location.x;
			int length = (int)location.y;
			string oldValue = text.Substring(start, length);
			sb = sb.Replace(oldValue, symbol.replacer, start, length);
		}
	}

	/// <summary>
	/// Single-symbol form of the loop above. The location must lie within the current contents of
	/// sb, or Substring throws.
	/// </summary>
	public static void RecodeSymbol(StringBuilder sb, IcRichText.Symbol symbol)
	{
		string text = sb.ToString();
		Vector2 location = symbol.location;
		int start = (int)location.x;
		int length = (int)location.y;
		string oldValue = text.Substring(start, length);
		sb = sb.Replace(oldValue, symbol.replacer, start, length);
	}

	/// <summary>
	/// Returns the start and length of the last "#u" opener that carries digits and a valid color
	/// index, or a zero vector when there is none. The length runs through the first "/u" after
	/// that opener. For example, "ab#u05xy/u" gives (2, 8) when IcRichText.linkBit allows two
	/// digits. With no closer, the length is text.Length - 1 - start.
	/// </summary>
	public static Vector2 FindLastHyperLink(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return Vector2.zero;
		}
		string rest = text;
		int length = rest.Length;
		int linkStart = -1;
		int tagLength = 0;
		while (length > 0)
		{
			int tagIndex = rest.LastIndexOf("#u", StringComparison.OrdinalIgnoreCase);
			if (tagIndex < 0)
			{
				return Vector2.zero;
			}
			int integer = 0;
			tagLength = ParseSymbol(rest, tagIndex, out integer);
			if (tagLength >= 3 && IcColorDB.isValidColor(integer))
			{
				linkStart = tagIndex;
				break;
			}
			// A rejected opener cuts the search string just before itself, so the next LastIndexOf
			// sees only earlier candidates. The loop ends once nothing is left.
			rest = text.Substring(0, tagIndex);
			length = rest.Length;
		}
		if (linkStart < 0)
		{
			return Vector2.zero;
		}
		int afterTag = linkStart + tagLength;
		if (afterTag < text.Length)
		{
			rest = text.Substring(afterTag);
			int closeIndex = rest.IndexOf("/u", StringComparison.OrdinalIgnoreCase);
			if (closeIndex >= 0)
			{
				return new Vector2(linkStart, tagLength + closeIndex + 2);
			}
		}
		return new Vector2(linkStart, text.Length - 1 - linkStart);
	}

	/// <summary>
	/// Removes an unfinished tag from the end of text. A trailing face opener is dropped, and a
	/// trailing valid color opener is dropped with the rest checked again. A link that runs on to
	/// the end is cut off at its "#u". For example, "hi#u05abc" has the link (2, 6), which reaches
	/// index 8, so "hi" is returned, while "hi#u05abc/u" is kept whole.
	/// </summary>
	public static string TrimTailSymbol(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return text;
		}
		char[] anyOf = new char[2] { '#', '/' };
		int tagIndex = text.LastIndexOfAny(anyOf);
		if (tagIndex >= 0)
		{
			int length = text.Length;
			int integer = 0;
			// Text whose last '#' or '/' starts no recognized tag, such as "a/b", is returned
			// unchanged.
			int tagLength = ParseSymbol(text, tagIndex, out integer);
			if (tagLength < 2)
			{
				return text;
			}
			// Only an opener that ends the text is dangling; a closer there ends a complete tag.
			if (tagIndex + tagLength == length && text[tagIndex] == '#')
			{
				char c = text[tagIndex + 1];
				if (c == 'f' || c == 'F')
				{
					return text.Substring(0, tagIndex);
				}
				if (c == 'c' || c == 'C')
				{
					if (IcColorDB.isValidColor(integer))
					{
						text = text.Substring(0, tagIndex);
						// The recursion strips stacked color openers one at a time, so "x#c01#c02"
						// becomes "x" when both indexes are valid.
						text = TrimTailSymbol(text);
					}
				}
			}
			else if (text[tagIndex] == '/' && (text[tagIndex + 1] == 'u' || text[tagIndex + 1] == 'U'))
			{
				return text;
			}
			Vector2 link = FindLastHyperLink(text);
			if (link.Equals(Vector2.zero))
			{
				return text;
			}
			int linkStart = (int)link.x;
			int linkLength = (int)link.y;
			// Text is kept when the link ends before the last character, so only a link running on
			// to the end counts as unfinished.
			if (linkStart + linkLength < length - 1)
			{
				return text;
			}
			return text.Substring(0, linkStart);
		}
		return text;
	}

	/// <summary>
	/// Compares case-insensitively by upper-casing both characters with the current culture.
	/// </summary>
	public static bool IsSameChar(char a, char b)
	{
		a = char.ToUpper(a);
		b = char.ToUpper(b);
		return a == b;
	}

	/// <summary>
	/// Shrinks list to its first count entries, destroying the dropped sprites' GameObjects when
	/// destroy is set. A count of zero or less empties the list, and a list no longer than count is
	/// left alone. Removal runs from the back so RemoveAt never shifts an entry still to be
	/// visited. Null entries past count are passed over rather than removed.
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
					UISprite sprite = list.buffer[i];
					if (sprite != null)
					{
						CUtil.Destroy(sprite.gameObject);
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
		for (int i = size - 1; i > count - 1; i--)
		{
			UISprite sprite = list.buffer[i];
			if (sprite != null)
			{
				if (destroy)
				{
					CUtil.Destroy(sprite.gameObject);
				}
				list.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// Fills cornerDic with Corner value mapped to vertex offset 0 to 3, for the quad whose four
	/// vertices start at startIndex, which must be a multiple of four. v2 is taken as the corner
	/// opposite v0 and v3 as the one opposite v1. v1 lies across from v0 on each axis where their
	/// coordinates differ. For v0 (0,0), v1 (0,10) and v2 (10,10), the result is bottomLeft 0,
	/// topLeft 1, topRight 2 and bottomRight 3.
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
			Vector3 v0 = list.buffer[startIndex];
			Vector3 v1 = list.buffer[startIndex + 1];
			Vector3 v2 = list.buffer[startIndex + 2];
			bool right0 = v0.x > v2.x;
			bool top0 = v0.y > v2.y;
			bool right1 = ((!Mathf.Approximately(v1.x, v0.x)) ? (!right0) : right0);
			bool top1 = ((!Mathf.Approximately(v1.y, v0.y)) ? (!top0) : top0);
			int key = ((!right0) ? 0 : 3) + ((!top0) ? 2 : 1);
			int key1 = ((!right1) ? 0 : 3) + ((!top1) ? 2 : 1);
			// Dictionary.Add throws on a repeated key, which happens when v1 matches v0 on both
			// axes or on neither.
			cornerDic.Add(key, 0);
			cornerDic.Add(key1, 1);
			cornerDic.Add(6 - key, 2);
			cornerDic.Add(6 - key1, 3);
		}
	}

	/// <summary>
	/// Writes only the color opener with a zero-padded index, so 5 gives "#c05" and 123 gives
	/// "#c123". An invalid index gives null.
	/// </summary>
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
	/// Wraps text in a color tag, so 3 and "hi" give "#c03hi/c". Empty text or an invalid index
	/// gives null, and the formatting overload above passes its formatted string through here.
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

	/// <summary>
	/// Wraps text in a link tag the same way, so 7 and "go" give "#u07go/u", the form
	/// FindLastHyperLink searches for. Empty text or an invalid color gives null.
	/// </summary>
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

	/// <summary>
	/// Unlike the color and link helpers, this one does not validate the face index, so any value
	/// is written; for example, 2 becomes "#f02".
	/// </summary>
	public static string FaceFormat(int faceIndex)
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.AppendFormat("#f{0}", faceIndex.ToString("D2"));
		return stringBuilder.ToString();
	}
}
