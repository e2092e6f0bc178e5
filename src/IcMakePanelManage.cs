/*
 * Runs a tabbed equipment-crafting screen with six tabs: strength, XiLian, MingKe, advance,
 * ShengWu and fuse. Tab buttons and left/right arrows route through OnTriggerButton.
 * RefreshPlayerItemInfo resolves which role and item are shown, rebuilds the equipment slot grid
 * and the model view, and passes the pair to the active tab's sub-panel through SetPanelInfo.
 * Selection is shared with the rest of the UI through the UI data manager's SelectRole and
 * SelectItem. Server replies come back through the Update/Return methods, which close the wait
 * state that BeginWait opened and forward the packet to the cached sub-panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcMakePanelManage : MonoBehaviour {
    /// <summary>
    /// Equals the number of Button_Type values before BT_Max, so the button loops cover every tab,
    /// close and arrow button.
    /// </summary>
    private const int MAX_BUTTON_NUM = 9;
    /// <summary>
    /// Counts only the tab-backed values (strength through fuse), so the panel, effect and sprite
    /// loops never touch the close or arrow indices.
    /// </summary>
    private const int MAX_PANEL_BUTTON_NUM = 6;

    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[(int)Button_Type.BT_Max];
    [SerializeField]
    private GameObject[] m_allPanels = new GameObject[MAX_PANEL_BUTTON_NUM];
    [SerializeField]
    private UISprite[] m_selEffects = new UISprite[MAX_PANEL_BUTTON_NUM];
    [SerializeField]
    private UISprite[] m_allButtonSprits = new UISprite[MAX_PANEL_BUTTON_NUM];

    [SerializeField]
    private GameObject m_selectServantParent;
    [SerializeField]
    private GameObject m_selectServantPrefab;
    [SerializeField]
    private UILabel m_emptyLable;

    /// <summary>
    /// Servant list that the left/right arrows step through. It is reloaded lazily by GetRoleIndex
    /// whenever it is empty.
    /// </summary>
    private List<IcRole> m_allRoles = new List<IcRole>();
    void InitServantRole() {
        m_allRoles = CGameWorld.MainRole().GetServantListByLvl(0);
    }

    private Button_Type m_selType = Button_Type.BT_Strength;

    private bool isDestroy = true;

    IcRole m_selRole = null;
    CIsObject m_selCobj = null;

    /// <summary>
    /// Tab for which the current default item was last chosen. It starts at BT_Max so the first
    /// refresh always picks a default item.
    /// </summary>
    private IcMakePanelManage.Button_Type m_oldSelType = IcMakePanelManage.Button_Type.BT_Max;
    IcNewStrengthUI m_strengthUI = null;
    IcNewPolishedUI m_polishedUI = null;
    IcNewTransferUI m_transferUI = null;
    IcAdvanceItem m_advanceUI = null;
    IcShengWuUI m_shengWuUI = null;
    IcFuseUI m_FuseUI = null;

    [SerializeField]
    private GameObject m_slotParent;
    [SerializeField]
    private GameObject m_slotPrefab;

    private IcSlot m_selRoleSlot = null;
    private IcSlot m_selCobjSlot = null;

    /// <summary>
    /// Local positions of the single role and item slots created by SetSelRole and SetSelCobj.
    /// </summary>
    private Vector3 m_selRoleVector = new Vector3(0, 120, 0);
    private Vector3 m_selCobjVector = new Vector3(0, -40, 0);

    [SerializeField]
    private IcModelView m_modeView;
    /// <summary>
    /// Rebuilds the role's display model before binding it. It does nothing until a role is
    /// resolved, so it only shows something after RefreshPlayerItemInfo has set m_selRole.
    /// </summary>
    public void SetModeView() {
        if (m_selRole == null || null == m_modeView) {
            return;
        }

        IcRole role = m_selRole;
        // The old model is destroyed first so that CreateShow rebuilds it, flagged by whether this
        // role is the current fight role.
        role.DestroyShow();
        role.CreateShow(role == CGameWorld.FightRole());
        m_modeView.role = role;
        m_modeView.RefreshView();

        if (null != m_modeName) {
            m_modeName.text = string.Format("{0} Lv.{1}", role.GetName(), role.GetAttr(22));
        }
    }

    [SerializeField]
    private UILabel m_modeName;

	// Use this for initialization
    void Start() {
        // Order matters here. Listeners and the servant list must exist before InitTriggers,
        // because opening a tab refreshes the view and sets the arrow buttons from m_allRoles.
        InitButtons();
        InitClickSel();

        InitServantRole();

        InitTriggers();
        IcCommonUIManager.Instance.MakePanelManage = this;
    }

    /// <summary>
    /// Opens the tab requested by whoever navigated here, falling back to the strength tab. A null
    /// sender is passed because no button was clicked.
    /// </summary>
    void InitTriggers() {
        EMaterialDefault ret = IcCommonUIManager.Instance.gotoTarget;
        switch (ret) {
            case EMaterialDefault.EMD_MakeXiLian:
                OnTriggerButton(null, (int)Button_Type.BT_XiLian);
                break;
            case EMaterialDefault.EMD_MakeMingKe:
                OnTriggerButton(null, (int)Button_Type.BT_MingKe);
                break;
            case EMaterialDefault.EMD_MakeJinjie:
                OnTriggerButton(null, (int)Button_Type.BT_Advance);
                break;
            case EMaterialDefault.EMD_MakeShengWu:
                OnTriggerButton(null, (int)Button_Type.BT_ShengWu);
                break;
            default:
                OnTriggerButton(null, (int)Button_Type.BT_Strength);
                break;
        }
        // The request is consumed so that a later opening, with no new target, defaults to the
        // strength tab.
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
    }

    void InitClickSel() {
        IcCommonUIManager.Instance.OnSlotSelected += OnSelectedSlot;
    }

    void Clear() {
        m_selCobj = null;
        m_selRole = null;
    }

    /// <summary>
    /// Handles a slot click from any UI. An item switches the edited item for the current tab,
    /// while a role payload opens the servant picker instead of selecting directly.
    /// </summary>
    void OnSelectedSlot(GameObject go, System.Object pObj) {
        if (pObj is CIsObject) {
            CIsObject cObj = (CIsObject)pObj;

            // Comparing by m_oId ignores a second click on the item already shown and avoids a
            // redundant panel refresh.
            if (null != m_selCobj && m_selCobj.m_oId == cObj.m_oId) {
                return;
            }

            CGameWorld.GetUIDataManager().SelectItem = cObj;
            m_selCobj = cObj;
            SetPanelInfo();
        } else if (pObj is IcRole) {
            SetSelectRole();
        }
    }


    public void SetSelectRole() {
        if (null == m_selectServantParent || null == m_selectServantPrefab) {
            return;
        }

        // A new picker instance is added on every call. The picker's own UI decides what happens
        // after a servant is chosen.
        GameObject objRef = CUtil.AddChild(m_selectServantParent, m_selectServantPrefab);

        IcServantSelect thegui = objRef.GetComponent<IcServantSelect>();
        if (null != thegui) {
            thegui.SelectType = EServantSelectType.Type_Servant;
            thegui.UpdateInfo();
        }
    }

    /// <summary>
    /// Drops the cached role and item so the refresh resolves the role again from the UI data
    /// manager's SelectRole, or else from the fight role.
    /// </summary>
    public void SelectRoleUpdateInfo() {
        Clear();
        RefreshPlayerItemInfo();
    }

    void InitButtons() {
        for (int i = 0; i < MAX_BUTTON_NUM; i++) {
            if (null != m_allButtons[i]) {
                // Each button is registered with its array index, and that index is cast back to
                // Button_Type in OnTriggerButton. This keeps array order tied to the enum.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += OnTriggerButton;
            }
        }
    }

    /// <summary>
    /// Mirrors InitButtons and InitClickSel so that the destroyed panel is no longer called through
    /// the shared event or manager reference.
    /// </summary>
    void OnDestroy() {
        for (int i = 0; i < MAX_BUTTON_NUM; i++) {
            if (null != m_allButtons[i]) {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= OnTriggerButton;
            }
        }
        IcCommonUIManager.Instance.OnSlotSelected -= OnSelectedSlot;
        // While isDestroy is set, leaving the screen also clears the shared role selection. The
        // shared item selection is cleared in every case.
        if (isDestroy) {
            CGameWorld.GetUIDataManager().SelectRole = null;
        }
        CGameWorld.GetUIDataManager().SelectItem = null;
        IcCommonUIManager.Instance.MakePanelManage = null;
    }

    /// <summary>
    /// Tabs check their unlock conditions first and return with a message if locked, leaving the
    /// current tab unchanged.
    /// </summary>
    void OnTriggerButton(GameObject go, int index) {
        Button_Type type = (Button_Type)index;
        switch (type) {
            case Button_Type.BT_Strength:
            case Button_Type.BT_XiLian:
            case Button_Type.BT_MingKe:
            case Button_Type.BT_Advance:
            case Button_Type.BT_ShengWu:
            case Button_Type.BT_Fuse:
            {
                    if (type == Button_Type.BT_XiLian) {
                        int level = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_MakeXiLian);
                        if (CGameWorld.MainRole().GetLevel() < level) {
                            IcMessageQueue.PushMessage(string.Format(Language.Get("Open_XiLian_Level"), level));
                            return;
                        }
                    } else if (type == Button_Type.BT_MingKe) {
                        int level = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_MakeMingKe);
                        if (CGameWorld.MainRole().GetLevel() < level) {
                            IcMessageQueue.PushMessage(string.Format(Language.Get("Open_MingKe_Level"), level));
                            return;
                        }
                    } else if (type == Button_Type.BT_Fuse) {
                        if (!IcOpActivityManager.IsOpenUI(EActivityUIType.EWing_Type)) {
                            IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
                            return;
                        }

                        // The fuse tab is gated by a fixed level here, after the activity check,
                        // rather than by the role manager's per-panel limit.
                        int N_level = 50;
                        if (CGameWorld.MainRole().GetLevel() < N_level) {
                            IcMessageQueue.PushMessage(string.Format(Language.Get("Open_Fuse_Level"), N_level));
                            return;
                        }
                    }

                    // Only the panel whose index equals the clicked value is shown, its effect
                    // enabled and its sprite brightened. The others are hidden and dimmed to grey
                    // (0.45). The empty-state panel at index 6 is outside this loop.
                    for (int i = 0; i < MAX_PANEL_BUTTON_NUM; i++) {
                        if (null != m_allPanels[i]) {
                            if (i == index) {
                                m_allPanels[i].SetActive(true);
                                m_selType = type;
                                // m_selType must be set before this refresh, because the refresh
                                // picks the default item, the slot layout and the sub-panel from
                                // the current tab.
                                RefreshPlayerItemInfo();
                                if (null != m_selEffects[i]) {
                                    m_selEffects[i].enabled = true;
                                }
                                if (null != m_allButtonSprits[i]) {
                                    m_allButtonSprits[i].color = Color.white;
                                }
                            }
                            else {
                                m_allPanels[i].SetActive(false);
                                if (null != m_selEffects[i]) {
                                    m_selEffects[i].enabled = false;
                                }
                                if (null != m_allButtonSprits[i]) {
                                    m_allButtonSprits[i].color = new Color(0.45f, 0.45f, 0.45f);
                                }
                            }
                        }
                    }
                    break;
                }
            case Button_Type.BT_Left:
                {
                    // The shared item is cleared so the refresh picks the new role's default item
                    // rather than one that belongs to the previous role.
                    IcRole role = GetSelectRole(true);
                    if (null != role) {
                        CGameWorld.GetUIDataManager().SelectItem = null;
                        RefreshPlayerItemInfo(role);
                    }
                }
                break;
            case Button_Type.BT_Right:
                {
                    IcRole role = GetSelectRole(false);
                    if (null != role) {
                        CGameWorld.GetUIDataManager().SelectItem = null;
                        RefreshPlayerItemInfo(role);
                    }
                }
                break;
            // Covers BT_Close and any unknown index. It only closes the guide tip named
            // makenewpanel.
            default:
            {
                CGameWorld.GetUIDataManager().CloseGuideTipPanel("makenewpanel");
                break;
            }
        }
    }

    /// <summary>
    /// Role resolution order is pRole, then the shared SelectRole, then the fight role. The result
    /// is written back so other screens see the same role.
    /// </summary>
    public void RefreshPlayerItemInfo(IcRole pRole = null) {
        // The fuse tab works without a role or item. It hides the empty-state panel, shows its own
        // panel and refreshes it directly.
        if (m_selType == IcMakePanelManage.Button_Type.BT_Fuse) {
            m_allPanels[MAX_PANEL_BUTTON_NUM].SetActive(false);
            m_allPanels[(int)m_selType].SetActive(true);
            SetPanelInfo();
            return;
        }

        m_selRole = pRole;

        if (m_selRole == null) {
            m_selRole = CGameWorld.GetUIDataManager().SelectRole;
            if (m_selRole == null) {
                m_selRole = CGameWorld.FightRole();
            }
        }

        CGameWorld.GetUIDataManager().SelectRole = m_selRole;

        if (m_selRole == null) {
            return;
        }

        SetRoleEquipList();

        // The shared item is kept across refreshes unless it is missing or the tab changed. For
        // example, going from strength to advance finds m_oldSelType strength ≠ advance, so
        // GetNormalCobj chooses an advance item.
        m_selCobj = CGameWorld.GetUIDataManager().SelectItem;
        if (null == m_selCobj || m_oldSelType != m_selType) {
            m_selCobj = GetNormalCobj();
            CGameWorld.GetUIDataManager().SelectItem = m_selCobj;
            m_oldSelType = m_selType;
        }
        SetModeView();
        // With no item, the empty-state panel replaces the tab panel and the label explains why.
        // ShengWu still re-shows its panel and refreshes it with a null item.
        if (null == m_selCobj) {
            m_allPanels[MAX_PANEL_BUTTON_NUM].SetActive(true);
            m_allPanels[(int)m_selType].SetActive(false);
            if (m_selType == IcMakePanelManage.Button_Type.BT_Advance) {
                m_emptyLable.text = Language.Get("TextNoAdvance");      
            }
            else if (m_selType == IcMakePanelManage.Button_Type.BT_ShengWu) {
                m_emptyLable.text = Language.Get("TextNoShengWu");
                m_allPanels[(int)m_selType].SetActive(true);
                SetPanelInfo();                
            }
            else {
                m_emptyLable.text = Language.Get("TextNoStrength");
                if (m_selType == IcMakePanelManage.Button_Type.BT_XiLian) {
                    IcNewGuideManagerUI.Instance.DeleteFunctionGuide();
                }
            }
        }
        else {
            m_allPanels[MAX_PANEL_BUTTON_NUM].SetActive(false);
            m_allPanels[(int)m_selType].SetActive(true);
            SetPanelInfo();
        }
        // Runs on every path that reaches a role, so the arrows always reflect the newly selected
        // role's place in m_allRoles.
        SetIsShowLeftRightButton();
    }


    /// <summary>
    /// Each tab's sub-panel component is looked up once on the panel whose index equals the tab
    /// value, then cached. Tabs whose panel lacks the component are silently skipped.
    /// </summary>
    void SetPanelInfo() {
        int iPanelIndex = (int)m_selType;
        switch (m_selType) {
            case Button_Type.BT_Strength:
                {
                    if (null == m_strengthUI) {
                        m_strengthUI = m_allPanels[iPanelIndex].GetComponent<IcNewStrengthUI>();
                    }
                    if (null != m_strengthUI) {
                        m_strengthUI.SetInfo(m_selRole, m_selCobj);
                    }
                    break;
                }
            case Button_Type.BT_XiLian:
                {
                    if (null == m_polishedUI) {
                        m_polishedUI = m_allPanels[iPanelIndex].GetComponent<IcNewPolishedUI>();
                    }
                    if (null != m_polishedUI) {
                        m_polishedUI.UpdateInfo(m_selRole, m_selCobj);
                    }
                    break;
                }
            case Button_Type.BT_MingKe:
                {
                    if (null == m_transferUI) {
                        m_transferUI = m_allPanels[iPanelIndex].GetComponent<IcNewTransferUI>();
                    }
                    if (null != m_transferUI) {
                        m_transferUI.SetInfo(m_selRole, m_selCobj);
                    }
                    break;
                }
            case Button_Type.BT_Advance:
                {
                    if (null == m_advanceUI) {
                        m_advanceUI = m_allPanels[iPanelIndex].GetComponent<IcAdvanceItem>();
                    }
                    if (null != m_advanceUI) {
                        m_advanceUI.SetInfo(m_selRole, m_selCobj);
                    }
                    break;
                }
            case Button_Type.BT_ShengWu:
                {
                    if (null == m_shengWuUI) {
                        m_shengWuUI = m_allPanels[iPanelIndex].GetComponent<IcShengWuUI>();
                    }
                    if (null != m_shengWuUI) {
                        m_shengWuUI.SetInfo(m_selRole, m_selCobj);
                    }
                    break;
                }
            case Button_Type.BT_Fuse:
                {
                    if (null == m_FuseUI) {
                        m_FuseUI = m_allPanels[iPanelIndex].GetComponent<IcFuseUI>();
                    }
                    if (null != m_FuseUI) {
                        // The fuse panel refreshes from its own data and is not given the selected
                        // role or item.
                        m_FuseUI.UpdateInfo();
                    }
                    break;
                }
            default:
                break;
        }
    }

    /// <summary>
    /// Returns the neighbour of the current role in m_allRoles, or null at either end or when the
    /// role is not in the list. For example, in a list of three with the role at index 0, left
    /// gives null and right gives index 1.
    /// </summary>
    IcRole GetSelectRole(bool isLeft) {
        int iIndex = GetRoleIndex();

        if (iIndex < 0) {
            return null;
        }

        if (isLeft) {
            iIndex--;
            if (iIndex < 0) {
                return null;
            }
            return m_allRoles[iIndex];
        }

        iIndex++;
        if (iIndex >= m_allRoles.Count) {
            return null;
        }

        return m_allRoles[iIndex];
    }

    /// <summary>
    /// Matches by m_iId rather than by reference, so a role object fetched elsewhere still finds
    /// its place. It returns -1 when there is no role or no match.
    /// </summary>
    int GetRoleIndex() {
        if (m_allRoles.Count == 0) {
            m_allRoles = CGameWorld.MainRole().GetServantListByLvl(0);
        }

        if (m_selRole == null) {
            return -1;
        }

        for (int i = 0; i < m_allRoles.Count; i++) {
            if (m_selRole.m_iId == m_allRoles[i].m_iId) {
                return i;
            }
        }
        return -1;
    }

    void SetIsShowLeftRightButton() {
        int iLeftIndex = (int)Button_Type.BT_Left;
        int iRightIndex = (int)Button_Type.BT_Right;

        if (null == m_allButtons[iLeftIndex] || null == m_allButtons[iRightIndex]) {
            return;
        }

        // Each arrow is shown only when a neighbour exists in that direction, so both are hidden
        // for a role that is not in the list.
        m_allButtons[iLeftIndex].SetActive(GetSelectRole(true) ? true : false);
        m_allButtons[iRightIndex].SetActive(GetSelectRole(false) ? true : false);
    }

    /// <summary>
    /// Picks the item a tab opens with. Advance scans the advance equipment parts in
    /// AdvanceEquipType order, ShengWu scans slots 6 to 8, and every other tab scans slots 0 to 5.
    /// The first occupied slot wins, and null means the empty state.
    /// </summary>
    CIsObject GetNormalCobj() {
        if (m_selRole == null) {
            return null;
        }

        if (m_selType == Button_Type.BT_Advance) {
            for (int i = 0; i < CItemDefine.AdvanceEquipType.Length; ++i) {
                CIsObject obj = m_selRole.GetEquipBox().m_PetItem[(int)CItemDefine.GetPartByType(CItemDefine.AdvanceEquipType[i])];
                if (null != obj && CItemDefine.IsAdvanceType(obj.QueryItem().m_eType)) {
                    // If the first advance type's item is found while its activity is closed, it is
                    // skipped, so a later advance slot is tried as a fallback.
                    if (obj.QueryItem().m_eType == CItemDefine.AdvanceEquipType[0]
                        && !IcOpActivityManager.IsOpenUI(EActivityUIType.EZhuanShuWuQiJingJie)) {
                        continue;
                    }
                    return obj;
                }
            }
        } else if (m_selType == Button_Type.BT_ShengWu) {
            for (int i = 6; i < 9; ++i) {
                CIsObject obj = m_selRole.GetEquipBox().m_PetItem[i];
                if (null != obj) {
                    return obj;
                }
            }
        } else {
            for (int i = 0; i < 6; ++i) {
				CIsObject obj = m_selRole.GetEquipBox().m_PetItem[i];
                if (null != obj) {
					return obj;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Rebuilds the slot grid from scratch on each refresh. Old children are deleted first so slots
    /// from the previous tab or role do not pile up.
    /// </summary>
    void SetRoleEquipList() {
        if (m_selRole == null || m_slotParent == null || m_slotPrefab == null) {
            return;
        }

        CUtil.DeleteAllChildren(m_slotParent);

        GameObject objRef = null;
        switch (m_selType) {
            case Button_Type.BT_Strength:
            case Button_Type.BT_XiLian:
            case Button_Type.BT_MingKe:
                {
                    for (int i = 0; i < 6; i++) {
                        objRef = CUtil.AddChild(m_slotParent, m_slotPrefab);
                        // Two columns at x −163 and 163, with rows 115 apart. For example, i = 3
                        // gives x = −163 + 326·1 = 163 and y = 95 − 1·115 = −20.
                        objRef.transform.localPosition = new Vector3(-163 + 326 * (i % 2), 95 - (i / 2) * 115, 0);
                        SetRoleSlot(objRef.GetComponent<IcSlot>(), i);
                    }
                    break;
               }
            case Button_Type.BT_Advance: {
                    for (int i = 0; i < CItemDefine.AdvanceEquipType.Length; ++i) {
                        objRef = CUtil.AddChild(m_slotParent, m_slotPrefab);
                        // Same two columns with double row spacing. The slot index comes from each
                        // advance type's equipment part, not from the loop counter.
                        objRef.transform.localPosition = new Vector3(-163 + 326 * (i % 2), 95 - (i / 2) * 230, 0);
                        SetRoleSlot(objRef.GetComponent<IcSlot>(), (int)CItemDefine.GetPartByType(CItemDefine.AdvanceEquipType[i]));
                    }
                    break;
                }
            case Button_Type.BT_ShengWu: {
                    for (int i = 6; i < 9; ++i) {
                        objRef = CUtil.AddChild(m_slotParent, m_slotPrefab);
                        // A single column for slots 6 to 8: y = 95, −20, −135.
                        objRef.transform.localPosition = new Vector3(-163, 95 - (i - 6) * 115, 0);
                        SetRoleSlot(objRef.GetComponent<IcSlot>(), i);
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Index must lie in 0 to 8, the equipment box range used here. Empty slots show a localized
    /// part name keyed by EquipPart_ plus the index.
    /// </summary>
    void SetRoleSlot(IcSlot pSlot, int iIndex) {
        if (null == pSlot || iIndex < 0 || iIndex >= 9) {
            return;
        }
        CIsObject cObj = m_selRole.GetEquipBox().m_PetItem[iIndex];
        if (cObj != null) {
            pSlot.ServedObj = cObj;
            pSlot.Index = iIndex;
        } else {
            pSlot.staticLable = Language.Get(string.Format("EquipPart_{0}", iIndex));
            pSlot.ServedObj = null;
        }
    }

    /// <summary>
    /// Creates the role slot once and reuses it afterwards, only rebinding it to the current role.
    /// </summary>
    void SetSelRole() {
        if (m_slotParent == null || m_slotPrefab == null) {
            return;
        }

        if (m_selRole == null) {
            return;
        }

        if (null == m_selRoleSlot) {
            GameObject objRef = CUtil.AddChild(m_slotParent, m_slotPrefab);
            objRef.transform.localPosition = m_selRoleVector;
            m_selRoleSlot = objRef.GetComponent<IcSlot>();
        }

        if ( null != m_selRoleSlot ) {
            m_selRoleSlot.ServedObj = m_selRole;
        }
    }

    void SetSelCobj() {
        SetSelCobj(null);
    }

    /// <summary>
    /// A null argument keeps the current m_selCobj. The item slot is created once, shown read-only,
    /// and destroyed when no item remains.
    /// </summary>
    void SetSelCobj(CIsObject cObj) {
        if (m_slotParent == null || m_slotPrefab == null) {
            return;
        }

        if (m_selRole == null) {
            return;
        }

        m_selCobj = cObj == null ? m_selCobj : cObj;

        if (m_selCobj == null) {
            if (null != m_selCobjSlot) {
                CUtil.Destroy(m_selCobjSlot.gameObject);
            }
            return;
        }

        if (null == m_selCobjSlot) {
            GameObject objRef = CUtil.AddChild(m_slotParent, m_slotPrefab);
            objRef.transform.localPosition = m_selCobjVector;
            m_selCobjSlot = objRef.GetComponent<IcSlot>();
        }

        if (null != m_selCobjSlot) {
            m_selCobjSlot.ServedObj = m_selCobj;
            m_selCobjSlot.IsEnable = false;
        }
        
    }

    /// <summary>
    /// The wait is keyed by EWaitTypeMakeItem, and EndWait is passed as its callback so the view
    /// refreshes when the wait ends.
    /// </summary>
    public void BeginWait() {
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeMakeItem, EndWait);
    }

    public void CloseWait() {
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeMakeItem);
    }

    public void EndWait() {
        RefreshPlayerItemInfo();
    }

    /// <summary>
    /// SelectItem is set before the refresh so the strengthened item stays selected on the same
    /// tab. The success effect then goes to the ShengWu panel or to the strength panel.
    /// </summary>
    public void UpdateStrength(CIsObject cObj, int iAddLvl) {
        CloseWait();
        
        CGameWorld.GetUIDataManager().SelectItem = cObj;
        RefreshPlayerItemInfo();

        if (m_selType == Button_Type.BT_ShengWu) {
            if (null != m_shengWuUI) {
                m_shengWuUI.SetStrengthSuccess(cObj, iAddLvl);
            }
        } else if (null != m_strengthUI) {
            m_strengthUI.SetStrengthSuccess(cObj, iAddLvl);
        }
    }

    public void UpdatePolished(CG_CmdPacket pPacket) {
        CloseWait();
        if (m_polishedUI != null) {
            m_polishedUI.XiLianReturn(pPacket);
        }
    }

    public void UpdateMingKe(CG_CmdPacket pPacket) {
        CloseWait();
        if (m_transferUI != null) {
            m_transferUI.MingKeReturn(pPacket);
        }
    }

    /// <summary>
    /// The refresh passes m_selRole so the same role stays shown after the advance result is
    /// applied.
    /// </summary>
    public void ReturnAdvance(CG_CmdPacket pPacket) {
        CloseWait();
        if (null != m_advanceUI) {
            m_advanceUI.ReturnAdvance(pPacket);
            RefreshPlayerItemInfo(m_selRole);
        }
    }

    /// <summary>
    /// Forwards the packet to the fuse panel. Unlike the other reply handlers, it does not call
    /// CloseWait itself.
    /// </summary>
    public void ReturnFuse(CG_CmdPacket pPacket) {
        if (null != m_FuseUI) {
            m_FuseUI.ReturnFuse(pPacket);
        }
    }

    /// <summary>
    /// The first six values index the tab panels, effects and sprites. Close, Left and Right exist
    /// only as buttons, and BT_Max sizes m_allButtons.
    /// </summary>
    private enum Button_Type {
        BT_Strength,
        BT_XiLian,
        BT_MingKe,
        BT_Advance,
        BT_ShengWu,
        BT_Fuse,

        BT_Close,
        BT_Left,
        BT_Right,
        BT_Max
    }
}
