/// <summary>
/// Sub-command of NetCmd.MSG_REQ_CLIENT_ORDER.
/// </summary>
public enum C2SOrder
{
    CMD_C2S_LOGIN_AGAIN,
    CMD_C2S_LOGIN_SELECT,
}
