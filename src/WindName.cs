/// <summary>
/// Names of the windows that IcCommonUIManager shows and deletes.
/// </summary>
public static class WindName
{
	/// <summary>
	/// Each value must match a name in the window table and a prefab under ui, because IcUIManager
	/// finds windows by this name.
	/// </summary>
	public const string equippanel = "equippanel";
	public const string attributepanel = "attributepanel";
	public const string activitypanel = "activitypanel";
	public const string worldmapui = "worldmapui";
	public const string citychat = "citychat";
	public const string libaopanel = "libaopanel";
	public const string shoppanel = "shoppanel";
	/// <summary>
	/// Unlike the others this name is camel case, and window names are compared case-sensitively.
	/// </summary>
	public const string fightSuccessPanel = "fightSuccessPanel";
	public const string mailpanel = "mailpanel";
	public const string achievementpanel = "achievementpanel";
}
