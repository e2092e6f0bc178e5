/*
 * Item detail popup with several entry points: InitData for an owned object, InitItemData for a
 * bare item definition, and two debris variants. The debris variants show the item the debris maps
 * to but keep the debris's own name. All of them go through Show, which fills the labels, rebuilds
 * the icon slot, and stores the item and VIP shop data that the buy button uses later. Each entry
 * point then adjusts the price, description or name after Show, so the order of these steps
 * matters.
 */
using System.Text;
using UnityEngine;

public class IcEquipItemInfoUi : MonoBehaviour
{
    [SerializeField] private GameObject m_closeButton = null;

    [SerializeField] private GameObject m_buyButton = null;

    [SerializeField] private UILabel m_itemName = null;

    [SerializeField] private UILabel m_itemType = null;

    [SerializeField] private UILabel m_itemLevel = null;

    [SerializeField] private UILabel m_itemAttr = null;

    [SerializeField] private UILabel m_itemPrice = null;

    [SerializeField] private UILabel m_itemDesc = null;

    [SerializeField] private GameObject m_templateSlot = null;

    [SerializeField] private GameObject m_slot = null;

    private CIsItem m_pItem;
    private stVipShopData m_vipShopData;
    /// <summary>
    /// Only the debris entry points set this, and other calls keep the last value; only
    /// EHS_HeiShi_XianGou changes what a buy click checks.
    /// </summary>
    private EHeiShiType m_heishiType = EHeiShiType.EHS_HeiShi_YuanZheng;

    void Start()
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnClickClose;
        }
        if (m_buyButton != null)
        {
            UIEventListener.Get(m_buyButton).onClick = OnClickBuy;
        }
    }

    void OnClickClose(GameObject go)
    {
        CUtil.Destroy(gameObject);
    }

    /// <summary>
    /// An owned item: its strength level and extra attributes come from the item data. The role
    /// may be null, as for an item linked in chat.
    /// </summary>
    public void InitData(CIsObject pObj, IcRole pRole, bool bClose)
    {
        if (pObj == null || pObj.QueryItem() == null)
        {
            return;
        }
        // Owned items never show the buy button, and their attribute text comes from the object's
        // own data.
        Show(pObj.QueryItem(), pObj.QueryData(), bClose, false, null);
        if (m_itemPrice != null)
        {
            // Replaces whatever Show left in the price label with the object's own price.
            m_itemPrice.text = pObj.GetPrice().ToString();
        }
    }

    /// <summary>
    /// An item definition only (award or shop preview). bSource shows where it comes from, bSell
    /// its sell price; the buy button needs VIP shop data.
    /// </summary>
    public void InitItemData(CIsItem pItem, bool bClose = true, bool bSource = false, bool bBuy = false, bool bSell = false, stVipShopData data = null)
    {
        if (pItem == null)
        {
            return;
        }
        Show(pItem, null, bClose, bBuy, data);
        // Runs after Show, so the source text replaces the description only when it is requested
        // and not empty.
        if (bSource && m_itemDesc != null && !string.IsNullOrEmpty(pItem.ChuChuDescribe))
        {
            m_itemDesc.text = pItem.ChuChuDescribe;
        }
        if (m_itemPrice != null)
        {
            // Without bSell the price label is cleared.
            m_itemPrice.text = bSell ? pItem.m_iSellPrice.ToString() : string.Empty;
        }
    }

    //碎片：显示合成的装备
    public void InitDebrisData(CIsItem pItem, bool bClose, bool bSource, bool bBuy, EHeiShiType type)
    {
        m_heishiType = type;
        // The target item is shown with bSell false, so its price label is blank.
        InitItemData(DebrisTarget(pItem), bClose, bSource, bBuy, false, null);
        // Runs after InitItemData so that the name label shows the debris rather than its target.
        ShowDebrisName(pItem);
    }

    public void InitVipDebrisData(CIsItem pItem, bool bClose, bool bSource, bool bBuy, EHeiShiType type, stVipShopData data)
    {
        m_heishiType = type;
        InitItemData(DebrisTarget(pItem), bClose, bSource, bBuy, false, data);
        ShowDebrisName(pItem);
    }

    private CIsItem DebrisTarget(CIsItem pItem)
    {
        if (pItem != null && pItem.m_eType == EIsType.EIS_ITEM_DEBRIS)
        {
            // A debris item's m_iVNum0 is the item number searched for; if nothing is found, or
            // the item is not debris, the item itself is shown.
            CIsItem pTarget = CGameWorld.GetItemManager().Search(pItem.m_iVNum0);
            if (pTarget != null)
            {
                return pTarget;
            }
        }
        return pItem;
    }

    private void ShowDebrisName(CIsItem pItem)
    {
        if (pItem != null && m_itemName != null)
        {
            m_itemName.text = pItem.QualityName;
        }
    }

    private void Show(CIsItem pItem, CIsData pData, bool bClose, bool bBuy, stVipShopData data)
    {
        m_pItem = pItem;
        m_vipShopData = data;
        if (m_closeButton != null)
        {
            m_closeButton.SetActive(bClose);
        }
        if (m_buyButton != null)
        {
            // The buy button needs both the flag and shop data, since OnClickBuy does nothing
            // without shop data.
            m_buyButton.SetActive(bBuy && data != null);
        }
        if (m_itemName != null)
        {
            m_itemName.text = pItem.QualityName;
        }
        if (m_itemType != null)
        {
            m_itemType.text = CItemDefine.GetEISInfo(pItem.m_eType);
        }
        if (m_itemLevel != null)
        {
            m_itemLevel.text = string.Format(Language.Get("NeedLevel"), pItem.m_iUseLvl);
        }
        if (m_itemAttr != null)
        {
            m_itemAttr.text = GetAttrText(pItem, pData);
        }
        if (m_itemDesc != null)
        {
            m_itemDesc.text = pItem.Description;
        }
        if (m_slot != null && m_templateSlot != null)
        {
            // Earlier children are removed so that repeated calls show a single icon.
            CUtil.DeleteAllChildren(m_slot);
            IcSlot oSlot = CUtil.AddChild(m_slot, m_templateSlot).GetComponent<IcSlot>();
            if (oSlot != null)
            {
                oSlot.ServedObj = pItem;
                // The icon is for display only and cannot be used.
                oSlot.IsEnable = false;
            }
        }
    }

    //基础属性取自道具数据，没有数据时取道具表的固定值
    private static string GetAttrText(CIsItem pItem, CIsData pData)
    {
        StringBuilder sb = new StringBuilder();
        // With data, the two values come from the owned item's HP and MP attributes; without it,
        // they come from the item table. Example: m_iRoleAttr1 above 0 with a value of 120 gives
        // that attribute's name followed by "+120".
        int iAttr1 = pData != null ? pData.GetAttr(EDataAttr.EDA_HP) : pItem.m_iAttrNum1;
        int iAttr2 = pData != null ? pData.GetAttr(EDataAttr.EDA_MP) : pItem.m_iAttrNum2;
        // A role attribute type of 0 or less adds no line.
        if (pItem.m_iRoleAttr1 > 0)
        {
            sb.AppendFormat("{0} +{1}\n", CRoleDefine.GetRoleAttrString(pItem.m_iRoleAttr1), iAttr1);
        }
        if (pItem.m_iRoleAttr2 > 0)
        {
            sb.AppendFormat("{0} +{1}\n", CRoleDefine.GetRoleAttrString(pItem.m_iRoleAttr2), iAttr2);
        }
        if (pData != null)
        {
            int iStrength = pData.GetAttr(EDataAttr.EDA_Strength);
            if (iStrength > 0)
            {
                sb.AppendFormat("{0} +{1}\n", Language.Get("Strength"), iStrength);
            }
            // Only the first m_iCountEndAttr entries are read, and null entries or entries without
            // a definition are skipped.
            for (int i = 0; i < pData.m_iCountEndAttr; ++i)
            {
                CIsAttrData pAttr = pData.m_endAttr[i];
                if (pAttr != null && pAttr.m_pAttr != null)
                {
                    sb.AppendFormat("{0} +{1}\n", pAttr.m_pAttr.m_szName, pAttr.m_iValid);
                }
            }
        }
        if (pItem.m_pTaoZhuang != null)
        {
            sb.Append(pItem.m_pTaoZhuang.m_strName);
        }
        // Every line ends in a newline, so the last one is trimmed; an item with nothing to list
        // gives an empty string.
        return sb.ToString().TrimEnd('\n');
    }

    //元宝购买，限购商品先查元宝
    void OnClickBuy(GameObject go)
    {
        if (m_vipShopData == null)
        {
            return;
        }
        // At least one empty bag slot is needed before the request is sent.
        if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < 1)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
            return;
        }
        // Only the limited shop type checks VIP money here; other shop types send the request at
        // once.
        if (EHeiShiType.EHS_HeiShi_XianGou == m_heishiType && CGameWorld.MainRole().GetVipMoney() < m_vipShopData.m_iNeedMoney)
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("FormatNoEnough"), Language.Get("VIP_MONEY")));
            return;
        }
        // Always buys a count of 1.
        CGameWorld.GetItemManager().SendVipBuy(m_vipShopData, 1);
    }
}
