/// <summary>
/// Sub-command byte of a server reply, read by CNetReceiver.net_r2c_login_chat, CNetReceiver.net_r2c_login_ret.
/// </summary>
public enum eStaticR2CLogin
{
    eLOGIN_OK,
    eLOGIN_OK_NO_FIRST,
    eLogin_toSceneSvr,
    eError_Login_Name,
    eError_Create_UserName,
    eError_Login_Disable,
    eError_Login_Pwd,
    eError_UserHasExist,
    eError_ClientVer,
    eError_Login_KickNull,
    eError_LoginQuota_Full,
    eError_LoginQueueTime,
    eLOGIN_REPEAT,
    eLogin_ReplaceServant,
    eUnbinding_ReplaceServant,
}
