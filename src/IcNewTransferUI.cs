/*
 * Lets the player spend money and material item 20019 to raise the MingKe count of a role's item.
 * SetInfo(role, cobj) stores the selection and either blanks the labels or fills them through
 * SetItemInfo. SetItemInfo builds the slots and calls SetStrengthMat, which sets the per-step cost
 * m_iNeedMoney. The two buttons reach MingKeItem through OnTriggerButton; it checks money, the cap
 * and material, then sends a request and starts the panel manager's wait. MingKeReturn reads the
 * server's answer, detaches the item from the role, adds the gained count, reattaches it, and
 * plays the effect and floating text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IcNewTransferUI : MonoBehaviour
{
    /// <summary>
    /// Number of entries in m_allButtons that get click handlers, one per real Button_Type value.
    /// </summary>
    private const int MAX_BUTTON_NUM = 2;
    /// <summary>
    /// Each member's value equals the button's index in m_allButtons, because that index is what
    /// OnTriggerButton receives.
    /// </summary>
    enum Button_Type
    {
        BT_MingKe,
        BT_MingKe_Ten,

        BT_Max,
    }

	/// <summary>
	/// m_selRole and m_selCobj are set together by SetInfo(role, cobj); most methods return early
	/// while m_selCobj is null.
	/// </summary>
	IcRole m_selRole = null;
	CIsObject m_selCobj = null;
	[SerializeField]
	UILabel   m_itemName;
	[SerializeField]
	UILabel   m_itemMingKeVal;
	[SerializeField]
	UILabel   m_itemMingKeMaxVal;
	[SerializeField]
	UILabel   m_itemAttr;
//显示需要的原料
 	[SerializeField]
    UILabel   m_itemMatNum;
	/// <summary>
	/// Single-step money cost, set only by SetStrengthMat; it stays 0 until an item has been shown.
	/// </summary>
	private int m_iNeedMoney = 0;
 	[SerializeField]
    UILabel   m_needMoney;
    //打造部位
    [SerializeField]
    GameObject m_slotSelParent;
    [SerializeField]
    GameObject m_slotMatParent;
    [SerializeField]
	GameObject m_slotMoney;
    //插入格子预制
    [SerializeField]
    GameObject m_slotPrefab;

    /// <summary>
    /// Slot instances are created on first use and reused for later selections.
    /// </summary>
    IcSlot m_selItemSlot = null;
    [SerializeField]
    GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];

    IcSlot m_matSlot = null;
	IcSlot m_moneySlot = null;
    
	[SerializeField]
	IcMakePanelManage m_makePanelManage = null;

    [SerializeField]
    GameObject m_materialDefaultParent = null;
    [SerializeField]
    GameObject m_materialDefaultPrefab = null;

    [SerializeField]
	GameObject m_effectPrefab;
	/// <summary>
	/// Effect instance currently shown; ShowEffect replaces it on each success and DestoryCor
	/// removes it after one second.
	/// </summary>
	GameObject m_effect = null;

	/// <summary>
	/// Scratch map from attribute id to added amount, rebuilt on every SetAttrEffect call.
	/// </summary>
	Dictionary<int, int> m_newDict = new Dictionary<int,int>();

    //--------------------初始化----------------
    void Start()
    {
        InitButtons();
    }

    void InitButtons()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; ++i )
        {
            if (m_allButtons[i] != null)
            {
                // The index is registered with the listener so each button reports its own
                // position to OnTriggerButton.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += OnTriggerButton;
            }
        }
    }

    void OnDestroy()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; ++i)
        {
            if (m_allButtons[i] != null)
            {
                // Removes the same handlers added in InitButtons so the destroyed panel is no
                // longer called.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= OnTriggerButton;
            }
        }
    }
    //-------------按钮操作----------
    void OnTriggerButton(GameObject go, int index)
    {
        Button_Type eButton = (Button_Type)index;
        switch (eButton)
        {
            case Button_Type.BT_MingKe:
                {
                    MingKeItem(1);
                }
                break;
            // The default case shares this branch, so any index other than 0 requests 10 steps.
            case Button_Type.BT_MingKe_Ten:
            default:
                {
                    MingKeItem(10);
                }
                break;
        }
    }

    //命可
	static int[] CONST_MINGKE_NEED_MONEY = {31908,95724,159540,319080,398850,398850};
	/// <summary>
	/// Checks run in this order: selection, CanClick, clamp iNum to 1..10, money, cap, material;
	/// any failure returns before a packet is built. Example: m_iNeedMoney 31908 and iNum 10 passes
	/// 319080 to TryUseTongBan.
	/// </summary>
	private void MingKeItem(int iNum)
	{
		if(m_selCobj == null)
		{
			return;
		}
        if (!CGameWorld.CanClick)
        {
            return;
        }
        if (iNum < 1)
        {
            iNum = 1;
        }

        if (iNum > 10)
        {
            iNum = 10;
        }
        int iNeedMoney = m_iNeedMoney * iNum;
		if(!CGameWorld.MainRole().TryUseTongBan(iNeedMoney))
		{
			Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gold);
			return;
		}

		// At or above the item's maximum no request is sent.
		if(m_selCobj.QueryData().m_iMingKeNum >= m_selCobj.QueryItem().m_iMingKeMax )
		{
			Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullMingKe);
			return;
		}

		//材料不足
		int iMatReq = m_selCobj.GetMingKeNeedNum();
		// The backpack must hold iNum times the per-step need, e.g. a need of 3 and ten steps
		// requires 30.
		if(CGameWorld.MainRole().GetBackPack().Count(20019) < (iNum *iMatReq))
		{
			stMaterialDefault cDesc = CGameWorld.GetItemManager().GetMaterialDefault(20019);
            // When a default material description exists (id above 0) the material popup opens
            // instead of an error message.
            if (cDesc.m_iId > 0)
            {
                if (m_materialDefaultParent != null && m_materialDefaultPrefab != null)
                {
                    GameObject go = CUtil.AddChild(m_materialDefaultParent, m_materialDefaultPrefab);
                    IcMaterialDefaultUI matDefault = go.GetComponent<IcMaterialDefaultUI>();
                    if(matDefault != null)
                    {
                        matDefault.SetMaterialDeafault(20019,"makenewpanel");
                    }    
                }
            }
            else
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_Item);
            }
			return;
		}

		CNet net = CGameWorld.GetApp().MapNet;
		if(net != null)
		{
			// Packet layout: short 1006, byte 32, the item's object id as int, the role's data id
			// or 0, then the step count as one byte, at most 10 after clamping.
			CG_CmdPacket packet = net.BeginWrite();
			if( packet != null )
			{
				packet.WriteShort( 1006 );
				packet.WriteByte( 32 );
				packet.WriteInt( (int)m_selCobj.m_oId);
				if(m_selRole != null)
				{
					packet.WriteInt(m_selRole.m_iDataId);
				}
				else
				{
					packet.WriteInt(0);
				}

				packet.WriteByte( (sbyte)iNum );

				// The manager's wait starts only when Send reports success.
				if(net.Send(packet))
				{
					if(m_makePanelManage != null)
					{
						m_makePanelManage.BeginWait();
					}
				}
			}
		}

	}

	/// <summary>
	/// Blank state: empties the labels, shows "0" materials and clears the served object of any
	/// existing item and material slot; the money slot and m_needMoney text are left as they were.
	/// </summary>
	public void SetInfo()
	{
		ItemName = string.Empty;
		ItemAttr = string.Empty;
		ItemMingKeVal = string.Empty;
		ItemMingKeMaxVal = string.Empty;
		ItemMatNum = "0";
		if(m_selItemSlot != null)
		{
			m_selItemSlot.ServedObj = null;
			m_selItemSlot.staticLable = Language.Get("TextNone");
		}

		if(m_matSlot != null)
		{
			m_matSlot.ServedObj = null;
			m_matSlot.staticLable = Language.Get("TextNone");
		}
	}

	/// <summary>
	/// A null item shows the blank state; otherwise the display is filled from the item.
	/// </summary>
	public void SetInfo(IcRole role, CIsObject cobj)
	{
		Clear();
		m_selRole = role;
		m_selCobj = cobj;
		if(m_selCobj == null)
		{
			SetInfo();
		}
		else
		{
			SetItemInfo();
		}
	}

	void Clear()
	{

	} 

	/// <summary>
	/// Write-only label setters; each does nothing when its label is not assigned.
	/// </summary>
	string ItemName
	{
		set
		{
			if(m_itemName != null)
			{
				m_itemName.text = value;
			}
		}
	}

	string ItemMingKeVal
	{
		set
		{
			if(m_itemMingKeVal != null)
			{
				m_itemMingKeVal.text = value;
			}
		}
	}

	string ItemMingKeMaxVal
	{
		set
		{
			if(m_itemMingKeMaxVal != null)
			{
				m_itemMingKeMaxVal.text = value;
			}
		}
	}

	string ItemAttr
	{
		set
		{
			if(m_itemAttr != null)
			{
				m_itemAttr.text = value;
			}
		}
	}

	string ItemMatNum
	{
		set
		{
			if(m_itemMatNum != null)
			{
				m_itemMatNum.text = value;
			}
		}
	}
	
    //设置属性信息显示
	void SetItemInfo()
	{
		if(m_selCobj == null)
		{
			return;
		}

		ItemName = m_selCobj.QualityName;
		ItemMingKeVal = m_selCobj.QueryData().m_iMingKeNum.ToString();
		ItemMingKeMaxVal = m_selCobj.m_pItem.m_iMingKeMax.ToString();

		//attr
		int iAttrId = m_selCobj.QueryItem().m_iRoleAttr1;
		int iValue = 0;
		// For an item whose two role attributes are Str then Agi, half of GetAttrSum is shown,
		// e.g. a sum of 40 shows 20; otherwise the strength-index attribute is shown. Both append
		// the current MingKe count in parentheses.
		if(iAttrId == (int)EM_ITEM_ROLE_ATTR.EM_ITEM_Role_Str && m_selCobj.QueryItem().m_iRoleAttr2 == (int)EM_ITEM_ROLE_ATTR.EM_ITEM_Role_Agi )
		{
			iValue = m_selCobj.QueryData().GetAttrSum() / 2;
			ItemAttr =  string.Format("{0}:{1}({2})",CRoleDefine.GetRoleAttrString(iAttrId),iValue, m_selCobj.QueryData().m_iMingKeNum);
		}
		else
		{
			iValue = m_selCobj.QueryData().GetAttr((int)EM_ITEM_ATTR_INDEX.EM_ItemAttr_Strength);
			ItemAttr =  string.Format("{0}:{1}({2})",CRoleDefine.GetRoleAttrString(iAttrId),iValue, m_selCobj.QueryData().m_iMingKeNum);
		}
	    //slot
	    if(m_slotSelParent == null || 
            m_slotMatParent == null ||
	       m_slotPrefab == null)
	    {
	        // Without the parents or prefab no slot is built and SetStrengthMat is skipped, so
	        // m_iNeedMoney keeps its earlier value.
	        return;
	    }
		//create gameitem slot
		if(m_selItemSlot == null)
		{
			GameObject slot = CUtil.AddChild(m_slotSelParent, m_slotPrefab);
            // The effect in ShowEffect uses the same x and y.
            slot.transform.localPosition = new Vector3(83,100,0);
            m_selItemSlot = slot.GetComponent<IcSlot>();
		}

		if(m_selItemSlot != null)
		{
			m_selItemSlot.ServedObj = m_selCobj;
			m_selItemSlot.IsEnable = false;
		}

		SetStrengthMat();
	}

	//设置命可物品
	private void SetStrengthMat()
	{
		// Fills the material slot and "had/need" text, creates the money slot once, then sets
		// m_iNeedMoney and the money text for the selected item.
		if(m_slotMatParent == null ||
	       m_slotPrefab == null)
	    {
	        return;
	    }
        if (m_selCobj != null)
        {
            CIsItem pItem = CGameWorld.GetItemManager().Search(20019);
            if (pItem != null)
            {
                if (m_matSlot == null)
                {
                    m_matSlot = CUtil.AddChild(m_slotMatParent, m_slotPrefab).GetComponent<IcSlot>();
                    if (m_matSlot != null)
                    {
                        m_matSlot.SlotScale = true;
                    }
                }

                if (m_matSlot != null)
                {
                    m_matSlot.SetAwardSlot((EAwardType)(-20019), 0, true);

                    int iMatNeed = m_selCobj.GetMingKeNeedNum();
                    int iMatHad = CGameWorld.MainRole().GetBackPack().Count(20019);
                    // Green when the backpack holds enough, e.g. 5 of 3; red for 2 of 3. N0
                    // formatting adds group separators.
                    Color attrColor = iMatHad >= iMatNeed ? Color.green : Color.red;
                    ItemMatNum = string.Format("{0}/{1}", IcColorDB.GetColorFormatStr(attrColor, iMatHad.ToString("N0")),iMatNeed.ToString("N0"));
                }
            }

            //钱
			if(null == m_moneySlot)
			{
				// Set up only when first created; later calls reuse it unchanged.
				m_moneySlot = CUtil.AddChild(m_slotMoney, m_slotPrefab).GetComponent<IcSlot>();
				if(null != m_moneySlot )
				{
					m_moneySlot.SlotScale = true;
					m_moneySlot.SetAwardSlot(EAwardType.eAward_Money,0,true);
				}
			}

            //图纸等级从1开始
             m_iNeedMoney = CONST_MINGKE_NEED_MONEY[ (int)m_selCobj.QueryItem().m_eQLvl - 1];
            // m_iNeedMoney was just taken from the cost table at quality level minus one, so level
            // 1 uses 31908 and level 6 uses 398850; the saved money attribute is compared with
            // that single-step cost.
            int iMoneyHad =   CGameWorld.MainRole().GetSaveAttr( (int)EItemExchangeType.EItemExchange_MONEY);
            Color moneyColor = iMoneyHad >= m_iNeedMoney ? Color.green : Color.red;
            m_needMoney.text = string.Format("{0}/{1}", IcColorDB.GetColorFormatStr(moneyColor, iMoneyHad.ToString("N0")), m_iNeedMoney.ToString("N0"));
        }
	}


    /// <summary>
    /// Reply handler: reads a message code; on success reads a step count and the new total, and
    /// applies the difference to the local item.
    /// </summary>
    public void MingKeReturn(CG_CmdPacket pPacket)
	{
		if(m_selCobj == null || m_selRole == null)
		{
			return;
		}

		EToClientMsg eMsg = (EToClientMsg)pPacket.ReadSByte();
		if(eMsg == EToClientMsg.Msg_OK)
		{
			int iAddNum = pPacket.ReadSByte();
			short mingkeNum = pPacket.ReadShort();
			short oldMingke = m_selCobj.QueryData().m_iMingKeNum;
			// Growth is new total minus local count, e.g. 15 - 12 = 3.
			short addMingke = (short)(mingkeNum - oldMingke);
			if(addMingke > 0)
			{
				// A role attached to a hoster as servant is detached first, then the item; after
				// AddMingKe the item and servant are reattached in reverse order so stats are
				// rebuilt with the new count.
				if(m_selRole.m_pHoster != null && 
					m_selRole.m_iHelpIndex >= 0)
				{
					m_selRole.m_pHoster.AttachOrDetachServant(false, m_selRole);
					//先卸下该物品
					m_selRole.GetEquipBox().PetDetachItem(m_selCobj);
				}
				else
				{
					//先卸下该物品
					m_selRole.GetEquipBox().PetDetachItem(m_selCobj);
				}
				m_selCobj.AddMingKe(addMingke); 
				m_selRole.GetEquipBox().PetAttachItem(m_selCobj);
				if(m_selRole.m_pHoster != null && 
					m_selRole.m_iHelpIndex >= 0)
				{
					m_selRole.m_pHoster.AttachOrDetachServant(true, m_selRole);
				}


				if(m_selRole.IsCanShowItem(m_selCobj.QueryItem(), m_selRole.GetPlayerType() == ERoleType.EROLE_PLAYER))
				{
					m_selRole.SetShowItemType(m_selCobj.QueryItem(), m_selCobj.GetMingKeEffectLvl(), false);
				}

				ShowEffect(true);
				SetAttrEffect(addMingke);


				if(m_selRole != null && m_selRole.IsCanShowItem(m_selCobj.QueryItem()))
				{
					m_selRole.SetShowItemType(m_selCobj.QueryItem(), m_selCobj.GetMingKeEffectLvl(), false);
				}
			}
			else
			{
				// No growth shows the MingKe_Msg text instead of effects.
				IcMessageQueue.PushMessage(Language.Get("MingKe_Msg"));
			}

			// Refreshes on success whether or not the count grew.
			if(m_makePanelManage != null)
			{
				m_makePanelManage.RefreshPlayerItemInfo(null);
			}
		}
		else if(eMsg == EToClientMsg.Msg_Err_Item)
        {
            // Same material popup as in MingKeItem, with the server message as fallback.
            int iItemId = 20019;
            stMaterialDefault cDesc = CGameWorld.GetItemManager().GetMaterialDefault(iItemId);
            if (cDesc.m_iId > 0)
            {
                if (m_materialDefaultParent != null && m_materialDefaultPrefab != null)
                {
                    GameObject go = CUtil.AddChild(m_materialDefaultParent, m_materialDefaultPrefab);
                    IcMaterialDefaultUI matDefault = go.GetComponent<IcMaterialDefaultUI>();
                    if (matDefault != null)
                    {
                        matDefault.SetMaterialDeafault(iItemId, "makenewpanel");
                    }
                }
            }
            else
            {
                Language.ShowToClientMsg(eMsg);
            }
		}
		else
		{
			Language.ShowToClientMsg(eMsg);
		}
	}



	/// <summary>
	/// Only success does anything: it replaces any previous effect, schedules its removal and plays
	/// a sound.
	/// </summary>
	private void ShowEffect(bool bSuccess)
	{
		if(bSuccess)
		{
			if(null != m_effectPrefab)
			{
				if( m_effect != null)
				{
					CUtil.Destroy(m_effect);
				}

				m_effect = CUtil.AddChild(m_slotSelParent, m_effectPrefab);
				m_effect.transform.localPosition = new Vector3(83,100,-100);
				StartCoroutine(DestoryCor());
			}
			 IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("qiang03"), 1f, false);
		}
	}
	
	/// <summary>
	/// After one second destroys whatever m_effect holds at that moment.
	/// </summary>
	IEnumerator DestoryCor()
	{
		yield return new WaitForSeconds(1.0f);
		if( m_effect != null)
		{
			CUtil.Destroy(m_effect);
		}
	}

	/// <summary>
	/// Builds one green "attribute: +n" line per entry, keyed on the item's first role attribute,
	/// and passes the list to the text effect manager with -1.
	/// </summary>
	private void SetAttrEffect(int iAddMingKeNum)
	{
		m_newDict.Clear();
		if( m_selCobj != null)
		{
			int iAttr1 = m_selCobj.m_pItem.m_iRoleAttr1;
			if(m_newDict.ContainsKey(iAttr1))
			{
				m_newDict[iAttr1] += iAddMingKeNum;
			}
			else
			{
				m_newDict.Add(iAttr1, iAddMingKeNum);
			}
		}

		List<string> textList = new List<string>();
		foreach(var item in m_newDict)
		{
			Color color = Color.green;
			string str = string.Format("{0}: +{1}",CRoleDefine.GetRoleAttrString(item.Key),item.Value);
			textList.Add(IcColorDB.GetColorFormatStr(color, str));
		}

		if(IcCommonUIManager.Instance.TextEffectUIManage != null)
		{
			IcCommonUIManager.Instance.TextEffectUIManage.SetEffect(textList,-1);
		}
	}
}
