/// <summary>
/// Commands that the arena and decompose panels send.
/// </summary>
public enum ENetCmd
{
    NETCMD_PLAYER_EX = CmdDefine.c2r_look_play,
    NetCmd_RoleOperate = CmdDefine.c2r_pet_command,
    NETCMD_MAP_LOGIC = CmdDefine.c2r_pk_map,
    NETCMD_LUANZHAN = CmdDefine.c2r_dungeon,
    NETCMD_TODB = CmdDefine.c2r_challenge,
}
