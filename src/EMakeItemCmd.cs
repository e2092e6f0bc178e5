/// <summary>
/// Sub-commands of ECommandGoods.ECMD_MAKE_ITEM.
/// </summary>
public enum EMakeItemCmd
{
    EMIC_LIANGHUA = CmdDefine.CMD_ITEM_FUSE,
}
