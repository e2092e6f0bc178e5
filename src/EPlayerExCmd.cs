/// <summary>
/// Sub-commands of ENetCmd.NETCMD_PLAYER_EX.
/// </summary>
public enum EPlayerExCmd
{
	PlayerExCmd_ADD_PVP_TIME = 0,
}
