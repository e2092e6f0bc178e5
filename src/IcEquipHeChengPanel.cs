/*
 * Runs the equipment-merge panel: a list of bag equipment filtered by a quality tab, five merge
 * slots, an optional recipe slot, and the request sent to the server. Ticking a list row calls
 * SetSpecificEquip, which fills or empties slots through AddHeChengList, AddIntoHechengList and
 * RemoveHeChengList; the one-key button instead fills every empty slot from the bag.
 * m_heChengCategory holds the quality that all slotted items must share, with 0 meaning none is
 * fixed yet, and each item's m_bCompositeSelect flag tells list rows whether to show as ticked.
 * Once all five slots are filled, m_bFull switches the one-key button to sending the merge;
 * UpdateEquipHeCheng later resets the panel and shows success or failure.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

//作用：装备合成面板


public class IcEquipHeChengPanel : MonoBehaviour {
    /// <summary>
    /// Values are the indices given to each m_allButtons entry in Start, so this order must match
    /// that array's order; BT_InTo_One to BT_InTo_Fiv (4 to 8) are the five slot buttons.
    /// </summary>
    private enum Button_type {
        BT_AllInTo=0,
        BT_PeiFang,
        BT_Close,
        BT_Rule,
        BT_InTo_One,
        BT_InTo_Two,
        BT_InTo_Thr,
        BT_InTo_Fou,
        BT_InTo_Fiv,
        Max_BT_Num,
    }

    /// <summary>
    /// Matches the enum's own Max_BT_Num value of 9 and bounds the loops over m_allButtons.
    /// </summary>
    const int Max_BT_Num = 9;   //最大按钮数

    [SerializeField]
    private UIAtlas                     m_atlas;

    [SerializeField]
    private UICheckbox                  m_allCheck;
    [SerializeField]
    private UICheckbox                  m_checkBoxOne;
    [SerializeField]
    private UICheckbox                  m_checkBoxTwo;
    [SerializeField]
    private UICheckbox                  m_checkBoxThr;

    /// <summary>
    /// Quality values used both as the tab filter and as the merge category; 0 means all qualities
    /// or no category fixed, and PinZhi_fou serves only as the exclusive upper bound of the valid
    /// range 0 to 3.
    /// </summary>
    const int NOne_PinZhi = 0;
    //  不同品类
    const int PinZhi_One = 1;
    const int PinZhi_Two = 2;
    const int PinZhi_Thr = 3;
    const int PinZhi_fou = 4;

    /// <summary>
    /// One entry per bag item shown in the list, allocated in SetItemList; after slot changes every
    /// non-null entry re-reads its item's selection flag.
    /// </summary>
    private IcHeChengItemUI []           m_heChengItemUIs;  //用来每次更新容器用
    private EIsType[]                    m_eType;
    private int                          m_currentQuality;  //当前页签



    [SerializeField]
    private GameObject              m_listParent;
    [SerializeField]
    private GameObject              m_listPrefab;
    [SerializeField]
    private GameObject []           m_allButtons=new GameObject[Max_BT_Num];

    private List<CIsObject>         m_backItems = new List<CIsObject>();
    [SerializeField]
    private UILabel                 m_emptyTip;

    [SerializeField]
    private GameObject              m_slot;
   private float                    m_sourcePanelPosY=178.0f;//用来加载预制物后重新定位

    const int Max_HeChengSlot_Num = 5;
    /// <summary>
    /// A null entry is an empty slot; the list counts as full only when none of the five is null.
    /// </summary>
    private CIsObject[]             m_heChengObjs = new CIsObject[Max_HeChengSlot_Num];   //用来合成的槽位
    [SerializeField]
   private GameObject[]             m_heChengSlotParents = new GameObject[Max_HeChengSlot_Num];  //合成的槽位的父结点

    /// <summary>
    /// Quality every slotted item must share; set from the item added, from the recipe or from the
    /// one-key tab, and reset to 0 once the slots are empty.
    /// </summary>
    private int                     m_heChengCategory;   //合成类别
    private int                     m_oneKeyCategory;   //一键合成所选类别
    [SerializeField]
    private UILabel                 m_operateLab;
    [SerializeField]
    private UILabel                 m_probablityLab;
    /// <summary>
    /// True once all five slots are filled; decides whether the one-key button sends the merge or
    /// fills slots.
    /// </summary>
    private Boolean                 m_bFull;


    [SerializeField]
    private GameObject              m_failureUI;
    [SerializeField]
    private GameObject              m_successUI;
    /// <summary>
    /// Result slot shown inside m_successUI, destroyed and rebuilt by each SetResult call.
    /// </summary>
    private GameObject              m_successSlot;

    [SerializeField]
    private GameObject              m_levelTwo;
    [SerializeField]
    private GameObject              m_peiFangPanel;
    [SerializeField]
    private GameObject              m_peifangParent;
    /// <summary>
    /// Selected recipe item; its m_iVNum0 is read as the quality it requires, and while it is set
    /// the success rate shown is fixed at 100.
    /// </summary>
    private CIsObject               m_peiFang;

    private void CacheAtlas()
    {
        if (m_atlas != null)
        {
            CGameWorld.GetUIDataManager().SetAtlas(m_atlas);
        }
    }
    /// <summary>
    /// Registers this panel with the common UI manager so other code can reach it; OnDestroy clears
    /// the reference again.
    /// </summary>
    void Awake()
    {
        IcCommonUIManager.Instance.EquipHeChengPanel = this;
    }
    // Use this for initialization
    void Start()
    {
        // Each button gets its array index as click index, which OnTriggerButtons casts back to
        // Button_type.
        for (int i = 0; i < Max_BT_Num; i++)
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += OnTriggerButtons;
            }
        }


        if (m_allCheck != null)
        {
            m_allCheck.onStateChange = CheckAllState;
        }
        if (m_checkBoxOne != null)
        {
            m_checkBoxOne.onStateChange = CheckOneState;
        }
        if (m_checkBoxTwo != null)
        {
            m_checkBoxTwo.onStateChange = CheckTwoState;
        }
        if (m_checkBoxThr != null)
        {
            m_checkBoxThr.onStateChange = CheckThrState;
        }
    }

    /// <summary>
    /// Resets the category, the full flag and both labels and unticks the items in the slots, but
    /// leaves them in m_heChengObjs; code that also empties the slots must call this first, as
    /// RefreshPanel does, or the flags stay set.
    /// </summary>
    private void Clear()
    {
        m_heChengCategory = 0;
        m_bFull = false;

        OperateLab = Language.Get("TextYiJianInTo");
        ProbablityLab = string.Empty;

        for( int i=0;i<Max_HeChengSlot_Num;i++)
        {
            if (m_heChengObjs[i] != null)
            {
                m_heChengObjs[i].m_bCompositeSelect = false;
            }
        }
    }

	void OnDestroy()
	{
        for (int i = 0; i < Max_BT_Num; i++)
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= OnTriggerButtons;
            }
        }

        IcCommonUIManager.Instance.EquipHeChengPanel = null;

        Clear();
	}

    void OnTriggerButtons(GameObject go, int iIndex)
    {
        Button_type eType = (Button_type)iIndex;
        switch (eType)
        {
            // With all slots filled this sends the merge; otherwise it fills the empty slots from
            // the bag.
            case Button_type.BT_AllInTo:
                {
                    if (m_bFull)
                    {
                        SendHeChengToServer();
                    }
                    else
                    {
                        OneKeyAddHeChengList();
                    }
                }
                break;
            case Button_type.BT_PeiFang:
                {
                    // A recipe can only be chosen while every slot is empty.
                    if (IsHasDataInHeChengList() == true)
                    {
                        IcMessageQueue.PushMessage(Language.Get("TextFirstIntoPeiFang"));
                        return;
                    }
                    AddPeiFangSelect();
                }
                break;
            case Button_type.BT_Close:
                {
                    // Closes this window and shows the window for the current map type again.
                    IcCommonUIManager.Instance.DeleteWindow("equiphechengpanel");
                    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
                }
                break;
            case Button_type.BT_Rule:
                {
                    IcRuleCheck ruleCheck = IcRuleCheck.CreateInstance();
                    if (ruleCheck != null)
                    {
                        CGameWorld.GetUIDataManager().ruleType = ERule_Type.ERT_HeCheng;
                    }
                }
                break;
            case Button_type.BT_InTo_One:
            case Button_type.BT_InTo_Two:
            case Button_type.BT_InTo_Thr:
            case Button_type.BT_InTo_Fou:
            case Button_type.BT_InTo_Fiv:
                {
                    // Slot buttons start at index 4, so BT_InTo_One (4) maps to slot 0 and
                    // BT_InTo_Fiv (8) to slot 4.
                    CancleIntoItem(m_heChengObjs[iIndex-4]);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Takes one item out of the slots after a slot button press, then has every list row refresh
    /// its tick from the items' flags; an empty slot only shows a hint.
    /// </summary>
    void CancleIntoItem(CIsObject cObj)
    {
        if (cObj == null)
        {
            IcMessageQueue.PushMessage(Language.Get("Text_SelectEquipmentFromRight"));
            return;
        }
        RemoveHeChengList(cObj);

        int size=m_heChengItemUIs.Length;

        for (int i=0;i< size;i++)
        {
            if (m_heChengItemUIs[i] != null)
            {
                m_heChengItemUIs[i].SetItemState();
            }
        }
    }


    /// <summary>
    /// Tab handlers react only when their checkbox becomes ticked; each sets both the list filter
    /// and the quality that one-key filling uses while the slots are empty.
    /// </summary>
    void CheckAllState(bool bState)
    {
        if (bState == true)
        {
            m_currentQuality = NOne_PinZhi;
            //  不同品类
            m_oneKeyCategory = NOne_PinZhi;
            SetItemList();
        }
    }
    void CheckOneState(bool bState)
    {
        if (bState == true)
        {
            m_currentQuality = PinZhi_One;
            //  不同品类
            m_oneKeyCategory = PinZhi_One;
            SetItemList();
        }
    }
    void CheckTwoState(bool bState)
    {
        if (bState == true)
        {
            m_currentQuality = PinZhi_Two;
            //  不同品类
            m_oneKeyCategory = PinZhi_Two;
            
            SetItemList();
        }
    }
    void CheckThrState(bool bState)
    {
        if (bState == true)
        {
            m_currentQuality = PinZhi_Thr;  
            //  不同品类
            m_oneKeyCategory = PinZhi_Thr;
            
            SetItemList();
        }
    }

    String EmptyTip
    {
        set
        {
            if (m_emptyTip != null)
            {
                m_emptyTip.text = value;
            }
        }
    }
    /// <summary>
    /// Rebuilds the equipment list for m_currentQuality: deletes the old rows, scrolls the panel
    /// back, loads matching weapons, armor, rings and necklaces from the bag, creates one row per
    /// item and lays the rows out with the grid.
    /// </summary>
    void SetItemList()
    {
        //list控件重置归位
        if (m_listParent != null)
        {
            CUtil.DeleteAllChildren(m_listParent);

            // The offset moves the panel back to its starting height; for example at y 100 it is
            // 178 - 100 = 78, applied after ResetPosition.
            float skewing = m_listParent.transform.localPosition.y;
            skewing = m_sourcePanelPosY - skewing;

            m_listParent.GetComponent<UIDraggablePanel>().ResetPosition();
            m_listParent.GetComponent<UIDraggablePanel>().MoveRelative(new Vector3(0, skewing, 0));
        }

        // Only tabs 0 to 3 load items; any other value returns after the old rows are already
        // deleted.
        if (m_currentQuality < NOne_PinZhi || m_currentQuality >= PinZhi_fou)
        {
            return;
        }

        var role = CGameWorld.MainRole();
        if (role == null)
        {
            return;
        }

        m_eType = new EIsType[] { EIsType.EIS_Weapon, EIsType.EIS_Armor, EIsType.EIS_Ring, EIsType.EIS_Necklace }; 

        // Each case passes the same value it matches, so the filter quality is m_currentQuality
        // itself.
        switch (m_currentQuality)
        {
            case NOne_PinZhi:
                {
                    m_backItems = CGameWorld.MainRole().GetBackPack().GetItemByTheseType(role, m_eType, NOne_PinZhi);
                }
                break;
            case PinZhi_One:
                {
                    m_backItems = CGameWorld.MainRole().GetBackPack().GetItemByTheseType(role, m_eType, PinZhi_One);
                }
                break;
            case PinZhi_Two:
                {
                    m_backItems = CGameWorld.MainRole().GetBackPack().GetItemByTheseType(role, m_eType, PinZhi_Two);
                    
                }
                break;
            case PinZhi_Thr:
                {
                    m_backItems = CGameWorld.MainRole().GetBackPack().GetItemByTheseType(role, m_eType, PinZhi_Thr);
                    
                }
                break;
            default:
                break;
        }
        
        // Sized before the null checks below, so if the list objects are missing the array holds
        // only nulls, which the refresh loops skip.
        m_heChengItemUIs = new IcHeChengItemUI[m_backItems.Count];

        if (m_listParent == null || m_listPrefab == null)
        {
            return;
        }
        int size = m_backItems.Count;

        // An empty result shows a hint in place of the list.
        if (size == 0)
        {
            EmptyTip = Language.Get("TexCantHeChengTip");
        }
        else
        {
            EmptyTip = string.Empty;
        }

        for ( int i=0;i< size;i++)
        {
            GameObject itemInst=CUtil.AddChild(m_listParent,m_listPrefab);
            if (itemInst != null)
            {
                m_heChengItemUIs[i]= itemInst.GetComponent<IcHeChengItemUI>();
                if (m_heChengItemUIs[i] != null)
                {
                    m_heChengItemUIs[i].SetInfo(this, m_backItems[i]);
                }
            }
        }

        UIGrid uigrid = m_listParent.GetComponent<UIGrid>();
        if (uigrid != null)
        {
            uigrid.Reposition();
        }
    }


    /// <summary>
    /// Called by a list row when its checkbox changes: a tick adds the item to the first free slot,
    /// an untick removes it. With a recipe chosen, the category is first taken from the recipe's
    /// m_iVNum0. When all slots are full, ticking an item that is not already slotted just unticks
    /// its row again.
    /// </summary>
    public void SetSpecificEquip(CIsObject cobj,IcHeChengItemUI hechengItem,bool bCheck)
    {
        if (bCheck==true)
        {
            if (m_peiFang != null)
            {
                m_heChengCategory = m_peiFang.QueryItem().m_iVNum0;
            }


            if (IsHeChengSelListFull() == true)
            {
                //当是满时，只能显示保存的对象用户又去点的话取消状态
                if (IsHeChengListContainCobj(cobj)==false)
                {
                    hechengItem.SetItemState(false);
                }
            }
            else
            {
                AddHeChengList(cobj,hechengItem);
            }
        }
        else 
        {
            RemoveHeChengList(cobj);
        }
    }

    /// <summary>
    /// Full means no slot holds null; the first empty slot found returns false.
    /// </summary>
    public Boolean IsHeChengSelListFull()
    {
        for (int i = 0; i < Max_HeChengSlot_Num; i++)
        {
            if (m_heChengObjs[i] == null)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Compares by reference against each slot; null never counts as contained.
    /// </summary>
    private Boolean IsHeChengListContainCobj(CIsObject cObj)
    {
        if (cObj==null)
        {
            return false;
        }

        for ( int i=0;i< Max_HeChengSlot_Num;i++)
        {
            if (cObj == m_heChengObjs[i])
            {
                return true;
            }
        }
        return false;
    }

    private Boolean IsHasDataInHeChengList()
    {
        for (int i = 0; i < Max_HeChengSlot_Num; i++)
        {
            if (m_heChengObjs[i] != null)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Adds one item to the first empty slot if it is not already slotted and its quality matches
    /// the fixed category, or no category is fixed yet; a mismatch unticks its row and shows a
    /// hint. Every list row then re-reads its tick state.
    /// </summary>
    private void AddHeChengList(CIsObject cObj, IcHeChengItemUI itemUI)
    {
        if (cObj == null)
        {
            return;
        }

        if (IsHeChengListContainCobj(cObj) == true)
        {
            return;
        }

        //p not the same Category,return false tip 
        if (m_heChengCategory != NOne_PinZhi && m_heChengCategory != cObj.QueryItem().m_iCategory)
        {
            itemUI.SetItemState(false);
            IcMessageQueue.PushMessage(Language.Get("TextIntoPiPeiEquip"));
            return;
        }

        // The break keeps the item to a single slot.
        for ( int i=0;i< Max_HeChengSlot_Num;i++)
        {
            if (m_heChengObjs[i] == null)
            {
                //irrespective of type or quality problem,now add to the list
                AddIntoHechengList(cObj, i);
                break;
            }
        }

        //updata the initialization state of interface
        int size = m_heChengItemUIs.Length;

        for (int i = 0; i < size; i++)
        {
            if (m_heChengItemUIs[i] != null)
            {
                m_heChengItemUIs[i].SetItemState();
            }
        }
    }

    /// <summary>
    /// Empties the slot holding this item, clears its selection flag and slot view, and resets the
    /// category once no slot holds anything.
    /// </summary>
    void RemoveHeChengList(CIsObject cObj)
    {
        if (cObj == null)
        {
            return;
        }

        if (IsHeChengListContainCobj(cObj)==false)
        {
            return;
        }

        for (int i = 0; i < Max_HeChengSlot_Num; i++)
        {
            if (cObj == m_heChengObjs[i])
            {
                cObj.m_bCompositeSelect = false;
                m_heChengObjs[i] = null;

                if (IsHasDataInHeChengList() == false)
                {
                    //no data now,restart logo
                    m_heChengCategory = NOne_PinZhi;
                }

                if (m_heChengSlotParents[i] != null)
                {
                    CUtil.DeleteAllChildren(m_heChengSlotParents[i]);
                }

                //interface control 
                if (IsHeChengSelListFull() == false)
                {
                    OperateLab = Language.Get("TextYiJianInTo");
                    ProbablityLab = string.Empty;
                    m_bFull = false;
                }

                break;
            }
        }
    }

    /// <summary>
    /// Fills empty slots from the bag. The category comes from the tab if no slot is filled, then
    /// from the recipe if one is chosen; a recipe level outside 1 to 3, or one that differs from an
    /// already fixed category, stops here with a message. With a category, that quality needs at
    /// least five items; without one, qualities 1, 2 and 3 are tried in order, so with 3 items at
    /// quality 1 and 7 at quality 2, quality 2 is used.
    /// </summary>
    private void OneKeyAddHeChengList()
    {
        var role = CGameWorld.MainRole();

        if (role == null)
        {
            return;
        }
        m_eType = new EIsType[] { EIsType.EIS_Weapon, EIsType.EIS_Armor, EIsType.EIS_Ring, EIsType.EIS_Necklace }; 

        //为了避免，用户先选中品阶，然后又一键后品阶丢失
        if (IsHasDataInHeChengList() == false)
        {
            m_heChengCategory = m_oneKeyCategory;
        }

        //配方控制
        if (m_peiFang != null)
        {
            int peiFangLevel=m_peiFang.QueryItem().m_iVNum0;
            if (peiFangLevel<PinZhi_One || peiFangLevel>=PinZhi_fou)
            {
                IcMessageQueue.PushMessage(Language.Get("Msg_NotHasPeiFang"));
                return;
            }
            else
            {
                //配方的品节，现有物品的品节，前后一致
                if (peiFangLevel != m_heChengCategory)
                {
                    if (m_heChengCategory == NOne_PinZhi)
                    {
                        m_heChengCategory = peiFangLevel;
                    }
                    else
                    {
                        IcMessageQueue.PushMessage(Language.Get("Msg_PeiFangBuYiZhi"));
                        return;
                    }
                }
            }
        }

        //当品节大于0，定有数据，否则没有数据
        if (m_heChengCategory!= NOne_PinZhi)
        {
            var tempObjs = CGameWorld.MainRole().GetBackPack().GetItemByTheseType(role, m_eType, m_heChengCategory);
            int countIndex = tempObjs.Count;

            if (countIndex >= Max_HeChengSlot_Num)
            {
                SetHeChengItemsFromOneKey(tempObjs);
            }
            else
            {
                IcMessageQueue.PushMessage(Language.Get("TextLeastFivePinJieEquip"));
            }
        }
        else
        {
            var tempObjs1 = CGameWorld.MainRole().GetBackPack().GetItemByTheseType(role, m_eType, PinZhi_One);
            var tempObjs2 = CGameWorld.MainRole().GetBackPack().GetItemByTheseType(role, m_eType, PinZhi_Two);
            var tempObjs3 = CGameWorld.MainRole().GetBackPack().GetItemByTheseType(role, m_eType, PinZhi_Thr);

            int countIndex1 = tempObjs1.Count;
            int countIndex2 = tempObjs2.Count;
            int countIndex3 = tempObjs3.Count;

            if (countIndex1 >= Max_HeChengSlot_Num)
            {
                SetHeChengItemsFromOneKey(tempObjs1);
            }else if (countIndex2 >= Max_HeChengSlot_Num)
            {
                SetHeChengItemsFromOneKey(tempObjs2);
            }
            else if (countIndex3 >= Max_HeChengSlot_Num)
            {
                SetHeChengItemsFromOneKey(tempObjs3);
            }
            else
            {
                IcMessageQueue.PushMessage(Language.Get("TextLeastFivePinJieEquip"));
            }
        }
    }

    /// <summary>
    /// For each empty slot, takes the first of the list's first five entries not already slotted,
    /// so the list needs at least five entries, which OneKeyAddHeChengList checks before each call.
    /// Before each slot the list's first entry is compared with the category, and a mismatch stops
    /// filling with a message. Filled slots are skipped, and afterwards every list row re-reads its
    /// tick state.
    /// </summary>
    void SetHeChengItemsFromOneKey(List<CIsObject> lObjs)
    {
        //首先对其中的品节跟当前选择的下品节核对
        int i = 0;
        for (int j=0;j< Max_HeChengSlot_Num; j++)
        {
            if (m_heChengCategory != NOne_PinZhi && m_heChengCategory != lObjs[i].QueryItem().m_iCategory)
            {
                IcMessageQueue.PushMessage(Language.Get("Msg_TongJiWuPingBuZu"));
                break;
            }

            if (m_heChengObjs[j] != null)
            {
                   continue;
            }

            for (int k=0;k< Max_HeChengSlot_Num;k++)
            {
                if (IsHeChengListContainCobj(lObjs[k])==false)
                {
                    AddIntoHechengList(lObjs[k], j);
                    break;
                }
            }
        }

        //updata the initialization state of interface
        int size = m_heChengItemUIs.Length;

        for (int i1 = 0; i1 < size; i1++)
        {
            if (m_heChengItemUIs[i1] != null)
            {
                m_heChengItemUIs[i1].SetItemState();
            }
        }
    }

    /// <summary>
    /// Puts an item into slot i: flags it selected, fixes the category to its quality and shows it
    /// in the slot at 0.8 scale. When this fills the last slot, the button label switches to the
    /// merge text and a success rate label is built.
    /// </summary>
    void AddIntoHechengList(CIsObject cObj, int i)
    {
        cObj.m_bCompositeSelect = true;
        m_heChengObjs[i] = cObj;
        m_heChengCategory = cObj.QueryItem().m_iCategory;

        if (m_heChengSlotParents[i] != null && m_slot != null)
        {
            CUtil.DeleteAllChildren(m_heChengSlotParents[i]);

            GameObject prefabSlot = CUtil.AddChild(m_heChengSlotParents[i], m_slot);
            if(prefabSlot != null)
            {
                //【更改】预制槽的尺寸大小
                prefabSlot.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);

                IcSlot IS = prefabSlot.GetComponent<IcSlot>();
                if (IS != null)
                {
                    IS.ServedObj = cObj;
                }
            }
        }

        if (IsHeChengSelListFull() == true)
        {
            OperateLab = Language.Get("Hero_Compound");
            // The rate comes from the item manager for category + 1 without a recipe, or is 100
            // with one.
            int center = 0;

            if( m_peiFang==null)
            {
                center = CGameWorld.GetItemManager().GetHeChengProbablity(m_heChengCategory + 1);
            }
            else
            {
                center = 100;
            }

            // The rate is mapped to a text key in bands of 20 by integer division: 100 gives 99 /
            // 20 = 4 and key SuccessProbablity_4, 60 gives 59 / 20 = 2, and rates 1 to 20 give 0;
            // a negative result leaves the label empty.
            center -= 1;
            center /= 20;

            if (center < 0)
            {
                ProbablityLab = string.Empty ;
            }
            else
            {
                ProbablityLab = string.Format(Language.Get("FormatSuccessProbablity"), Language.Get("SuccessProbablity_"+center));
            }

            m_bFull = true;
        }
        else
        {
            OperateLab = Language.Get("TextYiJianInTo");
            ProbablityLab = string.Empty;
            m_bFull = false;
        }
    }

    private String OperateLab
    {
        set
        {
            if (m_operateLab != null)
            {
                m_operateLab.text = value;
            }
        }
    }
    private String ProbablityLab
    {
        set
        {
            if (m_probablityLab != null)
            {
                m_probablityLab.text = value;
            }
        }
    }
    
   

    //button callback
    #region

    void SendHeChengToServer()
    {
        // Nothing is sent when the map connection is missing.
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            // Layout: a short and a byte at the head, then the five slot item ids, then the recipe
            // id or 0 when none is chosen. Every slot is read, so this must only run while all
            // five are filled; OnTriggerButtons calls it only when m_bFull is set.
            packet.WriteShort((short)1109);
            packet.WriteByte((SByte)11);

            for (int i = 0; i < Max_HeChengSlot_Num; i++)
            {
                packet.WriteInt((int)m_heChengObjs[i].m_oId);
            }
            int peifangId = m_peiFang == null ? 0 : (int)m_peiFang.m_oId;
            packet.WriteInt(peifangId);
           
            net.Send(packet);
            // Starts a wait of the merge type once the packet is sent.
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeHeCheng, null);
        }
    }

    /// <summary>
    /// Resets after a merge: Clear unticks the slotted items while they are still in the slots,
    /// SetItemList rebuilds the rows with those flags already cleared, then the slots and slot
    /// views are emptied and the recipe is dropped. If m_peifangParent is missing, the recipe
    /// stays.
    /// </summary>
    void RefreshPanel()
    {
        Clear();
        SetItemList();

        for (int i = 0; i < Max_HeChengSlot_Num; i++)
        {
            if (m_heChengObjs[i] != null)
            {
                m_heChengObjs[i] = null;
                if (m_heChengSlotParents[i] != null)
                {
                    CUtil.DeleteAllChildren(m_heChengSlotParents[i]);
                }
            }
        }

        if (m_peifangParent == null)
        {
            return;
        }
        m_peiFang = null;
        CUtil.DeleteAllChildren(m_peifangParent);
    }

    //更新界面
    public void UpdateEquipHeCheng(int iTypeId)
    {
        RefreshPanel();
        SetResult(iTypeId);
    }

    /// <summary>
    /// A type id of 0 means failure; any other id is looked up as the result item and shown in a
    /// new slot under m_successUI after the previous result slot is destroyed.
    /// </summary>
    void SetResult(int iTypeId)
    {
        if (m_failureUI == null || m_successUI == null)
        {
            return;
        }
        bool bSuccess = iTypeId == 0 ? false : true;
        m_successUI.SetActive(bSuccess);
        m_failureUI.SetActive(!bSuccess);

        if (m_successSlot != null)
        {
            CUtil.Destroy(m_successSlot);        
        }
        if (bSuccess)
        {
            CIsItem item = CGameWorld.GetItemManager().Search(iTypeId);
            if (item != null)
            {
                m_successSlot = CUtil.AddChild(m_successUI, m_slot);
                if (m_successSlot != null)
                {
                    IcSlot Slot = m_successSlot.GetComponent<IcSlot>();
                    if (Slot != null)
                    {
                        Slot.ServedObj = item;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Hides both result views.
    /// </summary>
    void SetResultFalse(GameObject go)
    {
        if (m_failureUI == null || m_successUI == null)
        {
            return;
        }
        m_successUI.SetActive(false);
        m_failureUI.SetActive(false);
    }
    #endregion

    /// <summary>
    /// Opens the recipe picker under m_levelTwo and passes it the current recipe, which may be
    /// null.
    /// </summary>
    void AddPeiFangSelect()
    {
        if (m_levelTwo == null || m_peiFangPanel == null)
        {
            return;
        }

        GameObject peiFangInst = CUtil.AddChild(m_levelTwo, m_peiFangPanel);
        IcSelectPeiFangUI selectPeiFang = peiFangInst.GetComponent<IcSelectPeiFangUI>();
        if (selectPeiFang != null)
        {
            selectPeiFang.SetInfo(m_peiFang);
        }
    }

    /// <summary>
    /// Stores the chosen recipe and shows it in the recipe slot; a null recipe is still stored but
    /// leaves the old slot view in place.
    /// </summary>
    public void SetSelectPeiFang(CIsObject cObj)
    {
        m_peiFang = cObj;
        if (m_peiFang == null)
        {
            return;
        }

        if (m_peifangParent == null)
        {
            return;
        }

        CUtil.DeleteAllChildren(m_peifangParent);
        GameObject slotInst = CUtil.AddChild(m_peifangParent, m_slot);
        if (slotInst != null)
        {
            IcSlot slot = slotInst.GetComponent<IcSlot>();
            if (slot != null)
            {
                slot.ServedObj = cObj;
            }
        }
    }

    /// <summary>
    /// Drops the recipe and resets the tab value and the category to 0; nothing changes when
    /// m_peifangParent is missing.
    /// </summary>
    public void ClearPeiFang()
    {
        if (m_peifangParent == null)
        {
            return;
        }
        m_peiFang = null;
        m_currentQuality = NOne_PinZhi;
        m_heChengCategory = NOne_PinZhi;
        CUtil.DeleteAllChildren(m_peifangParent);
    }
}
