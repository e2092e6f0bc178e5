/*
 * Drives the item strengthening panel. UpdateItem fills the current-level and next-level columns,
 * the cost, the success rate and the material slot for one item, and stores that item, its manager
 * and its role as the shared state the other methods read. The strengthen buttons go through
 * CheckStrength, which clamps the level count, checks gold and material, then sends one strengthen
 * request and puts the manager into its wait state. When the result arrives, UpdateStrength
 * redraws the panel for the same object, replays the success effect and floats the gained
 * attributes. ClearItem runs at the start of every UpdateItem and empties all of that state.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcStrengthUi : MonoBehaviour 
{
	/// <summary>
	/// Column indexes into the two-entry label arrays: entry 0 shows the item's current values and
	/// entry 1 the values one level higher.
	/// </summary>
	private const int ID_STRENGTH_BEFOR = 0;
    private const int ID_STRENGTH_AFTER = 1;
    private const int MAX_STRENGTH_NUM = 2;

    /// <summary>
    /// Indexes into m_prefabs, chosen by GetPrefabIndex when a slot is selected.
    /// </summary>
    private const int EQUIP_PREFAB_INDEX = 0;//装备 武器，成长石，护符，改造石 
    private const int BAOWU_PREFAB_INDEX = 1;//宝物   
    private const int PROPS_PREFAB_INDEX = 2;//道具,副本的材料也属于道具
    private const int TESHU_PREFAB_INDEX = 3;//特殊
    private const int SELL_PREFAB_INDEX  = 4;//贩卖物品可以获得
    private const int MAX_PREFAB_INDEX   = 5;

    [SerializeField]
    private UILabel[] m_oScreenText = new UILabel[MAX_STRENGTH_NUM];		//屏幕打印文字
    [SerializeField]
    private UILabel[] m_oRoleAttr1 = new UILabel[MAX_STRENGTH_NUM];
    [SerializeField]
    private UILabel[] m_oRoleAttr2 = new UILabel[MAX_STRENGTH_NUM];

    [SerializeField]
    private GameObject m_nowSlot;					//当前
    [SerializeField]
    private UILabel m_SucceedRate;			//成功率
    [SerializeField]
    private UILabel m_NeedMoney;			//材料需求
    [SerializeField]
    private GameObject m_materialSlot;		//材料
    [SerializeField]
    private GameObject m_Effect;
    private CIsObject m_pNowItem;
    private IcRole m_pNowRole;
    [SerializeField]
    private GameObject m_materialDefaultParent;		//缺少材料  如果应该界面不见了 判断此为null
    [SerializeField]
    private GameObject m_materialDefaultPrefab;
    /// <summary>
    /// End attribute count recorded just before a request is sent, so UpdateStrength can tell how
    /// many the upgrade opened.
    /// </summary>
    private int m_iOldEndNum;

    [SerializeField]
    private UILabel m_pItemStrengthLvl;
    [SerializeField]
    private UILabel m_pItemFight;

    private IcMakeItemManage m_pItemManage;

    // 为显示增加的属性
    [SerializeField]
    private GameObject[] m_prefabs = new GameObject[MAX_PREFAB_INDEX];

    /// <summary>
    /// Scratch map from role attribute id to gained amount, rebuilt on every SetAttrEffect call.
    /// </summary>
    private Dictionary<int, int> m_newDict = new Dictionary<int, int>();

    // Use this for initialization
	void Start () 
	{	
	}
    void OnDestroy()
    {
    }
    // 强化1
    public void ClickStrength()
    {
        // Asks for exactly one level; CheckStrength still lowers it to zero if the item is already
        // at the cap.
        CheckStrength(1);
    }
    // 强化到可以强化
    public void ClickStrengthOne()
    {
        // GetCanStrengLvl returns -1 only when no item is loaded. A result of 0 is still passed on
        // and raised to one level inside CheckStrength, which then shows the gold or material
        // message instead of doing nothing.
        int iNum = GetCanStrengLvl();
        if (iNum >= 0)
        {
            CheckStrength((short)iNum);
        }
    }
	//强化操作
    private void CheckStrength(short iNum = 1)
    {
        if (!CGameWorld.CanClick)
        {
            return;
        }

        if (m_pNowItem == null)
        {
            return;
        }

        if (iNum < 1)
        {
            iNum = 1;
        }

        // Attribute 1 of the item data is the strength level, the same value UpdateItem shows in
        // the level label.
        int iLvl = m_pNowItem.QueryData().GetAttr(1);
        int iMaxLvl = CGameWorld.GetStrengthMaxlvl();
        // Clamp so the request never passes the cap: at level 18 with cap 20, a request for 5
        // sends 2; at level 20 the count becomes 0 and the max-level message is shown.
        if ((iLvl + iNum) > iMaxLvl)
        {
            iNum = (short)(iMaxLvl - iLvl);
        }

        if (iNum < 1)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_MaxLvl);
            return;
        }
        int id = 0;
        int count = 0;
        // GetStrengthNeed returns the gold for iNum levels and writes the material item id and
        // count through the ref arguments. Both start at 0, so if they stay 0 the material check
        // below is skipped.
        int iNeedMoney = CGameWorld.GetItemManager().GetStrengthNeed(m_pNowItem, ref id, ref count, iNum);
        if (iNeedMoney > CGameWorld.MainRole().GetSaveAttr((int)ERoleAttr.ROLE_ATT_GOLD))
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gold);
            return;
        }
		
		// When material is short, this either pops the material guide under
		// m_materialDefaultParent, if GetMaterialDefault knows the item, or shows the generic item
		// error. Nothing is sent in either case.
		if (id > 0 && count > 0 && CGameWorld.MainRole().GetItemContainer(EItemContainer.ITEM_PACK).Count(id) < count)
        {
            //显示材料不足，在强化材料上面
            CItemManager ItemManager = CGameWorld.GetItemManager();
            stMaterialDefault stDefult = ItemManager.GetMaterialDefault(id);
            if (stDefult.m_iId > 0)
            {
                if (null != m_materialDefaultParent && null != m_materialDefaultPrefab)
                {
                    GameObject go = CUtil.AddChild(m_materialDefaultParent, m_materialDefaultPrefab);
                    IcMaterialDefaultUI iu = go.GetComponent<IcMaterialDefaultUI>();
                    if (null != iu)
                    {
                        iu.SetMaterialDeafault(id, "makenewpanel");
                    }
                }
            }
            else
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_Item);
            }

            return;
        }
        // Must be read before sending, because UpdateStrength compares the count after the upgrade
        // against it.
        m_iOldEndNum = m_pNowItem.QueryData().m_iCountEndAttr;
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (null != pNet)
        {
            // Request layout: command, strengthen subtype, item object id, the role's data id (0
            // when no role), then the level count as a short.
            CG_CmdPacket pPackage = pNet.BeginWrite();
            if (null != pPackage)
            {
                pPackage.WriteShort((short)ECmdType.CMD_REQ_ITEM_SETRENGTH);
                pPackage.WriteByte((sbyte)EItemSpecial.ITEM_SPECIAL_LVUP);
                pPackage.WriteInt((int)m_pNowItem.m_oId);
                pPackage.WriteInt((m_pNowRole) ? m_pNowRole.m_iDataId : 0);
                pPackage.WriteShort(iNum);
                // Only a successful send locks the panel through BeginWait. m_pItemManage is set
                // here because UpdateItem stores it together with m_pNowItem.
                if (pNet.Send(pPackage))
                {
                    m_pItemManage.BeginWait();
                    CGameWorld.GetTaskManager().CheckFinishedUITask();
                }
            }
        }

        // Runs the guide step whenever the request got this far, even when no network or packet
        // was available.
        IcNewGuideManagerUI.Instance.HandleGuild();
    }

    //获取当前可以强化到的等级
    private int GetCanStrengLvl()
    {
        if (m_pNowItem == null)
        {
            return -1;
        }

        int id = 0;
        int count = 0;
        int iNeedMoney = 0;
        IcPlayer pRole = CGameWorld.MainRole();
        int iMoney = pRole.GetSaveAttr((int)ERoleAttr.ROLE_ATT_GOLD);
        // Tries 1, 2, … up to the levels left before the cap, and stops at the first count the
        // player cannot pay in gold or material. The result is how many levels are affordable at
        // once. Example: cap 20, level 15, gold for only 3 levels gives a break at i = 3 and
        // returns 3; if all 5 are affordable the loop ends at 5.
        int iNum = CGameWorld.GetStrengthMaxlvl() - m_pNowItem.QueryData().GetAttr(1);
        int i;
        for (i = 0; i < iNum; i++)
        {
            // Reset on each pass because GetStrengthNeed writes through the refs.
            id = 0;
            count = 0;
            iNeedMoney = CGameWorld.GetItemManager().GetStrengthNeed(m_pNowItem, ref id, ref count, (i + 1));
            if (iNeedMoney > iMoney || pRole.GetBackPack().Count(id) < count)
            {
                break;
            }
        }

        return i;
    }
    //升级后，刷新界面
    public void UpdateStrength(CIsObject pObject,int iAddLvl)
    {
        // Results for any object other than the one shown are ignored; m_pNowItem must be set.
        if (m_pNowItem.m_oId != pObject.m_oId)
        {
            return;
        }
        CIsItem pNewItem = pObject.QueryItem();
        // For these two types the newly opened end attributes are announced. For example, 2 before
        // and 3 after pushes a message with 1.
        if (pNewItem.m_eType == EIsType.EIS_Amulets || pNewItem.m_eType == EIsType.EIS_Huiji)
        {
            int iAdd = pObject.QueryData().m_iCountEndAttr - m_iOldEndNum;
            if (iAdd > 0)
            {
                IcMessageQueue.PushMessage(string.Format(Language.Get("FormatOpenEndAttr"), iAdd));
            }
        }
        // Redraws with the stored manager and role, so the columns move up to the new level before
        // the effect and floating text play.
        UpdateItem(m_pItemManage, pObject, m_pNowRole);
        ShowEffect(true);
        SetAttrEffect(pObject, iAddLvl);
    }
    //显示特效
    private void ShowEffect(bool bSuccess)
    {
        if (bSuccess)
        {
            if (null != m_Effect)
            {
                // Turning the effect off first makes the activation restart it, even if it is
                // still active from the last upgrade.
                m_Effect.SetActive(false);
                m_Effect.SetActive(true);
            }

            IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("qiang03"), 1.0f, false, eAudioType.SoundUI);
        }
    }
    //清除数据
    private void ClearItem()
    {
        // The three references are cleared together, and CheckStrength and GetCanStrengLvl do
        // nothing while m_pNowItem is null.
        m_pItemManage = null;
        m_pNowItem = null;
        m_pNowRole = null;
        for (int i = 0; i < MAX_STRENGTH_NUM; ++i)
        {
            m_oRoleAttr1[i].text = string.Empty;
            m_oRoleAttr2[i].text = string.Empty;
            // Both level labels show "+0" after clearing.
            AddStrengText(i, 0);
        }
        // These property setters skip the write when the label is not assigned in the inspector.
        PItemStrengthLvl = "0";
        PItemFight = "0";
        m_SucceedRate.text = string.Empty;
        m_NeedMoney.text = string.Empty;
        if (null != m_Effect)
        {
            m_Effect.SetActive(false);
        }
        // Removes the slot objects built by UpdateItem, so repeated updates don't stack them.
        CUtil.DeleteAllChildren(m_nowSlot);
        CUtil.DeleteAllChildren(m_materialSlot);
    }
    private string PItemStrengthLvl
    {
        set
        {
            if (m_pItemStrengthLvl != null)
            {
                m_pItemStrengthLvl.text = value;
            }
        }
    }
    private string PItemFight
    {
        set
        {   
            if (m_pItemFight != null)
            {
                m_pItemFight.text = value;
            }
        }
    }
    //更新属性 
    public void UpdateItem(IcMakeItemManage pItemManage, CIsObject pItem, IcRole pRole)
    {
        // Clears first, so an item that fails the checks below leaves an empty panel with no
        // stored item.
        ClearItem();
        if (null == pItemManage || pItem == null || pItem.QueryData() == null || pItem.QueryItem() == null)
        {
            return;
        }

        // 此类物品无法强化
        if (!pItem.QueryItem().TryEquip())
        {
            return;
        }

        // State is stored only after the checks pass. The other methods therefore see either an
        // item with its manager or nothing, though the role may still be null.
        m_pItemManage = pItemManage;
        m_pNowItem = pItem;
        m_pNowRole = pRole;

        //当前
        GameObject nowOne = NGUITools.AddChild(m_nowSlot, pItemManage.m_slot);
        IcSlot nowSlot = nowOne.GetComponent<IcSlot>();
        if (null != nowSlot)
        {
            nowSlot.ServedObj = m_pNowItem;
        }

        int iAttrType = -1;
        int iLvl = m_pNowItem.QueryData().GetAttr(1);
        PItemStrengthLvl = iLvl.ToString();
        PItemFight = m_pNowItem.GetZhanLi().ToString();
        CIsItem pItemAtom = m_pNowItem.QueryItem();
        for (int i = 0; i < MAX_STRENGTH_NUM; ++i)
        {
            // Column 0 shows the current level and column 1 the next one; level 5 gives "+5" and
            // "+6".
            AddStrengText(i, iLvl + i);

            if (i == ID_STRENGTH_BEFOR)
            {
                iAttrType = m_pNowItem.QueryItem().m_iRoleAttr1;

                // Items whose two attribute types are 20 and 21 are shown as one combined line:
                // half of GetAttrSum, using integer division.
                if ( 20 == m_pNowItem.QueryItem().m_iRoleAttr1 && 21 == m_pNowItem.QueryItem().m_iRoleAttr2 )
                {
                    m_oRoleAttr1[i].text = CRoleDefine.GetRoleAttrString(iAttrType) + ":" + ( m_pNowItem.QueryData().GetAttrSum() / 2 ).ToString();
                }
                else
                {
                    // Otherwise, attributes 2 and 3 of the data hold the first and second values.
                    // The second line is written only when the item has a second attribute type.
                    m_oRoleAttr1[i].text = CRoleDefine.GetRoleAttrString(iAttrType) + ":" + m_pNowItem.QueryData().GetAttr(2).ToString();

                    iAttrType = m_pNowItem.QueryItem().m_iRoleAttr2;
                    if (iAttrType > 0)
                    {
                        m_oRoleAttr2[i].text = CRoleDefine.GetRoleAttrString(iAttrType) + ":" + m_pNowItem.QueryData().GetAttr(3).ToString();
                    }
                }


            }
            else
            {
                iAttrType = m_pNowItem.QueryItem().m_iRoleAttr1;

                if ( 20 == m_pNowItem.QueryItem().m_iRoleAttr1 && 21 == m_pNowItem.QueryItem().m_iRoleAttr2 )
                {
                    // For the next level of the combined case, the line shows (sum + enhance sum)
                    // / 2 with a green bonus of enhance sum / 2. A sum of 100 and an enhance sum
                    // of 30 show 65 and "(+15)".
                    m_oRoleAttr1[i].text = CRoleDefine.GetRoleAttrString(iAttrType) + ":" + ( m_pNowItem.QueryData().GetAttrSum() + pItem.QueryData().GetEnhanceSum() ) / 2  +  IcColorDB.GetColorFormatStr(IcColorDB.green, string.Format("(+{0})", pItem.QueryData().GetEnhanceSum() / 2 ) );
                }
                else
                {
                    // One level adds GetAttr(4) / 100 to the first value, using integer division.
                    // An attribute 4 of 250 adds 2, so a value of 40 shows "42(+2)". Attribute 5
                    // plays the same role for the second value.
                    int iAdd = pItem.QueryData().GetAttr(4) / 100;
                    m_oRoleAttr1[i].text = CRoleDefine.GetRoleAttrString(m_pNowItem.QueryItem().m_iRoleAttr1) + ":" + (pItem.QueryData().GetAttr(2) + iAdd).ToString() + IcColorDB.GetColorFormatStr(IcColorDB.green, string.Format("(+{0})", iAdd));
                    
                    iAttrType = m_pNowItem.QueryItem().m_iRoleAttr2;
                    if (iAttrType > 0)
                    {
                        iAdd = pItem.QueryData().GetAttr(5) / 100;
                        m_oRoleAttr2[i].text = CRoleDefine.GetRoleAttrString(iAttrType) + ":" + (pItem.QueryData().GetAttr(3) + iAdd).ToString() + IcColorDB.GetColorFormatStr(IcColorDB.green, string.Format("(+{0})", iAdd));
                    }
                }
            }
        }

        if (null != pItemAtom)
        {
            CItemManager pItemManager = CGameWorld.GetItemManager();
            // Looks up the enhancement row for the current level to fill in cost, rate and
            // material.
            stNewEnhanceInfo pNewEnhance = pItemManager.GetNewEnhanceInfo(pItemAtom, m_pNowItem.QueryData().GetAttr(1));

            if (null != pNewEnhance)
            {
                //材料需求
                if (pNewEnhance.m_iCoef > 0)
                {
                    // The gold shown is (level + 1) times the coefficient; level 4 with
                    // coefficient 500 shows 2500. It is green when the player has that much gold
                    // and red otherwise, using NGUI color tags.
                    int iMoney = (iLvl + 1) * pNewEnhance.m_iCoef;
                    if (iMoney <= CGameWorld.MainRole().GetSaveAttr((int)ERoleAttr.ROLE_ATT_GOLD))
                    {
                        m_NeedMoney.text = string.Format("[00ff00]{0}[-]", iMoney);
                    }
                    else
                    {
                        m_NeedMoney.text = string.Format("[ff0000]{0}[-]", iMoney);
                    }
                }
                m_SucceedRate.text = string.Format("{0}%", pNewEnhance.m_iBaseLuck);
                CIsItem pTempItem = null;
                //材料数量
                int iItemCount = pNewEnhance.m_iItemCount;
                // Purple items of a strengthen type take their material count from m_iValue
                // instead of m_iItemCount.
                if (CItemDefine.IsStrengthType(pItemAtom.m_eType) && pItemAtom.m_eQLvl == EIsQuality.EIS_Purple)
                {
                    iItemCount = pNewEnhance.m_iValue;
                }
                if (pNewEnhance.m_iItemId > 0 && iItemCount > 0)
                {
                    pTempItem = pItemManager.Search(pNewEnhance.m_iItemId);
                    // If the material item is unknown the method stops, leaving the cost and rate
                    // filled in but the material slot empty.
                    if (pTempItem == null)
                    {
                        return;
                    }
                    GameObject materialOne = NGUITools.AddChild(m_materialSlot, pItemManage.m_slot);
                    IcSlot materialSlot = materialOne.GetComponent<IcSlot>();
                    if (null != materialSlot)
                    {
                        materialSlot.ServedObj = pTempItem;
                        // The slot shows "name xN" for the need and, through NumZero, how many the
                        // backpack holds.
                        materialSlot.Name = string.Format("{0}x{1}", pTempItem.QualityName, iItemCount);										//颜色定义 用国际文件 查找
                        materialSlot.NumZero = CGameWorld.MainRole().GetBackPack().Count(pNewEnhance.m_iItemId);
                    }
                }
            }
        }
    }
    //item 这里 对应用的属性都是从布局的对象中获得
    public void AddStrengText(int iIndex, int num)
    {
        // Indexes outside the two columns are ignored.
        if (iIndex < 0 || iIndex >= MAX_STRENGTH_NUM)
        {
            return;
        }
        UILabel strengText = m_oScreenText[iIndex];
        if (null != strengText)
        {
            strengText.text = string.Format("+{0}", num);
        }
    }
    private int GetPrefabIndex(EIsType type)
    {
        // Anything that is neither a treasure type nor a non-prop type maps to the equipment
        // prefab. Among non-prop types, only EIS_TeShu gets its own prefab.
        int iReValue = EQUIP_PREFAB_INDEX;
        if (CItemDefine.IsBaoWuType( type ))
        {
            iReValue = BAOWU_PREFAB_INDEX;
        }
        else if ( CItemDefine.IsNoPropType( type) )
        {
            if (type == EIsType.EIS_TeShu)
            {
                iReValue = TESHU_PREFAB_INDEX;
            }
            else
            {
                iReValue = PROPS_PREFAB_INDEX;
            }
        }

        return iReValue;
    }
    // 更新点击显示属性
    private void OnSelectedSlot(GameObject go, object pObj)
    {
        if (pObj == null)
        {
            return;
        }

        CIsObject item = pObj as CIsObject;
        
        if (item == null)
        {
            return;
        }

        int index = GetPrefabIndex(item.QueryItem().m_eType);

        // Nothing happens when the parent or the prefab for that index is not assigned.
        if (null == m_materialDefaultParent || null == m_prefabs[index])
        {
            return;
        }

        // Only one info popup is kept: old children are removed before the new prefab is added.
        CUtil.DeleteAllChildren(m_materialDefaultParent);

        GameObject oNew = CUtil.AddChild(m_materialDefaultParent, m_prefabs[index]);
        switch (index)
        {
            // Treasure and equipment views need a role and are left uninitialised when m_pNowRole
            // is null; prop and special views only take the object.
            case BAOWU_PREFAB_INDEX:
                {
                    IcEquipItemInfoUi info = oNew.GetComponent<IcEquipItemInfoUi>();
                    if (info != null && m_pNowRole != null)
                    {
                        info.InitData(item, m_pNowRole, true);
                    }
                }
                break;
            case PROPS_PREFAB_INDEX:
                {
                    IcPropItemUI info = oNew.GetComponent<IcPropItemUI>();
                    if (info != null)
                    {
                        info.SetInfo(item);
                    }
                }
                break;
            case TESHU_PREFAB_INDEX:
                {
                    IcFixedBoxItemInfo info = oNew.GetComponent<IcFixedBoxItemInfo>();
                    if (info != null)
                    {
                        info.SetInfo(item);
                    }
                }
                break;
            default:
                {
                    IcEquipItemInfoUi info = oNew.GetComponent<IcEquipItemInfoUi>();
                    if (info != null && m_pNowRole != null)
                    {
                        info.InitData(item, m_pNowRole, true);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// 强化获得的属性
    /// </summary>
    private void SetAttrEffect(CIsObject cObj, int iAddLvl)
    {
        // The map is cleared at the start of each call, so ContainsKey only finds a key when both
        // attribute types share one id, in which case their gains add up.
        m_newDict.Clear();
		int iRoleAttr1;
        if (cObj != null)
        {
            CIsData d = cObj.QueryData();

            // Gains for iAddLvl levels come from the per-level values: attribute 4 of 250 over 2
            // levels gives 250*2/100 = 5. Multiplying first keeps fractions that dividing per
            // level would lose; 3 levels at 50 give 1, not 0.
            int iNum1 = d.GetAttr( 4 ) * iAddLvl / 100;
            int iNum2 = d.GetAttr( 5 ) * iAddLvl / 100;
            iRoleAttr1 = cObj.m_pItem.m_iRoleAttr1;
          
            // The 20/21 pair is reported as one line under attribute 20 with the averaged gain,
            // matching the combined display in UpdateItem.
            if (20 == cObj.m_pItem.m_iRoleAttr1 && 21 == cObj.m_pItem.m_iRoleAttr2)
            {
                if (m_newDict.ContainsKey(iRoleAttr1))
                {
                    m_newDict[iRoleAttr1] += ( iNum1 + iNum2 ) / 2;
                }
                else
                {
                    m_newDict.Add(iRoleAttr1, ( iNum1 + iNum2 ) / 2);
                }
            }
            else
            {
                if (m_newDict.ContainsKey(iRoleAttr1))
                {
                    m_newDict[iRoleAttr1] += iNum1;
                }
                else
                {
                    m_newDict.Add(iRoleAttr1, iNum1);
                }

                // The second attribute is reported only when its current value is positive.
                if (cObj.QueryData().GetAttr(3) > 0)
                {
                    iRoleAttr1 = cObj.m_pItem.m_iRoleAttr2;
                    if (m_newDict.ContainsKey(iRoleAttr1))
                    {
                        m_newDict[iRoleAttr1] += iNum2;
                    }
                    else
                    {
                        m_newDict.Add(iRoleAttr1, iNum2);
                    }
                }
            }
        }

        List<string> texts = new List<string>();
        foreach (var iter in m_newDict)
        {
            Color c = Color.green;
            // Each entry becomes a green "name: +value" line, passed to the floating text manager
            // if one exists.
            string strTxt = string.Format("{0}: +{1}", CRoleDefine.GetRoleAttrString(iter.Key), iter.Value);
            texts.Add(IcColorDB.GetColorFormatStr(c, strTxt));
        }
        if (IcCommonUIManager.Instance.TextEffectUIManage != null)
        {
            IcCommonUIManager.Instance.TextEffectUIManage.SetEffect(texts, -1);
        }
	}
}
