/*
 * Holds color constants for UI text: named colors, and a palette whose first ten entries match the
 * index constants, followed by eight extra colors. It also converts 0–255 channels to a Color and
 * wraps text in NGUI color tags.
 */
using UnityEngine;

/// <summary>
/// 颜色表：常用颜色、富文本调色板（#cNN 的下标）与 NGUI 颜色串
/// </summary>
public class IcColorDB
{
	public static readonly Color white = new Color(1f, 1f, 1f, 1f);
	public static readonly Color red = new Color(1f, 0.18f, 0f, 1f);
	public static readonly Color red2 = new Color(1f, 0.35f, 0.35f, 1f);
	public static readonly Color green = new Color(0.2f, 0.9f, 0.1f, 1f);
	public static readonly Color blue = new Color(0.1f, 0.6f, 1f, 1f);
	public static readonly Color yellow = new Color(1f, 0.9f, 0f, 1f);
	public static readonly Color orange = new Color(1f, 0.5f, 0f, 1f);
	public static readonly Color purple = new Color(0.75f, 0.3f, 1f, 1f);
	public static readonly Color gray = new Color(0.5f, 0.5f, 0.5f, 1f);
	public static readonly Color golden = new Color(1f, 0.8f, 0.25f, 1f);
	public static readonly Color brown = new Color(0.6f, 0.35f, 0.1f, 1f);

	//调色板下标
	public const int WHITE = 0;
	public const int RED = 1;
	public const int GREEN = 2;
	public const int BLUE = 3;
	public const int YELLOW = 4;
	public const int ORANGE = 5;
	public const int PURPLE = 6;
	public const int GRAY = 7;
	public const int GOLDEN = 8;
	public const int BROWN = 9;

	public static readonly Color[] pallet = new Color[]
	{
		white, red, green, blue, yellow, orange, purple, gray, golden, brown,
		new Color(0f, 0f, 0f, 1f), new Color(0f, 1f, 1f, 1f), new Color(1f, 0f, 1f, 1f), new Color(0.6f, 0.8f, 1f, 1f),
		new Color(1f, 0.6f, 0.6f, 1f), new Color(0.6f, 1f, 0.6f, 1f), new Color(0.8f, 0.8f, 0.8f, 1f), new Color(0.3f, 0.3f, 0.3f, 1f)
	};

	/// <summary>
	/// Valid indices run from 0 to pallet.Length - 1, which is 0 to 17 for the entries listed.
	/// </summary>
	public static bool isValidColor(int index)
	{
		return index >= 0 && index < pallet.Length;
	}

	public static Color GetColor(int r, int g, int b, int a)
	{
		// Example: 255, 128, 0, 255 gives about (1, 0.502, 0, 1).
		return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
	}

	//NGUI 颜色串：[rrggbb]text[-]
	public static string GetColorFormatStr(Color color, string text)
	{
		// Channels are scaled to 0–255 and clamped, so out-of-range components still give two hex
		// digits; alpha is not written.
		int r = Mathf.Clamp(Mathf.RoundToInt(color.r * 255f), 0, 255);
		int g = Mathf.Clamp(Mathf.RoundToInt(color.g * 255f), 0, 255);
		int b = Mathf.Clamp(Mathf.RoundToInt(color.b * 255f), 0, 255);
		// Example: red (1, 0.18, 0) gives 255, 46 and 0, so the result is "[FF2E00]text[-]".
		return string.Format("[{0:X2}{1:X2}{2:X2}]{3}[-]", r, g, b, text);
	}
}
