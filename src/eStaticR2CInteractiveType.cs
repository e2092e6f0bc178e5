/// <summary>
/// Sub-command byte of a server reply, read by CNetReceiver.net_r2c_pet_command.
/// </summary>
public enum eStaticR2CInteractiveType
{
    eD2C_GiveItem_Ret,
    eD2C_CancelItem_Ret,
    eD2C_DestroyMap_Ret,
    eD2C_DestroyMap_User_Ret,
    eD2C_Favor_Ret,
    eD2C_SetFight_Ret,
    eD2C_CancelFight_Ret,
    eD2C_FenJie_Ret,
    eD2C_SuccinctChest_Ret,
    eD2C_GiveServantJiang_Ret,
    eD2C_GetServantJiang_Ret,
    eD2C_RoleDead,
    eD2C_Jinjie_Ret,
    eD2C_AddStar_Ret,
    eD2C_RoleRelive,
    eD2C_ZhaoHuan_Ret,
    eD2C_RemoveServant_Ret,
}
