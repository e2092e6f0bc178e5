/// <summary>
/// Sub-commands of ENetCmd.NETCMD_MAP_LOGIC.
/// </summary>
public enum EMapLogicCmdType
{
	CMD_CREATE_PLUNDER_BATTLE = 0,
	CMD_PLUNDER_BATTLE_AWARD,
}
