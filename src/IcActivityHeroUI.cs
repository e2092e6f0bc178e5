/*
 * Shows one hero trial panel. SetBaseInfo picks the trial by index, fills the title, condition and
 * remaining count, and loads that trial's list of entries, one per difficulty. The difficulty
 * buttons wired in Start share that list with SetClickEffect and SetShowEffect, which label, grey
 * out or disable each button by comparing its open level with the role level. Choosing a
 * difficulty moves the highlight sprite, rebuilds the reward slots from the map's award ids and
 * stores the current entry; the march button checks that entry against weekday and level before
 * opening the select panel. SetBaseInfo must run before any difficulty is clicked, since the click
 * handler reads the list's Count directly.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class IcActivityHeroUI : MonoBehaviour
{
    [SerializeField]
    private UIAtlas m_buttonAtlas;

    [SerializeField]
    private UILabel m_title;

    [SerializeField]
    private UILabel m_condition;

    [SerializeField]
    private UILabel m_leftNum;

    /// <summary>
    /// Entries for the chosen trial, indexed by EShiLianDongKouDiff values and filled by
    /// SetBaseInfo; any entry may be null, and each use checks for that.
    /// </summary>
    private List<stHeroShiLianInfo> m_allShiLian;

    [SerializeField]
    private GameObject m_closeButton;          // 关闭按钮

    [SerializeField]
    private GameObject m_chuZhengButton;       // 选择该关卡

    [SerializeField]
    private IcActivityYuanZhengSelectUI m_selectUI;

    [SerializeField]
    private UISprite m_effect;                 // 点击按钮的效果

    [SerializeField]
    private GameObject m_slotParent;           // slot的父对象

    [SerializeField]
    private GameObject m_slotPrefab;           // slot的预制对象

    /// <summary>
    /// Trial index set by SetBaseInfo; while it stays -1, TriggerChuZhengButton returns without
    /// doing anything.
    /// </summary>
    private int m_iIndex = -1;

    /// <summary>
    /// Entry of the selected difficulty, set by UpdateInfo and read when the march button is
    /// pressed.
    /// </summary>
    private stHeroShiLianInfo m_pNowShiLian;

    [SerializeField]
    private GameObject m_infoParent;           // info的父对象

    [SerializeField]
    private GameObject m_infoChild;            // info的子对象 -- 装备Prefab

    [SerializeField]
    private GameObject m_propChild;            // info的子对象 -- 道具Prefab

    /// <summary>
    /// m_showLabs, m_diffButton and m_diffCollider are parallel arrays: slot i belongs to
    /// difficulty i in m_allShiLian.
    /// </summary>
    [SerializeField]
    private UILabel[] m_showLabs = new UILabel[4];

    [SerializeField]
    private GameObject[] m_diffButton = new GameObject[4];

    [SerializeField]
    private BoxCollider[] m_diffCollider = new BoxCollider[4];

    /// <summary>
    /// Horizontal spacing between reward slots, used by the centring maths in UpdateInfo.
    /// </summary>
    private const int DISTANCE_X = 150;

    void Awake()
    {
        // Registers the atlas with the UI data manager in Awake, which Unity runs before Start
        // wires the buttons.
        if (m_buttonAtlas != null)
        {
            CGameWorld.GetUIDataManager().SetAtlas(m_buttonAtlas);
        }
    }

	void Start () 
	{
        InitButtons();

        // The select panel starts hidden; TriggerChuZhengButton shows it once every check passes.
        if (m_selectUI != null)
        {
            m_selectUI.gameObject.SetActive(false);
        }
	}

    void OnDestroy()
    {

    }

    /// <summary>
    /// Write-only setter; a missing label is skipped, so a panel without it still works.
    /// </summary>
    string Title
    {
        set
        {
            if(m_title!=null)
            {
                m_title.text=value;
            }
        }
    }

    string Condition
    {
        set
        {
            if (m_condition != null)
            {
                m_condition.text = value;
            }
        }
    }

    string LeftNum
    {
        set
        {
            if (m_leftNum != null)
            {
                m_leftNum.text = value;
            }
        }
    }

    public void SetBaseInfo(int index)
    {
        // The index is stored before the range check, so an out-of-range value is kept and later
        // makes TriggerChuZhengButton return.
        m_iIndex = index;
        if (index < 0 || index >= (int)EHeroShiLian.EHS_Hero_Max)
        {
            return;
        }
        // The first two trials show the role's remaining count from GetDoEven under the hero trial
        // limit type; every other index shows the fixed per-day number S_SHILIAN_MENG_DAY_PER_NUM.
        switch(index)
        {
            case (int)EHeroShiLian.EHS_HeiShi_ZhanXi:
                {
                    Title = Language.Get("TextTieXueShaChang");
                    Condition = Language.Get("Condition_ZhanXi");
                    int iLeft = CGameWorld.MainRole().GetDoEven((int)ERoleLimitType.ERLT_HeroShiLian, (int)EMaterialDefault.EMD_HeroZhanXi);
                    LeftNum = string.Format(Language.Get("FormatDaySurplus"), iLeft);
                    break;
                }
			case (int)EHeroShiLian.EHS_HeiShi_GongXi:
                {
                    Title = Language.Get("TextLieShouZhiYuan");
                    Condition = Language.Get("Condition_GongXi");
                    int iLeftNum = CGameWorld.MainRole().GetDoEven((int)ERoleLimitType.ERLT_HeroShiLian, (int)EMaterialDefault.EMD_HeroGongXi);
                    LeftNum = string.Format(Language.Get("FormatDaySurplus"), iLeftNum);
                    break;
                }
			default:
                {
                    Title = Language.Get("TextShiSiLianMeng");
                    Condition =Language.Get("Condition_WuXing");
					LeftNum = string.Format(Language.Get("FormatDaySurplus"), CItemManager.S_SHILIAN_MENG_DAY_PER_NUM);
                    break;
                }
        }
        m_allShiLian = CGameWorld.GetItemManager().GetShiLianList(index);

        // Selects the first difficulty up front. SetShowEffect below reselects the highest
        // unlocked one, but it returns early when the list holds fewer than ESLDKD_Max entries,
        // and then this first selection stays.
        if (m_diffButton[0] != null)
        {
            TriggerSelectDiffectButton(m_diffButton[0], 0);
        }
        // Greys out and disables locked difficulties before the labels and final selection are
        // set.
        SetClickEffect();

        SetShowEffect();
        
    }
    /// <summary>
    /// 设置按钮上的显示效果
    /// </summary>
    void SetShowEffect()
    {
        // The four difficulties below are read by fixed index, so a shorter list skips all
        // labelling.
        if (m_allShiLian.Count < (int)EShiLianDongKouDiff.ESLDKD_Max)
        {
            return;
        }
        int iRoleLvl = CGameWorld.MainRole().GetLevel();

        // Each unlocked difficulty overwrites iIndex, so after the checks it holds the highest
        // unlocked one, or 0 if none. Example: open levels 10, 30, 50, 70 and role level 40 give
        // PuTong and DiYu plain labels, iIndex ends at DiYu, and LianYu and the fourth show their
        // open level on a second line.
        int iIndex = 0;
        if (m_allShiLian[(int)EShiLianDongKouDiff.ESLDKD_PuTong] != null && 
            m_showLabs[(int)EShiLianDongKouDiff.ESLDKD_PuTong]!=null)
        {
            if (m_allShiLian[(int)EShiLianDongKouDiff.ESLDKD_PuTong].m_iOpenLvl <= iRoleLvl)
            {
                m_showLabs[(int)EShiLianDongKouDiff.ESLDKD_PuTong].text = Language.Get("TextShiLianPuTong");
                iIndex = (int)EShiLianDongKouDiff.ESLDKD_PuTong;
            }
            else
            {
                // A locked label shows the difficulty name, then the formatted open level on a new
                // line.
                m_showLabs[(int)EShiLianDongKouDiff.ESLDKD_PuTong].text = string.Format("{0}\n{1}",Language.Get("TextShiLianPuTong"),string.Format(Language.Get("TextOpenLvl"), m_allShiLian[(int)EShiLianDongKouDiff.ESLDKD_PuTong].m_iOpenLvl));
            }
        }

        if (m_allShiLian[(int)EShiLianDongKouDiff.ESLDKD_DiYu] != null &&
            m_showLabs[(int)EShiLianDongKouDiff.ESLDKD_DiYu] != null)
        {
            if (m_allShiLian[(int)EShiLianDongKouDiff.ESLDKD_DiYu].m_iOpenLvl <= iRoleLvl)
            {
                m_showLabs[(int)EShiLianDongKouDiff.ESLDKD_DiYu].text = Language.Get("TextShiLianDiYu");
                iIndex = (int)EShiLianDongKouDiff.ESLDKD_DiYu;
            }
			else
            {
				m_showLabs[(int)EShiLianDongKouDiff.ESLDKD_DiYu].text = string.Format("{0}\n{1}", Language.Get("TextShiLianDiYu"), string.Format(Language.Get("TextOpenLvl"), m_allShiLian[(int)EShiLianDongKouDiff.ESLDKD_DiYu].m_iOpenLvl));
            }
        }

        if (m_allShiLian[(int)EShiLianDongKouDiff.ESLDKD_LianYu] != null &&
            m_showLabs[(int)EShiLianDongKouDiff.ESLDKD_LianYu] != null)
        {
            if (m_allShiLian[(int)EShiLianDongKouDiff.ESLDKD_LianYu].m_iOpenLvl <= iRoleLvl)
            {
                iIndex = (int)EShiLianDongKouDiff.ESLDKD_LianYu;
                m_showLabs[(int)EShiLianDongKouDiff.ESLDKD_LianYu].text = Language.Get("TextShiLianLianYu");
            }
            else
            {
				m_showLabs[(int)EShiLianDongKouDiff.ESLDKD_LianYu].text = string.Format("{0}\n{1}", Language.Get("TextShiLianLianYu"), string.Format(Language.Get("TextOpenLvl"), m_allShiLian[(int)EShiLianDongKouDiff.ESLDKD_LianYu].m_iOpenLvl));
            }
        }

        // Under a parent named "mogong_parent" the fourth difficulty only gets its plain name and
        // never becomes iIndex; clicking it pushes a wait message instead.
        if (m_allShiLian[(int)EShiLianDongKouDiff.ESLDKD_FourthDifficulty] != null &&
            m_showLabs[(int)EShiLianDongKouDiff.ESLDKD_FourthDifficulty] != null && transform.parent.name!= "mogong_parent")
        {
            if (m_allShiLian[(int)EShiLianDongKouDiff.ESLDKD_FourthDifficulty].m_iOpenLvl <= iRoleLvl)
            {
                iIndex = (int)EShiLianDongKouDiff.ESLDKD_FourthDifficulty;
                m_showLabs[(int)EShiLianDongKouDiff.ESLDKD_FourthDifficulty].text = Language.Get("TextShiLianNanDuFour");
            }
            else
            {
				m_showLabs[(int)EShiLianDongKouDiff.ESLDKD_FourthDifficulty].text = string.Format("{0}\n{1}", Language.Get("TextShiLianNanDuFour"), string.Format(Language.Get("TextOpenLvl"), m_allShiLian[(int)EShiLianDongKouDiff.ESLDKD_FourthDifficulty].m_iOpenLvl));
            }
        }
        else if(m_allShiLian[(int)EShiLianDongKouDiff.ESLDKD_FourthDifficulty] != null &&
                m_showLabs[(int)EShiLianDongKouDiff.ESLDKD_FourthDifficulty] != null && //4名挑战者魔宫活动
                transform.parent.name == "mogong_parent")
        {
            m_showLabs[(int)EShiLianDongKouDiff.ESLDKD_FourthDifficulty].text = Language.Get("TextShiLianNanDuFour");
        }
        // Selecting the chosen difficulty updates the highlight, the reward slots and the march
        // button together.
        if (m_diffButton[iIndex] != null)
        {
            TriggerSelectDiffectButton(m_diffButton[iIndex], iIndex);
        }
    }

    /// <summary>
    /// 设置初阵按钮的贴图
    /// </summary>
    /// <param name="iDiff"></param>
    void SetChuZhengButton(int iDiff)
    {
		if (m_chuZhengButton != null)
        {
			// The locked look is applied first and only switched to unlocked when the entry exists
			// and its open level is reached, so out-of-range or null entries stay locked-looking.
			CGameWorld.GetUIDataManager().SetSpritesAtlas(m_chuZhengButton, true);
			if(iDiff < m_allShiLian.Count)
			{
				int iRoleLvl = CGameWorld.MainRole().GetLevel();
				if (m_allShiLian[iDiff] != null && m_allShiLian[iDiff].m_iOpenLvl <= iRoleLvl)
				{
					CGameWorld.GetUIDataManager().SetSpritesAtlas(m_chuZhengButton, false);
				}
			}
        }
    }
    
    /// <summary>
    /// 初始化按钮
    /// </summary>
    void InitButtons()
    {
        // 关闭按钮
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick=TriggerCloseButton;
        }
        // 初阵按钮
        if (m_chuZhengButton != null)
        {
            UIEventListener.Get(m_chuZhengButton).onClick=TriggerChuZhengButton;
        }

        // 选择难度按钮
        for (int i = 0; i < (int)EShiLianDongKouDiff.ESLDKD_Max; ++i)
        {
            if (m_diffButton[i] != null)
            {
                UIEventListener.Get(m_diffButton[i],i).onClickIndex=TriggerSelectDiffectButton;
            }
        }
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    /// <param name="go"></param>
    void TriggerCloseButton(GameObject go)
    {
        CUtil.Destroy(this.gameObject);
    }

    /// <summary>
    /// 初阵
    /// </summary>
    /// <param name="go"></param>
    void TriggerChuZhengButton(GameObject go)
    {
        // With no entry selected there is nothing to march into.
        if (m_pNowShiLian == null)
        {
            return;
        }
        if (m_iIndex < 0 || m_iIndex >= (int)EHeroShiLian.EHS_Hero_Max)
        {
            return;
        }

        // Only the first two trials are gated by weekday; other indexes skip straight to the level
        // check.
        switch (m_iIndex)
        {
            case (int)EHeroShiLian.EHS_HeiShi_ZhanXi: //战熙
                {
                    int iMapId = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_HeroShiLian);
                    System.DateTime date = CGameWorld.GetApp().GetServerTime();  //时间转换为星期
                    // The server date's DayOfWeek, taken as an int, is compared with EWeekDay
                    // members; ZhanXi proceeds only on the days named Sunday, Monday, Wednesday
                    // and Friday, otherwise it pushes a message formatted with the
                    // GetLevelLimitByPanel value.
                    int iWeekDay = System.Convert.ToInt32(date.DayOfWeek);
                    if (iWeekDay != (int)EWeekDay.EWD_Sunday && iWeekDay != (int)EWeekDay.EWD_Moday &&
                        iWeekDay != (int)EWeekDay.EWD_Wednesday && iWeekDay != (int)EWeekDay.EWD_Friday)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("Open_Date_Zhan"), iMapId));
                        return;
                    }
                    break;
                }
            case (int)EHeroShiLian.EHS_HeiShi_GongXi://攻兮
                {
                    int iMapId = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_HeroShiLian);
                    System.DateTime date = CGameWorld.GetApp().GetServerTime();  //时间转换为星期
                    int iWeekDay = System.Convert.ToInt32(date.DayOfWeek);
                    // GongXi proceeds only on the days named Sunday, Tuesday, Thursday and
                    // Saturday.
                    if (iWeekDay != (int)EWeekDay.EWD_Sunday && iWeekDay != (int)EWeekDay.EWD_Tuesday &&
                        iWeekDay != (int)EWeekDay.EWD_Thursday && iWeekDay != (int)EWeekDay.EWD_Saturday)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("Open_Date_Gong"), iMapId));
                        return;
                    }
                    break;
                }  
        }

        // SetChuZhengButton changes only the sprite, not the collider, so this check is what stops
        // a locked difficulty from opening.
        int iRoleLvl = CGameWorld.MainRole().GetLevel();
        if (iRoleLvl < m_pNowShiLian.m_iOpenLvl)//等级不足不能开启
        {
			IcMessageQueue.PushMessage(string.Format(Language.Get("FormatOpenLvl"), m_pNowShiLian.m_iOpenLvl));
            return;
        }

        // The select panel is shown before it receives the entry to display.
        if (m_selectUI != null)
        {
            m_selectUI.gameObject.SetActive(true);
            m_selectUI.ShowShiLianInfo(m_pNowShiLian);
        }
    }

    /// <summary>
    /// 选择难度
    /// </summary>
    /// <param name="go"></param>
    void TriggerSelectDiffectButton(GameObject go, int iIndex)
    {
        if (go == null)
        {
            return;
        }

        // The mogong fourth difficulty only reports a wait message and keeps the current highlight
        // and rewards.
        if(iIndex== (int)EShiLianDongKouDiff.ESLDKD_FourthDifficulty && transform.parent.name== "mogong_parent") //4名挑战者魔宫活动
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("TextPleaseWaitOpen")));
            return;
        }

        // A difficulty without an entry leaves the highlight, rewards and march button unchanged.
        if (iIndex >= m_allShiLian.Count)
        {
            return;
        }
        // 设置按钮光效
        SetButtonEffect(go);

        UpdateInfo(iIndex);

        SetChuZhengButton(iIndex);
    }

    /// <summary>
    /// 设置点击按钮效果
    /// </summary>
    /// <param name="go"></param>
    void SetButtonEffect(GameObject go)
    {
        if (m_effect != null)
        {
            // Reparents the highlight under the clicked button and centres it there;
            // MakePixelPerfect then resizes it to its sprite.
            m_effect.cachedTransform.parent = go.transform;
            m_effect.cachedTransform.localPosition = Vector3.zero;

            m_effect.MakePixelPerfect();
        }
    }

    /// <summary>
    /// 更新信息
    /// </summary>
    void UpdateInfo(int iDiffic)
    {
        if (m_slotParent == null || m_slotPrefab == null)
        {
            return;
        }
       
        if (m_allShiLian == null || m_allShiLian.Count <= iDiffic)
        {
            return;
        }
        m_pNowShiLian = m_allShiLian[iDiffic];
        if (m_pNowShiLian == null)
        {
            return;
        }

        // Old slots are cleared after the entry is found but before the map lookup, so a missing
        // map setting leaves the reward area empty.
        CUtil.DeleteAllChildren(m_slotParent);
        IcMapSetting pSetting = CGameWorld.GetSceneManager().GetMapSetting(m_pNowShiLian.m_iMapId);
        if (pSetting == null)
        {
            return;
        }

        // The first pass counts only ids that resolve to items, so the second pass can centre
        // exactly that many slots.
        int iItemNum = 0;
        for(int i=0;i<VisualDefine.MAX_DROP_ITEM_IN_MAP;++i)
        {
            int iItemId = pSetting.m_awardItemId[i];
            CIsItem pItem = CGameWorld.GetItemManager().Search(iItemId);
            if (pItem == null)
            {
                continue;
            }
            iItemNum++;
        }


        // This pass walks every id and places each existing item in the next slot position.
        int iIndex = 0;
        for (int i = 0; i < VisualDefine.MAX_DROP_ITEM_IN_MAP; ++i)
        {
            int iItemId = pSetting.m_awardItemId[i];
            CIsItem pItem = CGameWorld.GetItemManager().Search(iItemId);
            if (pItem == null)
            {
                continue;
            }

            GameObject go = CUtil.AddChild(m_slotParent, m_slotPrefab);

            // An odd count centres the middle slot at 0: 3 items give x = -150, 0, 150. An even
            // count adds half a spacing: 4 items give (i-2)*150+75 = -225, -75, 75, 225.
            if (iItemNum % 2 != 0)              //奇数个道具
            {
                go.transform.localPosition = new Vector3((iIndex - iItemNum / 2) * DISTANCE_X, 0, 0);
            }
            else                                 //偶数个道具
            {
                go.transform.localPosition = new Vector3((iIndex - iItemNum / 2) * DISTANCE_X + 75, 0, 0);
            }
            iIndex++;
            // The slot prefab is expected to carry an IcSlot, which shows the item with its
            // quality name in info mode.
            IcSlot pSlot = go.GetComponent<IcSlot>();
            pSlot.ServedObj = pItem;
            pSlot.Name = pItem.QualityName;
            pSlot.IsOnInfo = true;
        }
    }

    /// <summary>
    /// 当选择到Slot
    /// </summary>
    /// <param name="go"></param>
    void OnSelectedSlot(GameObject go, object pObj)
    {
        // A debris item is replaced by the item its m_iVNum0 names; if that lookup finds nothing,
        // no panel opens.
        if (pObj is CIsItem)
        {
            var pItem = pObj as CIsItem;
            if (pItem.m_eType == EIsType.EIS_ITEM_DEBRIS)
            {
                pItem = CGameWorld.GetItemManager().Search(pItem.m_iVNum0);
            }
            if (pItem != null)
            {
                // No-prop types and servant debris open the prop panel and all other items open
                // the equipment panel; both are spawned under m_infoParent at z = -100.
                if (CItemDefine.IsNoPropType(pItem.m_eType) || pItem.m_eType == EIsType.EIS_SEVANT_DEBRIS)
                {
                    if (m_propChild != null)
                    {
                        GameObject child = CUtil.AddChild(m_infoParent, m_propChild);
                        child.transform.localPosition = new Vector3(0, 0, -100.0f);

                        IcPropItemUI ui = child.GetComponent<IcPropItemUI>();
                        if (ui != null)
                        {
                            ui.SetInfo(pItem);
                        }
                    }
                        
                }
                else
                {
                    if (m_infoChild != null)
                    {
                        GameObject child = CUtil.AddChild(m_infoParent, m_infoChild);
                        child.transform.localPosition = new Vector3(0, 0, -100.0f);

                        IcEquipItemInfoUi ui = child.GetComponent<IcEquipItemInfoUi>();
                        if (ui != null)
                        {
                            ui.InitItemData(pItem);
                        }
                    }
                }


            }
        }
    }


    /// <summary>
    /// 设置按钮的可点击效果，和是否开放
    /// </summary>
    void SetClickEffect()
    {
        int iRoleLvl = CGameWorld.MainRole().GetLevel();
        for (int i = 0; i < (int)EShiLianDongKouDiff.ESLDKD_Max; ++i)
        {

            if (m_diffButton[i] != null && m_diffCollider != null)
            {
                // Indexes the list only as far as it holds entries.
                if (i < m_allShiLian.Count && m_allShiLian[i] != null)
                {
                    // Unlocked buttons get the normal sprites and an enabled collider; locked ones
                    // get the true-flag sprites and a disabled collider, so they cannot be
                    // clicked. Difficulties without an entry keep their current state.
                    if (m_allShiLian[i].m_iOpenLvl <= iRoleLvl)
                    {
                        CGameWorld.GetUIDataManager().SetSpritesAtlas(m_diffButton[i], false);
                        m_diffCollider[i].enabled = true;
                    }
                    else
                    {
                        CGameWorld.GetUIDataManager().SetSpritesAtlas(m_diffButton[i], true);
                        m_diffCollider[i].enabled = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Forwards a chosen role to the select panel's march data, if that panel is assigned.
    /// </summary>
    public void AddRoleToFightList(IcRole pRole)
    {
        if (null != this.m_selectUI)
        {
            m_selectUI.UpdateChuZhanData(pRole);
        }
    }

}
