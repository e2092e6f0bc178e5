/// <summary>
/// 下拉列表所用图集与字体的路径
/// </summary>
public struct PopupData
{
	public string atlas;
	public string font;

	/// <summary>
	/// Default has both paths null, the zero value of the struct.
	/// </summary>
	public static readonly PopupData Default = new PopupData();
}
