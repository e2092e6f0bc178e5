/*
 * Tracks iOS in-app purchase receipts so that a purchase the server has not credited can be sent
 * again. ProvideContent takes an id_content string, sends it to the server at once when login is
 * complete, and stores it in this instance's lost-order list either way. HandleOrder builds the
 * sale packet and stores the order again if the send fails, and PayLostOrder resends the oldest
 * stored order. Instance is set in Awake, so the component that awoke last is the one reached
 * statically.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
/// <summary>
/// 处理ios充值的丢单问题
/// </summary>
public class IOSIAPCallback : MonoBehaviour
{
    public static IOSIAPCallback Instance;

    /// <summary>
    /// 存储的订单信息格式
    /// </summary>
    class stOrder
    {
        public string id = string.Empty;
        public string content = string.Empty;
    }
    /// <summary>
    /// 充值ok 但是服务器充值请求出错 保存订单
    /// </summary>
    private List<stOrder> m_oLostOrder = new List<stOrder>();

    void Awake()
    {
        Instance = this;
    }
    /// <summary>
    /// 测试client处理充值
    /// </summary>
    /// <param name="strIos"></param>
    private void ProvideContent(string strIos)
    {
        // The string must contain '_': id is the text before the first '_' and content the text up
        // to the next one, and without any '_' the [1] index throws.
        string id = strIos.Split('_')[0];
        string content = strIos.Split('_')[1];
        if (CGameWorld.GetApp().LoginAllOk)
        {
            IcLog.AddLogText("IOS充值请求 ID:" + id);
            HandleOrder(id, content);
        }
        else
            IcLog.AddLogText("存在丢失的订单 ID:" + id);
        // The order is stored even after a send, so it stays listed until RemoveOrder runs;
        // ContainOrder keeps a second copy with the same id out.
        AddNewOrder(id, content);
    }
    /// <summary>
    /// 取消支付
    /// </summary>
    private void CancelledPay(string id)
    {
        // Closes the SDK-pay wait that PayLostOrder opens, so a cancelled purchase ends the
        // waiting state.
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeSDKPay);
        IcLog.AddLogText("Cancelled ID:" + id);
    }
    /// <summary>
    /// 添加充值订单
    /// </summary>
    public void AddNewOrder(string id, string content)
    {
        // Orders are keyed by id, and a repeated id leaves the stored content unchanged.
        if (!ContainOrder(id))
        {
            stOrder newOrder = new stOrder();
            newOrder.id = id;
            newOrder.content = content;
            m_oLostOrder.Add(newOrder);
        }
    }
    /// <summary>
    /// 检测是否有这个订单
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool ContainOrder(string id)
    {
        for (int i = 0; i < m_oLostOrder.Count; i++)
        {
            stOrder oOrder = m_oLostOrder[i];
            if (oOrder.id == id)
                return true;
        }
        return false;
    }
    /// <summary>
    /// 移除一个订单
    /// </summary>
    public void RemoveOrder()
    {
        // Removes the oldest stored order; an empty list is left as it is.
        if (m_oLostOrder.Count > 0)
            m_oLostOrder.RemoveAt(0);
    }

    /// <summary>
    /// 从服务器请求充值
    /// </summary>
    /// <param name="id">订单id</param>
    /// <param name="content">订单交易收据 IOS对应base64</param>
    public void HandleOrder(string id, string content)
    {
        // heroId is cast to short for the packet, so only its low 16 bits are sent.
        int heroId = CGameWorld.MainRole().m_iDataId;
        string heroName = CGameWorld.MainRole().GetName();
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            packet.WriteShort((short)ServiceCmdId.service_none_sale_product_send);
            packet.WriteByte((sbyte)p_platform_no.p_platform_ios);
            packet.WriteShort((short)heroId);
            packet.WriteString(heroName);
            packet.WriteRawString(id);
            packet.WriteRawString(content);
            bool result = net.Send(packet);
            packet.WriteString(CGameWorld.GetSDKManager().m_packageName);
            // A failed Send keeps the order so that PayLostOrder can retry it; AddNewOrder ignores
            // it if it is already stored.
            if (result == false)
                AddNewOrder(id, content);                                   // 添加这个充值订单
        }
    }

    /// <summary>
    /// 服务器充值请求
    /// </summary>
    public void PayLostOrder()
    {
        if (m_oLostOrder.Count < 1)
            return;
        IcLog.AddLogText("丢失订单充值处理。。。");
        // Only the head order is retried per call, and it is not removed here.
        stOrder oOrder = m_oLostOrder[0];
        // The wait is opened before sending; CancelledPay is the shown place that closes it.
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeSDKPay);
        HandleOrder(oOrder.id, oOrder.content);
    }
}
