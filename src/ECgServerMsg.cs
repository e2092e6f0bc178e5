/// <summary>
/// Commands that the strength panel sends.
/// </summary>
public enum ECgServerMsg
{
    MSG_EQUIPENHANCE = CmdDefine.c2r_do_item,
}
