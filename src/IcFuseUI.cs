/*
 * Drives a wing fusion screen. It lists fusable wings from the first ZhenServant's wing slot and
 * from the backpack, lets the player fill a main and an assistant IcFuseSelect, previews the
 * result, and sends the fuse request. IcFuseItem rows call SelectWing and CancelSelectWing back
 * into this component, which fills the main slot first and the assistant slot second. TriggerFuse
 * encodes each chosen wing as a backpack id or a negated servant data id, and SendFuseWing writes
 * that pair to the map connection. ReturnFuse decodes the reply's id the same way, rewrites the
 * item, shows attribute gains and rebuilds the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IcFuseUI : MonoBehaviour 
{
	public enum ESelectType
	{
		Main = 0,
		Assistant,
		Finished,
	}

    /// <summary>
    /// Bounds for the label arrays below. ClearFinishedInfo loops to these counts, so each
    /// serialized array must hold at least this many labels.
    /// </summary>
    const int MAX_ATTR_NUM = 2;
    const int MAX_OTHER_ATTR_NUM = 4;
    [SerializeField] private GameObject m_fuseItems = null;
    [SerializeField] private GameObject m_templateItem = null;
    [SerializeField] private IcFuseSelect m_mainSelect = null;
    [SerializeField] private IcFuseSelect m_assistantSelect = null;
    [SerializeField] private IcFuseSelect m_fuseFinished = null;
    // 属性信息（加成）
    [SerializeField] private UILabel[] m_lableAttr = new UILabel[MAX_ATTR_NUM];
    [SerializeField] private UILabel[] m_lableGrowUp = new UILabel[MAX_ATTR_NUM];
    // 属性信息
	[SerializeField] private GameObject m_attrEndObject = null;
	[SerializeField] private GameObject m_attrBeforObject = null;
    [SerializeField] private UILabel[] m_lableOtherAttr = new UILabel[MAX_OTHER_ATTR_NUM];
    // 操作信息
    [SerializeField] private GameObject m_buttonFuse = null;
    [SerializeField] private UISprite m_buttonEffect = null;
    [SerializeField] private GameObject m_fuseEffect = null;
    [SerializeField] private UILabel[] m_lableOtherAttrNext = new UILabel[MAX_OTHER_ATTR_NUM];
    [SerializeField] private UILabel m_lableEmpty = null;
    [SerializeField] private GameObject m_buttonHelp = null; 
	// Use this for initialization
	void Start () 
    {
        // The effect starts hidden. The buttons are wired through UIEventListener, and the
        // assignment replaces any onClick already set on them.
        ShowEffect(false);
        if (null != m_buttonFuse)
        {
            UIEventListener listener = UIEventListener.Get(m_buttonFuse);
            listener.onClick = TriggerFuse;
        }

        if (null != m_buttonHelp)
        {
            UIEventListener listener = UIEventListener.Get(m_buttonHelp);
            listener.onClick = TriggerHelp;
        }
	}

    void ShowEffect(bool bShow)
    {
        if (null != m_fuseEffect)
        {
            // Deactivating before applying bShow means ShowEffect(true) on an already active
            // effect still goes through a disable/enable cycle instead of being left as is.
            m_fuseEffect.SetActive(false);
            m_fuseEffect.SetActive(bShow);
        }
    }

    void Clear()
    {
        ShowEffect(false);
        // The empty-list label is shown by default. UpdateInfo hides it only once at least one
        // fusable wing is found.
        m_lableEmpty.enabled = true;
        CUtil.DeleteAllChildren(m_fuseItems);
        ClearFinishedInfo();
    }

    void ClearFinishedInfo()
    {
        for( int i = 0; i < MAX_ATTR_NUM; ++i )
        {
            m_lableAttr[i].text = string.Empty;
            m_lableGrowUp[i].text = string.Empty;
        }

        for( int i = 0; i < MAX_OTHER_ATTR_NUM; ++i )
        {
            m_lableOtherAttr[i].text = string.Empty;
            m_lableOtherAttrNext[i].text = string.Empty;
        }

		m_attrEndObject.SetActive(false);

        m_fuseFinished.Clear();
        // The fuse button highlight stays off until ShowFuseFinished runs with both slots filled.
        m_buttonEffect.enabled = false;
    }

    // 更新视图
    public void UpdateInfo()
    {
        // Clearing first means rebuilt rows never stack on old ones and stale preview text is
        // gone.
        Clear();
        // 加载部件
        List<CIsObject> objectList = new List<CIsObject>();
		
		int index = 0;
		// From servants, only the wing on ZhenServant index 0 is considered, and it is listed
		// ahead of the backpack wings. The chain expects MainRole, that servant and its equip box
		// to exist.
		CIsObject pIs = CGameWorld.MainRole().GetZhenServant(index).GetEquipBox().FindPetItemByPort(EEquipPart.EEP_Wing);
		if ( pIs != null && pIs.IsCanFuse() ) 
		{
			objectList.Add(pIs);
		}
		
        List<CIsObject> bagItemList = CGameWorld.MainRole().GetBackPack().GetItemByTypes(new EIsType[] { EIsType.EIS_Wing});
        for (int i = 0; i < bagItemList.Count; ++i)
        {
            if (null != bagItemList[i] && bagItemList[i].IsCanFuse())
            {
                objectList.Add(bagItemList[i]);
            }
        }


        // With nothing fusable, the method stops with the empty label still showing and no rows
        // created.
        if (objectList.Count < 1)
        {
            return;
        }
        m_lableEmpty.enabled = false;

        for (int i = 0; i < objectList.Count; ++i)
        {
            // Each wing gets one row cloned from m_templateItem, and each row is handed this
            // component so it can call SelectWing and CancelSelectWing.
            GameObject item = CUtil.AddChild(m_fuseItems, m_templateItem);
            IcFuseItem icItem = item.GetComponent<IcFuseItem>();
            if (null != icItem)
            {
                icItem.UpdateInfo(this, objectList[i]);
            }
        }

        // Reposition lays out the freshly added children in the grid.
        UIGrid grid = m_fuseItems.GetComponent<UIGrid>();
        if (null != grid)
        {
            grid.Reposition();
        }
    }

    void TriggerHelp(GameObject go)
    {
        // The fuse rule type is set only when CreateInstance returned an instance.
        IcRuleCheck icRule = IcRuleCheck.CreateInstance();
        if (null != icRule)
        {
            CGameWorld.GetUIDataManager().ruleType = ERule_Type.ERT_Fuse;
        }
    }

    void TriggerFuse(GameObject go)
    {
        // The checks run in order: main chosen, assistant chosen, then at least one free backpack
        // cell. The first failing check shows its message, and nothing is sent.
        if (m_mainSelect.m_pNowObj == null)
        {
            IcMessageQueue.PushMessage(Language.Get("Msg_ChooseMainItem"));
            return;
        }
        if (m_assistantSelect.m_pNowObj == null)
        {
            IcMessageQueue.PushMessage(Language.Get("Msg_ChosseFuItem"));
            return;
        }

        if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < 1)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
            return;
        }

        CIsObject objMain = m_mainSelect.m_pNowObj;
        CIsObject objFuse = m_assistantSelect.m_pNowObj;
		
		int index = 0;
		IcRole pPet = CGameWorld.MainRole().GetZhenServant(index);
		CIsObject pObj = pPet.GetEquipBox().FindPetItemByPort(EEquipPart.EEP_Wing);
		
		// A servant-equipped wing is encoded as its servant's negated m_iDataId, and a backpack
		// wing as its m_oId. For example, a servant with data id 12 gives -12. ReturnFuse reverses
		// this by treating a negative id as a servant.
		int nMain = ( objMain == pObj ) ? -pPet.m_iDataId : (int)objMain.m_oId;
		int nTarget = ( objFuse == pObj ) ? -pPet.m_iDataId : (int)objFuse.m_oId;
		
		// A negative nTarget means the assistant wing is the one worn by the servant, which picks
		// a different confirmation text. In both branches, OK calls SendFuseWing with {nMain,
		// nTarget}.
		if( nTarget < 0 )
		{
			IcMessageBox.ShowMessage(Language.Get("Msg_FuWuPingXiaoShi_01"), Language.Get("OK"), Language.Get("Cancel"), SendFuseWing, null, new object[] { 
                        		nMain, nTarget, });
		}
		else
			IcMessageBox.ShowMessage(Language.Get("Msg_FuWuPingXiaoShi_02"), Language.Get("OK"), Language.Get("Cancel"), SendFuseWing, null, new object[] { 
                nMain, nTarget, });
    }

    void SendFuseWing(object[] arg)
    {
        CIsObject objMain = m_mainSelect.m_pNowObj;
        CIsObject objFuse = m_assistantSelect.m_pNowObj;
		CIsObject pObj = CGameWorld.MainRole().GetZhenServant(0).GetEquipBox().FindPetItemByPort(EEquipPart.EEP_Wing);
		
        CNet net = CGameWorld.GetApp().MapNet;
        if (null != net)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (null != packet)
            {
                // Packet layout: a command short, a sub-command byte, then the main and target ids
                // in the order TriggerFuse packed them into arg.
                packet.WriteShort((short)ECommandGoods.ECMD_MAKE_ITEM);
                packet.WriteByte((sbyte)EMakeItemCmd.EMIC_LIANGHUA);
                packet.WriteInt((int)arg[0]);
                packet.WriteInt((int)arg[1]);
                if (net.Send(packet))
                {
                    // The make-item wait starts only if Send reported success, and no end callback
                    // is given here.
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeMakeItem, null);
                }
            }
        }
    }

    public bool SelectWing(CIsObject pObj, IcFuseItem pItem)
    {
        if (pObj == null || null == pItem)
            return false;

        // Slots fill in order: an empty main slot takes the wing, otherwise an empty assistant
        // slot does. When both are filled, the pick is refused with false.
        if (m_mainSelect.IsEmpty())
        {
            // Only the main wing is capped. A wing-level attribute of 5 or more is rejected,
            // matching the cap of 5 in ShowFuseFinished.
            if (pObj.QueryData().GetAttr((int)AttrStrType.SM_WingLvl) >= 5)
            {
                IcMessageQueue.PushMessage(Language.Get("Msg_ChiBangHasFullStart"));
                return false;
            }
			
            if (m_mainSelect.UpdateInfo(pObj, this, ESelectType.Main, pItem))
            {
                // The preview is built only once the other slot is also filled.
                if (!m_assistantSelect.IsEmpty())
                {
                    ShowFuseFinished();
                }
            }
        }
        else
        {
            if (m_assistantSelect.IsEmpty())
            {
                if (m_assistantSelect.UpdateInfo(pObj, this, ESelectType.Assistant, pItem))
                {
                    if (!m_mainSelect.IsEmpty())
                    {
                        ShowFuseFinished();
                    }
                }
            }
            else
            {
                return false;
            }
        }
		
        // If a slot is still empty, including after a failed UpdateInfo, any leftover preview text
        // is wiped.
        if (m_mainSelect.IsEmpty() || m_assistantSelect.IsEmpty())
        {
            ClearFinishedInfo();
        }
		
        return true;
    }

    void ShowFuseFinished()
    {
        CIsObject objMain = m_mainSelect.m_pNowObj;
        CIsObject objFuse = m_assistantSelect.m_pNowObj;

        if (objMain == null || objFuse == null)
        {
            return;
        }

        // The result keeps the higher EPT_TypeQl value of the two wings.
        int growup = Mathf.Max(objMain.QueryData().GetAttr((int)EOutPlaceType.EPT_TypeQl),
            objFuse.QueryData().GetAttr((int)EOutPlaceType.EPT_TypeQl));
		
		int lvl = objMain.QueryData().GetAttr((int)AttrStrType.SM_WingLvl);
		// The previewed level is main level plus assistant level plus one, capped at 5. For
		// example, main 1 and assistant 2 give min(4, 5) = 4, while 3 and 2 give min(6, 5) = 5.
		int lvl2 = Mathf.Min( lvl + objFuse.QueryData().GetAttr( (int)AttrStrType.SM_WingLvl) + 1, 5 );
		
        // 信息
        m_fuseFinished.UpdateFinishedInfo(objMain.QueryItem(), growup, lvl2 );

        // This is a percentage scale taken from the previewed level: level 4 gives 100 + 120 =
        // 220.
        int nUpNum = 100+30*lvl2;
		
		m_attrEndObject.SetActive(true);
		// The preview shows the end block and places the before block at x = 0. UpdateFinishedInfo
		// moves it to x = 50 instead.
		m_attrBeforObject.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );

        // 属性
        CIsItem pItem = objMain.QueryItem();
        CIsData pData = objMain.QueryData();

        int type = pData.GetAttr((int)EOutPlaceType.EPT_GrowUp);
        // The maximum is scaled in hundredths with integer division. For example,
        // m_oRandStrength1.Max of 500 at 220 gives 1100, shown on the next label as 11.00.
        int max = pItem.m_oRandStrength1.Max * nUpNum / 100;

        m_lableGrowUp[0].text = string.Format( Language.Get("FormatChengZhang"), ((float)(type) / 100f).ToString("F2") );
        m_lableGrowUp[1].text = ((float)(max) / 100f).ToString("F2");
        int nNum = 0;

        // 属性类型
        m_lableAttr[0].text = string.Format( "{0} +{1}", CRoleDefine.GetRoleAttrString(pItem.m_iRoleAttr1), pData.GetAttr((int)EOutPlaceType.EPT_Attr1Num));
        // Base m_iAttrNum1 plus max weighted by growup percent, using integer division. For
        // example, base 40, max 1100 and growup 50 give 40 + 550 = 590.
        nNum = pItem.m_iAttrNum1 + max * growup / 100 ;
        m_lableAttr[1].text = nNum.ToString();


        // 其他属性
        for (int i = 0; i < pData.m_iCountEndAttr; ++i)
        {
            // The label arrays are indexed directly by i, so m_iCountEndAttr must not exceed
            // MAX_OTHER_ATTR_NUM.
            m_lableOtherAttr[i].text = pData.m_endAttr[i].GetStrInfo();

            // Each attribute's minimum is scaled by the same percentage. For example, Min 30 at
            // 220 gives 66.
            nNum = pData.m_endAttr[i].m_pAttr.m_iAttrNum.Min * nUpNum / 100;
            m_lableOtherAttrNext[i].text = nNum.ToString();
        }

        m_buttonEffect.enabled = true;
    }

    public bool CancelSelectWing(IcFuseItem pItem, bool bMine)
    {
        // bMine means the row is one already sitting in a slot, so the matching slot is emptied. A
        // row found in neither slot returns false and leaves the preview untouched. Otherwise the
        // row cancels its own selection.
        if (bMine)
        {
            if (m_mainSelect.m_pSelItem == pItem)
            {
                m_mainSelect.Clear();
            }
            else if (m_assistantSelect.m_pSelItem == pItem)
            {
                m_assistantSelect.Clear();
            }
            else
            {
                return false;
            }
        }
        else
        {
            pItem.CancelSelect();
        }
        // After a successful cancel, the preview text is wiped.
        ClearFinishedInfo();
        return true;
    }

    public void ReturnFuse(CG_CmdPacket pPacket)
    {
		// The reply starts with the fused item's id, encoded as in TriggerFuse: a negative id is a
		// servant's wing looked up by -objId, otherwise it is a backpack id. If no item resolves,
		// the rest of the packet is left unread.
		int objId = pPacket.ReadInt();
		
		IcRole pPet = null;
		CIsObject pObj = null;
		if( objId < 0 )
		{
			pPet = CGameWorld.MainRole().GetServantByDataId( -objId );
			if( pPet != null )
				pObj = pPet.GetEquipBox().FindPetItemByPort(EEquipPart.EEP_Wing);
		}
		else
			pObj = CGameWorld.MainRole().GetBackPack().QueryItemId( objId, false );
			
		if( pObj == null )
			return;

        ShowEffect(true);
		
		if( pPet != null )
		{
			// The servant and item are detached here while the item still holds its old data, and
			// attached again after ReadDataInfo with the new data.
			if( pPet.m_pHoster != null && pPet.m_iHelpIndex >=0 )
				pPet.m_pHoster.AttachOrDetachServant( false, pPet );
			pPet.GetEquipBox().PetDetachItem(pObj);
		}

        // Old values are captured before the packet overwrites them. Entries 0 and 1 hold
        // attributes 2 and 3, and entries from AT_Str up hold each end attribute's m_iValid from
        // m_endAttr[j - AT_Str].
        int[] attValue = new int[(int)EAttType.AT_MaxCount];
        attValue[0] = pObj.QueryData().GetAttr(2);
        attValue[1] = pObj.QueryData().GetAttr(3);
        CIsAttrData pdata = null;
        for (int j = (int)EAttType.AT_Str; j < (int)EAttType.AT_MaxCount; j++)
        {
            pdata = pObj.QueryData().m_endAttr[j - (int)EAttType.AT_Str];
            attValue[j] = pdata.m_iValid;
        }

		// Rewrites the item from the remaining packet fields, so it must come after the snapshot
		// above.
		pObj.ReadDataInfo(pPacket, 0);
        
		if( pPet != null )
		{
			pPet.GetEquipBox().PetAttachItem(pObj);
			if( pPet.m_pHoster != null && pPet.m_iHelpIndex >=0 )
				pPet.m_pHoster.AttachOrDetachServant( true, pPet );
				
			if( pPet.IsCanShowItem(pObj.QueryItem(), pPet.GetPlayerType() == ERoleType.EROLE_PLAYER ) )
			{
				pPet.SetShowItemType( pObj.QueryItem(), pObj.GetMingKeEffectLvl(), false);
			} 
			
            // If the fused wing belongs to the current fight role, its attributes are copied over.
            if (pPet.m_iDataId == CGameWorld.FightRole().m_iDataId)
            {
                // 刷新出战武将属性
                CGameWorld.FightRole().CopyAttr(pPet);
            }
		}
        
        // 装备提示
        List<string> colorStrList = new List<string>();

        // Only increases are reported, as green lines. For example, attribute 2 going from 40 to
        // 55 adds "+15", while an unchanged or lower value adds nothing.
        int num = pObj.QueryData().GetAttr(2) - attValue[0];
        if (num > 0)
        {
            colorStrList.Add(IcColorDB.GetColorFormatStr(Color.green, string.Format("{0}: +{1}", CRoleDefine.GetRoleAttrString(pObj.QueryItem().m_iRoleAttr1), num)));
        }
        num = pObj.QueryData().GetAttr(3) - attValue[1];
        if (num > 0)
        {
            colorStrList.Add(IcColorDB.GetColorFormatStr(Color.green, string.Format("{0}: +{1}",CRoleDefine.GetRoleAttrString(pObj.QueryItem().m_iRoleAttr2), num)));
        }

        for (int i = (int)EAttType.AT_Str; i < (int)EAttType.AT_MaxCount; i++)
        {
            pdata = pObj.QueryData().m_endAttr[i - (int)EAttType.AT_Str];
            num = pdata.m_iValid - attValue[i];
            if (num > 0)
            {
                colorStrList.Add(IcColorDB.GetColorFormatStr(Color.green, string.Format("{0}: +{1}", CRoleDefine.GetRoleAttrString(pdata.m_iIndex), num)));
            }
        }

        if (null != IcCommonUIManager.Instance.TextEffectUIManage)
        {
            IcCommonUIManager.Instance.TextEffectUIManage.SetEffect(colorStrList, -1);
        }

        // Both slots are emptied before UpdateInfo rebuilds the list. UpdateFinishedInfo runs last
        // because UpdateInfo's Clear wipes the result view.
        m_mainSelect.Clear();
        m_assistantSelect.Clear();
        UpdateInfo();
        UpdateFinishedInfo(pObj);
    }

    void UpdateFinishedInfo(CIsObject pObj)
    {
        // The result slot shows the returned item with no row attached, and the before block
        // shifts to x = 50. The end block stays hidden after the Clear in UpdateInfo.
        m_fuseFinished.UpdateInfo(pObj, this, ESelectType.Finished, null);
		m_attrBeforObject.transform.localPosition = new Vector3( 50.0f, 0.0f, 0.0f );

        // 属性
        CIsItem pItem = pObj.QueryItem();
        CIsData pData = pObj.QueryData();

		// Growth here comes from GetChengZhang as a float, not from the hundredths attribute used
		// in the preview.
		float czVal = pObj.GetChengZhang();
        m_lableGrowUp[0].text = string.Format( Language.Get("FormatChengZhang"), (czVal).ToString("F2") );

        // 属性类型
        m_lableAttr[0].text = string.Format("{0} +{1}", CRoleDefine.GetRoleAttrString(pItem.m_iRoleAttr1), pData.GetAttr(2));

        // 其他属性
        for (int i = 0; i < pData.m_iCountEndAttr; ++i)
        {
            m_lableOtherAttr[i].text = pData.m_endAttr[i].GetStrInfo();
        }
    }
}
