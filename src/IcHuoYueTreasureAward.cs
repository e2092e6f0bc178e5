/*
 * Shows one activity chest: the points held against the points it needs, and a take button that is
 * visible only while the chest is untaken and reachable. Clicking take repeats those checks and
 * sends the chest index to the server. The server's reply updates the chest state through the data
 * manager's UpdateState.
 */
using UnityEngine;

public class IcHuoYueTreasureAward : MonoBehaviour
{
    [SerializeField] private UILabel m_needFen = null;

    [SerializeField] private GameObject m_takeButton = null;

    [SerializeField] private GameObject m_closeButton = null;

    /// <summary>
    /// -1 marks that no chest has been set yet, and OnClickTake refuses to send in that case.
    /// </summary>
    private short m_index = -1;

    void Awake()
    {
        if (m_takeButton != null)
        {
            UIEventListener.Get(m_takeButton).onClick = OnClickTake;
        }
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnClickClose;
        }
    }

    public void SetBaoXiangData(short index)
    {
        m_index = index;
        IcHuoYueDataManage pData = CGameWorld.GetHuoYueData();
        int iNeed = pData.GetAwardNeedFen(index);
        if (m_needFen != null)
        {
            // For example, 45 points against chest 1 shows "45/60".
            m_needFen.text = string.Format("{0}/{1}", pData.GetHuoYueFen(), iNeed);
        }
        if (m_takeButton != null)
        {
            // An out-of-range index needs int.MaxValue points, so its button stays hidden.
            m_takeButton.SetActive(!pData.IsHuoYueAward(index) && pData.GetHuoYueFen() >= iNeed);
        }
    }

    void OnClickClose(GameObject go)
    {
        gameObject.SetActive(false);
    }

    //领取宝箱，服务器以活跃状态更新回复
    void OnClickTake(GameObject go)
    {
        IcHuoYueDataManage pData = CGameWorld.GetHuoYueData();
        // The button's visibility is rechecked at click time, because points or the taken state
        // may have changed since SetBaoXiangData ran.
        if (m_index < 0 || pData.IsHuoYueAward(m_index) || pData.GetHuoYueFen() < pData.GetAwardNeedFen(m_index))
        {
            return;
        }
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort(CmdDefine.c2r_chengjiu);
                packet.WriteByte((sbyte)eStaticR2CChengJiu.eR2C_UpdateHuoYueState);
                // The index fits in a signed byte, since only 0 to 2 pass the checks above.
                packet.WriteByte((sbyte)m_index);
                net.Send(packet);
            }
        }
    }
}
