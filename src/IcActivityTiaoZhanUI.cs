/*
 * Drives the challenge panel, where rune tab buttons each pick a page of plunder targets. The
 * selected page is drawn either as four rune slots in a two-by-two grid or as a single crystal
 * slot, whose record is kept for the plunder request. Start wires the buttons and the
 * slot-selection event, then reads IcCommonUIManager.gotoTarget to reopen the right tab or the
 * plunder list after an award result, and clears it afterwards. The plunder overlay lists random
 * opponents, the selected item and current stamina. Update periodically refreshes three synthesis
 * tip sprites, and the map name and stamina cost labels are shared by the map view and the rune
 * view.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class IcActivityTiaoZhanUI : MonoBehaviour {
    /// <summary>
    /// Bounds checked by OnTriggerRefreshButton; m_selIndex must lie between them before a refresh
    /// request is sent.
    /// </summary>
    private const int MOZHU_BUTTON_INDEX = 0;
    private const int HERO_BUTTON_INDEX = 1;

    /// <summary>
    /// Size of the tab button and slot tip arrays; InitFuWenObjs registers each non-null tab
    /// together with its index.
    /// </summary>
    private const int FUWEN_NUM = 4;
    private const int LOW_FUWEN_INDEX = 0;
    private const int MID_FUWEN_INDEX = 1;
    private const int HIG_FUWEN_INDEX = 2;
    private const int CRTSTAL_FUWEN_INDEX = 3;
    /// <summary>
    /// Entry count a page must have to be drawn as the four-slot rune layout in UpdateFuWenInfo.
    /// </summary>
    private const int MAX_FUWEN_INDEX = 4;

    [SerializeField]
    private GameObject m_closeButton;
    [SerializeField]
    private GameObject m_refreshButton;
    [SerializeField]
    private GameObject m_tiaozhanButton;

    [SerializeField]
    private UILabel m_mapName;
    [SerializeField]
    private UILabel m_mapConsumeTili;
    [SerializeField]
    private UILabel m_mapGold;
    [SerializeField]
    private UILabel m_mapExp;
    [SerializeField]
    private UILabel m_refreshLable;
    [SerializeField]
    private UISprite m_diam;

    private IcMapSetting m_mapSetting;
    private int m_id;
    /// <summary>
    /// Starts at -1, which makes OnTriggerRefreshButton return without sending until a mode index
    /// is set.
    /// </summary>
    private int m_selIndex = -1;
    /// <summary>
    /// Above zero, UpdateCurrentMapInfo shows the remaining refresh count and hides the diamond
    /// icon; otherwise it shows the paid refresh text with the icon.
    /// </summary>
    private int m_iSurplusNum = 0;

    [SerializeField]
    private GameObject m_items;
    [SerializeField]
    private GameObject m_templateSlot;

    [SerializeField]
    private GameObject m_parent;
    [SerializeField]
    private GameObject m_infoChild;
    [SerializeField]
    private GameObject m_propChild;

    [SerializeField]
    private GameObject m_qiangDuo;
    /// <summary>
    /// Rune tab buttons; a tab's array index is also the page passed to GetLueDuoItemListByPage.
    /// </summary>
    [SerializeField]
    private GameObject[] m_fuwenObjs = new GameObject[FUWEN_NUM];
    [SerializeField]
    private GameObject m_fuWenInfo;
    [SerializeField]
    private GameObject m_crystalInfo;
    [SerializeField]
    private GameObject m_cryStalSlot;
    /// <summary>
    /// Per-slot tips, lit only for debris slots whose owned count reaches the needed count.
    /// </summary>
    [SerializeField]
    private UISprite[] m_slotTips = new UISprite[FUWEN_NUM];

    /// <summary>
    /// Set only when the selected page holds exactly one entry; TriggerQiangDuoEvent sends its id.
    /// </summary>
    private stLueDuoInfo m_cryInfo = null;
    /// <summary>
    /// Page of the selected rune tab, written by TriggerButtonEvent just before UpdateFuWenInfo
    /// reads it.
    /// </summary>
    private int m_selFuWenIndex = -1;

    [SerializeField]
    private GameObject m_awardObj;
    [SerializeField]
    private UISprite m_effect;

    [SerializeField]
    private GameObject m_lueDuo;
    [SerializeField]
    private GameObject m_selectLueDuo;
    [SerializeField]
    private GameObject m_templateLueDuoItem;
    [SerializeField]
    private GameObject m_closeLueDuo;
    [SerializeField]
    private GameObject m_updateLueDuo;
    [SerializeField]
    private GameObject m_addNaiLiButton;
    [SerializeField]
    private UILabel m_needNaiLi;
    [SerializeField]
    private UILabel m_nowNaiLi;
    [SerializeField]
    private UISlider m_nailiSlider;
    [SerializeField]
    private GameObject m_selectItem;

    /// <summary>
    /// Update calls SetTip only when this reports ready.
    /// </summary>
    private IcRegulator m_regulator;
    /// <summary>
    /// Synthesis tips indexed by LOW_, MID_ and HIG_FUWEN_INDEX; SetTip toggles each one
    /// separately.
    /// </summary>
    [SerializeField]
    private UISprite[] m_tips = new UISprite[3]; 

    // Use this for initialization
    void Start() {
        // The overlay starts hidden; the FAIL branch below opens it again.
        m_lueDuo.SetActive(false);
        InitButtons();
        IcCommonUIManager.Instance.OnSlotSelected += OnSlotSelectedEvent;
        InitFuWenObjs();

        // Defaults to the first tab; after a successful plunder award it becomes the page of that
        // plunder record, so the same tab is reopened.
        int tempIndex = 0;
        if (IcCommonUIManager.Instance.gotoTarget == EMaterialDefault.EMD_LueDuoAward_OK) {
            stLueDuoInfo temp = CGameWorld.GetItemManager().GetLueDuoById(CGameWorld.GetArenaDataManage().LueDuoId);
            if (temp != null) {
                tempIndex = temp.m_iPage;
            }
        }
        if (m_fuwenObjs[tempIndex] != null) {
            // Selecting a tab moves the highlight and sets m_selFuWenIndex before the page is
            // built.
            TriggerButtonEvent(m_fuwenObjs[tempIndex], tempIndex);
        }

        // After a failed plunder the opponent list is shown again.
        if (IcCommonUIManager.Instance.gotoTarget == EMaterialDefault.EMD_LueDuoAward_FAIL) {
            UpdateLueDuoList();              
        }

        m_regulator = new IcRegulator(1f);

        //清空值，不然别的地方会影响
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
    }

    /// <summary>
    /// Detaches from the singleton event so it no longer calls into this panel after destruction.
    /// </summary>
    void OnDestroy() {
        IcCommonUIManager.Instance.OnSlotSelected -= OnSlotSelectedEvent;
    }

    //发送刷新条战消息
    private void SendRefreshTiaoZhan(int iType) {
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null) {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null) {
                // Packet layout: message id as a short, then the button type byte, then the mode
                // byte from iType.
                packet.WriteShort((short)EMessage.EM_C_BACKCALLYUANZHENG);
                packet.WriteByte((sbyte)EMacroButtonType.MBT_TiaoZhanReq);
                packet.WriteByte((sbyte)iType);
                // BeginWait runs only when Send reports success, so a failed send starts no wait.
                if (net.Send(packet)) {
                    IcActivityPanelManager temp = IcCommonUIManager.Instance.ActivityManage;
                    if (null != temp) {
                        temp.BeginWait();
                    }             
                }
            }
        }
    }

    private void InitButtons() {
        if (m_closeButton != null) {
            UIEventListener.Get(m_closeButton).onClick = OnTriggerCloseButton;
        }

        if (null != m_closeLueDuo) {
            UIEventListener.Get(m_closeLueDuo).onClick = CloseLueDuo;
        }

        if (null != m_updateLueDuo) {
            UIEventListener.Get(m_updateLueDuo).onClick = UpdateLueDuo;
        }

        if (null != m_addNaiLiButton) {
            UIEventListener.Get(m_addNaiLiButton).onClick = TriggerAddNaiLiButton;
        }
    }

    private void OnTriggerCloseButton(GameObject go) {
        // The panel is destroyed before the scene returns to the city.
        CUtil.Destroy(gameObject);
        CGameWorld.GetSceneManager().ReturnToCity();
    }

    private void OnTriggerRefreshButton(GameObject go) {
        if (m_selIndex < MOZHU_BUTTON_INDEX || m_selIndex > HERO_BUTTON_INDEX) {
            return;
        }

        SendRefreshTiaoZhan(m_selIndex);
    }

    private void OnTriggerTiaoZhanButton(GameObject go) {
        // An id of 0 means no map is set, so no map change is requested.
        if (m_id != 0) {
            CGameWorld.GetSceneManager().ChangeToMapServer(m_id);
        }
    }

    private string MapName {
        set {
            if (m_mapName != null) {
                m_mapName.text = value;
            }
        }
    }

    private string MapConsumeTili {
        set {
            if (m_mapConsumeTili != null) {
                // Prefixes the value with the localized stamina cost caption.
                m_mapConsumeTili.text = string.Format("{0}： {1}", Language.Get("Dungeon_XiaoHaoNaiLi"), value);
            }
        }
    }

    private string MapGold {
        set {
            if (m_mapGold != null) {
                m_mapGold.text = value;
            }
        }
    }

    private string MapExp {
        set {
            if (m_mapExp != null) {
                m_mapExp.text = value;
            }
        }
    }

    private string RefreshLab {
        set {
            if (m_refreshLable != null) {
                m_refreshLable.text = value;
            }
        }
    }

    private bool DiamEnable {
        set {
            if (m_diam != null) {
                m_diam.enabled = value;
            }
        }
    }

    /// <summary>
    /// Fills the map labels from the setting for m_id, rebuilds up to four award slots from
    /// m_awardItemId and sets the refresh label; when the setting is missing nothing changes.
    /// </summary>
    public void UpdateCurrentMapInfo() {
        IcMapSetting mapSetting = CGameWorld.GetSceneManager().GetMapSetting(m_id);
        if (mapSetting == null) {
            return;
        }

        MapName = mapSetting.name;
        MapConsumeTili = mapSetting.exhaustion.ToString();       
        MapGold = string.Format(CItemDefine.GetAwardTypeString(EAwardType.eAward_Money), mapSetting.m_awardMoney);
        MapExp = string.Format(CItemDefine.GetAwardTypeString(EAwardType.eAward_Exp), mapSetting.m_awardExp);

        if (null != m_items && null != m_templateSlot) {
            CUtil.DeleteAllChildren(m_items);

            List<CIsItem> items = new List<CIsItem>();
            // Reads entries 0 to 3 of m_awardItemId; ids that Search does not find are dropped, so
            // the row holds only known items.
            for (int ii = 0; ii < 4; ++ii) {
                CIsItem itemTemp = CGameWorld.GetItemManager().Search(mapSetting.m_awardItemId[ii]);
                if (itemTemp != null) {
                    items.Add(itemTemp);
                }
            }

            // Slots sit 160 apart, and the row start moves left by 80 per item: with two items the
            // x positions are 113 and 273, with one item 193.
            int itemStartX = 273 - 80 * items.Count;
            for (int ii = 0; ii < items.Count; ++ii) {
                GameObject itemObj = CUtil.AddChild(m_items, m_templateSlot);
                if (null != itemObj) {
                    itemObj.transform.localPosition = new Vector3(itemStartX, -33, 0);
                    IcSlot iss = itemObj.GetComponent<IcSlot>();
                    if (null != iss) {
                        iss.ServedObj = items[ii];
                        iss.IsOnInfo = false;
                        iss.Name = items[ii].QualityName;
                        // Debris shows owned count over needed count, green once owned reaches
                        // needed and red otherwise.
                        if (items[ii].m_eType == EIsType.EIS_ITEM_DEBRIS) {
                            int needNum = items[ii].m_iVNum1;
                            int nowNum = CGameWorld.GetDebrisManage().GetDebrisCount(items[ii].m_iItemID);
                            Color numColor = nowNum >= needNum ? Color.green : Color.red;
                            iss.NumStr = string.Format("{0}{1}{2}", IcColorDB.GetColorFormatStr(numColor, nowNum.ToString()), IcColorDB.GetColorFormatStr(Color.white, "/"), IcColorDB.GetColorFormatStr(Color.white, needNum.ToString()));
                        }
                    }
                    itemStartX = itemStartX + 80 * 2;
                }
            }
        }

        //条战按钮
        if (m_iSurplusNum > 0) {
            RefreshLab = string.Format(Language.Get("FormatUpdateNum"), m_iSurplusNum);
            DiamEnable = false;
        } else {
            RefreshLab = string.Format(Language.Get("FormatNumUpdate"), 100);
            DiamEnable = true;
        }        
    }

    /// <summary>
    /// Opens a detail popup under m_parent for the clicked slot's CIsItem. Types accepted by
    /// CItemDefine.IsNoPropType, and servant debris, get the prop popup; all other items get the
    /// equipment info popup. Payloads that are not a CIsItem are ignored.
    /// </summary>
    void OnSlotSelectedEvent(GameObject go, object cobj) {
        if (m_parent == null) {
            return;
        }

        CIsItem isItem = cobj as CIsItem;
        if (isItem == null) {
            return;
        }

        if (CItemDefine.IsNoPropType(isItem.m_eType) || isItem.m_eType == EIsType.EIS_SEVANT_DEBRIS) {
            if (m_propChild != null) {
                GameObject child = CUtil.AddChild(m_parent, m_propChild);
                IcPropItemUI propWidget = child.GetComponent<IcPropItemUI>();
                if (propWidget != null) {
                    propWidget.SetInfo(isItem, 1, EHeiShiType.EHS_HeiShi_YuanZheng);
                }
            }
        } else {
            if (m_infoChild != null) {
                GameObject child = CUtil.AddChild(m_parent, m_infoChild);
                IcEquipItemInfoUi equipWidget = child.GetComponent<IcEquipItemInfoUi>();
                if (equipWidget != null) {
                    equipWidget.InitDebrisData(isItem, true, true, false, EHeiShiType.EHS_HeiShi_YuanZheng);
                }
            }
        }
    }

    private void InitFuWenObjs() {
        for (int ii = 0; ii < FUWEN_NUM; ++ii) {
            if (m_fuwenObjs[ii] != null) {
                // The index is bound per object, so TriggerButtonEvent receives the tab number.
                UIEventListener.Get(m_fuwenObjs[ii], ii).onClickIndex += TriggerButtonEvent;
            }
        }

        if (m_qiangDuo != null) {
            UIEventListener.Get(m_qiangDuo).onClick = TriggerQiangDuoEvent;
        }
    }

    private void TriggerQiangDuoEvent(GameObject go) {
        CGameWorld.GetArenaDataManage().SendGetPlunderList(m_cryInfo.m_iId);
    }

    private bool FuWenInfoEnable {
        set {
            if (m_fuWenInfo != null) {
                m_fuWenInfo.SetActive(value);
            }
        }
    }

    private bool CrystalInfoEnable {
        set {
            if (m_crystalInfo != null) {
                m_crystalInfo.SetActive(value);
            }
        }
    }

    /// <summary>
    /// Rebuilds the rune view for page m_selFuWenIndex. Four entries give a 2x2 grid of slots, and
    /// one entry gives the crystal slot and sets m_cryInfo. With any other count both info panels
    /// stay as they were and m_cryInfo stays null.
    /// </summary>
    public void UpdateFuWenInfo() {
        // Cleared before the map check, so old slots are removed even when the setting is missing.
        CUtil.DeleteAllChildren(m_awardObj);

        IcMapSetting mapSetting = CGameWorld.GetSceneManager().GetMapSetting((int)EMaplD.EMAP_LUEDUO);
        if (mapSetting == null) {
            return;
        }

        m_cryInfo = null;
         
        MapName = mapSetting.name;
        MapConsumeTili = mapSetting.exhaustion.ToString();

        List<stLueDuoInfo> fuWenItems = CGameWorld.GetItemManager().GetLueDuoItemListByPage(m_selFuWenIndex);
        if (fuWenItems.Count == MAX_FUWEN_INDEX) {
            FuWenInfoEnable = true;
            CrystalInfoEnable = false;

            for (int ii = 0; ii < MAX_FUWEN_INDEX; ++ii) {
                CIsItem itemTemp = CGameWorld.GetItemManager().Search(fuWenItems[ii].m_iItemId);
                if (itemTemp == null) {
                    continue;
                }

                GameObject itemObj = CUtil.AddChild(m_awardObj, m_templateSlot);
                if (null == itemObj) {
                    continue;
                }
                // Two columns at x -80 and 80 and rows at y 75 and -50: index 0 is top left, 1 top
                // right, 2 bottom left and 3 bottom right.
                itemObj.transform.localPosition = new Vector3(-80 + (ii % 2) * 160, 75 - (ii / 2) * 125);
                IcSlot iss = itemObj.GetComponent<IcSlot>();
                if (null == iss) {
                    continue;
                }

                iss.ServedObj = itemTemp;
                iss.IsOnInfo = false;
                bool numEnough = false;
                if (itemTemp.m_eType == EIsType.EIS_ITEM_DEBRIS) {
                    int needNum = itemTemp.m_iVNum1;
                    int nowNum = CGameWorld.GetDebrisManage().GetDebrisCount(itemTemp.m_iItemID);
                    numEnough = nowNum >= needNum;
                    Color numColor = nowNum >= needNum ? Color.green : Color.red;
                    iss.NumStr = string.Format("{0}{1}{2}", IcColorDB.GetColorFormatStr(numColor, nowNum.ToString()),
                                                            IcColorDB.GetColorFormatStr(Color.white, "/"),
                                                            IcColorDB.GetColorFormatStr(Color.white, needNum.ToString()));

                    // m_iVNum0 holds another item id; the name line shows that item's quality name
                    // with its backpack count.
                    int itemId = itemTemp.m_iVNum0;
                    iss.Name = string.Format("{0} [ff0000]x{1}", CGameWorld.GetItemManager().Search(itemId).QualityName, CGameWorld.MainRole().GetBackPack().Count(itemId));
                }

                // Non-debris slots keep numEnough false, so their tip stays hidden.
                if (m_slotTips[ii] != null) {
                    m_slotTips[ii].enabled = numEnough;
                }  
                // Only the first slot gets the function guide component.
                if (0 == ii) {
                    IcFunctionGuideUI iguide = itemObj.AddComponent<IcFunctionGuideUI>();
                    if (iguide != null) {
                        iguide.m_type = EFunctionGuideType.EFT_DuoBaoFuWen;
                        iguide.m_keyId = (int)EFunctionGuideInfo.EFGI_DuoFuWen_Heicheng;
                        iguide.Init();
                    }
                }
            }
        } else if (fuWenItems.Count == 1) {
            FuWenInfoEnable = false;
            CrystalInfoEnable = true;

            m_cryInfo = fuWenItems[0];
            CUtil.DeleteAllChildren(m_cryStalSlot);
            CIsItem itemTemp = CGameWorld.GetItemManager().Search(fuWenItems[0].m_iItemId);
            if (m_cryStalSlot != null && itemTemp != null) {
                IcSlot iss = CUtil.AddChild(m_cryStalSlot, m_templateSlot).GetComponent<IcSlot>();
                iss.ServedObj = itemTemp;
                iss.IsOnInfo = false;
                iss.Name = itemTemp.QualityName;
                iss.Num = CGameWorld.MainRole().GetBackPack().Count(itemTemp.m_iItemID);
            }
        }
    }

    /// <summary>
    /// Handles tab clicks and the initial selection made in Start.
    /// </summary>
    private void TriggerButtonEvent(GameObject go, int index) {
        SetSelectEffect(go);

        m_selFuWenIndex = index;
        UpdateFuWenInfo();
    }

    private void SetSelectEffect(GameObject go) {
        // Reparents the highlight sprite onto the clicked tab and centres it there.
        m_effect.cachedTransform.parent = go.transform;
        m_effect.cachedTransform.localPosition = Vector3.zero;
    }

    private void CloseLueDuo(GameObject go) {
        m_lueDuo.SetActive(false);
    }

    private void UpdateLueDuo(GameObject go) {
        UpdateLueDuoList();
    }

    //补充耐力
    private void TriggerAddNaiLiButton(GameObject go) {
        if (IcCommonUIManager.Instance.TextEffectUIManage != null) {
            IcCommonUIManager.Instance.TextEffectUIManage.SetAddStuff(EGemBuyType.Naili);
        }
    }

    /// <summary>
    /// Shows the plunder overlay, then fills it from the record for ArenaDataManage.LueDuoId: one
    /// entry per random opponent tagged with the record's page, the record's item slot, and the
    /// stamina bar. With no record, the overlay is shown with whatever it held before.
    /// </summary>
    public void UpdateLueDuoList() {
        m_lueDuo.SetActive(true);

        stLueDuoInfo oldCry = CGameWorld.GetItemManager().GetLueDuoById(CGameWorld.GetArenaDataManage().LueDuoId);
        if (oldCry == null) {
            return;
        }
        List<stPlunderInfo> plunderList = CGameWorld.GetArenaDataManage().GetRandPlunderList();
        CUtil.DeleteAllChildren(m_selectLueDuo);
        for (int ii = 0; ii < plunderList.Count; ++ii) {
            IcActivityLueDuoItem item = CUtil.AddChild(m_selectLueDuo, m_templateLueDuoItem).GetComponent<IcActivityLueDuoItem>();
            if (null != item) {
                item.UpdateInfo(plunderList[ii], oldCry.m_iPage);
            }
        }
        // Lays out the newly added entries after the old ones were deleted.
        m_selectLueDuo.GetComponent<UIGrid>().Reposition();

        CUtil.DeleteAllChildren(m_selectItem);
        CIsItem itemTemp = CGameWorld.GetItemManager().Search(oldCry.m_iItemId);
        if (itemTemp != null) {
            IcSlot iss = CUtil.AddChild(m_selectItem, m_templateSlot).GetComponent<IcSlot>();
            iss.ServedObj = itemTemp;
            iss.IsEnable = false;
            // Debris shows owned over needed like the other slot views; any other item shows its
            // backpack count as text.
            if (itemTemp.m_eType == EIsType.EIS_ITEM_DEBRIS) {
                int needNum = itemTemp.m_iVNum1;
                int nowNum = CGameWorld.GetDebrisManage().GetDebrisCount(itemTemp.m_iItemID);
                Color numColor = nowNum >= needNum ? Color.green : Color.red;
                iss.NumStr = string.Format("{0}{1}{2}", IcColorDB.GetColorFormatStr(numColor, nowNum.ToString()),
                                                        IcColorDB.GetColorFormatStr(Color.white, "/"),
                                                        IcColorDB.GetColorFormatStr(Color.white, needNum.ToString()));
                
                int itemId = itemTemp.m_iVNum0;
                iss.Name = string.Format("{0} [ff0000]x{1}", CGameWorld.GetItemManager().Search(itemId).QualityName, CGameWorld.MainRole().GetBackPack().Count(itemId));
            }else{
                iss.NumStr = CGameWorld.MainRole().GetBackPack().Count(oldCry.m_iItemId).ToString();
            }
        }

        // The cost text uses the fixed amount 2.
        m_needNaiLi.text = string.Format("{0}x{1}", Language.Get("Dungeon_XiaoHaoNaiLi"), 2);
        int nowNaili = CGameWorld.MainRole().GetSaveAttr((int)EAttribute.eAttr_Now_Stamina);
        m_nowNaiLi.text = string.Format("{0}/{1}", nowNaili, 30);
        // The bar fill is stamina over 30, clamped to 0..1: 12 gives 0.4 and 45 gives 1.
        m_nailiSlider.sliderValue = Mathf.Clamp01(nowNaili / 30f);
    }

    void Update() {
        if (null != m_regulator && m_regulator.IsReady()) {
            SetTip();
        } 
    }

    private void SetTip() {
        if (m_tips[LOW_FUWEN_INDEX] != null) {
            m_tips[LOW_FUWEN_INDEX].enabled = CGameWorld.GetUIDataManager().IsContainCanLowHeCheng();
        }

        if (m_tips[MID_FUWEN_INDEX] != null) {
            m_tips[MID_FUWEN_INDEX].enabled = CGameWorld.GetUIDataManager().IsContainCanMidHeCheng();
        }

        if (m_tips[HIG_FUWEN_INDEX] != null) {
            m_tips[HIG_FUWEN_INDEX].enabled = CGameWorld.GetUIDataManager().IsContainCanHigHeCheng();
        }
    }
}
