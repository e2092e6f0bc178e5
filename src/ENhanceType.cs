/// <summary>
/// Sub-commands of ECgServerMsg.MSG_EQUIPENHANCE.
/// </summary>
public enum ENhanceType
{
    ENHANCE_STRENGTH = CmdDefine.CMD_ITEM_ENHANCE,
}
