/// <summary>
/// Award requests sent under c2r_run_script (1009).
/// </summary>
public enum CMD_EC
{
    CMD_EC_GETLVLAWARD = CmdDefine.SCRIPT_CITY_LVL_AWARD,
    CMD_EC_DAYLIBAO = CmdDefine.SCRIPT_DAY_AWARD,
}
