/// <summary>
/// 一条聊天记录
/// </summary>
public class LogData
{
	public int m_id;                    // 行中名字所指角色ID（发送者；自己的私聊为对方），系统消息为0
	public int m_type;                  // 频道 EMChatChannel
	public string m_sender = string.Empty;
	public string m_target = string.Empty;
	public string m_msg = string.Empty;
	public int m_vipLvl;
	public string m_time = string.Empty;   // 发送时间
	public IcSendInfoData m_pData;      // 附带的物品等数据
}
