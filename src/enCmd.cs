/// <summary>
/// Commands that the gem panel sends.
/// </summary>
public enum enCmd
{
    CMD_ROLE = CmdDefine.c2r_lifeskill,
}
