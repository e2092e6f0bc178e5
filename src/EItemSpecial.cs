/// <summary>
/// Sub-commands of ECmdType.CMD_REQ_ITEM_SETRENGTH.
/// </summary>
public enum EItemSpecial
{
    ITEM_SPECIAL_LVUP = CmdDefine.CMD_ITEM_QIANG_HUA,     //强化
    ITEM_SPECIAL_MINGKE = CmdDefine.CMD_ITEM_MINGKE,      //转移
}
