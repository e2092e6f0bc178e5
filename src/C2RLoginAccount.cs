/// <summary>
/// Sub-command of NetCmd.MSG_ASK_LOGIN, the requests to the login server after the account login.
/// </summary>
public enum C2RLoginAccount
{
    CHECK_SELECT_USER,  // + byte slot index
    REG_USER,           // + byte type, string name, byte 1, byte skill type, byte ui position
    QUIT_LOGIN_SERVER,
    DELETE_USER = 7,    // + byte slot index (IcRoleSelected.DeleteRole)
}
