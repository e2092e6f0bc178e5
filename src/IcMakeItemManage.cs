/*
 * Hosts the equipment crafting panel: four sub-views in m_AllUi (strength, polish, transfer, and
 * an empty view), of which ClickUiButton leaves only the requested one active, plus nine
 * IcMakeItemInfo rows for the selected role's equipment. Role picks arrive through OnSlotSelected
 * and the overridden selection hooks, and item picks through OnItemSelected. Both end in
 * UpdateItem, which hands the item to the active sub-view. Network replies return through
 * UpdateStrength, UpdatePolished and UpdateMingKe, which close the wait, refresh money and forward
 * to the matching sub-view along with the selected row.
 */
using UnityEngine;

// UI控件

public class IcMakeItemManage : IcFightServantUI
{
    /// <summary>
    /// These are indices into m_AllUi and m_itemOperateButtons. ID_UI_EMPTY is the view for a role
    /// without equipment and is never stored in m_iNowUiIndex.
    /// </summary>
    private const int ID_UI_STRENGTH = 0;
    private const int ID_UI_POLISHED = 1;
    private const int ID_UI_MINGKE = 2;
    private const int ID_UI_EMPTY = 3;
    private const int MAX_UI_NUM = 4;

    //  武将
    public GameObject m_slot = null;
    public GameObject[] m_AllUi = new GameObject[MAX_UI_NUM];
    /// <summary>
    /// Holds the last non-empty sub-view shown. UpdateRole returns to it when leaving the empty
    /// view.
    /// </summary>
    private int m_iNowUiIndex;
    /// <summary>
    /// Holds the last index passed to ClickUiButton, empty included. Starting at ID_UI_EMPTY lets
    /// the first role with equipment switch to m_iNowUiIndex.
    /// </summary>
    private int m_iOldUiIndex = ID_UI_EMPTY;

    [SerializeField] private IcMoneyInfoUI m_moneyInfo = null;
    // 道具栏
    IcMakeItemInfo[] m_oItemInfo = new IcMakeItemInfo[9]; 

    [SerializeField] private GameObject m_items = null;
    [SerializeField] private GameObject m_item = null;
    [SerializeField] private UISprite m_itemSprite = null;
    /// <summary>
    /// The selected item's row component. Strength replies re-init it, and polish and transfer
    /// replies pass it on.
    /// </summary>
    IcMakeItemInfo m_pObjItem = null;
    [SerializeField]
    private UIDraggablePanel m_itemsDraggablePanel;
    [SerializeField] 
    UISprite m_selectButtonbg;
    [SerializeField] 
    UISprite m_selectButtonEffect;
    // 当前选择
    public IcRole m_pNowRole = null;
    public CIsObject m_pNowItem = null;
    //下方按钮操作区域
    [SerializeField]
    private GameObject[] m_itemOperateButtons = new GameObject[MAX_UI_NUM];


    [SerializeField]
    GameObject m_jumpButton;

    void Start()
    {
        // Startup order: subscribe, build rows, servant UI, pick servant 0, money, jump button.
        // InitTrigger then opens a sub-view, which also loads the role and its items.
        IcCommonUIManager.Instance.OnSlotSelected += new IcCommonUIManager.SlotSelectedDelegate(OnSelectedSlot);
        IcCommonUIManager.Instance.OnItemSelected += new IcCommonUIManager.ItemSelectedDelegate(SetClickItemEffect);
        InitItems();
        UpdateServantUI();
        InitServant(0);
        UpdateMoney();
        InitJumpButton();
        InitTrigger();
        IcCommonUIManager.Instance.MakeItemManage = this;
    }

    void OnDestroy()
    {
        // Unsubscribes both handlers and clears the MakeItemManage reference set in Start.
        if (IcCommonUIManager.Instance.OnSlotSelected != null)
        {
            IcCommonUIManager.Instance.OnSlotSelected -= OnSelectedSlot;
        }
        if (IcCommonUIManager.Instance.OnItemSelected != null)
        {
            IcCommonUIManager.Instance.OnItemSelected -= SetClickItemEffect;
        }
        IcCommonUIManager.Instance.MakeItemManage = null;
    }

    // 关闭面板
    void ClosePanel()
    {
        IcCommonUIManager.Instance.StrengthTip = false;
        IcCommonUIManager.Instance.DeleteWindow("makenewpanel");
		IcCommonUIManager.Instance.SetWindow( IcCommonUIManager.Instance.GetMapType(), true);
    }

    #region  update

    public void UpdateMoney()
    {
        if (null != m_moneyInfo)
        {
            m_moneyInfo.UpdateMoney();
        }
    }

    // 某武将被选中
    public void UpdateRole(IcRole pRole)
    {
        if (pRole == null)
        {
            return;
        }
        // The same role id returns early. Because m_pNowRole is set before ClickUiButton, the
        // nested UpdateSelcectRole call back into UpdateRole from ClickUiButton stops here instead
        // of looping.
        if (m_pNowRole != null && m_pNowRole.GetId() == pRole.GetId())
        {
            return;
        }

        m_pNowRole = pRole;
        UpdateRoleItem();

        // A role without equipment gets the empty view. A role with equipment changes view only
        // when coming from the empty view, going back to m_iNowUiIndex.
        if (!m_pNowRole.IsHaveItem())
        {
            ClickUiButton(ID_UI_EMPTY, m_pNowRole, null);
        }
        else if (m_iOldUiIndex == ID_UI_EMPTY)
        {
            ClickUiButton(m_iNowUiIndex, m_pNowRole, null);
        }
    }

    // 强化
    public void ShowStrengthUi(IcRole pRole = null, CIsObject pItem = null)
    {
        ClickUiButton(ID_UI_STRENGTH, pRole,pItem);
    }

    // 洗练
    public void ShowWashsUi(IcRole pRole = null, CIsObject pItem = null)
    {
        ClickUiButton(ID_UI_POLISHED, pRole, pItem);
    }

    // 明可转移
    public void ShowTranferUi( IcRole pRole = null, CIsObject pItem = null)
    {
        ClickUiButton(ID_UI_MINGKE, pRole, pItem);
    }

    public void ClickShowStrengthUi()
    {
        ShowStrengthUi(m_pNowRole,m_pNowItem);
    }

    public void ClickShowWashsUi()
    {
        ShowWashsUi(m_pNowRole, m_pNowItem);
    }

    private void ClickShowTranferUi()
    {
        ShowTranferUi(m_pNowRole, m_pNowItem);
    }

    void InitTrigger()
    {
        // gotoTarget picks the opening sub-view once and is then reset to EMD_None, so a later
        // opening without a target defaults to strength.
        switch (IcCommonUIManager.Instance.gotoTarget)
        {
            case EMaterialDefault.EMD_MakeXiLian:
                ShowWashsUi();
                break;

            case EMaterialDefault.EMD_MakeMingKe:
                ShowTranferUi();
                break;

            default:
                ShowStrengthUi();
                break;
        }
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
    }

    void ClickUiButton(int index, IcRole pRole, CIsObject pItem)
    {
        m_iOldUiIndex = index;
        GameObject pUi = null;
        for (int i = 0; i < MAX_UI_NUM; ++i)
        {
            pUi = m_AllUi[i];
            if (null != pUi)
            {
                if (i == index)
                {
                    // The empty view is shown but not remembered, so the next role with equipment
                    // can return to the previous sub-view.
                    if (i != ID_UI_EMPTY)
                    {
                        m_iNowUiIndex = i;
                    }
                    pUi.gameObject.SetActive(true);
                }
                else
                {
                    pUi.gameObject.SetActive(false);
                }
            }
        }

        // For a real sub-view, the button highlight moves, a null role falls back to FightRole,
        // and the role and its rows are refreshed, with pItem preselected if it is equipped.
        if (index != ID_UI_EMPTY)
        {
            SetSelectButtonEffect(index);

            if (pRole == null)
            {
                pRole = CGameWorld.FightRole();
            }

			UpdateSelcectRole(pRole);
            UpdateRoleItem(pItem);
			SetClickEffect(pRole);
        }
    }

    // 更新当前界面
    public void UpdateMakeItem()
    {
        if (m_pNowRole != null && m_pNowItem != null)
        {
            ClickUiButton(m_iNowUiIndex, m_pNowRole, m_pNowItem);
        }
    }

    // 更新item所在画面
    void UpdateItem(int iIndex, CIsObject pObject)
    {
        // The item is stored even for the empty view, where no sub-view is updated.
        m_pNowItem = pObject;
        switch (iIndex)
        {
            case ID_UI_STRENGTH: 
                m_AllUi[ID_UI_STRENGTH].GetComponent<IcStrengthUi>().UpdateItem(this, pObject, m_pNowRole);
                break;

            case ID_UI_POLISHED: 
                m_AllUi[ID_UI_POLISHED].GetComponent<IcPolishedUi>().UpdateItem(this, pObject, m_pNowRole);
                break;

            case ID_UI_MINGKE:
                m_AllUi[ID_UI_MINGKE].GetComponent<IcTransferUi>().UpdateItem(this, pObject, m_pNowRole);
                break;

            default:
                break;
        }
    }

	// 武将头像点击
    private void OnSelectedSlot(GameObject go, object pObject)
    {
        // Only role payloads are handled; other slot selections are ignored.
        if (pObject is IcRole)
        {
            SetClickEffect(go, pObject as IcRole);
        }
    }

    public override void SetClickEffect(GameObject go, IcRole role)
    {
        base.SetClickEffect(go, role);

        UpdateRole(role);
    }

    public override void UpdateSelcectRole(IcRole role)
    {
        base.UpdateSelcectRole(role);

        UpdateRole(role);
    }
	
    public override void UpdateServantUI()
    {
        base.UpdateServantUI();
    }

    private void UpdateItemUI()
    {
        if (null != m_itemSprite)
        {
            // Parks the highlight under this panel. InitItems calls this before deleting rows,
            // because SetClickItemEffect may have parented the sprite under one of them.
            m_itemSprite.cachedTransform.parent = this.transform; ;
            m_itemSprite.enabled = false;
            m_itemSprite.enabled = true;
        }
    }

    // 道具点击
    public virtual void SetClickItemEffect(GameObject go, object pItem)
    {

        if (m_itemSprite != null)
        {
            // The highlight moves under the clicked row at a fixed offset and size, and is toggled
            // off and on after the reparent.
            m_itemSprite.cachedTransform.parent = go.transform;
            m_itemSprite.cachedTransform.localPosition = new Vector3(0, -57, 0);
            m_itemSprite.cachedTransform.localScale = new Vector3(336, 114, 1);
            m_itemSprite.enabled = false;
            m_itemSprite.enabled = true;
        }
        // A payload that is not a CIsObject leaves m_pNowItem null, and the active sub-view is
        // then given null.
        m_pNowItem = pItem as CIsObject;
        m_pObjItem = go.GetComponent<IcMakeItemInfo>();

        UpdateItem(m_iNowUiIndex, m_pNowItem);
    }

    public void InitItems()
    {
        UpdateItemUI();

        if (null != m_items)
        {
            CUtil.DeleteAllChildren(m_items);
        }

        if (m_item == null
            || m_itemSprite == null
            )
        {
            return;
        }

        // Nine rows are stacked 120 units apart, from y = 0 down to y = -960, and stay inactive
        // until UpdateRoleItem fills them.
        for (int i = 0; i < 9; ++i)
        {
            GameObject obj = CUtil.AddChild(m_items, m_item);
            obj.transform.localPosition = new Vector3(0, i * -120, 0);
            obj.SetActive(false);
            m_oItemInfo[i] = obj.GetComponent<IcMakeItemInfo>();
        }
    }

    public void UpdateRoleItem(CIsObject pClickItem = null)
    {
        if (m_itemsDraggablePanel != null)
        {
            // The scroll position is reset before rows are refilled.
            m_itemsDraggablePanel.ResetPosition();
            m_itemsDraggablePanel.MoveRelative(new Vector3(0, 0, 0));
        }


        // Reads equip slots 0 to 8, so GetAllItem must return at least nine entries, and
        // m_pNowRole must already be set.
        CIsObject[] items = m_pNowRole.GetEquipBox().GetAllItem();

        int iEquipInfoIndex = -1;
        CIsObject pItemObject = null;
        IcMakeItemInfo pMakeItemInfo = null;
        int nShowIndex = 0;
        int nSelShowIndex = 0;
        // Non-empty slots fill rows from the top without gaps. nShowIndex advances only on an
        // item, so a row activated for an empty slot is reused. Example: slots 2 and 5 hold X and
        // Y and Y is clicked, so X goes to row 0, Y to row 1, nSelShowIndex = 1 and
        // iEquipInfoIndex = 5. With no click, the first item on row 0 is chosen.
        for (int i = 0; i < 9; ++i)
        {
            pMakeItemInfo = m_oItemInfo[nShowIndex];
            if (null == pMakeItemInfo)
            {
                continue;
            }

            pMakeItemInfo.gameObject.SetActive(true);
            pItemObject = items[i];
            if (pItemObject != null)
            {
                pMakeItemInfo.InitData(pItemObject);
                nShowIndex++;
                if (pClickItem == null && iEquipInfoIndex < 0)
                {
                    iEquipInfoIndex = i;
                }
                else if( pClickItem == pItemObject )
                {
                    nSelShowIndex = nShowIndex-1;
                    iEquipInfoIndex = i;
                }
            }
        }

        // Rows past the last item are hidden.
        for (; nShowIndex < 9; ++nShowIndex)
        {
            pMakeItemInfo = m_oItemInfo[nShowIndex];
            if (null == pMakeItemInfo)
            {
                continue;
            }

            pMakeItemInfo.gameObject.SetActive(false);
            
        }

        // If nothing can be selected (no items, or pClickItem not equipped), the highlight is
        // hidden and the sub-view gets null. Otherwise the chosen row is selected as if clicked.
        if (iEquipInfoIndex < 0)
        {
            m_itemSprite.enabled = false;
            UpdateItem(m_iNowUiIndex, null);
        }
        else
        {
            SetClickItemEffect(m_oItemInfo[nSelShowIndex].gameObject, items[iEquipInfoIndex]);
        }
    }

    /// 强化一次
    public void ClickStrength()
    {
        m_AllUi[ID_UI_STRENGTH].GetComponent<IcStrengthUi>().ClickStrength();
    }

    /// 一键强化
    public void ClickStrengthOne()
    {
        m_AllUi[ID_UI_STRENGTH].GetComponent<IcStrengthUi>().ClickStrengthOne();
    }

    /// 洗练一次
    public void ClickPolished()
    {
        m_AllUi[ID_UI_POLISHED].GetComponent<IcPolishedUi>().ClickPolished();
    }

    /// 一键洗练
    public void ClickQuickPolished()
    {
        m_AllUi[ID_UI_POLISHED].GetComponent<IcPolishedUi>().ClickQuickPolished();
    }

    #endregion

    void SetSelectButtonEffect( int index )
    {
        // Moves both highlight sprites under the button for index. A missing button leaves them
        // where they were.
        for( int i=0; i< MAX_UI_NUM; ++i )
        {
            if (m_itemOperateButtons[i] != null && index == i)
            {
                m_selectButtonbg.cachedTransform.parent = m_itemOperateButtons[i].transform;
                m_selectButtonEffect.cachedTransform.parent = m_itemOperateButtons[i].transform;
                m_selectButtonbg.cachedTransform.localPosition = Vector3.zero;
                m_selectButtonEffect.cachedTransform.localPosition = Vector3.zero;
            }
        }
    }

    #region 网络连接相关
    // 开始等待
    public void BeginWait()
    {
        // EndWait is registered as this wait's end callback, which re-runs the current sub-view
        // through UpdateMakeItem.
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeMakeItem, new IcWaitConnect.EndWait(EndWait));
    }

    // 关闭等待
    public void CloseWait()
    {
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeMakeItem);
    }

    // 等待结束回调
    public void EndWait()
    {
        UpdateMakeItem();     // 界面更新
    }

    public void UpdateStrength(CIsObject pItem, int iAddLvl)
    {
        // The wait is closed and money refreshed before the sub-view handles the reply.
        CloseWait();
        UpdateMoney();

        m_AllUi[ID_UI_STRENGTH].GetComponent<IcStrengthUi>().UpdateStrength(pItem, iAddLvl);

        // Re-inits the selected row so its name and ZhanLi line reflect pItem.
        if (null != m_pObjItem && pItem != null)
        {
            m_pObjItem.InitData(pItem);
        }
    }

    public void UpdatePolished(CG_CmdPacket pPacket)
    {
        CloseWait();
        UpdateMoney();

        m_AllUi[ID_UI_POLISHED].GetComponent<IcPolishedUi>().UpdatePolished(pPacket, m_pObjItem);
    }

    public void UpdateMingKe(CG_CmdPacket pPacket)
    {
        CloseWait();
        UpdateMoney();

        m_AllUi[ID_UI_MINGKE].GetComponent<IcTransferUi>().MingKeReturn(pPacket, m_pObjItem);
    }


    #endregion

    void InitJumpButton()
    {
        if (m_jumpButton != null)
        {
            // The assignment replaces any onClick already set on the button.
            UIEventListener.Get(m_jumpButton).onClick = TriggerBackButton;
        }
    }

    void TriggerBackButton(GameObject go)
    {
        // 跳转至装备界面
        JumpToOtherPanel("makenewpanel", "equippanel");
    }
}
