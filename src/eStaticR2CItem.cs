/// <summary>
/// Sub-command byte of a server reply, read by CNetReceiver.net_r2c_update_item.
/// </summary>
public enum eStaticR2CItem
{
    er2c_item_all,
    er2c_item_update_all_end,
    er2c_item_update_one,
    er2c_item_intensify_equip,
    er2c_item_update_polished,
    er2c_item_update_mingke_ret,
    er2c_item_remove_info,
    eR2C_ITEM_UPDATE_NUM,
    er2c_eitem_use_ret,
}
