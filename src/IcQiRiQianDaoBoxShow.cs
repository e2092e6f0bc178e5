/*
 * Popup for one sign-in box. UpdateInfo fills the condition text and reward slots for box iIndex,
 * and enables the claim button only when enough days are signed. Claiming sends the request for
 * that index and closes the popup.
 */
using UnityEngine;

public class IcQiRiQianDaoBoxShow : MonoBehaviour
{
    [SerializeField]
    private GameObject m_buttonClose;					//关闭按钮
    [SerializeField]
    private GameObject m_buttonGet;						//领取按钮
    [SerializeField]
    private UILabel m_lableTip;							//领取的物品条件

    [SerializeField]
    private GameObject m_allItems;						//领取的物品列表
    [SerializeField]
    private GameObject m_templateSlot;					//奖励模版

    /// <summary>
    /// Stays -1 until UpdateInfo sets the box index; Clear resets it.
    /// </summary>
    private int m_iIndex = -1;

    void Start()
    {
        InitButtons();
    }

    void InitButtons()
    {
        UIEventListener.Get(m_buttonClose).onClick = ClickClose;
        UIEventListener.Get(m_buttonGet).onClick = ClickGet;
    }

    void ClickClose(GameObject go)
    {
        //关闭界面
        gameObject.SetActive(false);
    }

    void ClickGet(GameObject go)
    {
        // The popup closes right after sending, without waiting for a reply.
        CGameWorld.MainRole().SendGetQiRiQianDaoBox(m_iIndex);
        ClickClose(null);
    }

    public void UpdateInfo(int iIndex, int iSumDay)
    {
        Clear();

        m_iIndex = iIndex;

        stQiRiQianDao pInfo = CGameWorld.GetItemManager().m_qiriQianDaoAward[iIndex];
        if (pInfo == null)
        {
            return;
        }

        // With fewer signed days than the box requires, for example 2 against a 3-day box, the
        // claim button's collider is disabled so it cannot be clicked.
        if (iSumDay < pInfo.m_iDay)
        {
            m_lableTip.text = string.Format(Language.Get("Text_QianDaoLingQu1"), pInfo.m_iDay);
            m_buttonGet.GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            m_lableTip.text = string.Format(Language.Get("Text_QianDaoLingQu2"), pInfo.m_iDay);
            m_buttonGet.GetComponent<BoxCollider>().enabled = true;
        }

        for (int i = 0; i < pInfo.m_awardItems.Count; ++i)
        {
            // Items with a zero id or a zero count are skipped.
            if (pInfo.m_awardItems[i].m_iItemId == 0 || pInfo.m_awardItems[i].m_iItemNum == 0)
            {
                continue;
            }
            IcSlot slot = CUtil.AddChild(m_allItems, m_templateSlot).GetComponent<IcSlot>();
            if (null != slot)
            {
                // The item id is passed to the slot as an award type.
                slot.SetAwardSlot((EAwardType)pInfo.m_awardItems[i].m_iItemId, pInfo.m_awardItems[i].m_iItemNum, true);
            }
        }
        m_allItems.GetComponent<UIGrid>().Reposition();
    }

    void Clear()
    {
        m_iIndex = -1;
        m_lableTip.text = string.Empty;

        CUtil.DeleteAllChildren(m_allItems);
    }
}
