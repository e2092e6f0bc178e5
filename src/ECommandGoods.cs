/// <summary>
/// Commands that the fusion panel sends.
/// </summary>
public enum ECommandGoods
{
    ECMD_MAKE_ITEM = CmdDefine.c2r_do_item,
}
