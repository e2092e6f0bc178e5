/// <summary>
/// Game commands of the hero skill panel.
/// </summary>
public enum EGameMsg
{
	cmd_game = 1121,
}
