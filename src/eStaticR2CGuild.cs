/// <summary>
/// Sub-command byte of a server reply, read by CNetReceiver.net_r2c_guild_command.
/// </summary>
public enum eStaticR2CGuild
{
    eR2C_UpdateGuildId,
    eR2C_NOTICE_JUANXIAN_TIME,
    eR2C_UseMecenaryRet,
    eR2C_RefreshMecenaryRet,
    eR2C_UpdateXiangyingCD,
    eR2C_Worship,
}
