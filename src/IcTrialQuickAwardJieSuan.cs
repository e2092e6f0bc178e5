/*
 * Plays the sweep result list. SetHuaDongEffect lays out one row per award plus a totals row, and
 * Update then scrolls the rows upward until the totals row is in view. The two methods share the
 * animation state through m_shiLianSuccess, distance, m_startTime and num. OnDisable deletes the
 * rows and resets that state, so the next showing starts from the top.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcTrialQuickAwardJieSuan : MonoBehaviour
{
    private const float m_sourcePanelPosY = 185;

    private const int CLIP_HEIGHT = 400;
    private UnityEngine.Vector4 clipRange;

    [SerializeField]
    private GameObject m_closeButton;
    [SerializeField]
    private UIDraggablePanel m_dragPanel;

    [SerializeField]
    private GameObject m_saoDangParent;
    [SerializeField]
    private GameObject m_saoDangItem;
    [SerializeField]
    private GameObject m_saoDangItemEnd;
    [SerializeField]
    private UIPanel m_panel;

    /// <summary>
    /// Totals are summed only from rows whose item component was found; they are reset on every
    /// call, even when nothing is shown.
    /// </summary>
    private int m_gold; 
    private int m_exp;

    float distance;
    float m_startTime;
    private bool m_shiLianSuccess;
    int num = 1;

    void Start()
    {
        if (null != m_closeButton)
        {
            UIEventListener.Get(m_closeButton).onClick = OnTriggerCloseButton;
        }
    }

    void OnTriggerCloseButton(GameObject go)
    {
        gameObject.SetActive(false);
        // Restores the item-change display that the sweep request turned off.
        IcCommonUIManager.Instance.IsShowItemChange = true;
    }

    void OnDisable()
    {
        if (m_saoDangParent == null)
        {
            return;
        }
        CUtil.DeleteAllChildren(m_saoDangParent);
        m_saoDangParent.transform.localPosition = Vector3.zero;
        m_shiLianSuccess = false;
    }

    /// <summary>
    /// Rows are placed 180 units apart going down, with the totals row one step below the last.
    /// distance is how far the bottom of the 350-high totals row lies past the 400-high clip: with
    /// 4 awards the totals row sits at -720, and distance is 720 + 350 - 400 = 670.
    /// </summary>
    public void SetHuaDongEffect(List<stSaoDangAwardInfo> itemList)
    {
        m_gold = 0;
        m_exp = 0;
        if(itemList == null || itemList.Count < 1)
        {
            return;
        }

        if (m_saoDangParent == null || m_saoDangItem == null || m_panel == null)
        {
            return;
        }

        float tempPos = 0;
        float tempWidth = 180;
        GameObject fistObj = null;

        // Scroll duration is half the award count in seconds, so 4 awards take 2 seconds.
        num = itemList.Count / 2;
        for (int i = 0; i < itemList.Count; i++)
        {
            fistObj = CUtil.AddChild(m_saoDangParent, m_saoDangItem);
            if (null != fistObj)
            {
                tempPos = -tempWidth * i;
                fistObj.transform.localPosition = new Vector3(0, tempPos, 0);

                IcMapSaoDangItemUI item = fistObj.GetComponent<IcMapSaoDangItemUI>();
                if (item != null)
                {
                    m_gold += itemList[i].m_iMoney;
                    m_exp += itemList[i].m_iExp;
                    item.SetData(itemList[i], i);
                }
            }

        }
        //最后的积分和经验
        tempPos -= tempWidth;
        tempWidth = 350;
        fistObj = null;
        if (null != m_saoDangItemEnd)
        {
            fistObj = CUtil.AddChild(m_saoDangParent, m_saoDangItemEnd);
            if (null != fistObj)
            {
                fistObj.transform.localPosition = new Vector3(0, tempPos, 0);
                IcMapSaoDangAddPartUI itemPart = fistObj.GetComponent<IcMapSaoDangAddPartUI>();
                if(itemPart != null)
                {
                    itemPart.SetInfo(m_gold, m_exp);
                }

                m_shiLianSuccess = true;
                //最低条下边界差值
                distance = Mathf.Abs(tempPos) + tempWidth - CLIP_HEIGHT;
                m_startTime = Time.time;
            }
        }
    }

    void Update()
    {
        if (m_shiLianSuccess && m_saoDangParent != null)
        {
            // A single award gives num 0, which is raised to 1 here to avoid dividing by zero.
            num = num > 0 ? num : 1;
            // Lerp clamps its fraction, so the list stops at distance; the flag is cleared once
            // the fraction passes 1.
            m_saoDangParent.transform.localPosition = Vector3.Lerp(Vector3.zero, new Vector3(0, distance, 0), (Time.time - m_startTime) / num);
            if ((Time.time - m_startTime) / num > 1)
            {
                m_shiLianSuccess = false;
            }
        }
    }

    /// <summary>
    /// Stops the scroll at its current position.
    /// </summary>
    private void ClickStop()
    {
        m_shiLianSuccess = false;
    }

}
