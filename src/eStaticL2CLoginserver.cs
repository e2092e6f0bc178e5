/// <summary>
/// Sub-command byte of a server reply, read by CNetReceiver.net_l2c_login_server.
/// </summary>
public enum eStaticL2CLoginserver
{
    eL2C_RetDeleteRole,
    eL2C_RetCreateRole,
    eError_CreateRole_NO_NAME,
    eError_CreateRole_NAME_REPEAT,
    eError_CreateRole_ProhibitForWord,
    eError_CreateRole_ProhibitForAccount,
    eError_CreateRole_ProhibitForProfession,
    eError_CreateRole_ServerPlayerCounts,
    eError_PlayerRoleIdError,
}
