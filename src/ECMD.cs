/// <summary>
/// Commands that CItemManager sends.
/// </summary>
public enum ECMD
{
    ECMD_ITEM = CmdDefine.c2r_do_item,
    ECMD_ADNOTIFY = CmdDefine.c2r_shop_item,
}
