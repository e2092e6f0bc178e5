/// <summary>
/// The text clipboard the game copies names to. It holds the text for the running game; no device
/// clipboard stands behind it here.
/// </summary>
public static class ClipBoardHelp
{
	private static string s_text = string.Empty;

	public static string clipBoard
	{
		get { return s_text; }
		set { s_text = value ?? string.Empty; }
	}
}
