/*
 * Shows one entry of a VIP shop list and handles its buy click. UpdateInfo clears the widgets,
 * stores the data and the panel manager, and fills in the name, reward slot, price, money icon and
 * purchase-limit text. It disables the buy button when the VIP level or the purchase counts do not
 * allow a purchase. Start hooks the button to OnClickBuyButton. The click checks the limit type,
 * then either passes this item to the manager in shop mode or sends a one-unit buy request itself.
 * Clicks do nothing until UpdateInfo has set m_pInfo.
 */
using UnityEngine;

public class IcShopItem : MonoBehaviour
{
    [SerializeField]
    private GameObject  m_BuyButton;

    [SerializeField]
    private GameObject  m_slot;
    [SerializeField]
    private GameObject  m_templateSlot;

    [SerializeField]
    private UILabel     m_szName;
    [SerializeField]
    private UILabel     m_szInfo;

    [SerializeField]
    private UISprite    m_MoneyIcon;
    [SerializeField]
    private UILabel     m_szPrise;
    [SerializeField]
    private UISprite    m_hotIcon;

    [SerializeField]
    private GameObject  m_BaseFight;
    [SerializeField]
    private UILabel     m_szZhanLi;
    [SerializeField]
    private GameObject  m_BuyXianZhi;   
    [SerializeField]
    private UILabel     m_szSurplusBuy;
    [SerializeField]
    private UILabel     m_addDesc;
    [SerializeField]
    private UILabel     m_addLeftTime;

    [SerializeField]
    private GameObject  m_shopObj;          //商城item
    [SerializeField]
    private GameObject  m_nonShopObj;       //非商城item

    /// <summary>
    /// Null before the first UpdateInfo and after Clear, and OnClickBuyButton returns early while
    /// it is null.
    /// </summary>
    public stVipShopData m_pInfo;
    private IcShopPanelManager m_pManage;

    /// <summary>
    /// Set by UpdateInfo; it picks the click path and which of m_shopObj or m_nonShopObj is
    /// visible.
    /// </summary>
    private bool        m_isShopItem = true;

    // Use this for initialization
    void Start()
    {
        if (null != m_BuyButton)
        {
            UIEventListener.Get(m_BuyButton).onClick = OnClickBuyButton;
        }
    }

    /// <summary>
    /// 点击购买
    /// </summary>
    /// <param name="go"></param>
    void OnClickBuyButton(GameObject go)
    {
        if (null == m_pInfo)
        {
            return;
        }


        int nVipLv = CGameWorld.MainRole().GetAttr((int)eAttributeIndex.AI_VIP_LEVEL);
        // Limit type 0 means no restriction; any other value must equal the VIP level exactly, so
        // limit 3 with level 4 shows the message and stops.
        if (m_pInfo.m_iLimitType != 0 && m_pInfo.m_iLimitType != nVipLv)
        {
            IcMessageQueue.PushMessage(Language.Get("EToClientMsg_56"));
            return;
        }

        if (m_isShopItem)
        {
            if (null == m_pManage)
            {
                return;
            }

            m_pManage.OnClickShopItem(this);
        }
        else 
        {
            // If GetBuyNumMax returns 0 or less, the count stays 999 and the request is sent;
            // otherwise max 5 with a player variable of 5 gives 0 and nothing is sent.
            int nCount = 999;
            int nMax = m_pInfo.GetBuyNumMax(CGameWorld.MainRole().GetVipLv());
            if (nMax > 0)
            {
                nCount = nMax - 
                CGameWorld.MainRole().GetCheckPlayerVarDec(m_pInfo.m_iValueIndex, m_pInfo.m_iVarNumIndex);
            }            
            if (nCount > 0)
            {
                m_pInfo.SendBuyVipShopItem(1);
            }
        }
    }

    /// <summary>
    /// Write-only; a missing label is skipped, so the same code works when m_addDesc is not
    /// assigned.
    /// </summary>
    string AddDesc
    {
        set
        {
            if (null != m_addDesc)
            {
                m_addDesc.text = value;
            }
        }
    }

    string AddLeftTime
    {
        set
        {
            if (null != m_addLeftTime)
            {
                m_addLeftTime.text = value;
            }
        }
    }

    public void UpdateInfo( stVipShopData pData, IcShopPanelManager pManage, bool isShopItem = true )
    {
        // Both mode containers are required; if either is missing, the item is neither cleared nor
        // filled.
        if (null == m_shopObj || null == m_nonShopObj)
        {
            return;
        }

        // Clear runs before the null check, so a null pData leaves a blank item with m_pInfo null.
        Clear();

        if (null == pData)
        {
            return;
        }

        m_pInfo = pData;
        m_pManage = pManage;

        m_isShopItem = isShopItem;

        m_shopObj.SetActive(isShopItem);
        m_nonShopObj.SetActive(!isShopItem);

        // The hot icon is shown only for page 0 entries priced in the YUANBAO money type.
        if (0 == pData.m_iPage && eEXmoneyType.eMoneytype_YUANBAO == pData.m_iMoneyType)
        {
            if (null != m_hotIcon)
            {
                m_hotIcon.enabled = true;
            }            
        }

        int nVipLv = CGameWorld.MainRole().GetVipLv();
        if (nVipLv < pData.m_iNeedLv)
        {
            m_BuyButton.GetComponent<UIButton>().isEnabled = false;
        }

        // The slot, name and limit text are built only when the item id is nonzero and the
        // quantity is positive.
        if (0 != pData.m_iItemId && 0 < pData.m_iNum){
            string szName = string.Empty;
            GameObject slotrObj = NGUITools.AddChild(m_slot, m_templateSlot) as GameObject;
            IcSlot icSlot = slotrObj.GetComponent<IcSlot>();
            if (null != icSlot)
            {
                icSlot.IsOnInfo = false;
                // The sign of the id picks the source. Positive ids are award types, except the
                // IT_CREATURE value, where m_iNum is a creature template id. Negative ids are
                // items searched by absolute value, so -1203 searches 1203.
                if (0 < pData.m_iItemId)
                {
                    if ((int)eItemType.IT_CREATURE != pData.m_iItemId)
                    {
                        icSlot.SetAwardSlot((EAwardType)pData.m_iItemId, pData.m_iNum);
                        szName = IcSlot.GetAwardName((EAwardType)pData.m_iItemId);
                    }
                    else 
                    {
                        IcRoleInfo icRoleInfo = CGameWorld.GetRoleManager().FindCreatureTP(pData.m_iNum);
                        if (null != icRoleInfo)
                        {
                            icSlot.ServedObj = icRoleInfo;
                            szName = icRoleInfo.GetName();
                        }
                    }
                }
                else 
                {
                    CIsItem pItem = CGameWorld.GetItemManager().Search(-pData.m_iItemId);
                    if (pItem != null)
                    {
                        icSlot.ServedObj = pItem;
                        szName = pItem.QualityName;
                    }
                }

                // Creature entries skip Num because m_iNum there is a template id, not a quantity.
                if ((int)eItemType.IT_CREATURE != pData.m_iItemId)
                {
                    icSlot.Num = pData.m_iNum;
                }
            }
            m_szName.text = szName;
            // Stores the resolved name on the shared data object as well as the label.
            pData.ItemName = szName;
            // A negative value index means there is no purchase limit, and the else branch shows
            // the Dungeon_NoneLimit text.
            if ( 0 <= pData.m_iValueIndex)
            {
                int nMaxLimitCount = pData.GetBuyNumMax(nVipLv);
                if (nMaxLimitCount > 0)
                {
                    m_BuyXianZhi.SetActive(true);
                    int nPremiseData = CGameWorld.MainRole().GetCheckPlayerVarDec(pData.m_iValueIndex, pData.m_iVarNumIndex);
                    // For example, a max of 10 and a player variable of 3 leaves 7.
                    int nLeftCount = nMaxLimitCount - nPremiseData;
                    // A positive buy type uses the overall remaining text; zero or below uses the
                    // daily text.
                    if (0 < pData.m_iBuyType)
                    {
                        m_szSurplusBuy.text = string.Format(Language.Get("FormatSurplus"), nLeftCount);
                    }
                    else
                    {
                        m_szSurplusBuy.text = string.Format(Language.Get("FormatDaySurplus"), nLeftCount);
                    }
                    AddLeftTime = m_szSurplusBuy.text;
                    // Checked only when the level requirement is met, because the button was
                    // already disabled otherwise. A premise of 0 or more must equal the variable,
                    // so premise 0 with a variable of 2 disables the button.
                    if (nVipLv >= pData.m_iNeedLv)
                    {
                        if (0 >= nLeftCount || (0 <= pData.m_iBuyPremise && pData.m_iBuyPremise != nPremiseData))
                        {
                            m_BuyButton.GetComponent<UIButton>().isEnabled = false;
                        }
                    }
                }
                else 
                {
                    // There is a value index but the max is 0 or less, so the entry is marked as
                    // not buyable.
                    m_szSurplusBuy.text = Language.Get("TextNoBuy");
                    AddLeftTime = m_szSurplusBuy.text;

                    m_BuyButton.GetComponent<UIButton>().isEnabled = false;
                }


            }
            else
            {
                m_BuyXianZhi.SetActive(true);
                m_szSurplusBuy.text = string.Format(Language.Get("Dungeon_NoneLimit"));
                AddLeftTime = m_szSurplusBuy.text;
            }
        }

        m_szInfo.text = pData.m_strInfo;

        m_MoneyIcon.spriteName = IcShopPanelManager.GetMoneyIcon(pData.m_iMoneyType);

        m_szPrise.text = string.Format("x{0}", pData.m_iNeedMoney);
        
        AddDesc = pData.m_strInfo;

        return;
    }

    /// <summary>
    /// Resets the labels, hides the limit and m_BaseFight objects, and re-enables the button so a
    /// disable from an earlier UpdateInfo does not carry over. It also deletes the slot children
    /// created with NGUITools.AddChild.
    /// </summary>
    void Clear()
    {
        m_pManage = null;
        m_pInfo = null;
        m_szName.text = string.Empty;
        m_szInfo.text = string.Empty;
        m_szPrise.text = string.Empty;
        if (null != m_hotIcon)
        {
            m_hotIcon.enabled = false;
        }

        m_BaseFight.SetActive(false);
        m_szZhanLi.text = string.Empty;

        m_BuyXianZhi.SetActive(false);
        m_szSurplusBuy.text = string.Empty;
        AddDesc = string.Empty;
        AddLeftTime = string.Empty;

        if (null != m_BuyButton)
        {
            m_BuyButton.GetComponent<UIButton>().isEnabled = true;
        }

        CUtil.DeleteAllChildren(m_slot);
    }
}
