/// <summary>
/// One game server of the server list (a line of serverlist.txt, read by AccountManager), with
/// the account that logs into it.
/// </summary>
public class AccountData
{
    public int Id;
    public string servername;
    public string serverIp;
    public int serverPort;
    /// <summary>
    /// State icon of the server, "icon_{flag}"; 0 shows none.
    /// </summary>
    public int flag;
    public string username;
    public string password;
}
