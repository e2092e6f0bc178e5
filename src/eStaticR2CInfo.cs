/// <summary>
/// Sub-command byte of a server reply, read by CNetReceiver.net_r2c_info.
/// </summary>
public enum eStaticR2CInfo
{
    eS2C_RetBossDpsRankListUpdate,
    eS2C_RetBossDpsMyDpsValue,
    eS2C_RefreshBossValue,
}
