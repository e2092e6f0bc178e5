/// <summary>
/// Commands that the polish, relic and charge panels send.
/// </summary>
public enum ECommand
{
    ECMD_CS_LOCALACTION = CmdDefine.c2r_do_item,
    ECMD_UIINFO = CmdDefine.c2r_libao,
}
