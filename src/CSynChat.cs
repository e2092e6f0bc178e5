/// <summary>
/// Kinds of link that a chat message carries.
/// </summary>
public enum CSynChat
{
    CHAT_ITEM_INFO = CmdDefine.CHAT_CHANNEL_ITEM_INFO,
}
