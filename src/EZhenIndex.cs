/// <summary>
/// Slots of the formation panel.
/// </summary>
public enum EZhenIndex
{
	Left = 0,
	Middle,
	Right,
	Index_Max,
}
