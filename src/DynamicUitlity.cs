/// <summary>
/// Sub-commands of CmdID.CMD_DYNAMIC, on the mail message numbers of CmdDefine.
/// </summary>
public static class DynamicUitlity
{
    public enum OpCode
    {
        OP_MAIL_GET_ITEM = CmdDefine.MAILMSG_GET_INFO,  //领取邮件物品
    }
}
