/*
 * Drives an equipment-strengthening panel: it shows the selected item's level, attribute before
 * and after, material and money cost, and sends strengthen requests to the map server.
 * SetInfo(role, cobj) stores the selection and fills the labels and slots through SetItemInfo and
 * SetStrengthMat. The two buttons route into CheckStrength, which checks level cap, money and
 * materials locally before writing the enhance packet. When the server reports success,
 * SetStrengthSuccess plays the effect, pops the attribute gain and, after a short coroutine delay,
 * may continue the slot-by-slot pass in StrengthByOrder. m_selCobj is shared mutable state:
 * StrengthByOrder overwrites it per equip slot and m_saveCobj restores it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IcNewStrengthUI : MonoBehaviour {
	/// <summary>
	/// Enum values double as the click index passed by UIEventListener, so their order must match
	/// the order of m_allButtons.
	/// </summary>
	private enum Button_Type : int{
		BT_Strenght,
		BT_Strength_End,
		BT_Max,
	}
	
	private const int MAX_BUTTON_NUM = 2;
	[SerializeField]
	private GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];
	/// <summary>
	/// Per-slot "already handled" flags for the all-equipment pass, sized 6 or 3 by StrengthAll; a
	/// set flag makes StrengthByOrder skip that slot when it resumes.
	/// </summary>
	private bool[] m_isAllStrength;
	/// <summary>
	/// When true, StrengthCorator resumes StrengthByOrder after each successful strengthen.
	/// </summary>
	private bool m_isStrengthAllEquip = false;
	/// <summary>
	/// Selects which StrengthByOrder loop runs: equip slots 0-5 when true, slots 6-8 otherwise.
	/// </summary>
	private bool m_isBaseType = true;
	[SerializeField]
	private IcMakePanelManage m_makePanelManage;
	/// <summary>
	/// Cleared once a strengthen request has been sent in the pass, which stops PushAllStrength
	/// from showing a failure message.
	/// </summary>
	private bool m_isNeedStrengthTip = true;
	[SerializeField]
	private GameObject m_materialDefaultParent;
	[SerializeField]
	private GameObject m_materialDefaultPrefab;
	/// <summary>
	/// Last failure reason collected by GetClientMsg during the pass, shown by PushAllStrength.
	/// </summary>
	private EToClientMsg m_eToMsg = EToClientMsg.Msg_None;
	/// <summary>
	/// Count of end attributes before the request, compared in SetStrengthSuccess to report how
	/// many opened.
	/// </summary>
	private int m_iOldEndNum = 0;
	private Dictionary<int, int> m_newDict = new Dictionary<int, int>();	
	/// <summary>
	/// Material id recorded by GetClientMsg so PushAllStrength can name the missing material.
	/// </summary>
	private int m_needItemId;
	
	private IcRole m_selRole;
	private CIsObject m_selCobj;
	/// <summary>
	/// Copy of the item passed to SetInfo, used to restore m_selCobj when StrengthByOrder meets an
	/// empty slot.
	/// </summary>
	private CIsObject m_saveCobj;
	
	[SerializeField]
	private UILabel m_itemName;
	[SerializeField]
	private UILabel m_itemStrengthLvl;
	[SerializeField]
	private UILabel m_itemAttr;
	[SerializeField]
	private UILabel m_itemAttrA;
	
	[SerializeField]
	private UILabel m_itemMatNum;
	[SerializeField]
	private UILabel m_needMoney;
	
	[SerializeField]
	private GameObject m_slotSelParent;
	[SerializeField]
	private GameObject m_slotMatParent;
	
	[SerializeField]
	private GameObject m_slotMoney;
	
	[SerializeField]
	private GameObject m_slotPrefab;
	
	private IcSlot m_selItemSlot;
	private IcSlot m_matSlot;
	private IcSlot m_moneySlot;
	[SerializeField]
	private GameObject m_needMatObject;
	[SerializeField]
	private UILabel m_tipQualityLabel;
	
	[SerializeField]
	private GameObject m_Effect;
	// Use this for initialization
	void Start () {
		InitButtons();
	}
	
	private void InitButtons()
	{
		for(int i = 0; i < MAX_BUTTON_NUM; i++)
		{
			if(m_allButtons[i] != null)
			{
				// The button index is bound to the listener, so OnTriggerButton receives 0 or 1
				// and casts it to Button_Type.
				UIEventListener.Get(m_allButtons[i], i).onClickIndex += OnTriggerButton;
			}
		}
	}
	
	void OnDestroy()
	{
		for(int i = 0; i < MAX_BUTTON_NUM; i++)
		{
			if(m_allButtons[i] != null)
			{
				// Unregisters the same handler so a destroyed panel stops receiving clicks.
				UIEventListener.Get(m_allButtons[i], i).onClickIndex -= OnTriggerButton;
			}
		}
	}
	
	private void OnTriggerButton(GameObject go, int index)
	{
		// Clicks are ignored while the world blocks input.
		if(!CGameWorld.CanClick)
		{
			return;
		}
		Button_Type curButtonType = (Button_Type)index;
		
		switch(curButtonType)
		{
			case Button_Type.BT_Strenght:
			{
				m_isStrengthAllEquip = false;
				// A result of 0 still calls CheckStrength(1) so the player sees the matching cost
				// or cap message; -1 means nothing is selected.
				int iStrengthLvl = GetCanStrengLvl();
				if(iStrengthLvl >= 0)
				{
						CheckStrength(1);
				}
			}
			break;
			case Button_Type.BT_Strength_End:
			// Index 1 and any unknown index strengthen by the largest affordable step; a step of 0
			// becomes 1 inside CheckStrength, which then reports why it fails.
			default:
			{
				m_isStrengthAllEquip = false;
				int iStrengthLvl = GetCanStrengLvl();
				if(iStrengthLvl >= 0)
				{
						CheckStrength( (short)iStrengthLvl);
				}
			}
			break;
		}
	}
	
	private void StrengthAll()
	{
		if(m_selCobj == null)
		{
			return;
		}
		// Base equipment is handled over six slots, other types over three.
		if(CItemDefine.IsBaseEquipType(m_selCobj.m_pItem.m_eType))
		{
			m_isBaseType = true;
			m_isAllStrength = new bool[6];
		}
		else
		{
			m_isBaseType = false;
			m_isAllStrength = new bool[3];
		}
		for(int i = 0; i < m_isAllStrength.Length; i++)
		{
			m_isAllStrength[i] = false;
		}
		m_isNeedStrengthTip = true;
		m_eToMsg = EToClientMsg.Msg_None;
		// Starts the first step; later steps are driven from StrengthCorator after each success.
		StrengthByOrder();
	}
	
	private void StrengthByOrder()
	{
		if(m_isBaseType)
		{
			for(int index = 0; index < 6; index++)
			{
				// At slot 5 the tip is pushed before slot 5 itself is checked, so it reflects the
				// last reason collected from slots 0-4.
				if(index == 5)
				{
					PushAllStrength();
				}
				if(m_isAllStrength[index])
				{
					continue;
				}
				// Overwrites the shared selection with the item in this equip slot so
				// GetCanStrengLvl and CheckStrength act on it.
				m_selCobj = m_selRole.GetEquipBox().m_PetItem[index];
				if(m_selCobj != null)
				{
					// Remembers why this slot could not go up one level, for PushAllStrength.
					m_eToMsg = GetClientMsg();
					int iStrengthLvl = GetCanStrengLvl();
					// Strengthens the slot by every level it can afford at once; a result of 0
					// just marks the slot done.
					if(iStrengthLvl > 0)
					{
						if(!CheckStrength((short)iStrengthLvl))
						{
							m_isAllStrength[index] = true;
							continue;
						}
						else
						{
							m_isAllStrength[index] = true;
							m_isNeedStrengthTip = false;
							// Only one request is sent per pass step; the loop resumes from the
							// next unmarked slot after the server confirms success.
							break;
						}
					}
					else
					{
						m_isAllStrength[index] = true;
					}
				}
				else
				{
					//进行为空的判断
					m_selCobj = m_saveCobj;
					m_isAllStrength[index] = true;
					continue;
				}
			}
		}
		else
		{
			for(int index = 0; index < 3; index++)
			{
				if(!m_isAllStrength[index])
				{
					// Non-base equipment sits at equip box indices 6-8, so index 0 maps to 6; this
					// loop never collects or shows a failure tip.
					m_selCobj = m_selRole.GetEquipBox().m_PetItem[index+6];
					if(m_selCobj != null)
					{
						int iStrengthLvl = GetCanStrengLvl();
						if(iStrengthLvl > 0)
						{
							if(!CheckStrength((short)iStrengthLvl))
							{
								m_isAllStrength[index] = true;
								continue;
							}
							else
							{
								m_isAllStrength[index] = true;
								break;
							}
						}
						else
						{
							m_isAllStrength[index] = true;
						}
					}
					else
					{
						//进行为空的判断
						m_selCobj = m_saveCobj;
						m_isAllStrength[index] = true;
						continue;
					}
				}
			}
		}
	}
	
	private void PushAllStrength()
	{
		if(m_isNeedStrengthTip)
		{
			switch(m_eToMsg)
			{
			case EToClientMsg.Msg_Err_Gold:
			case EToClientMsg.Msg_Err_MaxLvl:
				Language.ShowToClientMsg(m_eToMsg);
				break;
			case EToClientMsg.Msg_Err_Item:
				// Uses m_needItemId from GetClientMsg to name the missing material, falling back
				// to the generic message if it is not found.
				CIsItem m_item =  CGameWorld.GetItemManager().Search(m_needItemId);
				if(m_item != null)
				{
					IcMessageQueue.PushMessage(string.Format(Language.Get("FormatMaterialNotEnough"), m_item.QualityName));
				}
				else
				{
					Language.ShowToClientMsg(m_eToMsg);
				}
				break;
			default:
				break;
			}
		}
	}
	
	//强化
	private bool CheckStrength(short iNum = 1)
	{
		// Clamps the requested step into 1..remaining levels. Example: level 8, cap 10, request 5
		// gives 2; at level 10 the step becomes 0 and the cap message is shown.
		if(m_selCobj == null)
		{
			return false;
		}
		if(iNum < 1)
		{
			iNum = 1;
		}
		int iAttrValue = m_selCobj.QueryData().GetAttr(1);
		int iMaxLvl = CGameWorld.GetStrengthMaxlvl();
		if(iAttrValue + iNum > iMaxLvl)
		{
			iNum = (short)(iMaxLvl - iAttrValue);
		}
		if(iNum < 1)
		{
			Language.ShowToClientMsg(EToClientMsg.Msg_Err_MaxLvl);
			return false;
		}
		int iItemId = 0;	
		int iItemCount = 0;
		// GetStrengthNeed returns the money cost for iNum levels and fills the material id and
		// count by reference.
		int iCoef = CGameWorld.GetItemManager().GetStrengthNeed(m_selCobj, ref iItemId, ref iItemCount, iNum);
		if(iCoef > 0)
		{
			//检查金钱
			if(iCoef > CGameWorld.MainRole().GetSaveAttr(0))
			{
				Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gold);
				return false;
			}
		}
		if(iItemId > 0 && iItemCount > 0)
		{
			//检查材料数量
			if(CGameWorld.MainRole().GetItemContainer(EItemContainer.ITEM_PACK).Count(iItemId) < iItemCount)
			{
				//获取材料推荐
				if(CGameWorld.GetItemManager().GetMaterialDefault(iItemId).m_iId > 0)
				{
					if(m_materialDefaultParent != null && m_materialDefaultPrefab != null)
					{
						//实例化材料推荐
						GameObject newUIObject =  CUtil.AddChild(m_materialDefaultParent, m_materialDefaultPrefab);
						IcMaterialDefaultUI curDefaultUI = newUIObject.GetComponent<IcMaterialDefaultUI>();
						if(curDefaultUI != null)
						{
							curDefaultUI.SetMaterialDeafault(iItemId, "makenewpanel");
						}
					}
				}
				else
				{
					Language.ShowToClientMsg(EToClientMsg.Msg_Err_Item);
				}
				return false;
			}
		}
		//强化命令
		m_iOldEndNum = m_selCobj.QueryData().m_iCountEndAttr;
		CNet net = CGameWorld.GetApp().MapNet;
		if(net != null)
		{
			CG_CmdPacket packet = net.BeginWrite();
			if(packet != null)
			{
				packet.WriteShort((short)ECgServerMsg.MSG_EQUIPENHANCE);
				packet.WriteByte((sbyte)ENhanceType.ENHANCE_STRENGTH);
				packet.WriteInt((int)m_selCobj.m_oId);
				packet.WriteInt(m_selRole?m_selRole.m_iDataId:0);
				packet.WriteShort((short)iNum);
				if(net.Send(packet))
				{
					//冷却
					if(IcCommonUIManager.Instance.MakePanelManage != null)
					{
						IcCommonUIManager.Instance.MakePanelManage.BeginWait();	
					}
					
					CGameWorld.GetTaskManager().CheckFinishedUITask();
				}
			}
		}
		if(IcNewGuideManagerUI.Instance != null)
		{
			IcNewGuideManagerUI.Instance.HandleGuild();	
		}
		// True means the local checks passed; it does not report whether the packet was actually
		// sent.
		return true;
	}
	
	/// <summary>
	/// Counts how many levels in a row are affordable, asking the cost of i+1 levels at once each
	/// time. Example: 3 levels left, 1 and 2 affordable, 3 not, gives 2; returns 0 at the cap or
	/// when one level is unaffordable, -1 with no item.
	/// </summary>
	private int GetCanStrengLvl()
	{
		if(m_selCobj == null)
		{
			return -1;
		}
		int iItemId = 0;	
		int iItemCount = 0;
		int iCoef = 0;
		IcPlayer player = CGameWorld.MainRole();
		int iSaveMoney = player.GetSaveAttr(0);
		int iMaxLvl = CGameWorld.GetStrengthMaxlvl() - m_selCobj.QueryData().GetAttr(1);
		int i = 0;
		for(; i < iMaxLvl; i++)
		{
			iItemId = 0;	
			iItemCount = 0;
			iCoef = CGameWorld.GetItemManager().GetStrengthNeed(m_selCobj, ref iItemId, ref iItemCount, i +1);
			if((iCoef > iSaveMoney) 
				|| (player.GetBackPack().Count(iItemId) < iItemCount))
			{
				break;
			}
		}
		return i;
	}
	
	/// <summary>
	/// Same checks as CheckStrength for a one-level step, but it only returns the failure reason
	/// and shows nothing.
	/// </summary>
	private EToClientMsg GetClientMsg()
	{
		if(m_selCobj == null)
		{
			return EToClientMsg.Msg_None;
		}
		int iNum = 1;
		int iAttrValue = m_selCobj.QueryData().GetAttr(1);
		int iMaxLvl = CGameWorld.GetStrengthMaxlvl();
		if(iAttrValue + iNum > iMaxLvl)
		{
			iNum = (short)(iMaxLvl - iAttrValue);
		}
		if(iNum < 1)
		{
			return EToClientMsg.Msg_Err_MaxLvl;
		}
		int iItemId = 0;	
		int iItemCount = 0;
		int iCoef = CGameWorld.GetItemManager().GetStrengthNeed(m_selCobj, ref iItemId, ref iItemCount, iNum);
		if(iCoef > 0)
		{
			//检查金钱
			if(iCoef > CGameWorld.MainRole().GetSaveAttr(0))
			{
				return EToClientMsg.Msg_Err_Gold;
			}
		}
		if(iItemId > 0 && iItemCount > 0)
		{
			//检查材料数量
			if(CGameWorld.MainRole().GetItemContainer(EItemContainer.ITEM_PACK).Count(iItemId) < iItemCount)
			{
				m_needItemId = iItemId;
				return EToClientMsg.Msg_Err_Item;
			}
		}
		return EToClientMsg.Msg_None;
	}
	
	/// <summary>
	/// Resets labels and empties both slots for the no-item state.
	/// </summary>
	public void SetInfo()
	{
		ItemName = string.Empty;
		ItemAttr = string.Empty;
		ItemAttrA =	string.Empty;
		ItemStrengthLvl =  string.Empty;
		ItemMatNum =  "0";
		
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
	
	public void SetInfo(IcRole role, CIsObject cobj)
	{
		Clear();
		m_selRole = role;
		m_selCobj = cobj;
		// Both copies start equal; only m_selCobj is overwritten by the all-equipment pass.
		m_saveCobj = cobj;
		if(m_selCobj == null)
		{
			SetInfo();
		}
		else
		{
			SetItemInfo();
		}
	}
	
	private void Clear()
	{
		if(null != m_Effect)
		{
			m_Effect.SetActive(false);
		}
	}
	
	private string ItemName
	{
		set
		{
			if(m_itemName != null)
			{
				m_itemName.text = value;
			}
		}
	}
	
	private string ItemStrengthLvl
	{
		set
		{
			if(m_itemStrengthLvl != null)
			{
				m_itemStrengthLvl.text = value;
			}
		}
	}
	
	private string ItemAttr
	{
		set
		{
			if(m_itemAttr != null)
			{
				m_itemAttr.text = value;
			}
		}
	}
	
	private string ItemAttrA
	{
		set
		{
			if(m_itemAttrA != null)
			{
				m_itemAttrA.text = value;
			}
		}
	}
	
	private string ItemMatNum
	{
		set
		{
			if(m_itemMatNum != null)
			{
				m_itemMatNum.text = value;
			}
		}
	}
	
	private string NeedMoney
	{
		set
		{
			if(m_needMoney != null)
			{
				m_needMoney.text = value;
			}
		}
	}
	private void SetItemInfo()
	{
		if(m_selRole == null || m_selCobj == null)
		{
			return;
		}
		ItemName = m_selCobj.QualityName;
		// Shows current level over attribute 22 of the fight role.
		ItemStrengthLvl = string.Format("{0}/{1}", m_selCobj.QueryData().GetAttr(1), CGameWorld.FightRole().GetAttr(22));
		int iAttrType = m_selCobj.QueryItem().m_iRoleAttr1;
		int iAttrValue = 0;
		int iAttrValueA = 0;
		//精魄
		if(iAttrType == (int)EOwnerAttr.ROLEATTR_HP && m_selCobj.QueryItem().m_iRoleAttr2 == (int)EOwnerAttr.ROLEATTR_ENERGY)
		{
			// HP-and-energy items show half the attribute sum; after-value adds the enhance sum
			// first. Example: sum 300, enhance 100 gives 150 and 200.
			iAttrValue = m_selCobj.QueryData().GetAttrSum()/2;
			iAttrValueA = (m_selCobj.QueryData().GetAttrSum() + m_selCobj.QueryData().GetEnhanceSum() )/2;
			ItemAttr = string.Format("{0}   {1}", CRoleDefine.GetRoleAttrString(iAttrType), iAttrValue);
			ItemAttrA = iAttrValueA.ToString();
		}
		else
		{
			iAttrValue = m_selCobj.QueryData().GetAttr(2);
			// Integer division of attribute 4 by 100: attribute 2 = 500 and attribute 4 = 250 give
			// 500 and 502.
			iAttrValueA = m_selCobj.QueryData().GetAttr(2) + m_selCobj.QueryData().GetAttr(4)/100;
			ItemAttr = string.Format("{0}   {1}", CRoleDefine.GetRoleAttrString(iAttrType), iAttrValue);
			ItemAttrA = iAttrValueA.ToString();
		}
		if(m_slotSelParent == null || m_slotMatParent == null || m_slotPrefab == null)
		{
			return;
		}
		// The item slot is created once at a fixed offset and reused on later selections.
		if(m_selItemSlot == null)
		{
			GameObject m_makeItem = CUtil.AddChild(m_slotSelParent, m_slotPrefab);
			m_makeItem.transform.localPosition = new Vector3(83, 100, 0);
			m_selItemSlot = m_makeItem.GetComponent<IcSlot>();
		}
		if(m_selItemSlot != null)
		{
			m_selItemSlot.ServedObj = m_selCobj;
			m_selItemSlot.IsEnable = false;
		}
		SetStrengthMat();
	}
	
	private void SetStrengthMat()
	{
		if(m_slotMatParent == null || m_slotPrefab == null)
		{
			return;
		}
		if(m_selCobj != null)
		{
			CItemManager itemManager = CGameWorld.GetItemManager();
			// Cost info is looked up for the item's current level.
			stNewEnhanceInfo info = itemManager.GetNewEnhanceInfo(m_selCobj.m_pItem, m_selCobj.QueryData().GetAttr(1));
			CIsItem item = m_selCobj.m_pItem;
			if(info != null)
			{
				// Item id 0 means no material is needed, so the quality tip replaces the material
				// panel.
				if(info.m_iItemId != 0)
				{
					m_tipQualityLabel.enabled = false;
					m_needMatObject.SetActive(true);
				}
				else
				{
					m_tipQualityLabel.enabled = true;
					m_needMatObject.SetActive(false);
				}
				CIsItem material = itemManager.Search(info.m_iItemId);
				if(material != null)
				{
					int iMatNum = info.m_iItemCount;
					// Purple strength-type items take their material count from m_iValue instead
					// of m_iItemCount.
					if(CItemDefine.IsStrengthType(item.m_eType) && item.m_eQLvl == EIsQuality.EIS_Purple)
					{
						iMatNum = info.m_iValue;
					}
					if(m_matSlot == null)
					{
						GameObject itemSlot = CUtil.AddChild(m_slotMatParent, m_slotPrefab);
						m_matSlot = itemSlot.GetComponent<IcSlot>();
						if(m_matSlot != null)
						{
							m_matSlot.SlotScale = true;
						}
					}
					if(m_matSlot != null)
					{
						m_matSlot.ServedObj = material;
						m_matSlot.Name = material.QualityName;
						m_matSlot.IsEnable = false;
						
						int iBagNum = CGameWorld.MainRole().GetBackPack().Count(info.m_iItemId);
						// Owned amount is green when it covers the need and red otherwise; "N0"
						// adds thousand separators.
						Color colorEnough = (iBagNum >= iMatNum)? Color.green : Color.red;
						ItemMatNum = string.Format("{0}/{1}", IcColorDB.GetColorFormatStr(colorEnough, iBagNum.ToString("N0")), iMatNum.ToString("N0"));
					}
				}
				if(info.m_iCoef > 0)
				{
					if(m_moneySlot == null)
					{
						m_moneySlot = CUtil.AddChild(m_slotMoney, m_slotPrefab).GetComponent<IcSlot>();
						if(m_moneySlot != null)
						{
							m_moneySlot.SetAwardSlot(EAwardType.eAward_Money, 0, true);
							m_moneySlot.SlotScale = true;
						}
					}
					if(m_moneySlot != null)
					{
						// Money need scales with the next level: level 4 with coefficient 200
						// needs 1000.
						int iNeedMoney = (m_selCobj.QueryData().GetAttr(1) + 1) * info.m_iCoef;
						int iSaveSilverMoney = CGameWorld.MainRole().GetSaveAttr(0);
						Color colorEnough = (iSaveSilverMoney >= iNeedMoney)? Color.green : Color.red;
						NeedMoney = string.Format("{0}/{1}", IcColorDB.GetColorFormatStr(colorEnough, iSaveSilverMoney.ToString("N0")), iNeedMoney.ToString("N0"));
					}
				}
			}
		}
	}
	
	public void SetStrengthSuccess(CIsObject pObject, int iAddLvl)
	{
		// Results for items other than the current selection are ignored.
		if(m_selCobj.m_oId != pObject.m_oId)
		{
			return;
		}
		CIsItem m_Item = pObject.QueryItem();
		//提示附加属性
		if(m_Item.m_eType == EIsType.EIS_Amulets ||
			m_Item.m_eType == EIsType.EIS_Huiji)
		{
			// Example: 2 end attributes before the request and 3 now gives a message for 1.
			int iAddEnd = pObject.QueryData().m_iCountEndAttr - m_iOldEndNum;
			if(iAddEnd > 0)
			{
				IcMessageQueue.PushMessage(string.Format(Language.Get("FormatOpenEndAttr"), iAddEnd));
			}
		}
		ShowEffect(true);
		SetAttrEffect(pObject,iAddLvl);
		StartCoroutine(StrengthCorator());
	}
	
	private IEnumerator StrengthCorator()
	{
		// Short delay before the next slot is tried in the all-equipment pass.
		yield return new WaitForSeconds(0.25f);
		if(m_isStrengthAllEquip)
		{
			//开启部位强化
			StrengthByOrder();
		}
	}
	
	private void ShowEffect(bool bSuccess)
	{
		if(bSuccess)
		{
			if(null != m_Effect)
			{	
				// Deactivating first restarts the effect even if it is still active.
				m_Effect.SetActive(false);
				m_Effect.SetActive(true);
			}
			IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("qiang03"), 1.0f, false, eAudioType.SoundUI);
		}
	}
	
	private void SetAttrEffect(CIsObject cObj, int iAddLvl)
	{
		// Cleared each call, so the popup holds at most the one gain added below.
		m_newDict.Clear();
		if(cObj != null)
		{
			CIsData cData = cObj.QueryData();
			// Gain per attribute is its value times levels added over 100: attribute 4 = 250 and 2
			// levels give 5.
			int iAddMaxPhy = cData.GetAttr(4) * iAddLvl/100;
			int iAddMaxMag = cData.GetAttr(5) * iAddLvl/100;
			
			int iAttrType = cObj.m_pItem.m_iRoleAttr1;
			
			//精魄
			if(cObj.m_pItem.m_iRoleAttr1 == (int)EOwnerAttr.ROLEATTR_HP &&
				cObj.m_pItem.m_iRoleAttr2 == (int)EOwnerAttr.ROLEATTR_ENERGY)
			{
				if(m_newDict.ContainsKey(iAttrType))
				{
					m_newDict[iAttrType] += (iAddMaxPhy + iAddMaxMag)/2;
				}
				else
				{
					m_newDict.Add(iAttrType, (iAddMaxPhy + iAddMaxMag)/2);
				}
			}
			else
			{
				
				if(m_newDict.ContainsKey(iAttrType))
				{
					m_newDict[iAttrType] += iAddMaxPhy;
				}
				else
				{
					m_newDict.Add(iAttrType, iAddMaxPhy);
				}
			}
		}
		
		List<string> allEffectInfo = new List<string>();
		foreach(KeyValuePair<int, int> attr in m_newDict)
		{
			Color color = Color.green;
			string effectInfo = string.Format("{0}: +{1}", CRoleDefine.GetRoleAttrString(attr.Key), attr.Value);
			allEffectInfo.Add(IcColorDB.GetColorFormatStr(color, effectInfo));
		}
		
		if(IcCommonUIManager.Instance.TextEffectUIManage != null)
		{
			// Each gain is shown as a green "name: +value" line.
			IcCommonUIManager.Instance.TextEffectUIManage.SetEffect(allEffectInfo, -1);
		}
	}
}
