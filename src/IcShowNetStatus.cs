/*
 * Shows the TCP state and receive delay of the login and map connections on two labels. An
 * IcRegulator created in Start with a 0.5 interval limits how often Update refreshes them.
 */
using UnityEngine;

/// <summary>
/// 显示网络状态
/// </summary>
public class IcShowNetStatus : MonoBehaviour
{
    /// <summary>
    /// 显示登录网络状态
    /// </summary>
    public UILabel m_loginStatus;

    /// <summary>
    /// 显示游戏网络状态
    /// </summary>
    public UILabel m_mapStatus;

    /// <summary>
    /// 频率控制
    /// </summary>
    private IcRegulator m_frequency;

    void Start()
    {
        m_frequency = new IcRegulator(0.5f, false);
    }

    void Update()
    {
        if (m_frequency != null && m_frequency.IsReady())
        {
            UpdateNetStatusLog(CGameWorld.GetApp().LoginNet, m_loginStatus, "login");
            UpdateNetStatusLog(CGameWorld.GetApp().MapNet, m_mapStatus, "map");
        }
    }

    /// <summary>
    /// 刷新网络状态
    /// </summary>
    /// <param name="net"></param>
    /// <param name="label"></param>
    /// <param name="logMsg"></param>
    void UpdateNetStatusLog(CNet net, UILabel label, string logMsg)
    {
        // A missing connection or label skips only that one line, and the other one still
        // refreshes.
        if (net == null || label == null)
        {
            return;
        }
        ENetState state = net.GetTcpState();
        int recvDelay = net.GetTcpRecvDelay();
        // The raw delay is divided by 1000 for display, so a value of 250 shows as 0.25.
        float time = recvDelay / 1000f;
        // Green means the state is NET_STATE_CONNECTED, and every other state shows red.
        Color color = (state == ENetState.NET_STATE_CONNECTED) ? Color.green : Color.red;
        // The tag comes first, then the state, then the delay, for example "[map] tcpState=…
        // recvDelay=0.25".
        label.text = string.Format("[{2}] tcpState={0} recvDelay={1}", state, time, logMsg);
        label.color = color;
    }
}
