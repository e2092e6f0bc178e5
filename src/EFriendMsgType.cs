/// <summary>
/// Kinds of friend message (strFriendMsg.m_iType).
/// </summary>
public static class EFriendMsgType
{
    public const sbyte FriendMsg_UnDo = CmdDefine.FRIEND_CMD_QINGQIU;   //未处理的好友请求
}
