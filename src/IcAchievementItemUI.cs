/*
 * Displays one achievement row and sends the claim request for its award. SetAchInfo stores the
 * info and fills each assigned label, showing the take button only when the achievement is
 * finished and unclaimed, and the finished marker once it is claimed. OnClickTake, wired in Awake,
 * rechecks those same conditions before writing the claim packet to the map connection. The row
 * does not change its own state after sending; it shows the new state only when SetAchInfo is
 * called again.
 */
using UnityEngine;

public class IcAchievementItemUI : MonoBehaviour
{
    [SerializeField] private UILabel m_name = null;

    [SerializeField] private UILabel m_desc = null;

    [SerializeField] private UILabel m_progress = null;

    [SerializeField] private UILabel m_award = null;

    [SerializeField] private GameObject m_takeButton = null;

    [SerializeField] private GameObject m_finished = null;

    private ChengJiuInfo m_pInfo;

    void Awake()
    {
        if (m_takeButton != null)
        {
            UIEventListener.Get(m_takeButton).onClick = OnClickTake;
        }
    }

    public void SetAchInfo(ChengJiuInfo pInfo)
    {
        // The info is stored even when null, so a later click on a cleared row does nothing.
        m_pInfo = pInfo;
        if (pInfo == null)
        {
            return;
        }
        if (m_name != null)
        {
            m_name.text = pInfo.m_szName;
        }
        if (m_desc != null)
        {
            m_desc.text = pInfo.m_szDesc;
        }
        if (m_progress != null)
        {
            // Progress is capped at the need, so 12 done of 10 shows "10/10".
            m_progress.text = string.Format("{0}/{1}", Mathf.Min(pInfo.m_iNowNum, pInfo.m_iNeedNum), pInfo.m_iNeedNum);
        }
        if (m_award != null)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            CItemManager.AppendStringBuilder(sb, pInfo.m_iAwardType, pInfo.m_iAwardNum);
            m_award.text = sb.ToString();
        }
        if (m_takeButton != null)
        {
            m_takeButton.SetActive(pInfo.IsFinished() && !pInfo.m_bTakeAward);
        }
        if (m_finished != null)
        {
            m_finished.SetActive(pInfo.m_bTakeAward);
        }
    }

    //领取成就奖励，服务器以领取结果回复
    void OnClickTake(GameObject go)
    {
        if (m_pInfo == null || !m_pInfo.IsFinished() || m_pInfo.m_bTakeAward)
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
                packet.WriteByte((sbyte)eStaticR2CChengJiu.eR2C_GetChengJiuAwardRet);
                packet.WriteShort((short)m_pInfo.m_iId);
                net.Send(packet);
            }
        }
    }
}
