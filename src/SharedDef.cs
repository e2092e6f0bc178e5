/// <summary>
/// Values of the account login (1001) that client and login server share.
/// </summary>
public static class SharedDef
{
    /// <summary>
    /// Login style byte. The account path sends 0 (a new device) or 1 (an account that entered
    /// before); an SDK login sends 33 with its token after the fields.
    /// </summary>
    public enum LOGIN_STYLE
    {
        ACCOUNT = 0,
        FACEBOOK = 33,
    }

    public enum CLIENT_TYPE
    {
        CT_PC,
    }
}
