// 联网当前状态

public enum ENetState
{
    /// <summary>
    /// States follow each other in value order from 0 to 5, with the seed wait coming between
    /// connecting and connected.
    /// </summary>
    NET_STATE_ZERO = 0,            // 空状态, 没有任何网络状态
    NET_STATE_CONNECTING,          // 链接中状态
	NET_STATE_WAITING_SEED,		   // 等到种子中...
    NET_STATE_CONNECTED,           // 链接完成状态
    NET_STATE_DEAD,                // 链接丢失(尚未主动断开链接)
    NET_STATE_ERROR,               // 网络异常状态
};
