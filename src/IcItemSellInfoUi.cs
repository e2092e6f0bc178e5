/*
 * Shows a confirmation panel for selling or breaking down a batch of items, and sends the chosen
 * action to the server. UpdateSellingInfo must run first. It stores the item list and button
 * index, tallies counts per quality into m_oSellItem, sums the price into m_price and, for index
 * 1, gathers consume materials into m_oItemConsume through UpdateSellingSingleItem. It then fills
 * the labels and recentres the info row. The sure button reads the same list and index to build
 * its packet, and both buttons end by deactivating the panel.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 道具出售界面
/// </summary>
public class IcItemSellInfoUi : MonoBehaviour
{
    /// <summary>
    /// Values expected in m_index; the sure button ignores any index other than these two.
    /// </summary>
    private const int SELL_BUTTON   = 0; // 点击出售按钮
    private const int FENJIE_BUTTON = 1; // 点击分解按钮

    //按钮
    [SerializeField]
    private GameObject m_sureButton;
    [SerializeField]
    private GameObject m_cancleButton;

    /// <summary>
    /// UpdateSellingInfo assigns the caller's list itself, not a copy, so later changes to that
    /// list change what the sure button sends.
    /// </summary>
    private List<CIsObject> m_sellingItems = new List<CIsObject>();

    //出售信息
    [SerializeField]
    private UILabel m_sellingInfoLab;  //可以获得
    [SerializeField]
    private GameObject m_GetInfo;
    [SerializeField]
    private UILabel m_sellingPrice;  //装备售价
    [SerializeField]
    private UILabel m_material;  //材料
    private long    m_price;      //物品的总售价

    /// <summary>
    /// Keyed by quality so each quality appears once in the summary text; counts add up, e.g. two
    /// white stacks of 3 and 5 give white x8.
    /// </summary>
    private Dictionary<EIsQuality, int> m_oSellItem = new Dictionary<EIsQuality, int>();    //售出物品
    /// <summary>
    /// Consume item id to total count; filled only when the breakdown index is active.
    /// </summary>
    private Dictionary<int, int>        m_oItemConsume = new Dictionary<int, int>();       //售出物品消耗的材料
    /// <summary>
    /// Stays -1 until UpdateSellingInfo runs, and the sure button does nothing while it is out of
    /// range.
    /// </summary>
    private int                         m_index = -1;
    /// <summary>
    /// Set once, so every later call measures its shift from the first recorded position instead of
    /// stacking shifts.
    /// </summary>
    private bool                        m_getInfoBaseSet = false;   //是否已记录信息行初始位置
    private float                       m_getInfoBaseX;             //信息行初始本地x

    // Use this for initialization
    private void Start()
    {
        InitButtons();
    }

    private void OnDisable()
    {

    }

    private void InitButtons()
    {
        UIEventListener.Get(m_sureButton, -1).onClick = TriggerSureButton;
        UIEventListener.Get(m_cancleButton, -1).onClick = TriggerCancleButton;
    }
    /// <summary>
    /// Packet layout: a short and an int header, then 2 for index 0 or 3 for index 1, the item
    /// count as a signed byte, and one int id per item. The wait indicator starts only when the
    /// send succeeds, but the panel closes in every case past the index check.
    /// </summary>
    private void TriggerSureButton(GameObject go)
    {
        if (false == CGameWorld.CanClick)
        {
            return;
        }
        if (m_index < 0 || m_index > 1)
        {
            return;
        }
        // Set before the network checks, so it stays set even when nothing is sent.
        IcCommonUIManager.Instance.IsSellMore = true;

        sbyte byNum = (sbyte)m_sellingItems.Count;
        
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort(1016);
                pPacket.WriteInt(0);
                if (0 == m_index)
                {
                    pPacket.WriteByte(2);
                }
                else
                {
                    pPacket.WriteByte(3);
                }

                pPacket.WriteByte(byNum);
                for (int i = 0; i < byNum; i++)
                {
                    pPacket.WriteInt((int)(m_sellingItems[i].m_oId));
                }
                if (pNet.Send(pPacket))
                {
                    if (IcCommonUIManager.Instance.HeroEquipManage)
                    {
                        IcCommonUIManager.Instance.HeroEquipManage.BeginWait();
                    }
                }
            }
        }

        TriggerCancleButton(null);
    }

    public void TriggerCancleButton(GameObject go)
    {
        gameObject.SetActive(false);
    }

    //可以获得
    private string SellingInfoLab
    {
        set
        {
            if (m_sellingInfoLab != null)
            {
                m_sellingInfoLab.text = value;
            }
        }
    }

    //装备售价
    private string SellingPrice
    {
        set
        {
            if (m_sellingPrice != null)
            {
                m_sellingPrice.text = value;
            }
        }
    }

    //材料
    private string Material
    {
        set
        {
            if (m_material != null)
            {
                m_material.text = value;
            }
        }
    }

    /// <summary>
    /// Clear runs before the new list is stored, so totals from an earlier call never carry over.
    /// Types listed in CItemDefine.NoPropType count as 1 and add their unit price times that 1.
    /// Other items count as their attribute 0 but add their price once, e.g. a stack with attribute
    /// 0 of 5 adds 5 to its quality and one price.
    /// </summary>
    public void UpdateSellingInfo(List<CIsObject> list, int index)
    {
        m_index = index;
        Clear();
        m_sellingItems = list;
        CIsObject pItem = null;
        EIsQuality quality = EIsQuality.EIS_White;
        int count = 0;
        for (int i = 0; i < m_sellingItems.Count; i++)
        {
            pItem = m_sellingItems[i];
            if (null != pItem)
            {
                if (IsBelongNoProp(pItem.m_pItem.m_eType))
                {
                    count = 1;
                }
                else
                {
                    count = pItem.QueryData().GetAttr(0);
                }
                quality = pItem.QueryItem().m_eQLvl;
                if (m_oSellItem.ContainsKey(quality))
                {
                    m_oSellItem[quality] += count;
                }
                else
                {
                    m_oSellItem.Add(quality, count);
                }
                if (IsBelongNoProp(pItem.m_pItem.m_eType))
                {
                    m_price += UpdateSellingSingleItem(m_sellingItems[i], index) * count;
                }
                else
                {
                    m_price += UpdateSellingSingleItem(m_sellingItems[i], index);
                }
            }
        }

        // num lets every entry except the last get a trailing separator, e.g. white x2 and blue x1
        // become "white x2、blue x1" with colour markup.
        int num = 0;
        string strSell = string.Empty;
        foreach (KeyValuePair<EIsQuality, int> iter in m_oSellItem)
        {
            ++num;
            if (num < m_oSellItem.Count)
            {
                strSell += string.Format("{0}x{1}、", CItemDefine.GetColorFormatByQuality(iter.Key, CItemDefine.GetItemQualityString(iter.Key)), iter.Value);
            }
            else
            {
                strSell += string.Format("{0}x{1}", CItemDefine.GetColorFormatByQuality(iter.Key, CItemDefine.GetItemQualityString(iter.Key)), iter.Value);
            }
        }
        // Index 1 wraps the summary after a localised button label; index 0 uses the sell format
        // string.
        if (m_index > 0)
        {
            SellingInfoLab = string.Format("{0}({1})", Language.Get("EquipItemButton_4"), strSell);
        }
        else
        {
            SellingInfoLab = string.Format(Language.Get("FormatSell"), strSell);
        }

        SellingPrice = string.Format(Language.Get("FormatGive"), m_price);

        UpdateMaterialItem();
        // The info row is shifted left by half the combined width of the price and material
        // labels, measured from its first recorded local x.
        float width = m_sellingPrice.wight + m_material.wight;
        if (!m_getInfoBaseSet)
        {
            m_getInfoBaseX = m_GetInfo.transform.localPosition.x;
            m_getInfoBaseSet = true;
        }
        // Example: a first recorded x of 100 with label widths 60 and 40 gives x 50; y and z are
        // always reset to 0.
        float posX = m_getInfoBaseX - width / 2;
        m_GetInfo.transform.localPosition = new Vector3(posX, 0, 0);
    }

    /// <summary>
    /// Linear scan that returns true on the first match in CItemDefine.NoPropType.
    /// </summary>
    private bool IsBelongNoProp(EIsType type)
    {
        for (int i = 0; i < CItemDefine.NoPropType.Length; i++)
        {
            if (CItemDefine.NoPropType[i] == type)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns GetPrice(true), plus, for items whose attribute 1 is above 0, the amount
    /// GetStrengthItemConsume adds. That call also returns a consume id and count by ref, and these
    /// are merged into m_oItemConsume only for the breakdown index and only when both are positive.
    /// A null object yields 0.
    /// </summary>
    private int UpdateSellingSingleItem(CIsObject pObj, int index)
    {
        if (null == pObj)
        {
            return 0;
        }
        int total = pObj.GetPrice(true);
        if (pObj.QueryData().GetAttr(1) > 0)
        {
            int iConsumeId = 0;
            int convumeCount = 0;
            total += CGameWorld.GetItemManager().GetStrengthItemConsume(pObj, ref iConsumeId, ref convumeCount);
            if (index == FENJIE_BUTTON && iConsumeId > 0 && convumeCount > 0)
            {
                if (m_oItemConsume.ContainsKey(iConsumeId))
                {
                    m_oItemConsume[iConsumeId] += convumeCount;
                }
                else
                {
                    m_oItemConsume.Add(iConsumeId, convumeCount);
                }
            }
        }
        return total;
    }

    /// <summary>
    /// Builds the material line with the same separator rule as the quality summary, skipping ids
    /// the item manager cannot find. When nothing is found, the label gets the empty string instead
    /// of the format.
    /// </summary>
    private void UpdateMaterialItem()
    {
        int num = 0;
        string strBuffer = string.Empty;
        foreach (KeyValuePair<int, int> iter in m_oItemConsume)
        {
            CIsItem pConsumeItem = CGameWorld.GetItemManager().Search(iter.Key);
            if (pConsumeItem != null)
            {
                ++num;
                if (num < m_oItemConsume.Count)
                {                    
                    strBuffer += string.Format("{0}x{1}、", CItemDefine.GetColorFormatByQuality(pConsumeItem.m_eQLvl, pConsumeItem.Name), iter.Value);
                }
                else
                {
                    strBuffer += string.Format("{0}x{1}", CItemDefine.GetColorFormatByQuality(pConsumeItem.m_eQLvl, pConsumeItem.Name), iter.Value);
                }
            }
        }
        if (num > 0)
        {
            Material = string.Format(Language.Get("FormatGive"), strBuffer);
        }
        else
        {
            Material = strBuffer;
        }
    }

    /// <summary>
    /// Resets only the tallies and price; m_sellingItems and m_index are replaced by the caller.
    /// </summary>
    private void Clear()
    {
        m_oSellItem.Clear();
        m_price = 0;
        m_oItemConsume.Clear();
    }
}
