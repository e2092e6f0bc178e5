/*
 * Fills one row of an item list and handles that row's clicks. UpdateItemInfo must run first. It
 * stores the role and object, rebuilds the slot icon, and sets the name and price. It then sorts
 * the item into one of four kinds in m_itemIndex, and that kind decides which text is shown and
 * what the operate button does. For equipment, the item's growth value is compared with whatever
 * the role wears in the same part, and a coloured arrow shows the result. Row clicks, checkbox
 * changes and operate-button clicks are passed on to IcCommonUIManager or the hero equipment
 * manager, and SetUseProp refreshes the count after an item is used.
 */
using System;
using UnityEngine;

public class IcEquipItem : MonoBehaviour
{
    /// <summary>
    /// These four values are the only ones InitButton and OnTriggerOperateButton act on; any other
    /// m_itemIndex leaves the button alone.
    /// </summary>
    private const int EQUIP_WEAPON_NUM = 0; //装备索引
    private const int EQUIP_PROPS_NUM = 1;  //道具索引
    private const int EQUIP_DEBRIS_NUM = 2; //碎片索引
    private const int EQUIP_GEM_NUM = 3;    //宝石索引

    [SerializeField] private UILabel m_itemName;
    [SerializeField] private UILabel m_itemFight;
    [SerializeField] private UISprite m_itemFightSymple;
    [SerializeField] private IcRichText m_itemDesc;

    [SerializeField] private UILabel m_itemPrice;

    [SerializeField] private GameObject m_itemFightObj;
    [SerializeField] private GameObject m_itemDescObj;

    [SerializeField] private GameObject m_templateSlot;
    [SerializeField] private GameObject m_itemSlot;

    private IcRole m_pNowRole = null;

    /// <summary>
    /// Stays -1 until UpdateItemInfo classifies the item, so InitButton returns early for a row
    /// that was never classified.
    /// </summary>
    private int m_itemIndex = -1;  // 0装备   1道具    2碎片   3宝石
    private CIsObject m_Cobj = null;

    private IcHeroEquipManage m_heroEquit;

    /// <summary>
    /// Number of pieces needed to compound a debris item, read from the item's m_iVNum1; it stays 0
    /// for other kinds.
    /// </summary>
    private int debrisAllNum = 0;
    /// <summary>
    /// Held stack count from EDA_PreUse, compared against debrisAllNum for debris and against a
    /// fixed threshold for gems.
    /// </summary>
    private int debrisHasNum = -1;

    [SerializeField] private UICheckbox m_checkbox;

    [SerializeField] private GameObject m_operateButton;
    /// <summary>
    /// Found lazily by the ButtonText setter on first use, then cached.
    /// </summary>
    private UILabel m_buttonText;

    [SerializeField]
    UILabel m_debrisText;

    [SerializeField] GameObject m_specialiPropPanel;

    /// <summary>
    /// Each display property writes to its widget only when the serialized reference is assigned,
    /// so a prefab without that widget just skips the value.
    /// </summary>
    private string ItemName
    {
        set
        {
            if (null != m_itemName)
            {
                m_itemName.text = value;
            }
        }
    }

    private string ItemFightNum
    {
        set
        {
            if (null != m_itemFight)
            {
                m_itemFight.text = value;
            }
        }
    }

    private bool ItemFightSympleEnable
    {
        set
        {
            if (m_itemFightSymple != null)
            {
                m_itemFightSymple.enabled = value;
            }
        }
    }

    private Color ItemFightSympleColor
    {
        set
        {
            if (m_itemFightSymple != null)
            {
                m_itemFightSymple.color = value;
            }
        }
    }

    private string ItemDesc
    {
        set
        {
            if (m_itemDesc != null)
            {
                m_itemDesc.text = value;
            }
        }
    }

    private string ItemPrice
    {
        set
        {
            if (null != m_itemPrice)
            {
                m_itemPrice.text = value;
            }
        }
    }

    /// <summary>
    /// Stores the arguments, then returns early with the row unchanged if the object has no item or
    /// no data record. Otherwise it fills the shared fields, sets the visible kind-specific parts
    /// and ends with InitCheckBox and InitButton. The heroequip argument becomes m_heroEquit, which
    /// the script-item branch of OnTriggerOperateButton needs to show its quantity panel.
    /// </summary>
    public void UpdateItemInfo(IcRole role, CIsObject pObj, bool isSelected, bool isProp = false,IcHeroEquipManage heroequip = null)
    {
        m_heroEquit = heroequip;
        this.m_pNowRole = role;
        this.m_Cobj = pObj;
        CIsItem item = pObj.QueryItem();
        if (item == null)
        {
            return;
        }

        CIsData data = pObj.QueryData();
        if (data == null)
        {
            return;
        }

        // Clearing the slot first keeps repeated calls on a reused row from stacking several
        // icons.
        CUtil.DeleteAllChildren(m_itemSlot);
        IcSlot slot = NGUITools.AddChild(m_itemSlot, m_templateSlot).GetComponent<IcSlot>();
        if (null != slot)
        {
            slot.ServedObj = pObj;
        }

        string name = item.QualityName;
        // A positive m_iMetier puts the class name in front of the quality name, using the
        // "FormatMetierAttr" template.
        if (item.m_iMetier > 0)
        {
            ItemName = string.Format(Language.Get("FormatMetierAttr"), CRoleDefine.GetRoleMetierString(item.GetRideMetier()), name);
        }
        else
        {
            ItemName = name;
        }


        ItemPrice = pObj.GetPrice().ToString();

        // Both owned-equipment and BaoWu types count as equipment here and get the growth
        // comparison instead of a description.
        if (CItemDefine.IsOwnEquipType(item.m_eType) || CItemDefine.IsBaoWuType(item.m_eType))
        {
            m_itemIndex = EQUIP_WEAPON_NUM;
            if (m_itemFightObj != null)
            {
                m_itemFightObj.SetActive(true);
            }

            // The role's equip box is indexed by the item's part, so old is the piece currently
            // worn in the slot this item would fill.
            CIsObject old = role.GetEquipBox().m_PetItem[(short)item.m_ePart];

            if (old == null)//当前身上没带装备
            {
                ItemFightSympleEnable = false;
                ItemFightNum = IcColorDB.GetColorFormatStr(Color.white, pObj.GetChengZhang().ToString("F2"));
            }
            else
            {
                CIsItem oldItem = old.QueryItem();
                if (oldItem == null)
                {
                    // Returning here also skips InitCheckBox and InitButton for this call.
                    return;
                }
                // A positive diff means the worn piece is better. For example, worn 3.50 and
                // candidate 4.25 give diff -0.75, which shows a green upright arrow. The number
                // shown is always the candidate's own growth, formatted to two decimals.
                float diff = old.GetChengZhang() - pObj.GetChengZhang();
                if (diff < 0)//比较装备
                {
                    ItemFightSympleEnable = true;
                    ItemFightSympleColor = Color.green;
                    // Rows are reused by the scroll view, so the arrow is set upright here and flipped
                    // down below, never toggled from what the row showed last.
                    if (m_itemFightSymple != null)
                    {
                        Vector3 vec = m_itemFightSymple.cachedTransform.localScale;
                        m_itemFightSymple.cachedTransform.localScale = new Vector3(vec.x, Mathf.Abs(vec.y), vec.z);
                    }
                    ItemFightNum = IcColorDB.GetColorFormatStr(Color.white, pObj.GetChengZhang().ToString("F2"));
                }
                else if (diff == 0)
                {
                    ItemFightSympleEnable = false;
                    ItemFightNum = IcColorDB.GetColorFormatStr(Color.white, pObj.GetChengZhang().ToString("F2"));
                }
                else
                {
                    ItemFightSympleEnable = true;
                    ItemFightSympleColor = Color.red;
                    if (m_itemFightSymple != null)
                    {
                        Vector3 vec = m_itemFightSymple.cachedTransform.localScale;
                        // Forcing y negative with Abs turns the arrow downward whatever its
                        // earlier scale was.
                        m_itemFightSymple.cachedTransform.localScale = new Vector3(vec.x, -Mathf.Abs(vec.y), vec.z);
                    }
                    ItemFightNum = IcColorDB.GetColorFormatStr(Color.white, pObj.GetChengZhang().ToString("F2"));
                }
            }
        }
        else
        {
            if (m_itemDescObj != null)
            {
                m_itemDescObj.SetActive(true);
            }

            //当前物品为属性(卷轴)或者一般物品通用物品
            if (item.m_eType == EIsType.EIS_ITEM_DEBRIS)
            {
                m_itemIndex = EQUIP_DEBRIS_NUM;
                // For debris, m_iVNum0 holds the id of the item it compounds into and m_iVNum1 the
                // pieces needed. If the search finds nothing, the description is not written this
                // call.
                debrisAllNum = item.m_iVNum1;
                CIsItem zhaung = CGameWorld.GetItemManager().Search(item.m_iVNum0);
                if (zhaung != null)
                {
                    ItemDesc = string.Format(Language.Get("FormatDuiHuan"), item.m_iVNum1, zhaung.QualityName);
                }
            }
            else if (item.m_eType == EIsType.EIS_Stuff_ATTR)
            {
                // Gem-type stuff stores its stack count here; InitButton later uses it to decide
                // whether compounding is offered.
                debrisHasNum = pObj.QueryData().GetAttr(EDataAttr.EDA_PreUse);
                ItemDesc = item.Description;
                m_itemIndex = EQUIP_GEM_NUM;
                slot.StrengthLvl = m_Cobj.QueryItem().m_iSmithingLvl;
                string strAttrName = CRoleDefine.GetRoleAttrString(m_Cobj.QueryItem().m_iVNum1) + "+" + m_Cobj.QueryItem().m_iVNum2;
                // Reads back the name already written above and appends the attribute bonus in a
                // green colour tag, so the bonus sits after any class prefix.
                ItemName = m_itemName.text + " [00FF00](" + strAttrName + ")";
            }
            else
            {
                m_itemIndex = EQUIP_PROPS_NUM;


                string strprop = item.Description;
                if (item.m_eType == EIsType.EIS_TeShu)
                {
                    // Special items keep several fields in their description, joined by
                    // CItemDefine.SPLIT; only the last field is shown.
                    string[] figs = strprop.Split(CItemDefine.SPLIT);
                    strprop = figs[figs.Length - 1];
                }
                if (item.m_iLifeXiangGuan != 0)//属性果实显示名字
                {
                    strprop = item.Name;
                }

                // Descriptions whose server-encoded length is over 72 are cut with CutString using
                // 62.
                if (CUtil.GetServerEncodingLength(strprop) > 72)
                {
                    strprop = CGameWorld.GetUIDataManager().CutString(strprop, 62);
                }
                ItemDesc = strprop;
            }
            // Runs for every non-equipment kind; for debris this is the held count that InitButton
            // compares with debrisAllNum.
            debrisHasNum = pObj.QueryData().GetAttr(EDataAttr.EDA_PreUse);
        }

        // The checkbox and button are set up last because InitButton depends on m_itemIndex and
        // the counts filled in above.
        InitCheckBox(isSelected);
        InitButton(debrisHasNum, debrisAllNum);
    }

    /// <summary>
    /// Called when the row is clicked; it does nothing while CGameWorld.CanClick is false,
    /// otherwise it reports this row's object and GameObject to the selection callback.
    /// </summary>
    private void OnClick()
    {
        if (!CGameWorld.CanClick)
        {
            return;
        }

        if (IcCommonUIManager.Instance.OnSlotSelected != null)
        {
            IcCommonUIManager.Instance.OnSlotSelected(this.gameObject, this.m_Cobj);
        }
    }

    /// <summary>
    /// Sets only startsChecked, the initial state; SetCheckBox is the way to change the live state
    /// afterwards.
    /// </summary>
    private void InitCheckBox(bool isStartChecked)
    {
        if (m_checkbox != null)
        {
            m_checkbox.startsChecked = isStartChecked;
        }
    }

    public void SetCheckBox(bool isChecked)
    {
        if (m_checkbox != null)
        {
            m_checkbox.isChecked = isChecked;
        }
    }

    public CIsObject GetCurrectObj()
    {
        return m_Cobj;
    }

    /// <summary>
    /// Called with the checkbox's new state and passes it, with this row's object, to the
    /// OnCisObjected callback when one is registered.
    /// </summary>
    private void OnActivate(bool selected)
    {
        if (IcCommonUIManager.Instance.OnCisObjected != null)
        {
            IcCommonUIManager.Instance.OnCisObjected(m_Cobj, selected);
        }
    }

    /// <summary>
    /// Looks up the label inside the operate button only once, then reuses the cached reference.
    /// </summary>
    string ButtonText
    {
        set
        {
            if (null == m_buttonText && null != m_operateButton)
            {
                m_buttonText = m_operateButton.GetComponentInChildren<UILabel>();
            }

            if (null != m_buttonText)
            {
                m_buttonText.text = value;
            }
        }
    }

    /// <summary>
    /// Assigning onClick with = replaces any earlier handler, so refreshing a reused row never
    /// stacks handlers. Equipment and props only get their caption here; gems and debris also
    /// toggle the button's visibility.
    /// </summary>
    private void InitButton(int debHasNum, int debAllNum)
    {
        if (m_itemIndex < EQUIP_WEAPON_NUM || m_itemIndex > EQUIP_GEM_NUM)
        {
            return;
        }

        if (m_operateButton != null && m_Cobj != null)
        {
            UIEventListener.Get(m_operateButton).onClick = OnTriggerOperateButton;
            switch (m_itemIndex)
            {
                case EQUIP_WEAPON_NUM:
                    ButtonText = Language.Get("Hero_Equip");
                    break;
                case EQUIP_PROPS_NUM:
                    ButtonText = Language.Get("Hero_Use");
                    break;
                case EQUIP_GEM_NUM://宝石
                    ButtonText = Language.Get("Hero_Compound");
                    // Shown only with at least 5 held and smithing level below 10. For example, 6
                    // held at level 9 shows the button, while 6 held at level 10 hides it.
                    if (debHasNum >= 5&&m_Cobj.QueryItem().m_iSmithingLvl<10)
                    {
                        m_operateButton.SetActive(true);
                    }
                    else
                    {
                        m_operateButton.SetActive(false);
                    }
                    break;
                case EQUIP_DEBRIS_NUM:
                    if (m_debrisText != null)
                    {
                        // With fewer pieces held than needed, the button is hidden and the
                        // progress text is shown; at or above the requirement, the button offers
                        // compounding.
                        if (debHasNum < debAllNum)
                        {
                            m_operateButton.SetActive(false);
                            m_debrisText.enabled = true;
                        }
                        else
                        {
                            m_operateButton.SetActive(true);
                            m_debrisText.enabled = false;
                            ButtonText = Language.Get("Hero_Compound");
                        }
                    }
                    else
                    {
                        m_operateButton.SetActive(false);
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Checks the type against CItemDefine.NoPropType one entry at a time and returns true on the
    /// first match.
    /// </summary>
    bool IsBelongNoProp(EIsType type)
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
    /// Acts when pObj is null or is this row's object, and ignores updates meant for other rows. A
    /// remaining count of 1 or less makes the hero equipment manager rebuild the list; otherwise
    /// only the slot's count label changes.
    /// </summary>
    public void SetUseProp(CIsObject pObj)
    {
        if (pObj != null && pObj != this.m_Cobj)
        {
            return;
        }

        //使用道具之后，更新个数
        int num = m_Cobj.QueryData().GetAttr(EDataAttr.EDA_PreUse);
        if (num <= 1)
        {
            if (null != IcCommonUIManager.Instance.HeroEquipManage)
            {
                IcCommonUIManager.Instance.HeroEquipManage.UpdateBackCompulsive();
            }
        }
        else
        {
            IcSlot slot = m_itemSlot.GetComponentInChildren<IcSlot>();
            if (null != slot)
            {
                slot.Num = num;
            }
        }
    }

    /// <summary>
    /// Ignored while CanClickRewrite is false, otherwise dispatches on the kind set by
    /// UpdateItemInfo. Most prop types close "equippanel" and open another window, some setting
    /// gotoTarget so that window opens on a chosen page.
    /// </summary>
    private void OnTriggerOperateButton(GameObject go)
    {
        if (!CGameWorld.CanClickRewrite)
        {
            return;
        }

        if (m_Cobj != null)
        {
            switch (m_itemIndex)
            {
                case EQUIP_WEAPON_NUM:
                    IcCommonUIManager.Instance.HeroEquipManage.UpdateItemByOperateClick(m_Cobj);
                    break;
                case EQUIP_GEM_NUM:
                    if (IcCommonUIManager.Instance.HeroEquipManage != null)
                    {
                        IcCommonUIManager.Instance.HeroEquipManage.showCombinePanel(m_Cobj);
                    }
                    // Returns directly, since nothing else in this method runs after the gem case
                    // anyway.
                    return;
                case EQUIP_PROPS_NUM:
                    CIsItem item = m_Cobj.m_pItem;
                    if (item == null)
                    {
                        return;
                    }

                    int openLevel = 0;
                    switch (item.m_eType)
                    {
                        //情缘果
                        case EIsType.EIS_FAVOR:
                            // This fruit's level gate is the fixed 40; the polish and MingKe
                            // branches read their gates from the role manager per panel.
                            if (CGameWorld.MainRole().GetLevel() < 40)
                            {
                                IcMessageQueue.PushMessage(Language.Get("Open_MeiLi_Level"));
                            }
                            else
                            {
                                IcCommonUIManager.Instance.DeleteWindow("equippanel");
                                IcCommonUIManager.Instance.ShowWindow("peiyangpanel");
                                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_RoleMeiLi;
                            }
                            break;
                        //宝石丹
                        case EIsType.EIS_STRENGTH:
                            IcCommonUIManager.Instance.DeleteWindow("equippanel");
                            IcCommonUIManager.Instance.ShowWindow("makenewpanel");
                            break;
                        //追加丹
                        case EIsType.EIS_POLISHED:
                            openLevel = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_MakeXiLian);
                            if(CGameWorld.MainRole().GetLevel() < openLevel)
                            {
                                IcMessageQueue.PushMessage(string.Format(Language.Get("Open_XiLian_Level"), openLevel));
                            }
                            else
                            {
                                IcCommonUIManager.Instance.DeleteWindow("equippanel");
                                IcCommonUIManager.Instance.ShowWindow("makenewpanel");
                                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_MakeXiLian;
                            }
                            break;
                        //精魄丹
                        case EIsType.EIS_MINGKE:
                            openLevel = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_MakeMingKe);
                            if (CGameWorld.MainRole().GetLevel() < openLevel)
                            {
                                IcMessageQueue.PushMessage(string.Format(Language.Get("Open_MingKe_Level"), openLevel));
                            }
                            else
                            {
                                IcCommonUIManager.Instance.DeleteWindow("equippanel");
                                IcCommonUIManager.Instance.ShowWindow("makenewpanel");
                                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_MakeMingKe;
                            }
                            break;
                        //资质丹
                        case EIsType.EIS_SEVANT_QUALITY:
                            IcCommonUIManager.Instance.DeleteWindow("equippanel");
                            IcCommonUIManager.Instance.ShowWindow("attributepanel");
                            break;
                        //阅历丹
                        case EIsType.EIS_USE_EXP:
                            IcHeroEquipManage manage = IcCommonUIManager.Instance.HeroEquipManage;
                            if (manage != null)
                            {
                                // Builds the panel under the equipment manager and places it at z
                                // -20 so it draws in front of the list. It then fills the panel
                                // with this object and lets the new-player guide react.
                                GameObject panel = CUtil.AddChild(manage.gameObject, m_specialiPropPanel);
                                panel.transform.localPosition = new Vector3(0, 0, -20f);

                                IcSpecialItemUseUI specialUI = panel.GetComponent<IcSpecialItemUseUI>();
                                if (specialUI != null)
                                {
                                    specialUI.UpdateServantData(m_Cobj);
                                }
                                if (IcNewGuideManagerUI.Instance != null)
                                {
                                    IcNewGuideManagerUI.Instance.HandleGuild();
                                }
                            }
                            break;
                        //招募眼
                        case EIsType.EIS_ZhaoMuEye:
                            IcCommonUIManager.Instance.DeleteWindow("equippanel");
                            IcCommonUIManager.Instance.ShowWindow("lotterypanel");
                            break;
                        //万能卡
                        case EIsType.EIS_ALMIGHTY_DEBRIS:
                            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_Debris_DuiHuan;
                            IcCommonUIManager.Instance.DeleteWindow("equippanel");
                            IcCommonUIManager.Instance.ShowWindow("lotterypanel");
                            break;
                        //秘籍合成道具
                        case EIsType.EIS_COMPOSITE_PEIFANG:
                            IcCommonUIManager.Instance.DeleteWindow("equippanel");
                            IcCommonUIManager.Instance.ShowWindow("equiphechengpanel");
                            break;
                        //改名卡
                        case EIsType.EIS_USE_RENAMW:
                            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_SystemReName;
                            IcCommonUIManager.Instance.DeleteWindow("equippanel");
                            IcCommonUIManager.Instance.ShowWindow("systempanel");
                            break;  
                        default:
                            // Script items with more than one in the stack open a quantity panel
                            // through m_heroEquit, which does nothing when that is null; a single
                            // script item, and any other type, uses exactly one.
                            if (m_Cobj.m_pItem.m_eType == EIsType.EIS_Script)//脚本类物品使用数量
                            {
                                int num = m_Cobj.m_oData.GetAttr(EDataAttr.EDA_PreUse);
                                if (num > 1)
                                {
                                    if (m_heroEquit != null)
                                    {
                                        m_heroEquit.ShowUseNumberPanel(m_Cobj, num);
                                    }
                                }
                                else
                                {
                                    CGameWorld.GetItemManager().UseItem(m_Cobj, 1);
                                }
                            }
                            else
                            {
                                CGameWorld.GetItemManager().UseItem(m_Cobj, 1);
                            }
                            break;
                    }
                    break;
                case EQUIP_DEBRIS_NUM:
                    // Starts the manager's wait only when CompoundItem returns true for the
                    // request.
                    if (CGameWorld.MainRole().CompoundItem(m_Cobj.m_pItem))
                    {
                        if (IcCommonUIManager.Instance.HeroEquipManage)
                        {
                            IcCommonUIManager.Instance.HeroEquipManage.BeginWait();
                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
