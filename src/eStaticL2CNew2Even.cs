/// <summary>
/// Sub-command byte of a server reply, read by CNetReceiver.net_l2c_new_2_even.
/// </summary>
public enum eStaticL2CNew2Even
{
    eL2C_ALL_GUILD_DUOCHENG_INFO,
    eL2C_Can_Tiaozhan_Gulid,
    eL2C_Crystal_Yuanbao_Result,
    eL2C_Queren_Promotion_Rst,
    eL2C_Yaoqing_Back,
    eL2C_Yaoqing_And_Queren_Back,
    eL2C_Other_Guild_Occupy,
    eR2C_NOTICE_CARRY_GUILD_CRYSTAL,
    eR2C_PassTower_Base_Info,
    eR2C_PassTower_Support_Ret,
    eR2C_PassTower_BoShi_Ret,
    eR2C_PassTower_Modify_Info,
    eR2C_PassTower_Action_Result,
}
