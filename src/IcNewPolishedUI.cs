/*
 * Runs a panel that raises an item's end attributes using materials from the main role's backpack.
 * UpdateInfo takes a role and an item, fills up to four attribute rows and decides whether any
 * attribute can still rise. It then builds one IcPolishedItem row per backpack material, and those
 * rows report picks through ChangeMaterial. Picks are tallied per object in m_Materials, and their
 * exp is added to m_tmpMaterialExp, which drives the progress bar and the money cost. The polish
 * button checks the state and sends a request. XiLianReturn reads the server reply, applies any
 * attribute gains, stores the new exp and rebuilds the material list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IcNewPolishedUI : MonoBehaviour
{
    /// <summary>
    /// Matches the two Button_Type values before BT_Max, so each array slot holds the button for
    /// that enum value.
    /// </summary>
    private const int MAX_BUTTON_NUM = 2;

    [SerializeField]
    GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];

    /// <summary>
    /// Starts as Msg_Fail. UpdateInfo sets it to Msg_Succes when some end attribute is below its
    /// maximum, or to Msg_Err_NoEndAttr when none is. Any value other than success blocks sending
    /// and is shown to the player instead.
    /// </summary>
    EToClientMsg m_iMsg = EToClientMsg.Msg_Fail;

    private IcRole m_selRole;
    private CIsObject m_selCobj;

    [SerializeField]
    private UILabel m_itemName;
    [SerializeField]
    private UILabel m_itemMatNum;
    [SerializeField]
    private UnityEngine.GameObject m_slotSelParent;
    [SerializeField]
    private UnityEngine.GameObject m_slotMatParent;
    [SerializeField]
    private UnityEngine.GameObject m_slotPrefab;
    [SerializeField]
    private UILabel[] m_oRoleAttr = new UILabel[4];

    /// <summary>
    /// Slot that displays the chosen item; it is created once by UpdateInfo and reused for later
    /// items.
    /// </summary>
    IcSlot m_selItemSlot = null;

    IcSlot m_matSlot = null;

    [SerializeField]
    UnityEngine.GameObject m_MaterialsObj;
    [SerializeField]
    UnityEngine.GameObject m_templateItem;
    /// <summary>
    /// Rows spawned by UpdateMaterial, one per backpack material, which ClickAllMaterial walks to
    /// pick every material.
    /// </summary>
    List<IcPolishedItem> m_pAllMaterial = new List<IcPolishedItem>();
    /// <summary>
    /// Maps each picked material object to its number of picked units; its entries become the
    /// material list of the outgoing request.
    /// </summary>
    Dictionary<CIsObject, int> m_Materials = new Dictionary<CIsObject, int>();

    [SerializeField]
    UISlider m_slider;
    [SerializeField]
    UILabel m_polishedExp;

    //需求金钱
    private IcSlot m_moneySlot;
    [SerializeField]
    UnityEngine.GameObject m_needMoneyIcon;
    [SerializeField]
    UILabel m_needMoney;
    /// <summary>
    /// Cost for each full bar of exp, indexed by the item's quality level minus one, so quality
    /// levels 1 to 6 use the six entries in order.
    /// </summary>
    static int[] POLISHED_NEED_MONEY = new int[6] { 0, 5000, 10000, 20000, 40000, 40000 };
    /// <summary>
    /// Set by UpdateSlider and written into the request, so the client's cost travels with the
    /// materials.
    /// </summary>
    int m_iNeedMoney = 0;

    /// <summary>
    /// Exp shown on the bar: the item's stored leftover plus the exp of every picked unit; it may
    /// exceed one bar.
    /// </summary>
    int m_tmpMaterialExp = 0;
    /// <summary>
    /// Set when no end attribute can rise; UpdateSlider then shows a full bar with "(MAX)" and
    /// skips the cost.
    /// </summary>
    bool m_bPolishedMax = false;

    //窗口管理器
    [SerializeField]
    IcMakePanelManage m_makePanelManage;
    //默认材料
    [SerializeField]
    GameObject m_materialDefaultParent;
    [SerializeField]
    GameObject m_materialDefaultPrefab;

    [SerializeField]
    GameObject m_effectPrefab;
    GameObject m_effect;

    // Use this for initialization
    void Start()
    {
        InitButtons();
    }

    void InitButtons()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (null != m_allButtons[i])
            {
                // The index passed to Get comes back as the second argument of OnTriggerButton,
                // where it is cast to Button_Type.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += OnTriggerButton;
            }
        }
    }

    void OnDestroy()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (null != m_allButtons[i])
            {
                // Removes the same handlers InitButtons added, using the same per-index listeners.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= OnTriggerButton;
            }
        }
    }

    //==============================================================================

    void OnTriggerButton(GameObject go, int index)
    {
        // The listener index equals the array slot, which equals the enum value.
        Button_Type type = (Button_Type)index;
        switch (type)
        {
            case Button_Type.BT_XiLian:
                SendCheckPolishedItem(EPolishedType.POLISHED_COMMAN);
                break;
            case Button_Type.BT_Select:		//一键选择材料
                ClickAllMaterial();
                break;
		}
    }

    /// <summary>
    /// Stops at the first failing check: input allowed, an item chosen, an attribute still able to
    /// rise, one to a hundred distinct materials, and money taken when there is a cost.
    /// </summary>
    void SendCheckPolishedItem(EPolishedType iType)
    {
        if (!CGameWorld.CanClick)
        {
            return;
        }

        if (m_selCobj == null)
        {
            return;
        }

        if (m_iMsg != EToClientMsg.Msg_Succes)
        {
            Language.ShowToClientMsg(m_iMsg);
            return;
        }

        if (m_Materials.Count < 1)
        {
            IcMessageQueue.PushMessage(Language.Get("Text_SelectMaterial"));
            return;
        }
        //材料最多100个
        if (m_Materials.Count > 100)
        {
            IcMessageQueue.PushMessage(Language.Get("Text_MaterialIsEnough"));
            return;
        }

        if (m_iNeedMoney > 0)
        {
            // Runs only when the current selection has a cost; if TryUseTongBan returns false the
            // gold error is shown and nothing is sent.
            if (!CGameWorld.MainRole().TryUseTongBan(m_iNeedMoney))
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gold);
                return;
            }
        }

        //是否使用3级以上品质材料进行洗练
        foreach (CIsObject item in m_Materials.Keys)
        {
            if (item != null && item.QueryItem() != null && item.QueryItem().m_iItemID != 20016
                && (int)item.QueryItem().m_eQLvl >= 4)
            {
                IcMessageBox.ShowMessage(Language.Get("TextAskPolished"), SendPolishedItems);
                return;
            }
        }

        SendPolishedItems(null);
    }

    /// <summary>
    /// Takes an args array so it can serve as the message box callback. It writes a short 1006 and
    /// a byte 26, then the item's object id, the role's data id (0 without a role), the cost, the
    /// material count, and for each material its object id and unit count as a short.
    /// </summary>
    void SendPolishedItems(object[] args)
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort(1006);
                //主信息
                pPacket.WriteByte((sbyte)26);
                pPacket.WriteInt((int)m_selCobj.m_oId);
                pPacket.WriteInt(m_selRole != null ? m_selRole.m_iDataId : 0);
                pPacket.WriteInt(m_iNeedMoney);
                //材料个数
                pPacket.WriteByte((sbyte)m_Materials.Count);
                //材料信息
                foreach (KeyValuePair<CIsObject, int> data in m_Materials)
                {
                    pPacket.WriteInt((int)data.Key.m_oId);
                    pPacket.WriteShort((short)data.Value);
                }

                // The panel manager's wait starts only after Send reports success; the answer is
                // handled by XiLianReturn.
                if (net.Send(pPacket))
                {
                    if (m_makePanelManage != null)
                    {
                        m_makePanelManage.BeginWait();
                    }
                }
            }
        }
    }
    //==============================================================================
    public void ClearInfo()
    {
        // Resets the labels, both slots, the exp and the max flag; ClearMaterial then removes the
        // material rows and shows the select button again.
        ClearAttr();
        ItemName = string.Empty;
        ItemMatNum = "0";
        m_tmpMaterialExp = 0;

        if (m_selItemSlot != null)
        {
            m_selItemSlot.ServedObj = null;
            m_selItemSlot.staticLable = Language.Get("TextNone");
        }

        if (m_matSlot != null)
        {
            m_matSlot.ServedObj = null;
            m_matSlot.staticLable = Language.Get("TextNone");
        }

        m_bPolishedMax = false;

        ClearMaterial();
    }

    public void UpdateInfo(IcRole role, CIsObject cobj)
    {
        // Clearing comes first, so a null role or item leaves an empty panel.
        ClearInfo();
        if (role == null || cobj == null)
        {
            return;
        }
        m_selRole = role;
        m_selCobj = cobj;
        // Starts the bar from the leftover part of stored attribute 6. For example, a stored 230
        // with a maximum of 100 gives 30.
        m_tmpMaterialExp = cobj.QueryData().GetAttr(6) % cobj.GetMaxPolishedExp();
        ItemName = m_selCobj.QualityName;
        if (null == m_slotSelParent || null == m_slotMatParent || null == m_slotPrefab)
        {
            return;
        }

        //装备格子
        if (m_selItemSlot == null)
        {
            // Placed at a fixed local position under the selection parent; the effect in
            // ShowEffect uses the same x and y.
            GameObject goItem = CUtil.AddChild(m_slotSelParent, m_slotPrefab);
            goItem.transform.localPosition = new Vector3(83f, 100f, 0);
            m_selItemSlot = goItem.GetComponent<IcSlot>();
        }

        if (m_selItemSlot != null)
        {
            m_selItemSlot.ServedObj = m_selCobj;
            m_selItemSlot.IsEnable = false;
        }

        CIsItem itemProp = m_selCobj.QueryItem();
        CIsData itemData = m_selCobj.QueryData();

        CIsAttrData endAttr = null;
        CItemManager itemManager = CGameWorld.GetItemManager();

        string tmpString = string.Empty;
        // Each end attribute fills the row of its own index. A value below its cap shows the cap
        // in cyan, adds to iCanLevel and marks success. A value at its cap is shown green with
        // "(MAX)".
        int iCountAttr = itemData.m_iCountEndAttr;
        int iCanLevel = 0;
        if (iCountAttr > 0)
        {
            for (int i = 0; i < iCountAttr; i++)
            {
                endAttr = itemData.m_endAttr[i];
                if (null != m_oRoleAttr[i] && endAttr.m_iIndex > 0)
                {
                    tmpString = string.Format("{0}", endAttr.m_iValid);
                    if (endAttr.m_iValid < endAttr.m_pAttr.m_iAttrNum.Max)
                    {
                        m_iMsg = EToClientMsg.Msg_Succes;
                        iCanLevel++;
                        m_oRoleAttr[i].text = string.Format("{0}:{1}    [00ffff]MAX {2}[-]", CRoleDefine.GetRoleAttrString(endAttr.m_iIndex), tmpString, endAttr.m_pAttr.m_iAttrNum.Max);
                    }
                    else
                    {
                        m_oRoleAttr[i].text = string.Format("[00ff00]{0}:{1} (MAX)[-]", CRoleDefine.GetRoleAttrString(endAttr.m_iIndex), tmpString);
                    }
                }
            }
        }
        else
        {
            // With no end attributes only the first row gets text; iCanLevel stays 0, so the item
            // is treated as maxed below.
            m_oRoleAttr[0].text = Language.Get("Text_EquipNoInfo");
        }

        int iOtherAttrCount = 0;
        //强化等级
        if (CItemDefine.IsStrengthType(itemProp.m_eType))
        {
            List<stOtherAttr> notOpenOtherAttrLst = itemManager.GetNotOpenOtherAttr(itemProp.m_iItemID, itemData.GetAttr(1));
            if (notOpenOtherAttrLst != null && notOpenOtherAttrLst.Count > 0)
            {
                CIsObjectAttr tmpOtherAttr = null;
                stOtherAttr otherAttr = null;
                for (int i = iCountAttr; i < notOpenOtherAttrLst.Count + iCountAttr && i < 4; i++)
                {
                    otherAttr = notOpenOtherAttrLst[i - iCountAttr];
                    if (otherAttr != null)
                    {
                        tmpOtherAttr = itemManager.FindObjectAttr(otherAttr.m_iAttrId);
                        if (tmpOtherAttr != null)
                        {
                            iOtherAttrCount++;
                            tmpString = string.Format("{0}:{1}({2})", CRoleDefine.GetRoleAttrString(tmpOtherAttr.m_iIndex), otherAttr.m_iAttrNum, string.Format(Language.Get("StrengthOpenLvl"), otherAttr.m_iOpenLvl));
                            m_oRoleAttr[i].text = IcColorDB.GetColorFormatStr(IcColorDB.gray, tmpString);
                        }
                    }
                }
            }
        }

        // With no attribute able to rise, both adding materials and select-all are refused, and
        // the bar shows as full.
        if (iCanLevel <= 0)
        {
            m_iMsg = EToClientMsg.Msg_Err_NoEndAttr;
            m_bPolishedMax = true;
        }

        //材料
        UpdateMaterial();
    }

    //==============================================================================

    string ItemName
    {
        set
        {
            if (m_itemName != null)
            {
                m_itemName.text = value;
            }
        }
    }

    string ItemMatNum
    {
        set
        {
            if (m_itemMatNum != null)
            {
                m_itemMatNum.text = value;
            }
        }
    }

    void ClearAttr()
    {
        for (int j = 0; j < 4; j++)
        {
            m_oRoleAttr[j].text = string.Empty;
        }
    }

    //加载材料
    void UpdateMaterial()
    {
        // Rebuilds the rows from the backpack each call, so materials used by a finished polish
        // disappear.
        ClearMaterial();

        IcPolishedItem item = null;

        List<CIsObject> polistLst = CGameWorld.MainRole().GetBackPack().GetItemByTypes(CItemDefine.PolishedType);

        // Orders the list with ComparerPolished, so the first row, which gets the guide component,
        // is the top sorted material.
        polistLst.Sort(ComparerPolished);

        for (int i = 0; i < polistLst.Count; i++)
        {
            item = CUtil.AddChild(m_MaterialsObj, m_templateItem).GetComponent<IcPolishedItem>();
            if (null != item)
            {
                m_pAllMaterial.Add(item);
                item.UpdateInfo(polistLst[i], this);

                //新手引导部分
                if (i == 0)
                {
                    IcFunctionGuideUI fgUI = item.gameObject.AddComponent<IcFunctionGuideUI>();
                    if (fgUI != null)
                    {
                        fgUI.m_type = EFunctionGuideType.EFT_XiLianCaiLiao;
                        // Key 2 and this guide type tie the first material row to the function
                        // guide step.
                        fgUI.m_keyId = 2;
                        fgUI.Init();
                    }
                }
            }
        }

        //新手引导部分
        if (polistLst.Count == 0)
        {
            // With no materials the guide step would point at nothing, so it is removed.
            IcNewGuideManagerUI.Instance.DeleteFunctionGuide(true);
        }


        UIGrid table = m_MaterialsObj.GetComponent<UIGrid>();
        table.Reposition();

        UIDraggablePanel drag = m_MaterialsObj.GetComponent<UIDraggablePanel>();
        drag.ResetRelative();

        // Picks are dropped after rebuilding, and UpdateSlider with no added exp redraws the bar
        // and cost from m_tmpMaterialExp.
        m_Materials.Clear();

        UpdateSlider();
    }

    void ClickAllMaterial()
    {
        // Same refusal ChangeMaterial gives, so select-all picks nothing when no attribute can
        // rise.
        if (m_iMsg == EToClientMsg.Msg_Err_NoEndAttr)
        {
            IcMessageQueue.PushMessage(Language.Get("TextPolishedNum"));
            return;
        }

        for (int i = 0; i < m_pAllMaterial.Count; i++)
        {
            m_pAllMaterial[i].AutoClick();
        }
    }

    //排序
    public static int ComparerPolished(CIsObject x, CIsObject y)
    {
        // Orders nulls first, then EIS_POLISHED items before other types, then higher quality
        // first; for example, quality 5 sorts before quality 3. Ties return 0, and List.Sort is
        // not stable, so tied items may appear in any order.
        if (x == null)
        {
            if (y == null)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }
        else
        {
            if (y == null)
            {
                return 1;
            }
        }

        //优先洗练材料
        if ((x.m_pItem.m_eType == EIsType.EIS_POLISHED) && (y.m_pItem.m_eType != EIsType.EIS_POLISHED))
        {
            return -1;
        }
        else if ((y.m_pItem.m_eType == EIsType.EIS_POLISHED) && (x.m_pItem.m_eType != EIsType.EIS_POLISHED))
        {
            return 1;
        }

        int tmpQl_x = (int)x.m_pItem.m_eQLvl;
        int tmpQl_y = (int)y.m_pItem.m_eQLvl;

        if (tmpQl_x > tmpQl_y)
        {
            return -1;
        }
        else if (tmpQl_x < tmpQl_y)
        {
            return 1;
        }

        return 0;
    }

    void ClearMaterial()
    {
        // Destroys the rows and resets the bar text and value. Both collections are cleared so no
        // stale row or pick survives.
        CUtil.DeleteAllChildren(m_MaterialsObj);
        m_slider.sliderValue = 0.0f;
        m_polishedExp.text = string.Empty;
        m_Materials.Clear();
        m_pAllMaterial.Clear();

        ShowSelect(true);
    }

    void ShowSelect(bool bShow)
    {
        // Exactly one of the two buttons is visible: select-all when bShow is true, polish
        // otherwise.
        m_allButtons[(int)Button_Type.BT_XiLian].SetActive(!bShow);
        m_allButtons[(int)Button_Type.BT_Select].SetActive(bShow);
    }

    public bool ChangeMaterial(CIsObject pObject, bool bAdd)
    {
        // Returns false when the change is refused and true when the tally and bar were updated.
        if (pObject == null || pObject.QueryData() == null || pObject.QueryItem() == null)
        {
            return false;
        }
        // The false branch of ShowEffect does nothing, so this call has no visible result.
        ShowEffect(false);

        if (bAdd)
        {
            if (m_iMsg == EToClientMsg.Msg_Err_NoEndAttr)
            {
                IcMessageQueue.PushMessage(Language.Get("TextPolishedNum"));
                return false;
            }

            //材料最多100个
            if (m_Materials.Count > 100)
            {
                return false;
            }

            if (m_Materials.ContainsKey(pObject))
            {
                m_Materials[pObject]++;
            }
            else
            {
                m_Materials.Add(pObject, 1);
            }
        }
        else
        {
            int num = 0;
            if (!m_Materials.TryGetValue(pObject, out num))
            {
                return false;
            }

            // The last unit removes the key, so Count keeps matching the objects still picked.
            if (num <= 1)
            {
                m_Materials.Remove(pObject);
            }
            else
            {
                m_Materials[pObject]--;
            }
        }

        // Polishing becomes available as soon as one material is picked, and select-all returns
        // when none are.
        ShowSelect(m_Materials.Count < 1);

        UseMaterial(pObject, bAdd);

        return true;
    }

    void UseMaterial(CIsObject pObj, bool bAdd)
    {
        if (pObj == null)
        {
            return;
        }

        // Exp counts once per unit, so each add or remove moves the bar by one unit's exp;
        // zero-exp materials leave it unchanged.
        int materialExp = pObj.GetPolishedExp();
        if (materialExp == 0)
        {
            return;
        }
        if (bAdd)
        {
            UpdateSlider(materialExp);
        }
        else
        {
            UpdateSlider(-materialExp);
        }
    }

    /// <summary>
    /// Adds iAddNum to the running exp and clamps the bar to 0..1. For example, 30 of 100 plus 50
    /// gives 80 and a bar of 0.8, while 150 gives a full bar and the text "150/100".
    /// </summary>
    void UpdateSlider(int iAddNum = 0)
    {
        if (m_selCobj == null)
        {
            return;
        }
        if (m_bPolishedMax)//满 不可洗练
        {
            if (m_slider != null)
            {
                m_slider.sliderValue = 1;
            }
            m_polishedExp.text = "(MAX)";
            return;
        }

        int iMax = m_selCobj.GetMaxPolishedExp();

        m_tmpMaterialExp += iAddNum;
        float fValue = Mathf.Clamp01((float)(m_tmpMaterialExp) / (float)iMax);

        if (null != m_slider)
        {
            m_slider.sliderValue = fValue;
        }

        m_polishedExp.text = string.Format("{0}/{1}", m_tmpMaterialExp, iMax);

        //所需金钱
        if (null == m_moneySlot)
        {
            // The money icon slot is created on the first call and reused afterwards.
            m_moneySlot = CUtil.AddChild(m_needMoneyIcon, m_slotPrefab).GetComponent<IcSlot>();
            if (null != m_moneySlot)
            {
                m_moneySlot.SlotScale = true;
                m_moneySlot.SetAwardSlot(EAwardType.eAward_Money, 0, true);
            }
        }
        // The cost counts whole bars only. For example, 250 exp with a maximum of 100 and item
        // quality 3 gives 2 bars times 10000, which is 20000; below one bar the cost is 0.
        int num = m_tmpMaterialExp / iMax;
        if (num > 0)
        {
            m_iNeedMoney = POLISHED_NEED_MONEY[(int)m_selCobj.QueryItem().m_eQLvl - 1] * num;
        }
        else
        {
            m_iNeedMoney = 0;
        }

        int haveMoney = CGameWorld.MainRole().GetSaveAttr(0);
        // The held value turns green when it covers the cost and red otherwise, shown with
        // thousands separators.
        Color color = haveMoney >= m_iNeedMoney ? Color.green : Color.red;
        m_needMoney.text = string.Format("{0}/{1}", IcColorDB.GetColorFormatStr(color, haveMoney.ToString("N0")), m_iNeedMoney.ToString("N0"));
    }

    /// <summary>
    /// Reads a status byte, the role and item ids, and a changed flag. If the flag is set, it reads
    /// status, index and short gain triples until the status is not success. It then reads the new
    /// stored exp as an int.
    /// </summary>
    public void XiLianReturn(CG_CmdPacket pPacket)
    {
        if (m_selCobj == null || m_selCobj.QueryData() == null)
        {
            return;
        }

        EToClientMsg iEType = (EToClientMsg)pPacket.ReadSByte();
        if (iEType != EToClientMsg.Msg_Succes)
        {
            Language.ShowToClientMsg(iEType);
            return;
        }
        int tmpFightId = pPacket.ReadInt();
        int tmpItemId = pPacket.ReadInt();
        // A reply for a different item is ignored, and nothing more is read.
        if (tmpItemId != m_selCobj.m_oId)
        {
            return;
        }

        CIsData itemData = m_selCobj.QueryData();

        sbyte btPolished = pPacket.ReadSByte();
        if (btPolished > 0) //洗练属性发生变化  所有属性清空重置
        {
            if (m_selRole != null)
            {
                if (tmpFightId != m_selRole.m_iDataId)
                {
                    return;
                }
                // The role is detached from its host and the item from the equip box before the
                // values change. They are attached again afterwards in reverse order, so the role
                // takes up the new values.
                if (m_selRole.m_pHoster != null && m_selRole.m_iHelpIndex >= 0)
                {
                    m_selRole.m_pHoster.AttachOrDetachServant(false, m_selRole);
                }

                m_selRole.GetEquipBox().PetDetachItem(m_selCobj);
            }

            List<string> tmpAttrString = new List<string>();
            while (true)
            {
                iEType = (EToClientMsg)pPacket.ReadSByte();
                if (iEType != EToClientMsg.Msg_Succes)
                {
                    break;
                }

                sbyte index = pPacket.ReadSByte();
                int addVal = pPacket.ReadShort();
                // The index from the reply selects the end attribute directly, and the gain is
                // also collected as green text for the effect display.
                itemData.m_endAttr[index].AddAttr(addVal);

                tmpAttrString.Add(IcColorDB.GetColorFormatStr(Color.green, string.Format("{0}: +{1}", CRoleDefine.GetRoleAttrString(itemData.m_endAttr[index].m_iIndex), addVal)));
            }

            if (m_selRole != null)
            {
                m_selRole.GetEquipBox().PetAttachItem(m_selCobj);
                if (m_selRole.m_pHoster != null && m_selRole.m_iHelpIndex >= 0)
                {
                    m_selRole.m_pHoster.AttachOrDetachServant(true, m_selRole);
                }

                // The fight role keeps its own copy of the attributes, so it is refreshed when it
                // is the same role.
                if (m_selRole.m_iDataId == CGameWorld.FightRole().m_iDataId)
                {
                    CGameWorld.FightRole().CopyAttr(m_selRole);
                }
            }

            if (IcCommonUIManager.Instance.TextEffectUIManage != null)
            {
                IcCommonUIManager.Instance.TextEffectUIManage.SetEffect(tmpAttrString);
            }

            UpdateEndAttr();


        }

        int num = pPacket.ReadInt();
        // Stores the exp value sent by the server in attribute 6, the value UpdateInfo reads when
        // the item is shown again.
        itemData.SetAttr(6, num);
        if (m_makePanelManage != null)
        {
            m_makePanelManage.RefreshPlayerItemInfo(null);
        }

        ShowEffect(true);

        // Rebuilding clears the picks and redraws the bar, since the sent materials have been
        // used.
        UpdateMaterial();
    }

    void UpdateEndAttr()
    {
        if (m_selCobj == null)
        {
            return;
        }

        // Rewrites the end-attribute rows without the cap text: values at their cap turn green,
        // and rows past the end attributes keep their earlier text.
        IcCommonUIManager.Instance.PlaySingleSound(IcAudioData.Query("qiang03"), 1, false, eAudioType.SoundUI);

        CIsData itemData = m_selCobj.QueryData();

        CIsAttrData endAttr = null;
        string tmpString = string.Empty;
        int iCountAttr = itemData.m_iCountEndAttr;
        for (int i = 0; i < iCountAttr; i++)
        {
            endAttr = itemData.m_endAttr[i];
            if (null != m_oRoleAttr[i] && endAttr.m_iIndex > 0)
            {
                if (endAttr.m_iValid >= endAttr.m_pAttr.m_iAttrNum.Max)
                {
                    tmpString = string.Format("[00ff00]{0}[-]", endAttr.m_iValid);
                }
                else
                {
                    tmpString = string.Format("{0}", endAttr.m_iValid);
                }
                m_oRoleAttr[i].text = string.Format("{0}:{1}", CRoleDefine.GetRoleAttrString(endAttr.m_iIndex), tmpString);
            }
        }
    }

    void ShowEffect(bool bSuccess)
    {
        if (bSuccess)
        {
            if (null != m_effectPrefab)
            {
                // Any effect still playing is removed first, so only one exists at a time.
                if (m_effect != null)
                {
                    CUtil.Destroy(m_effect);
                }

                m_effect = CUtil.AddChild(m_slotSelParent, m_effectPrefab);
                m_effect.transform.localPosition = new Vector3(83f, 100f, -100);
                // The coroutine removes the effect after one second.
                StartCoroutine(DestoryCor());
            }

            IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("qiang03"), 1, false, eAudioType.SoundUI);
        }
    }

    IEnumerator DestoryCor()
    {
        yield return new WaitForSeconds(1.0f);
        // Destroys whatever m_effect holds when the second ends.
        if (m_effect != null)
        {
            CUtil.Destroy(m_effect);
        }
    }

    /// <summary>
    /// Each value is both an index into m_allButtons and the listener index passed to
    /// OnTriggerButton.
    /// </summary>
    private enum Button_Type
    {
        BT_XiLian = 0,
        BT_Select = 1,      //一键选择材料

        BT_Max,
    }
}
