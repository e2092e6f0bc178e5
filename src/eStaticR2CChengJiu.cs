/// <summary>
/// Sub-command byte of a server reply, read by CNetReceiver.net_r2c_chengjiu.
/// </summary>
public enum eStaticR2CChengJiu
{
    eR2C_UpdateOneChengJiu,
    eR2C_GetChengJiuAwardRet,
    eR2C_AllChengJiu,
    eR2C_UpdateHuoYue,
    eR2C_AllHuoYue,
    eR2C_UpdateHuoYueState,
    eR2C_AllHeroHuoYue,
    eR2C_AddHeroHuoYue,
    eR2C_FinishHeroHuoYueRet,
    eR2C_HeroHuoYueZhaoHuanRet,
    eR2C_EquipHeChengRet,
}
