/// <summary>
/// 聊天频道（与聊天记录的频道码一致）
/// </summary>
public enum EMChatChannel
{
	C_Channel_World = 0,     // 世界
	C_Channel_Guild = 1,     // 公会
	C_Channel_Team = 2,      // 队伍
	C_Channel_Whisper = 3,   // 私聊
	C_Channel_System = 4,    // 系统
}
