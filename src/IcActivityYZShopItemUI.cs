/*
 * Fills one row of a shop list and routes clicks on it. Two SetInfo overloads serve two kinds of
 * row data. The first takes a stYuanZhengShopData and reports to an IcActivityYuanZhengShopUI; the
 * second takes a stVipShopData and reports to an IcOpActivityManager. Each overload records the
 * current shop type from the UI data manager, then sets the coin sprite, item name, price, item
 * slot and remaining-purchase text, and enables the collider only while purchases remain. OnClick
 * uses the recorded shop type to pick which stored data and which owner receive the selection.
 */
using UnityEngine;


/// <summary>
/// 功能描述: 元征商店界面Item
/// </summary>
public class IcActivityYZShopItemUI : MonoBehaviour
{
    /// <summary>
    /// 黑市类型
    /// </summary>
    private EHeiShiType m_heishiType = EHeiShiType.EHS_HeiShi_01;

    [SerializeField]
    private UISprite m_coinFlag;

    [SerializeField]
    private UILabel m_itemName;

    [SerializeField]
    private UILabel m_fengmoshi;

    [SerializeField]
    private UILabel m_leftTime;

    [SerializeField]
    private UILabel m_prePrice;//市场价格

    [SerializeField]
    private GameObject m_slotParent;

    [SerializeField]
    private GameObject m_slotPrefab;

    [SerializeField]
    private BoxCollider m_boxCollider;

    /// <summary>
    /// 已售罄的标志
    /// </summary>
    [SerializeField]
    private GameObject m_soldFlag;

    /// <summary>
    /// Set only by the first SetInfo overload; m_opActivity is set only by the second.
    /// </summary>
    private IcActivityYuanZhengShopUI m_heiShiUI;

    private stYuanZhengShopData m_yzShopData;

    private stVipShopData m_vipShopData;

    /// <summary>
    /// 物品索引
    /// </summary>
    private sbyte m_index = -1;

    private IcOpActivityManager m_opActivity;

    #region ExternInterface

    private string CoinFlag
    {
        set
        {
            if (m_coinFlag != null)
            {
                m_coinFlag.spriteName = value;
                m_coinFlag.cachedTransform.localScale = new Vector3(30, 30, 1);
            }
        }
    }

    private string ItemName
    {
        set
        {
            if (m_itemName != null)
            {
                m_itemName.text = value;
            }
        }
    }

    private string FengMoShi
    {
        set
        {
            if (m_fengmoshi != null)
            {
                m_fengmoshi.text = value;
            }
        }
    }

    private string LeftTime
    {
        set
        {
            if (m_leftTime != null)
            {
                m_leftTime.text = value;
            }
        }
    }

    private string PrePrice
    {
        set
        {
            if (m_prePrice != null)
            {
                m_prePrice.text = value;
            }
        }
    }
    #endregion

    public void SetInfo(stYuanZhengShopData pData, int index, IcActivityYuanZhengShopUI heishiUI)
    {
        m_heiShiUI = heishiUI;

        // The shop type is read once here and kept. OnClick routes by this stored value, not by
        // which overload ran.
        m_heishiType = CGameWorld.GetUIDataManager().HeiShiType;

        // Any shop type not listed here, including the limited type handled by the other overload,
        // falls through to the last sprite.
        if (m_heishiType == EHeiShiType.EHS_HeiShi_YuanZheng)
        {
            CoinFlag = "icon_071";
        }
        else if (m_heishiType == EHeiShiType.EHS_HeiShi_01)
        {
            CoinFlag = "icon_015";
        }
        else if (m_heishiType == EHeiShiType.EHS_HeiShi_Courage)
        {
            CoinFlag = "icon_082";
        }
        else
        {
            CoinFlag = "icon_072";
        }

        // The data is stored before the null check, so a null row clears any earlier data and
        // later clicks return early.
        m_yzShopData = pData;
        if (pData == null)
        {
            return;
        }

        // The index is narrowed to sbyte because it is written as a single byte. Values outside
        // -128..127 wrap, e.g. 130 becomes -126 in an unchecked context.
        m_index = (sbyte)index;

        int dItemId = pData.m_iItemId;
        CIsItem tItem = CGameWorld.GetItemManager().Search(dItemId);
        if (tItem != null)
        {
            ItemName = string.Format("{0} X{1}", tItem.QualityName, pData.m_iItemNum);
            FengMoShi = pData.m_iPrice.ToString();

            if (m_slotParent != null && m_slotPrefab != null)
            {
                GameObject slotGo = CUtil.AddChild(m_slotParent, m_slotPrefab);

                IcSlot slot = slotGo.GetComponent<IcSlot>();
                if (slot != null)
                {
                    slot.ServedObj = tItem;
                }
            }
        }

        // Without both the collider and the sold flag, no purchase state is shown and the collider
        // is left as it was.
        if (m_boxCollider == null || m_soldFlag == null)
        {
            return;
        }

        // The row is sold out when the bought count reaches the limit: the collider turns off so
        // the row ignores clicks, and the sold flag turns on. Otherwise, e.g. a limit of 5 with 2
        // bought shows 3 in green.
        if (pData.m_iMyNum >= pData.m_iBuyNum)
        {
            m_boxCollider.enabled = false;
            m_soldFlag.SetActive(true);
            LeftTime = Language.Get("TextNone");
        }
        else
        {
            m_boxCollider.enabled = true;
            m_soldFlag.SetActive(false);

            string leftTimesCode = IcColorDB.GetColorFormatStr(Color.green, (pData.m_iBuyNum - pData.m_iMyNum).ToString());
            LeftTime = string.Format(Language.Get("FormatTimeLeft"), leftTimesCode);
        }
    }

    private void OnClick()
    {
        // Only the limited shop type uses m_vipShopData and m_opActivity; every other type uses
        // m_yzShopData and m_heiShiUI.
        if (m_heishiType != EHeiShiType.EHS_HeiShi_XianGou)
        {
            if (m_yzShopData == null)
            {
                return;
            }

            CIsItem tItem = CGameWorld.GetItemManager().Search(m_yzShopData.m_iItemId);
            if (tItem == null)
            {
                return;
            }

            if (m_heiShiUI != null)
            {
                m_heiShiUI.OnSlotSelectedEvent(tItem, m_heishiType, m_index, m_yzShopData);
            }
        }
        else
        {
            if (m_vipShopData == null)
            {
                return;
            }

            // Negative item ids are made positive before the lookup, e.g. -2001 searches for 2001.
            int itemId = m_vipShopData.m_iItemId < 0 ? -m_vipShopData.m_iItemId : m_vipShopData.m_iItemId;

            CIsItem tItem = CGameWorld.GetItemManager().Search(itemId);
            if (tItem == null)
            {
                return;
            }

            if (m_opActivity != null)
            {
                m_opActivity.OnSlotSelectedEvent(tItem, m_heishiType, m_vipShopData);
            }
        }
    }

    /// <summary>
    /// Writes a command packet carrying the stored shop type as a short and this row's index as a
    /// byte, then sends it on the map connection. The arg array is not read.
    /// </summary>
    private void CentenAgain(object[] arg)
    {
        CNet tNet = CGameWorld.GetApp().MapNet;
        if (tNet != null)
        {
            CG_CmdPacket packet = tNet.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort(1030);
                packet.WriteByte((sbyte)(-71));
                packet.WriteShort((short)m_heishiType);
                packet.WriteByte(m_index);

                tNet.Send(packet);
            }
        }
    }


    public void SetInfo(stVipShopData pData, int index, IcOpActivityManager opActivityUI)
    {
        // Counterpart of the first overload for VIP data. The coin sprite changes only when the
        // stored type is the limited one; otherwise it keeps its previous sprite.
        m_opActivity = opActivityUI;

        m_heishiType = CGameWorld.GetUIDataManager().HeiShiType;

        if (m_heishiType == EHeiShiType.EHS_HeiShi_XianGou)
        {
            CoinFlag = "icon_016";
        }

        m_vipShopData = pData;
        if (pData == null)
        {
            return;
        }

        m_index = (sbyte)index;

        int itemId = pData.m_iItemId < 0 ? -pData.m_iItemId : pData.m_iItemId;

        CIsItem tItem = CGameWorld.GetItemManager().Search(itemId);
        if (tItem != null)
        {
            ItemName = string.Format("{0} X{1}", tItem.QualityName, pData.m_iNum);
            FengMoShi = pData.m_iNeedMoney.ToString();
            PrePrice = string.Format(Language.Get("FormatDiamond"), pData.m_srcMoney);

            if (m_slotParent != null && m_slotPrefab != null)
            {
                GameObject slotGo = CUtil.AddChild(m_slotParent, m_slotPrefab);
                // In this layout the slot is raised 10 units and also gets the item name and count
                // drawn on it.
                slotGo.transform.localPosition = new Vector3(0f, 10f, 0f);

                IcSlot slot = slotGo.GetComponent<IcSlot>();
                if (slot != null)
                {
                    slot.ServedObj = tItem;
                    slot.Name = tItem.QualityName;
                    slot.Num = pData.m_iNum;
                }
            }
        }

        if (m_boxCollider == null || m_soldFlag == null)
        {
            return;
        }

        m_boxCollider.enabled = true;
        m_soldFlag.SetActive(false);

        if (pData.m_iPage < 0)
        {
            LeftTime = Language.Get("ROLE_METIER_0");
        }
        else
        {
            LeftTime = string.Format(Language.Get("FormatTimeLeft"), pData.m_iPage);
        }

        // The purchase count comes from a player variable addressed by the row's two index fields,
        // and m_iPage serves as the limit. For example, a limit of 3 with 1 bought shows 2 left,
        // while a negative limit with a non-negative count counts as sold out.
        int iAlreadyBuyNum = CGameWorld.MainRole().GetCheckPlayerVarDec(pData.m_iValueIndex, pData.m_iVarNumIndex);

        if (iAlreadyBuyNum >= pData.m_iPage)
        {
            m_boxCollider.enabled = false;
            m_soldFlag.SetActive(true);
            LeftTime = Language.Get("TextNone");
        }
        else
        {
            m_boxCollider.enabled = true;
            m_soldFlag.SetActive(false);
            string leftTimesCode = IcColorDB.GetColorFormatStr(Color.green, (pData.m_iPage - iAlreadyBuyNum).ToString());
            LeftTime = string.Format(Language.Get("FormatTimeLeft"), leftTimesCode);
        }
    }
}
