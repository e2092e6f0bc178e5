/// <summary>
/// Load steps of a hud widget.
/// </summary>
public enum eInitProcess
{
	none = 0,
	notinit,
	loading,
	loaded_success,
	loaded_fail,
	Initialized,
}
