/*
 * Shows one level-gift row: up to three reward slots, a label with the required level, and a claim
 * button. UpdateInfo stores the award, rebuilds the slots, then sets the label and button from
 * whether the main role has claimed that index and whether TryLevelAward(index, false) allows it.
 * A click asks TryLevelAward(index, true) and, on success, sends the request through LiBaoManage.
 * UpdateOnReceive redraws from the stored award.
 */
using UnityEngine;

public class IcLvlAwardItem : MonoBehaviour
{
    [SerializeField] private UILabel m_txtLvl = null;

    [SerializeField] private GameObject m_templateSlot = null;

    [SerializeField] private GameObject m_items = null;

    [SerializeField] private GameObject m_button = null;

    private UIButton button;

    private stLevelAward pLvlAward;

    void Awake()
    {
        if (m_button != null)
        {
            UIEventListener.Get(m_button).onClick = OnClickAward;
            // The UIButton may sit on m_button or a child, and it is used only to enable or
            // disable claiming.
            button = m_button.GetComponentInChildren<UIButton>();
        } 
    }

    void OnClickAward(GameObject go)
    {
        // Clicks are ignored while the game world blocks input.
        if (!CGameWorld.CanClick)
            return;

        if (pLvlAward != null)
        {
            IcPlayer mainRole = CGameWorld.MainRole();
            if (mainRole == null)
                return;

            if (mainRole.TryLevelAward(pLvlAward.m_iIndex, true) == true)
            {
                IcCommonUIManager.Instance.LiBaoManage.SendGetLvlAward((short)pLvlAward.m_iIndex);
            }
        }
        else
        {
            IcLog.LogError("Level award info not found.");
        }
    }

    /// <summary>
    /// Redraws with the stored award's own m_iIndex; the award must already have been set by
    /// UpdateInfo.
    /// </summary>
    public void UpdateOnReceive()
    {
        this.UpdateInfo(pLvlAward.m_iIndex, pLvlAward);
    }

    public void UpdateInfo(int iIndex, stLevelAward pInfo)
    {   
        if (pInfo == null)
            return;
        this.pLvlAward = pInfo;

        int awardType = 0;

        int awardValue = 0;

        int itemPos = 0;

        GameObject go = null;
        IcSlot itemSlot = null;

        CUtil.DeleteAllChildren(m_items);
        for (int i = 0; i < 3; ++i)
        {
            awardType = pInfo.m_iAwardType[i];
            awardValue = pInfo.m_iAwardValue[i];

            // A reward with a zero type or zero value takes no slot.
            if (awardType == 0 || awardValue == 0)
                continue;

            // A new slot is created unless the last slot was hidden, in which case that slot is
            // shown again and reused.
            if (null == go || go.activeSelf)
            {
                itemSlot = null;
                go = CUtil.AddChild(m_items, m_templateSlot);
                if (null != go)
                {
                    // itemPos counts only shown slots, so x runs 100, 250, 400 with no gaps.
                    go.transform.localPosition = new Vector3(100 + itemPos * 150, -80, 0);

                    itemSlot = go.GetComponent<IcSlot>();
                }
            }
            else
            {
                go.SetActive(true);
            }
            if (null == itemSlot)
                continue;
            itemSlot.SetFont(20, UILabel.Effect.Outline);
            // A slot that SetAwardSlot rejects is hidden, and the next reward reuses it.
            if (itemSlot.SetAwardSlot((EAwardType)awardType, awardValue, true))
                itemPos++;
            else
                go.SetActive(false);
        }

        IcPlayer MainRole = CGameWorld.MainRole();

        if (MainRole != null)
        {
            bool bIsReceived = MainRole.IsLevelAward(iIndex);

            // Claimed rows get a red "Got" suffix and a disabled button.
            if (bIsReceived == true)
            {
                string str = string.Format(Language.Get("Level_To_Award"), pInfo.m_iNeedLvl);
                str = string.Format("{0}({1})", str, IcColorDB.GetColorFormatStr(Color.red, Language.Get("Got")));

                m_txtLvl.text = str;

                if (button != null)
                {
                    button.isEnabled = false;
                }
            }
            else
            {
                if (button != null)
                {
                    button.isEnabled = CGameWorld.MainRole().TryLevelAward(iIndex, false);
                }
                m_txtLvl.text = string.Format(Language.Get("Level_To_Award"), pInfo.m_iNeedLvl);
            }
        }
    }
}
