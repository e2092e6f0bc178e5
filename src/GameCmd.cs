/// <summary>
/// Commands of the trial panels.
/// </summary>
public enum GameCmd
{
	ENET_CMD_SPECIALATTR = 1126,
}
