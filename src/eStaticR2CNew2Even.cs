/// <summary>
/// Sub-command byte of a server reply, read by CNetReceiver.net_r2c_new_2_even.
/// </summary>
public enum eStaticR2CNew2Even
{
    /// <summary>
    /// Values are implicit and follow position, eR2C_Favor_Ret 0 to eR2C_NOTICE_TOWER_TILE 18, so a
    /// member added anywhere but the end shifts the value of every one after it.
    /// </summary>
    eR2C_Favor_Ret,
    eR2C_ResetPvpChance,
    eR2C_GetNewTempleAward,
    eR2C_ChangeAdventureAward,
    eR2C_Machinate_Machinate_Ret,
    eR2C_ResetColorFightAttr,
    eR2C_SyncColorFightAttr,
    eR2C_Update_Color_Hp,
    eR2C_ColorFightAdventureInfo,
    eR2C_GetColorFightAward,
    eR2C_SyncMiJingInfo,
    eR2C_MiJing_Ret,
    eR2C_GetAward_ShiLian,
    eR2C_NOTICE_CARRY_GUILD_CRYSTAL,
    eR2C_NOTIFY_MEMBER_CARRY_CRYSTAL,
    eR2C_ENTER_DEEP_SEA_RET,
    eR2C_NOTICE_ARENA_ERROR,
    eR2C_NOTICE_PASS_TOWER,
    eR2C_NOTICE_TOWER_TILE,
}
