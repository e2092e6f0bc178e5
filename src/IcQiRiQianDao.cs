/*
 * Rebuilds the sign-in tab. It creates one row per daily item, with the signed state read from a
 * role state bit, and counts the signed days. That count drives the three reward boxes, the fill
 * bar and the day label. The boxes open the reward popup through ShowAwardUI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class IcQiRiQianDao : MonoBehaviour
{
    [SerializeField]
    private GameObject m_allDays;					//每天的节点
    [SerializeField]
    private GameObject m_templateDay;				//每天的模版
    [SerializeField]
    private UILabel m_lableDay;						//设置成功的天数
    [SerializeField]
    private UISprite m_spriteSlider;				//奖品框
    [SerializeField]
    private IcQiRiQianDaoBoxShow m_awardShow;		//领取的奖励

    /// <summary>
    /// Number of days whose sign-in bit is set; it is passed to the boxes and to the popup.
    /// </summary>
    private int m_iSumDay;							//设置领取天数
    [SerializeField]
    private IcQiRiQianDaoBox[] m_allBoxs = new IcQiRiQianDaoBox[3];		//三个奖励

    //接受到服务器发送的信息，显示领取签到奖励
    public void UpdateInfo()
    {
        Clear();

        m_iSumDay = 0;
        int iState = 0;
        // Whole days left until the end time are subtracted from 7, clamped to 1..7 and made
        // 0-based. With 3.5 days left, integer division gives 3, then 7 - 3 = 4, so the index is
        // 3. Past the end time the index is 6.
        int iFinishDay = Mathf.Min(7, Mathf.Max(1, 7 - (CGameWorld.MainRole().m_i7DayHDEndTime - CGameWorld.GetApp().serverTime) / (24 * 3600))) - 1;
        List<stItemInfo> pList = CGameWorld.GetItemManager().m_qiriQianDaoDay;
        for (int i = 0; i < pList.Count; ++i)
        {
            IcQiRiQianDaoItem pItem = CUtil.AddChild(m_allDays, m_templateDay).GetComponent<IcQiRiQianDaoItem>();
            if (null != pItem)
            {
                // Day bits start at 0x4000: day 0 checks 0x4000 and day 6 checks 0x100000.
                iState = 0x00004000 << i;
                bool bFinished = CGameWorld.MainRole().IsHuoDongState((EHuoDongStateType)iState);
                if (bFinished)
                {
                    m_iSumDay++;
                }

                pItem.UpdateInfo(i, pList[i], bFinished, iFinishDay);
            }
        }
        m_allDays.GetComponent<UIGrid>().Reposition();

        //三个宝箱赋值
        List<stQiRiQianDao> pListBox = CGameWorld.GetItemManager().m_qiriQianDaoAward;
        for (int i = 0; i < pListBox.Count && i < 3; ++i)
        {
            m_allBoxs[i].UpdateInfo(this, i, pListBox[i], m_iSumDay);
        }

        //奖品框
        float flFillValue = m_iSumDay / 7.0f;
        if (m_spriteSlider.type == UISprite.Type.Filled)
        {
            m_spriteSlider.fillAmount = flFillValue;
        }

        m_lableDay.text = string.Format(Language.Get("Text_QianDaoDays"), m_iSumDay);
    }

    void Clear()
    {
        CUtil.DeleteAllChildren(m_allDays);
        m_lableDay.text = string.Empty;
        m_iSumDay = 0;
        if (m_spriteSlider.type == UISprite.Type.Filled)
        {
            m_spriteSlider.fillAmount = 0;
        }
        m_awardShow.gameObject.SetActive(false);
    }

    public void ShowAwardUI(int iIndex)
    {
        //显示奖励界面
        m_awardShow.gameObject.SetActive(true);
        m_awardShow.UpdateInfo(iIndex, m_iSumDay);
    }
}
