/*
 * Shows a popup for one resource id passed to SetInfo. HandleInfo looks in the main role's
 * backpack for three item type ids tied to that resource. If one is held, it shows that item in a
 * slot, which the Use button consumes. Otherwise it shows the "none" panel with the resource name.
 * Start wires the buttons and registers the popup with IcCommonUIManager, and OnDestroy undoes
 * both. RefreshInfo rebuilds the view from the stored id, and the item HandleInfo picks is kept in
 * m_item for the Use button.
 */
using UnityEngine;
public class IcAddSelectionUI : MonoBehaviour
{
	/// <summary>
	/// The button loops index m_allButtons by Button_Type up to Max_BT_Num, which is also 3, so the
	/// serialized array needs at least this many entries.
	/// </summary>
	private const int MAX_BUTTON_NUM = 3;

	#region 组件
	[SerializeField]
	private UnityEngine.GameObject m_backHasObj;
	
	[SerializeField]
	private UnityEngine.GameObject m_backNoneObj;
	
	[SerializeField]
	private UILabel m_itemName;
	/// <summary>
	/// Resource id chosen through SetInfo. HandleInfo handles only 2, 3, 8 and 9; any other value
	/// leaves both panels hidden and m_item null. The Buy button also passes this id on.
	/// </summary>
	private int m_itemId;
	
	[SerializeField]
	private UILabel m_itemTip;
	
	//所有按钮
	[SerializeField]
	private UnityEngine.GameObject[] m_allButtons = new UnityEngine.GameObject[MAX_BUTTON_NUM];
	#endregion
	
	#region 数据
	[SerializeField]
	private UnityEngine.GameObject m_slotParent;
	[SerializeField]
	private UnityEngine.GameObject m_slotPrefab;
	
	/// <summary>
	/// Item picked by the last HandleInfo run. It is null when the backpack holds none of the
	/// candidate types, and the Use button reads it.
	/// </summary>
	CIsItem m_item = null;
	
	string m_msg = string.Empty;
	
	#endregion
		
	/// <summary>
	/// Each value equals a button's position in m_allButtons, and that position is what the click
	/// listener passes back to TriggerButton.
	/// </summary>
	private enum Button_Type
	{
		BT_Buy,
		BT_Use,
		BT_Close,
		Max_BT_Num
	}
	#region 组件逻辑
	//按钮逻辑
	private void InitButton()
	{
		for(int i = 0; i < (int)Button_Type.Max_BT_Num; i++)
		{
			if(m_allButtons[i] != null)
			{
				// Get tags each listener with its index i, and onClickIndex hands it back, so one
				// handler serves all buttons. OnDestroy removes the same handler with -=.
				UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButton;
			}
		}
	}
	
	private void TriggerButton(GameObject go, int iIndex)
	{
		// BT_Close and any index outside the enum fall through to default, which closes the popup.
		Button_Type eType = (Button_Type)iIndex;
		switch(eType)
		{
		//获取元宝界面  进入vip界面开通月卡，购买体力
		case Button_Type.BT_Buy:
        {
            //相关界面元素
            IcCommonUIManager.Instance.TextEffectUIManage.AutoNoneEnoughTip(m_msg, m_itemId);
            // Buy shows the shortfall tip for the stored message and id, then destroys the popup.
            Close(null);
        }
        break;
        case Button_Type.BT_Use:
        {
            // With no item chosen, a message is queued and the popup stays open.
            if(m_item == null)
            {
                IcMessageQueue.PushMessage(Language.Get("TextNoneItemInBack"));
                return;
            }
            // Looks up the real backpack object by the chosen item's type id and uses one of it.
            // The popup is not closed afterwards.
            CIsObject search = CGameWorld.MainRole().GetBackPack().QueryItemByTypeId(m_item.m_iItemID);
            CGameWorld.GetItemManager().UseItem(search, 1, -1);
		}			
		break;
		default:
			Close(go);
			break;
		}
	}
	
	private void Close(GameObject go)
	{
		// The argument is ignored. Destroying the whole object runs OnDestroy, which unhooks the
		// buttons and clears the manager reference.
		CUtil.Destroy(this.gameObject);
	}
	#endregion
	

	private void ClearInfo()
	{
		// Both panels are hidden only when both are assigned. Old slot children are deleted so a
		// rebuild shows a single slot.
		if(m_backHasObj != null && m_backNoneObj != null)
		{
			m_backHasObj.SetActive(false);
			m_backNoneObj.SetActive(false);
		}
		if(m_slotParent != null)
		{
			CUtil.DeleteAllChildren(m_slotParent);
		}
	}
	
	#region 属性
	string ItemName
	{
		set
		{
			if(m_itemName != null)
				m_itemName.text = value;
		}
	}
	#endregion
	// Use this for initialization
	void Start () 
	{
		InitButton();
		// Registers this popup so other code can reach it through IcCommonUIManager while it is
		// alive.
		IcCommonUIManager.Instance.AddSelectionUI = this;
	}
	
	void OnDestroy()
	{
		//卸载按钮方法
		for(int i = 0; i < (int)Button_Type.Max_BT_Num; i++)
		{
			if(m_allButtons[i] != null)
			{
				UIEventListener.Get(m_allButtons[i], i).onClickIndex -= TriggerButton;
			}
		}
		IcCommonUIManager.Instance.AddSelectionUI = null;
	}
	
	#region Public
	public void SetInfo(string msg, int iItemId)
	{
        m_msg = msg;
        m_itemId = iItemId;
        // HandleInfo runs at once, so the message and id must be stored before it.
        HandleInfo();
	}
	
	#endregion
	#region Private
	string ItemTip
	{
		set
		{
			if(m_itemTip != null)
				m_itemTip.text = value;
		}
	}
	
	void HandleInfo()
	{
		// Reset first so a stale item from an earlier id is never used when nothing is found this
		// time.
		m_item = null;
		ClearInfo();
		// Without both panels the view stays cleared and m_item stays null.
		if(m_backHasObj == null || m_backNoneObj == null)
			return;
        // Each case checks three type ids in fixed order and shows the first with a count above 0.
        // For example, counts 0, 5 and 2 show the second type with 5. Ids 8 and 9 use the same
        // three type ids.
        switch (m_itemId)
        {
            case 2:
                int iGreatTiLiCount = CGameWorld.MainRole().GetBackPack().Count(22046);
                int iBigTiLiCount = CGameWorld.MainRole().GetBackPack().Count(22047);
                int iMiddleTiLiCount = CGameWorld.MainRole().GetBackPack().Count(22048);
                if (iGreatTiLiCount > 0)
                {
                    m_backHasObj.SetActive(true);
                    CIsItem item = CGameWorld.GetItemManager().Search(22046);
                    AddChild(item, iGreatTiLiCount);
                }
                else if (iBigTiLiCount > 0)
                {
                    m_backHasObj.SetActive(true);
                    CIsItem item = CGameWorld.GetItemManager().Search(22047);
                    AddChild(item, iBigTiLiCount);
                }
                else if (iMiddleTiLiCount > 0)
                {
                    m_backHasObj.SetActive(true);
                    CIsItem item = CGameWorld.GetItemManager().Search(22048);
                    AddChild(item, iMiddleTiLiCount);
                }
                else
                {
                    // With no item in the backpack, only the generic resource name is shown and
                    // m_item stays null.
                    m_backNoneObj.SetActive(true);
                    ItemName = Language.Get("TILI");
                }
                // The tip is set in every branch, whether or not an item was found.
                ItemTip = string.Format(Language.Get("FormatBackLeft"), Language.Get("TILI"));
                break;
            case 3:
                int iGreatNaiLiCount = CGameWorld.MainRole().GetBackPack().Count(22065);
                int iBigNaiLiCount = CGameWorld.MainRole().GetBackPack().Count(22066);
                int iMiddleNaiLiCount = CGameWorld.MainRole().GetBackPack().Count(22067);
                if (iGreatNaiLiCount > 0)
                {
                    m_backHasObj.SetActive(true);
                    CIsItem item = CGameWorld.GetItemManager().Search(22065);
                    AddChild(item, iGreatNaiLiCount);
                }
                else if (iBigNaiLiCount > 0)
                {
                    m_backHasObj.SetActive(true);
                    CIsItem item = CGameWorld.GetItemManager().Search(22066);
                    AddChild(item, iBigNaiLiCount);
                }
                else if (iMiddleNaiLiCount > 0)
                {
                    m_backHasObj.SetActive(true);
                    CIsItem item = CGameWorld.GetItemManager().Search(22067);
                    AddChild(item, iMiddleNaiLiCount);
                }
                else
                {
                    m_backNoneObj.SetActive(true);
                    ItemName = Language.Get("NAILI");
                }
                ItemTip = string.Format(Language.Get("FormatBackLeft"), Language.Get("NAILI"));
                break;
            case 8:
                int iGreatSkillCount = CGameWorld.MainRole().GetBackPack().Count(22053);
                int iBigSkillCount = CGameWorld.MainRole().GetBackPack().Count(22054);
                int iMiddleSkillCount = CGameWorld.MainRole().GetBackPack().Count(22055);
                if (iGreatSkillCount > 0)
                {
                    m_backHasObj.SetActive(true);
                    CIsItem item = CGameWorld.GetItemManager().Search(22053);
                    AddChild(item, iGreatSkillCount);
                }
                else if (iBigSkillCount > 0)
                {
                    m_backHasObj.SetActive(true);
                    CIsItem item = CGameWorld.GetItemManager().Search(22054);
                    AddChild(item, iBigSkillCount);
                }
                else if (iMiddleSkillCount > 0)
                {
                    m_backHasObj.SetActive(true);
                    CIsItem item = CGameWorld.GetItemManager().Search(22055);
                    AddChild(item, iMiddleSkillCount);
                }
                else
                {
                    m_backNoneObj.SetActive(true);
                    ItemName = Language.Get("SkillPoint");
                }
                ItemTip = string.Format(Language.Get("FormatBackLeft"), Language.Get("SkillPoint"));
                break;
            case 9:
                int iGreatSkillCount1 = CGameWorld.MainRole().GetBackPack().Count(22053);
                int iBigSkillCount1 = CGameWorld.MainRole().GetBackPack().Count(22054);
                int iMiddleSkillCount1 = CGameWorld.MainRole().GetBackPack().Count(22055);
                if (iGreatSkillCount1 > 0)
                {
                    m_backHasObj.SetActive(true);
                    CIsItem item = CGameWorld.GetItemManager().Search(22053);
                    AddChild(item, iGreatSkillCount1);
                }
                else if (iBigSkillCount1 > 0)
                {
                    m_backHasObj.SetActive(true);
                    CIsItem item = CGameWorld.GetItemManager().Search(22054);
                    AddChild(item, iBigSkillCount1);
                }
                else if (iMiddleSkillCount1 > 0)
                {
                    m_backHasObj.SetActive(true);
                    CIsItem item = CGameWorld.GetItemManager().Search(22055);
                    AddChild(item, iMiddleSkillCount1);
                }
                else
                {
                    m_backNoneObj.SetActive(true);
                    ItemName = Language.Get("SkillPoint");
                }
                ItemTip = string.Format(Language.Get("FormatBackLeft"), Language.Get("SkillPoint"));
                break;
        }
	}
	private void AddChild(CIsItem item, int iNum)
	{
		// m_item is set before the view checks, so Use still works when the slot cannot be drawn.
		// A null item from Search leaves m_item null.
		m_item = item;
		if(m_slotParent == null || m_slotPrefab == null)
			return;
		if(item == null)
			return;

		UnityEngine.GameObject go = CUtil.AddChild(m_slotParent, m_slotPrefab);
		if(go != null)
		{
			// Puts the new slot at the parent's origin.
			go.transform.localPosition = new Vector3(0,0,0);
			IcSlot slot = (IcSlot)go.GetComponent<IcSlot>();
			if(slot != null)
			{
				slot.ServedObj = item;
				slot.Num = iNum;
			}
		}
    }
    #endregion
    
    #region 主界面接口
    /// <summary>
    /// Lets callers redraw with the stored id and message, for example after backpack counts
    /// change.
    /// </summary>
    public void RefreshInfo()
    {
        HandleInfo();
    }
    #endregion
}
