/// <summary>
/// Sub-command byte of a server reply, read by CNetReceiver.net_r2c_lifeskill.
/// </summary>
public enum eStaticR2CLifeSkill
{
    eTGSC_VIP_GIFT,
    eTGSC_HEROTEACH_TIME,
    eTGSC_RE_MONTH_CARD,
    eTGSC_REFRESH_JUELU,
    eTGSC_INSERT_GEMS_ON_EQUIP,
    eTGSC_UNLOAD_GEMS_ON_EQUIP,
    eTGSC_OPEN_GEMSLOT_ON_EQUIP,
    eTGSC_EQUIP_UPGRADE_GEMS_ON_EQUIP,
}
