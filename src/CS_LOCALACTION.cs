/// <summary>
/// Item actions sent under ECommand.ECMD_CS_LOCALACTION (c2r_do_item).
/// </summary>
public enum CS_LOCALACTION
{
    CS_POLISHED = CmdDefine.CMD_ITEM_RAND_ATTR,          //洗练
    CS_STRENGTH = CmdDefine.CMD_ITEM_SHENGQI_LVLUP,       //圣物强化
}
