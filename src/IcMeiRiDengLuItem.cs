/*
 * Shows one row of a daily login reward list. UpdateInfo writes the day label, rebuilds up to
 * three reward slots under m_items, and then marks the row as collected or enables its claim
 * button from the main player's state. UpdateInfo also stores the day index and award, which
 * OnClickAward and UpdateOnReceive reuse later. A claim goes through the player's TryDayAward
 * check before the request is sent through the gift manager.
 */
using UnityEngine;

public class IcMeiRiDengLuItem : MonoBehaviour {
    [SerializeField]
    UILabel m_txtDay;
    [SerializeField]
    GameObject m_items;
    [SerializeField]
    GameObject m_templateSlot;
    [SerializeField]
    GameObject m_button;
    /// <summary>
    /// Found among the children of m_button in Awake. UpdateInfo turns it on or off.
    /// </summary>
    private UIButton button = null;
    private stDayAward pDayAward;
    private int dayIndex;

    void Awake()
    {
    if(m_button != null)
        {
            UIEventListener.Get(m_button).onClick = OnClickAward;
            button = m_button.GetComponentInChildren<UIButton>();
        }
    }
    private void OnClickAward(GameObject go)
    {
        // Clicks are ignored while the game world refuses clicks.
        if (!CGameWorld.CanClick) return;
        if (pDayAward != null)
        {
            IcPlayer mainmPlayer = CGameWorld.MainRole();
            if (mainmPlayer == null)
                return;
            // The request is sent only when the player check passes. The day index is narrowed to
            // sbyte for sending.
            if(mainmPlayer.TryDayAward(dayIndex, true))
            {
                IcCommonUIManager.Instance.LiBaoManage.SendGetDayAward((sbyte)dayIndex);
            }
        }
        else
        {
            IcLog.LogError("Day award info not found.");
        }
    }

    /// <summary>
    /// Redraws the row with the index and award stored by the last UpdateInfo call.
    /// </summary>
    public void UpdateOnReceive()
    {
        UpdateInfo(dayIndex, pDayAward);
    }
    
    public void UpdateInfo(int iIndex, stDayAward pInfo)
    {
        // The label is written before the null check, so a null award updates only the text and
        // leaves the stored index and award unchanged.
        m_txtDay.text = string.Format(Language.Get("Day_Continuous_Login"), iIndex);
        if (pInfo == null)
            return;
        dayIndex = iIndex;
        pDayAward = pInfo;
        int _Type = 0;
        int _Value = 0;
        int _Count = 0;
        GameObject Template = null;
        IcSlot slot = null;
        // Removes the previous slots so that repeated calls do not pile up children.
        CUtil.DeleteAllChildren(m_items);
        for (int i = 0; i < 3; i++)
        {
            _Type = pInfo.m_iAwardType[i];
            _Value = pInfo.m_iAwardValue[i];
            // Clones a new slot only when none exists yet or the last one stayed visible. A slot
            // hidden because its award did not apply is reused for the next award, so visible
            // slots leave no gaps. The x position is 100 + count × 150, so the third visible slot
            // sits at 400.
            if (null == Template || Template.activeSelf)
            {
                Template = CUtil.AddChild(m_items, m_templateSlot);
                if (null != Template)
                {
                    Template.transform.localPosition = new Vector3(100 + _Count * 150, -76, 0);
                    slot = Template.GetComponent<IcSlot>();
                }
            }
            slot.SetFont(20, UILabel.Effect.Outline);
            if (slot.SetAwardSlot((EAwardType)_Type, _Value))
            {
                Template.SetActive(true);
                _Count++;
            }
            else
            {
                Template.SetActive(false);
        }
    }
        IcPlayer mainPlayer = CGameWorld.MainRole();
        if (mainPlayer != null)
        {
            // An award already collected gets a red "Got" suffix and a disabled button. Otherwise
            // the button is enabled only when TryDayAward accepts the index.
            bool isDayAward = mainPlayer.IsDayAward(iIndex);
            if (isDayAward)
            {
                string text = m_txtDay.text;
                text = string.Format("{0}({1})", text, IcColorDB.GetColorFormatStr(Color.red, Language.Get("Got")));
                m_txtDay.text = text;
                if (button != null)
                    button.isEnabled = false;
            }
            else
            {
                if (button != null)
                    button.isEnabled = CGameWorld.MainRole().TryDayAward(iIndex);
            }
        }
    }
}
