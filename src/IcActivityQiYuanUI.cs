/*
 * Runs a wish screen: the player picks a creature whose fragments are wished for, then makes a
 * wish and flips one of two cards to receive those fragments. Saved progress is read from the main
 * role's ACTIVITY_QIYUAN attribute, whose hundreds and above hold the chosen creature's type id
 * and whose lower digits are split by MAX_BUTTON_NUM into counters. Start wires the buttons,
 * restores the selection, and fills the labels, which Update then refreshes whenever the regulator
 * reports ready. A wish opens the card panel; the server's answer arrives through QiYuanReturn,
 * which plays the flip, fills the reward slot and closes the panel after three seconds.
 */
using UnityEngine;

/// <summary>
/// 许愿界面
/// </summary>
public class IcActivityQiYuanUI : MonoBehaviour
{
    [SerializeField]
    GameObject m_selectServantParent = null;              //选择碎片接口
    [SerializeField]
    GameObject m_selectServantPrefab = null;
    [SerializeField]
    UILabel m_suiPianName = null;                         //选择碎片名称
    [SerializeField]
    UISprite m_suiPianIcon = null;                        //选择碎片图片

    /// <summary>
    /// Filled from the saved attribute in SetSelectedRole or from the UI data manager in
    /// UpdateSelectedRole; a wish and a card click both do nothing while it is null.
    /// </summary>
    IcRoleInfo m_selRole = null;                          //选择的碎片

    /// <summary>
    /// Created in Start; Update only polls it after that, so labels are not refreshed before Start
    /// runs.
    /// </summary>
    IcRegulator m_regulator = null;                       //刷新器
    [SerializeField]
    UILabel m_refreshTime = null;                         //许愿刷新时间
    [SerializeField]
    UILabel m_qiYuanNum = null;                           //许愿次数

    [SerializeField]
    UISprite m_boxSlider = null;                          //宝箱进度条
    [SerializeField]
    GameObject m_qiYuanPanel = null;                      //许愿面板

    /// <summary>
    /// Day value last reported by the server through QiYuanReturn; reset to 0 by ClearQiYuanData.
    /// </summary>
    int m_iLianXuDay = 0;                                 //许愿天数
    /// <summary>
    /// Fragment count shown in the reward slot when the chosen card turns face up.
    /// </summary>
    int m_iGetNum = 0;                                    //领取数量

    enum ButtonType
    {
        BT_SelectSuiPian,                                 //选择碎片
        BT_QiYuqn,                                        //许愿
        BT_GuiZeShuoMing,                                 //规则说明
        BT_BoxTong,                                       //铜宝箱
        BT_BoxYin,                                        //银宝箱
        BT_BoxJin,                                        //金宝箱

        BT_Close,                                         //关闭

        BT_QiYuanNormal,                                  //许愿卡片普通
        BT_QiYuanGem,                                     //许愿卡片宝石
        BT_QiYuanLeave,                                   //许愿面板退出

        BT_Max,
    }

    /// <summary>
    /// Indexed by ButtonType, so each slot's position must match its enum value; unassigned slots
    /// are skipped when listeners are attached.
    /// </summary>
    [SerializeField]
    GameObject[] m_allButtons = new GameObject[(int)ButtonType.BT_Max];

    [SerializeField]
    GameObject m_cardEffect = null;                        //许愿卡片点击特效
    [SerializeField]
    GameObject m_selectedEffect = null;                    //许愿卡片选中特效

    [SerializeField]
    BoxCollider[] m_cardColliders = new BoxCollider[MAX_CARD_NUM];
    const int MAX_BUTTON_NUM = (int)ButtonType.BT_Max;      //按钮数量
    /// <summary>
    /// -1 means no card has been clicked since the last reset; SetClickEffect returns early in that
    /// state.
    /// </summary>
    int m_selCardIndex = -1;                                //选择卡片索引
    [SerializeField]
    GameObject[] m_cardTips = new GameObject[MAX_CARD_NUM];
    [SerializeField]
    GameObject[] m_cardBacks = new GameObject[MAX_CARD_NUM];
    [SerializeField]
    GameObject[] m_cardFronts = new GameObject[MAX_CARD_NUM];

    int m_selFirstIndex = -1;                                //第一次选取索引

    /// <summary>
    /// Equals 7, so BT_QiYuanNormal maps to card 0 and BT_QiYuanGem to card 1.
    /// </summary>
    const int QIYUAN_NORMAL_NUM = (int)ButtonType.BT_QiYuanNormal;                     //卡片按钮起始索引
    const int MAX_CARD_NUM = 2;                             //卡片数量
    /// <summary>
    /// Width a card face is squashed to so that it looks edge-on during the flip.
    /// </summary>
    const float SCALE_X = 0.01f;
    [SerializeField]
    GameObject m_templateSlot = null;                       //奖励模板
    [SerializeField]
    GameObject[] m_cardSlots = new GameObject[MAX_CARD_NUM];

    void Start()
    {
        InitButtons();
        SetSelectedRole();

        m_regulator = new IcRegulator(1.0f);
        UpdateInfos();

        UpdateBoxSlider();
    }

    /// <summary>
    /// /////////////////////////////按钮功能////////////////////////////////
    /// </summary>
    void InitButtons()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (null != m_allButtons[i])
            {
                // The button's enum position is passed as the index, so one handler serves every
                // button.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButtons;
            }
        }
    }

    void Ondestroy()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (null != m_allButtons[i])
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButtons;
            }
        }   
    }

    void TriggerButtons(GameObject go, int iIndex)
    {
        // BT_Close has no case of its own and falls to default, as does any other index.
        ButtonType type = (ButtonType)iIndex;
        switch (type)
        {
            case ButtonType.BT_SelectSuiPian:
                {
                    int iLianXu = CGameWorld.MainRole().GetSaveAttr((int)RoleAttributeType.ACTIVITY_QIYUAN);
                    // With MAX_BUTTON_NUM equal to 10 this takes the tens digit: a saved value of
                    // 1234 gives 34 % 10... precisely 1234 % 100 = 34, then 34 / 10 = 3.
                    int iSaveDay = iLianXu % 100 / MAX_BUTTON_NUM;
                    // Changing the creature is refused once one is chosen and the tens-digit
                    // counter is above zero.
                    if (null != m_selRole && iSaveDay > 0)
                    {
                        IcMessageQueue.PushMessage(Language.Get("TextDayAlreadySelect"));
                        break;
                    }

                    if (null == m_selectServantParent || null == m_selectServantPrefab)
                        break;

                    // Opens the servant picker as a child; the choice comes back later through
                    // UpdateSelectedRole.
                    GameObject select = CUtil.AddChild(m_selectServantParent, m_selectServantPrefab);
                    IcServantSelect script = select.GetComponent<IcServantSelect>();
                    if (null != script)
                    {
                        script.SelectType = EServantSelectType.Type_Servant;
                        script.UpdateInfo();
                    }
                }
                break;

            case ButtonType.BT_QiYuqn:
                {
                    SetQiYuan();
                }
                break;

            case ButtonType.BT_GuiZeShuoMing:
                {
                    // The rule type is only set when the rules window was actually created.
                    IcRuleCheck script = IcRuleCheck.CreateInstance();
                    if (null != script)
                        CGameWorld.GetUIDataManager().ruleType = ERule_Type.ERT_QiYuan;

                }
                break;

            case ButtonType.BT_BoxTong:
            case ButtonType.BT_BoxYin:
            case ButtonType.BT_BoxJin:
                // The three box buttons are wired but do nothing here.
                break;
            case ButtonType.BT_QiYuanNormal:
            case ButtonType.BT_QiYuanGem:
                {
                    ClickSelectCard(iIndex);
                }
                break;
            case ButtonType.BT_QiYuanLeave:
                {
                    if (null != m_qiYuanPanel)
                    {
                        m_qiYuanPanel.SetActive(false);
                    }
                }
                break;

            default:
                {
                    // Closes the whole screen, clears the shared selection and asks the activity
                    // panel manager to refresh its tip.
                    CUtil.Destroy(gameObject);
                    CGameWorld.GetUIDataManager().SelectRole = null;
                    IcActivityPanelManager script = IcCommonUIManager.Instance.ActivityManage;
                    if (null != script)
                    {
                        script.SetTip();
                    }
                }
                break;
        }
    }

    //碎片名称
    string SuiPianName
    {
        set
        {
            if (null != m_suiPianName)
            {
                m_suiPianName.text = value;
            }
        }
    }
    //碎片图片
    string SuiPianIcon
    {
        set
        {
            if (null != m_suiPianIcon)
            {
                m_suiPianIcon.spriteName = value;
            }
        }
    }
    /// <summary>
    /// Called after the picker closes; keeps the previous m_selRole when the shared selection is
    /// null, and shows the prompt and question icon only when there is still no role.
    /// </summary>
    public void UpdateSelectedRole()
    {
        if (CGameWorld.GetUIDataManager().SelectRole != null)
        {
            m_selRole = CGameWorld.GetUIDataManager().SelectRole.GetRoleInfo();
        }

        if (m_selRole == null)
        {
            SuiPianName = Language.Get("TextSelectDebris");
            SuiPianIcon = "icon_question";
            return;
        }

        //name
        SuiPianName = string.Format(Language.Get("FormatDebris"), m_selRole.QualityName);
        //icon
        CIsItem missItem = CGameWorld.GetItemManager().Search(m_selRole.GetNeedDebrisTypeId());
        if (missItem != null)
        {
            SuiPianIcon = missItem.IconSprite;
        }
    }

    /// <summary>
    /// 初始设置选中生灵
    /// </summary>
    void SetSelectedRole()
    {
        int iLianXu = CGameWorld.MainRole().GetSaveAttr((int)RoleAttributeType.ACTIVITY_QIYUAN);
        // The creature type id is stored above the two lowest digits: 1234 gives 12; 0 means
        // nothing chosen yet.
        int iServantType = iLianXu / 100;
        if (iServantType == 0)
        {
            SuiPianName = Language.Get("TextSelectDebris");
            SuiPianIcon = "icon_question";
            return;
        }

        //生灵
        m_selRole = CGameWorld.GetRoleManager().FindCreatureTP(iServantType);
        if (m_selRole != null)
        {
            SuiPianName = string.Format(Language.Get("FormatDebris"), m_selRole.QualityName);
            CIsItem missItem = CGameWorld.GetItemManager().Search(m_selRole.GetNeedDebrisTypeId());
            if (missItem != null)
            {
                SuiPianIcon = missItem.IconSprite;
            }
        }
    }
    /// <summary>
    /// /////////////////////////////刷新数值////////////////////////////////
    /// </summary>
    void Update()
    {
        if (null != m_regulator && m_regulator.IsReady())
        {
            //更新数据值
            UpdateInfos();
        }
    }

    //计时时间
    string RefreshTime
    {
        set
        {
            if (null != m_refreshTime)
            {
                m_refreshTime.text = value;
            }
        }
    }

    //许愿次数
    string QiYuanNum
    {
        set
        {
            if (null != m_qiYuanNum)
            {
                m_qiYuanNum.text = value;
            }
        }
    }

    //更新数据值
    void UpdateInfos()
    {
        int iLianXu = CGameWorld.MainRole().GetSaveAttr((int)RoleAttributeType.ACTIVITY_QIYUAN);
        // Computed but not read further in this method.
        int iDayLimitNum = iLianXu % MAX_BUTTON_NUM + 1;
        int iSaveDay = iLianXu % 100 / MAX_BUTTON_NUM;

        // The counter is shown against a fixed total of 3.
        QiYuanNum = string.Format(Language.Get("FormatQiYuanCount"), iSaveDay, 3);
        int leftTime = CGameWorld.MainRole().GetPlayerDownTime(EPlayerTime.EPlayerTime_QiYuan);
        // A positive cooldown shows the remaining time; zero or less shows the ready text.
        if (leftTime > 0)
        {
            RefreshTime = string.Format("{0} {1}", Language.Get("RECOVER_TIME"), CUtil.GetFromTimeNum(leftTime,false));
        }
        else
        {
            RefreshTime = Language.Get("TextQiYuanTimeOk");
        }
    }

    //宝箱进度条
    float BoxSlider
    {
        set
        {
            if (null != m_boxSlider)
            {
                m_boxSlider.fillAmount = value;
            }
        }
    }

    /// <summary>
    /// -1 means read the count from the saved attribute; any other value is used as given, as
    /// QiYuanReturn does with the server's day.
    /// </summary>
    void UpdateBoxSlider(int iQiYuanDay = -1)
    {
        int iSaveDay = 0;
        if (iQiYuanDay == -1)
        {
            int iLianXu = CGameWorld.MainRole().GetSaveAttr((int)RoleAttributeType.ACTIVITY_QIYUAN);
            // Uses the units digit here, unlike UpdateInfos, which uses the tens digit.
            iSaveDay = iLianXu % MAX_BUTTON_NUM;
        }
        else
        {
            iSaveDay = iQiYuanDay;
        }

        // Fill runs from 0 to 1 over three steps: 1 gives about 0.33, 3 gives 1.0.
        BoxSlider = (float)iSaveDay / 3.0f;
    }

    /// <summary>
    /// 许愿
    /// </summary>
    void SetQiYuan()
    {
        if (null == m_selRole)
        {
            IcMessageQueue.PushMessage(Language.Get("TextSelectDebris"));
            return;
        }
        // The panel only opens when SendQiYuan returns true; on false nothing changes on screen.
        if (!CGameWorld.MainRole().SendQiYuan(m_selRole.GetTypeId(),false))
        {
            return;
        }
        if (null != m_qiYuanPanel)
        {
            m_qiYuanPanel.SetActive(true);
        }

        // Reset happens after the panel is shown, so each wish starts with both cards face down
        // and clickable.
        ClearQiYuanData();
    }

    //清楚数据
    void ClearQiYuanData()
    {
        m_selCardIndex = -1;
        m_iLianXuDay = 0;
        m_iGetNum = 0;
        for (int i = 0; i < MAX_CARD_NUM; i++)
        {
            if (null != m_cardTips[i])
            {
                m_cardTips[i].SetActive(false);
            }
            if (null != m_cardColliders[i])
            {
                m_cardColliders[i].enabled = true;
            }
            if (null != m_cardBacks[i])
            {
                m_cardBacks[i].SetActive(true);
                m_cardBacks[i].transform.localScale = Vector3.one;
            }
            if (null != m_cardFronts[i])
            {
                // Fronts start squashed so the flip can grow them back to full width.
                m_cardFronts[i].transform.localScale = new Vector3(SCALE_X, 1, 1);
            }
        }
    }

    //点击卡片
    void ClickSelectCard(int iIndex)
    {
        if (null == m_selRole)
        {
            return;
        }
        // Clicks are ignored while the game world reports that clicking is blocked.
        if (!CGameWorld.CanClick)
        {
            return;
        }

        bool bIsCancel = false;
        // Any click after the first is sent to the server with the cancel flag set.
        if (m_selCardIndex != -1)       //再次点击
        {
            bIsCancel = true;
        }
        if (m_selCardIndex == -1)   //首次点击
        {
            // The first card picked is remembered until the next reset; later clicks do not change
            // it.
            m_selFirstIndex = iIndex - QIYUAN_NORMAL_NUM;
            
        }
        m_selCardIndex = iIndex - QIYUAN_NORMAL_NUM;

        for (int i = 0; i < MAX_CARD_NUM; i++)
        {
            // Tips appear on every card except the first one picked.
            if (null != m_cardTips[i] && m_selFirstIndex != i)
            {
                m_cardTips[i].SetActive(true);
            }
            // Only the card just clicked loses its collider, so it cannot be clicked again.
            if (null != m_cardColliders[i] && m_selCardIndex==i)
            {
                m_cardColliders[i].enabled = false;
            }
        }

        CGameWorld.MainRole().SendQiYuanToServer(m_selRole.GetTypeId(), bIsCancel);
    }

    //返回卡片数量
    public void QiYuanReturn(int iDay,int iNum)
    {
        m_iLianXuDay = iDay;
        m_iGetNum = iNum;
        SetClickEffect();
        UpdateBoxSlider(m_iLianXuDay);
    }

    void SetClickEffect()
    {
        if (m_selCardIndex == -1)   return;

        int iIndex = m_selCardIndex + QIYUAN_NORMAL_NUM;
        if (null == m_allButtons[iIndex])
            return;

        if (null != m_cardEffect && null != m_cardBacks[m_selCardIndex])
        {
            if (null != m_cardEffect)
            {
                // The click effect is placed at z -10, in front of the card.
                GameObject cardEffect = CUtil.AddChild(m_allButtons[iIndex], m_cardEffect);
                Transform effectAlign = cardEffect.transform as Transform;
                effectAlign.localPosition = new Vector3(0, 0, -10);
                effectAlign.localScale = Vector3.one;
            }

            // Squashes the back to SCALE_X in 0.1 s; when done, iTween calls OnCompleteToFront on
            // this object to show the face.
            iTween.ScaleTo(m_cardBacks[m_selCardIndex], iTween.Hash("x", SCALE_X, "time", 0.1f, "oncomplete", "OnCompleteToFront", "oncompletetarget", this.gameObject));
            // The panel closes three seconds after the flip starts, whether or not the reward slot
            // has been filled.
            this.Invoke("ReturnToCity", 3);
        }
    }

    void OnCompleteToFront()
    {
        if (null != m_cardFronts[m_selCardIndex] && null != m_cardBacks[m_selCardIndex])
        {
            // The back is hidden before the front grows from SCALE_X to full width, completing the
            // flip.
            m_cardBacks[m_selCardIndex].SetActive(false);
            iTween.ScaleTo(m_cardFronts[m_selCardIndex], iTween.Hash("x", 1f, "time", 0.1f));
            if (null != m_selectedEffect)
            {
                m_selectedEffect.SetActive(true);
            }

            // A new slot is added on every flip; ReturnToCity removes them so they do not pile up
            // between wishes.
            GameObject goSlot = CUtil.AddChild(m_cardSlots[m_selCardIndex], m_templateSlot); 
            IcSlot slot = goSlot.GetComponent<IcSlot>() as IcSlot;
            CIsItem missItem = CGameWorld.GetItemManager().Search(m_selRole.GetNeedDebrisTypeId());

            // The slot is filled only when both the slot component and the fragment item are
            // found; otherwise it stays as the template made it.
            if (null != slot && null != missItem)
            {
                slot.ServedObj = missItem;
                slot.Num = m_iGetNum;
                slot.Name = missItem.TrimQualityName;
            }
        }
    }

    //翻牌3秒后退出许愿面板, 清除卡片奖励
    void ReturnToCity()
    {
        if (null != m_qiYuanPanel)
        {
            m_qiYuanPanel.SetActive(false);
        }
        for (int i = 0; i < MAX_CARD_NUM; i++)
        {
            // Clears reward slots of both cards, not only the one picked.
            CUtil.DeleteAllChildren(m_cardSlots[i]);
        }
    }
}
