/// <summary>
/// Commands of the mail panel: listing on the login connection, claims on the map connection.
/// </summary>
public enum CmdID
{
    CMD_DYNAMIC = CmdDefine.c2r_mail_item,
    CMD_MAIL = CmdDefine.c2l_mail_info,
}
