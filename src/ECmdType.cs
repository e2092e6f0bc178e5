/// <summary>
/// Commands that the strength, transfer and rank panels send.
/// </summary>
public enum ECmdType
{
    CMD_C_CHAT = CmdDefine.c2r_chat,
    CMD_REQ_ITEM_SETRENGTH = CmdDefine.c2r_do_item,
}
