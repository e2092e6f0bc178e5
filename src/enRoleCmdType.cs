/// <summary>
/// Sub-commands of enCmd.CMD_ROLE for the gem slots of an equipment part.
/// </summary>
public enum enRoleCmdType
{
    MDCMD_EQUIP_GEM = CmdDefine.LIFESKILL_EQUIPHOLE_ADDGEM,
    MDCMD_UNEQUIP_GEM = CmdDefine.LIFESKILL_EQUIPHOLE_SUBGEM,
    MDCMD_GEM_UPGRADE = CmdDefine.LIFESKILL_EQUIPHOLE_GEMLVUP,
}
