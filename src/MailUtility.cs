/// <summary>
/// Sub-commands of CmdID.CMD_MAIL, on the mail message numbers of CmdDefine.
/// </summary>
public static class MailUtility
{
    public enum OpCode
    {
        OP_CHAXUN_MAIL = CmdDefine.MAILMSG_LOOK,        //查询邮件
        OP_IS_LOCK = CmdDefine.MAILMSG_HAVE_MAIL,       //是否有新邮件
    }
}
