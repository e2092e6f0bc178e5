/// <summary>
/// 防具详细菜单
/// </summary>
using UnityEngine;

public class IcPropItemUI : MonoBehaviour
{
	//关闭按钮
	[SerializeField]
    private GameObject m_closeButton;

	//购买按钮
	[SerializeField]
    private GameObject m_buyButton;
	
	//防具详细信息
	[SerializeField]
    private UILabel m_propName;
	
	//防具数量
	[SerializeField]
    private UILabel m_propNum;
	
	//防具的描述
	[SerializeField]
    private UILabel m_propDesc;
	
	//装备模板
	[SerializeField]
    private GameObject m_templateSlot;
	
	//装备的图片
	[SerializeField]
    private GameObject m_slot;

    //元征黑商的购买道具属性
    private stYuanZhengShopData m_yzShopData;
    /// <summary>
    /// BuyButton takes the VIP path only when m_yzShopData is null, so this is read only in that
    /// case.
    /// </summary>
    private stVipShopData m_vipShopData;

    //购买的道具
    private CIsItem m_pNowItem;

    //玩家当前是购买元征黑商里的道具还是在线黑商里的道具
    private EHeiShiType m_heishiType = EHeiShiType.EHS_HeiShi_YuanZheng;
    /// <summary>
    /// Slot index written as a byte into the buy packet; stays -1 unless SetInfo receives one.
    /// </summary>
    private int m_index = -1;

    // Use this for initialization
    private void Start()
    {
        InitButtons();
    }

    private void InitButtons()
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton, -1).onClick = OnTriggerCloseButton;
        }
        if (m_buyButton != null)
        {
            UIEventListener.Get(m_buyButton, -1).onClick = TriggerBuyButton;
        }
    }

    /// <summary>
    /// Destroys the whole panel rather than hiding it.
    /// </summary>
    private void OnTriggerCloseButton(GameObject go)
    {
        CUtil.Destroy(gameObject);
    }

    //防具名
    private string PropName
    {
        set
        {
            if (m_propName != null)
            {
                m_propName.text = value;
            }
        }
    }

    //防具数量
    private string PropNum
    {
        set
        {
            if (m_propNum != null)
            {
                m_propNum.text = value;
            }
        }
    }

    //防具描述
    private string PropDesc
    {
        set
        {
            if (m_propDesc != null)
            {
                m_propDesc.text = value;
            }
        }
    }

    /// <summary>
    /// Returns without showing anything if the object has no data or item. Otherwise it shows the
    /// item with the stack size from attribute 0 and default shop settings, which sets m_yzShopData
    /// to null.
    /// </summary>
    public void SetInfo(CIsObject cObj)
    {
        CIsData pData = cObj.QueryData();
        if (pData == null)
        {
            return;
        }
        CIsItem pItem = cObj.QueryItem();
        if (pItem == null)
        {
            return;
        }
        int num = pData.GetAttr(0);
        SetInfo(pItem, num, EHeiShiType.EHS_HeiShi_YuanZheng, -1, null);
    }

    /// <summary>
    /// Stores the shop context that BuyButton later reads. Items with a nonzero m_iLifeXiangGuan
    /// show their name in place of the description, and a count of 1 leaves the number label empty.
    /// </summary>
    public void SetInfo(CIsItem cItem, int num = 1, EHeiShiType type = EHeiShiType.EHS_HeiShi_YuanZheng, int iBuyIndex = -1, stYuanZhengShopData data = null)
	{
        m_pNowItem = cItem;
        m_heishiType = type;
        m_index = iBuyIndex;
        m_yzShopData = data;
		PropName = cItem.QualityName;
        string desc = cItem.Description;
        if (cItem.m_iLifeXiangGuan != 0)
        {
            desc = cItem.Name;
        }
        PropDesc = desc;

        IcSlot oSlot = CUtil.AddChild(m_slot, m_templateSlot).GetComponent<IcSlot>();
        if (null != oSlot)
        {
            oSlot.ServedObj = cItem;
            oSlot.IsEnable = false;
        }
        if (1 == num)
        {
            PropNum = string.Empty;
        }
        else
        {
            PropNum = num.ToString();
        }
	}

    /// <summary>
    /// Same display as SetInfo, but it always shows the description and leaves m_index and
    /// m_yzShopData as they were.
    /// </summary>
    public void SetVipInfo(CIsItem cItem, int num = 1, EHeiShiType type = EHeiShiType.EHS_HeiShi_YuanZheng, stVipShopData data = null)
    {
        m_pNowItem = cItem;
        m_heishiType = type;
        m_vipShopData = data;
        PropName = cItem.QualityName;
        PropDesc = cItem.Description;

        IcSlot oSlot = CUtil.AddChild(m_slot, m_templateSlot).GetComponent<IcSlot>();
        if (null != oSlot)
        {
            oSlot.ServedObj = cItem;
            oSlot.IsEnable = false;
        }
        if (1 == num)
        {
            PropNum = string.Empty;
        }
        else
        {
            PropNum = num.ToString();
        }
    }

    /// <summary>
    /// Passes BuyButton as the confirm callback of the message box, so the purchase runs only after
    /// confirmation.
    /// </summary>
    private void TriggerBuyButton(GameObject go)
    {
        IcMessageBox.ShowMessage(Language.Get("TextBuyItem"), Language.Get("OK"), Language.Get("Cancel"), BuyButton, null, null);
    }

    private void BuyButton(object[] prams)
    {
        if (null == m_pNowItem)
        {
            return;
        }
        //增加对筋骨和材料的判断
        if (m_pNowItem.m_eType != EIsType.EIS_ITEM_DEBRIS && m_pNowItem.m_eType != EIsType.EIS_SEVANT_DEBRIS)
        {
            // Debris item types skip this check; every other type needs at least one empty
            // backpack slot.
            if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < 1)
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
                return;
            }
        }
        // Each shop type compares a different saved currency against m_iPrice and returns with a
        // message when it is short. The final else covers every type not named, using
        // ERA_HeiShi_XP.
        if (null != m_yzShopData)
        {
            string desc = string.Empty;
            if (EHeiShiType.EHS_HeiShi_YuanZheng == m_heishiType)
            {
                int money = CGameWorld.MainRole().GetSaveAttr((int)ERAData.ERA_YuanZheng_XP);
                if (money < m_yzShopData.m_iPrice)
                {
                    IcMessageQueue.PushMessage(string.Format(Language.Get("FormatNoEnough"), Language.Get("FengMoShi")));
                    return;
                }
                desc = string.Format((Language.Get("UseMoney_ForHeiShi")), m_yzShopData.m_iPrice, Language.Get("FengMoShi"));
            }
            else if (EHeiShiType.EHS_HeiShi_01 == m_heishiType)
            {
                int money = CGameWorld.MainRole().GetSaveAttr((int)ERAData.ERA_Gold);
                if (money < m_yzShopData.m_iPrice)
                {
                    IcMessageQueue.PushMessage(string.Format(Language.Get("FormatNoEnough"), Language.Get("Gold")));
                    return;
                }
                desc = string.Format((Language.Get("UseMoney_ForHeiShi")), m_yzShopData.m_iPrice, Language.Get("Gold"));
            }
            else if (EHeiShiType.EHS_HeiShi_Courage == m_heishiType)
            {
                int money = CGameWorld.MainRole().GetSaveAttr((int)ERAData.ERA_Heart);
                if (money < m_yzShopData.m_iPrice)
                {
                    Language.ShowToClientMsg(EToClientMsg.Msg_Err_CourageMoney);
                    return;
                }
                desc = string.Format((Language.Get("UseMoney_ForHeiShi")), m_yzShopData.m_iPrice, Language.Get("Gold"));
            }
            else
            {
                int money = CGameWorld.MainRole().GetSaveAttr((int)ERAData.ERA_HeiShi_XP);
                if (money < m_yzShopData.m_iPrice)
                {
                    IcMessageQueue.PushMessage(string.Format(Language.Get("FormatNoEnough"), Language.Get("GongXian")));
                    return;
                }
                desc = string.Format((Language.Get("UseMoney_ForHeiShi")), m_yzShopData.m_iPrice, Language.Get("GongXian"));
            }
		    // The packet carries the shop type as a short and m_index as a byte after fixed header
		    // values; no price or item id is sent.
		    CNet net = CGameWorld.GetApp().MapNet;
            if (net != null)
            {
			    CG_CmdPacket oCmd = net.BeginWrite();
                if (oCmd != null)
                {
				    //发送购买包
				    oCmd.WriteShort(1030);
                    oCmd.WriteByte((sbyte)(-71));
                    oCmd.WriteShort((short)m_heishiType);
                    oCmd.WriteByte((byte)m_index);
				    net.Send(oCmd);
			    }
            }
        }
        else if (null != m_vipShopData)
        {
            string desc = string.Empty;
            // Only the XianGou type checks VIP money on the client; every VIP type then requests
            // one unit through SendVipBuy.
            if (EHeiShiType.EHS_HeiShi_XianGou == m_heishiType)
            {
                int vip = CGameWorld.MainRole().GetVipMoney();
                if (vip < m_vipShopData.m_iNeedMoney)
                {
                    IcMessageQueue.PushMessage(string.Format(Language.Get("FormatNoEnough"), Language.Get("VIP_MONEY")));
                    return;
                }
            }
            CGameWorld.GetItemManager().SendVipBuy(m_vipShopData, 1);
        }
    }
}
