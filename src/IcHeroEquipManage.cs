/*
 * Drives a hero equipment panel: it lists backpack contents by category tab, opens a detail popup
 * for a clicked slot, runs one-key equip, one-key compose and chained gem equip or unequip, and
 * shows attribute and fight-power changes. Start subscribes to IcCommonUIManager events and
 * registers the panel there; OnDestroy undoes both. A tab click stores its number in
 * m_selectButtonNum and calls TriggerButtonEvent, which redraws only when that differs from
 * m_compareNum. TriggerButtonEvent hands off to UpdateBack, UpdateDebrisBack or UpdateGemStone,
 * which fill m_backItems and feed it row by row through OnCallUpdate. Result callbacks such as
 * UpdateBackItem, CompoundPanel and updateHeroGem redraw by resetting m_compareNum to -1 first,
 * and m_oldDict and m_newDict carry equipment totals between refreshes so SetAttrEffect can report
 * what changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Overrides SetClickEffect from IcFightServantUI, so choosing a servant also reloads this panel's
/// role data, tab list and attribute snapshot.
/// </summary>
public class IcHeroEquipManage : IcFightServantUI
{
	/// <summary>
	/// 选择面板原来的坐标
	/// </summary>
	private const float m_sourcePanelPosY = 250.0f;
	/// <summary>
	/// Values 0 to 5 equal the tab numbers that TriggerButtonEvent switches on as literals;
	/// MAX_EQUIP_NUM is 6, the size of both tab button arrays.
	/// </summary>
	private const int EQUIP_EQUIP_NUM = 0;
	private const int EQUIP_SHIPIN_NUM = 1;
	private const int EQUIP_BAOWU_NUM = 2;
	private const int EQUIP_PROPS_NUM = 3;
	private const int EQUIP_SUIPIAN_NUM = 4;
	private const int EQUIP_GEMSTONE_NUM = 5;
	private const int MAX_EQUIP_NUM = 6;
	/// <summary>
	/// m_prefabs is indexed with literals elsewhere: GetPrefabIndex yields 0 to 3 and
	/// TriggerSellButton uses 4, in an array of 5 slots.
	/// </summary>
	private const int EQUIP_PREFAB_INDEX = 0;
	private const int BAOWU_PREFAB_INDEX = 1;
	private const int PROPS_PREFAB_INDEX = 2;
	private const int TESHU_PREFAB_INDEX = 3;
	private const int SELL_PREFAB_INDEX = 4;
	private const int MAX_PREFAB_INDEX = 5;
	/// <summary>
	/// Role whose equipment is shown; UpdateRole sets it and falls back to the fight role when
	/// given null.
	/// </summary>
	public CIsObject m_NowItem = null;
	public IcRole m_NowRole = null;
	//角色模型
	public IcModelView m_modelView;
	//显示选择界面上面的请求开始和结束的界面
	private IcHeroEquipMessage m_EquiPMsg
	{
		// Returns the cached component when one is set; otherwise it searches the children on
		// every read without storing the result.
		get
		{
			if (m_equipMsg != null) return m_equipMsg;
			else return GetComponentInChildren<IcHeroEquipMessage>();
		}
		// The assigned object is only tested for truth; what gets cached is the first
		// IcHeroEquipMessage found under this object, and a false value clears the cache.
		set
		{
			m_equipMsg = null;
			if (value)
			{
				m_equipMsg = GetComponentInChildren<IcHeroEquipMessage>();
			}
		}
	}
	private IcHeroEquipMessage m_equipMsg;
	private UIPopupList m_popList;
	private bool m_yiJianSend = false; //是否发送了前

	#region 上边的UI

	//金币界面
	[SerializeField]
	private IcMoneyInfoUI m_moneyInfo;

	//该角色
	[SerializeField]
	private IcHeroItemUi m_heroItem;
	//所有装备放置的地方
	[SerializeField]
	private GameObject m_itemsParent;
	/// <summary>
	/// 存储装备列表
	/// </summary>
	private List<CIsObject> m_backItems = new List<CIsObject>();
	//池
	private CAutoScrollView m_itemScrollVIew;
	//存储模型
	private GameObject[] m_weaponItems;
	/// <summary>
	/// Row objects of the props tab, indexed like m_backItems; UpdateBack sizes the array before
	/// the scroll view draws and OnCallUpdate stores each row.
	/// </summary>
	private GameObject[] m_armorItems;
	private GameObject[] m_propsItems;

	[SerializeField]
	private UILabel m_oneKeyLabel;
	
	#endregion

	#region 自己装备显示数量框显示

	/// <summary>
	/// 按钮选音状态
	/// </summary>
	private int m_compareNum = -1;
	[SerializeField]
	private GameObject[] m_itemOperateButtons = new GameObject[6];
	/// <summary>
	/// Tab the user asked for; TriggerButtonEvent redraws only when it differs from m_compareNum,
	/// the tab last drawn, so callers set m_compareNum to -1 to force a redraw of the same tab.
	/// </summary>
	private int m_selectButtonNum = -1;
	[SerializeField]
	private UISprite[] m_allButtonSprs = new UISprite[6];

	#endregion

	#region UI下边的分解出售,装备
	[SerializeField]
	private UISprite m_selectButtonbg;

	//监听效果
	[SerializeField]
	private UISprite m_selectButtonEffect;

	[SerializeField]
	private GameObject m_fenJieButton;
	[SerializeField]
	private GameObject m_sellButton;
	[SerializeField]
	private GameObject m_yiJianButton;
	[SerializeField]
	private GameObject m_backExpansion;
	[SerializeField]
	private GameObject m_gemExpansion;

	[SerializeField]
	private GameObject m_unEquipAllGem;

	[SerializeField]
	private GameObject m_EquipAllGem;
	//所有需要选中的
	private List<CIsObject> m_selectedObj = new List<CIsObject>();
	/// <summary>
	/// Popup prefabs placed under m_levelTwoParent; only one popup exists at a time because every
	/// opener deletes that parent's children first.
	/// </summary>
	[SerializeField]
	private GameObject[] m_prefabs = new GameObject[5];
	[SerializeField]
	private GameObject m_sellingObj;
	/// <summary>
	/// 记录添加属性key-value
	/// </summary>
	private Dictionary<int, int> m_oldDict = new Dictionary<int, int>();
	/// <summary>
	/// 记录更新属性key-value
	/// </summary>
	private Dictionary<int, int> m_newDict = new Dictionary<int, int>();

	/// <summary>
	/// One-key equip counters: m_yiJianNum is how many items were sent, and UpdateRoleAttrInfo
	/// counts refreshes in m_hasYiJianNum until the two match.
	/// </summary>
	private bool m_yiJianBool = false;//是否需要加载出新内容
	private int m_yiJianNum = 0;//加载的数量
	[SerializeField]
	private GameObject m_jumpButton;
	[SerializeField]
	private GameObject m_levelTwoParent;
	/// <summary>
	/// 批量出售计数
	/// </summary>
	private int m_sellMoreNum = 0;
	/// <summary>
	/// m_isYiJian is true while OnTraggerOneKeyGiveItems sends its items, so ShowBackItem skips
	/// SetAttrEffect and the change report runs once at the end; m_isHandle marks that the first
	/// SetAttrEffect after a role change has used the fresh snapshot.
	/// </summary>
	private bool m_isYiJian = false;
	private bool m_isHandle = false;
	#endregion

	#region 上边都是信息

	[SerializeField]
	private UILabel m_backCapacity;//行囊容量
	[SerializeField]
	private UILabel m_roleFight;
	[SerializeField]
	private UILabel m_roleAtt;
	[SerializeField]
	private UILabel m_roleDef;
	[SerializeField]
	private UILabel m_roleHp;
	[SerializeField]
	private UILabel m_roleFightChange;
	/// <summary>
	/// The change label is tweened from m_oldPos up to m_currectPos, 40 units higher, while a gain
	/// counts up.
	/// </summary>
	private int m_oldFight;
	private int m_currectFight;
	private Vector3 m_oldPos = new Vector3(180, -110, 0);
	private Vector3 m_currectPos = new Vector3(180, -70, 0);
	private int m_hasYiJianNum = 0;
	/// <summary>
	/// Set by UpdateItemByOperateClick and cleared only by SetZhanLiEffect; UpdateRoleAttrInfo
	/// reads it to decide whether to refresh m_currectFight.
	/// </summary>
	private bool isChangeFight = false;
	[SerializeField]
	private UISprite m_hechengTip;
	#endregion
	[SerializeField]
	private GameObject m_useNumberPanel;

	//对应的宝石的界面
	[SerializeField]
	private GameObject gemEquipPrefab;
	// 镶嵌面板
	private IcGemEquipPanel icgemEquip;
	// 此时镶嵌的部位
	private EquipPartGemInfo current_partinfo;
	//一键装备 一键卸下
	private bool isInEquipAllSlot = false;
	private bool isInunEquipAllSlot = false;

	[SerializeField]
	private GameObject m_gemCombinepanel;
	/// <summary>
	/// Caches the scroll view before Start runs; UpdateBack and UpdateDebrisBack return early while
	/// it is null.
	/// </summary>
	void Awake()
	{
		if (null != m_itemsParent)
		{
			m_itemScrollVIew = m_itemsParent.GetComponent<CAutoScrollView>();
		}
	}
	// Use this for initialization
	void Start()
	{
		// Both handlers are removed in OnDestroy, so the manager never calls into a destroyed
		// panel.
		IcCommonUIManager.Instance.OnSlotSelected += OnSelectedSlot;
		IcCommonUIManager.Instance.OnCisObjected += AddSelectedObj;
		// At this point m_selectButtonNum and m_compareNum are both -1, so TriggerButtonEvent
		// returns without drawing; this call still clears the selection, updates money and
		// refreshes the attribute labels.
		ShowBackItem();
		//初始化下边部位的按钮
		InitDownPartButtons();
		//初始化角色金币
		UpdateMoney();
		InitServant();
		InitItemOperateButtons();
		// Tab 0 is marked selected while m_compareNum stays -1, so the next TriggerButtonEvent
		// redraws; InitItemType draws the equipment list directly.
		m_selectButtonNum = 0;
		InitItemType();

		SetTip();

		SetClickEffect(IcCommonUIManager.Instance.g_goToUiRole);
		// The requested role is consumed here so later openings of the panel do not reuse it.
		if (IcCommonUIManager.Instance.g_goToUiRole != null)
		{
			IcCommonUIManager.Instance.g_goToUiRole = null;
		}
		// Lets other code reach this panel through the manager; OnDestroy resets it to null.
		IcCommonUIManager.Instance.HeroEquipManage = this;
	}
	void OnDestroy()
	{
		if (IcCommonUIManager.Instance.OnSlotSelected != null)
		{
			IcCommonUIManager.Instance.OnSlotSelected -= OnSelectedSlot;
		}
		IcCommonUIManager.Instance.OnCisObjected -= AddSelectedObj;
		IcCommonUIManager.Instance.HeroEquipManage = null;
	}
	#region 成员函数

	//更新角色
	public void UpdateRole(IcRole pRole)
	{
		if (pRole == null)
		{
			m_NowRole = CGameWorld.FightRole();
		}
		else
		{
			m_NowRole = pRole;
		}
		//更新该角色
		UpdateRoleInfo(m_NowRole);
		//更新属性
		UpdateRoleAttrInfo();
		//清空按钮操作
		m_compareNum = -1;
		TriggerButtonEvent(0, false);
		// A new snapshot goes into m_oldDict and m_newDict is emptied, so the next SetAttrEffect
		// compares against this role's current equipment.
		m_isHandle = false;
		SetInitRoleAttrValue();
		m_newDict.Clear();
	}
	/// <summary>
	/// 关闭装备界面的引导标记
	/// </summary>
	void ClosePanel()
	{
		CGameWorld.GetUIDataManager().CloseGuideTipPanel(WindName.equippanel);
	}
	public void TriggerOtherButton()
	{
		// closeType names one window to close on leaving; it is reset to ECT_None so the close
		// happens only once.
		ECloseType closeType = CGameWorld.GetUIDataManager().closeType;
		switch (closeType)
		{
			case ECloseType.ECT_ActivityPanel:
				IcCommonUIManager.Instance.DeleteWindow(WindName.activitypanel);
				break;
			case ECloseType.ECT_WorldMapPanel:
				IcCommonUIManager.Instance.DeleteWindow(WindName.worldmapui);
				IcWorldMap.instance.Close();
				break;
			case ECloseType.ECT_ChatPanel:
				IcCommonUIManager.Instance.DeleteWindow(WindName.citychat);
				break;
			case ECloseType.ECT_LibaoPanel:
				IcCommonUIManager.Instance.DeleteWindow(WindName.libaopanel);
				break;
			case ECloseType.ECT_ShopPanel:
				IcCommonUIManager.Instance.DeleteWindow(WindName.shoppanel);
				break;
			case ECloseType.ECT_FightSuccenssPanel:
				IcCommonUIManager.Instance.DeleteWindow(WindName.fightSuccessPanel);
				break;
			case ECloseType.ECT_MailPanel:
				IcCommonUIManager.Instance.DeleteWindow(WindName.mailpanel);
				break;
			case ECloseType.ECT_AchievementPanel:
				IcCommonUIManager.Instance.DeleteWindow(WindName.achievementpanel);
				break;
			default:
				break;
		}
		CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_None;
	}
	//点击使用操作按钮的使用
	public void UpdateItemByOperateClick(CIsObject pItem)
	{
		if (pItem == null)
		{
			return;
		}
		// Marks that fight power should be read again on the next UpdateRoleAttrInfo.
		isChangeFight = true;
		m_heroItem.OnUse(pItem);
	}

	//更新金币
	public void UpdateMoney()
	{
		if (null != m_moneyInfo)
		{
			m_moneyInfo.UpdateMoney();
		}
	}

	public override void SetClickEffect(GameObject go, IcRole role)
	{
		// The base class handles the selection visuals before the role is switched.
		base.SetClickEffect(go, role);
		UpdateRole(role);
	}
	/// <summary>
	/// 更新该角色信息
	/// </summary>
	/// <param name="role"></param>
	public void UpdateRoleInfo(IcRole role)
	{
		if (m_heroItem != null)
		{
			m_heroItem.UpdateRole(role, role == CGameWorld.FightRole());
		}
	}

	/// <summary>
	/// 控制行囊的初始化
	/// </summary>
	/// <param name="oType">背包类型</param>
	private void UpdateBack(EIsType[] oType = null, bool bTother = false, int iItemId = 0, bool isUse = false)
	{
		if (m_itemsParent == null || m_itemScrollVIew == null)
		{
			return;
		}
		//判断是否是批量使用
		if (!isUse)
		{
			//执行
			ClearBack();
			if (!bTother)
			{
				m_backItems = CGameWorld.MainRole().GetBackPack().GetItemByTheseType(m_NowRole, oType);
				m_backItems.Sort(CompareByType);
			}
			else
			{
				m_backItems = CGameWorld.MainRole().GetBackPack().GetItemNoTheseType(m_NowRole, oType);
				// Sized before UpdateInfo so OnCallUpdate can store every row at its list index.
				m_propsItems = new GameObject[m_backItems.Count];
				m_backItems.Sort(CompareOther);
			}
			// bTother is passed through and arrives in OnCallUpdate as args[0].
			m_itemScrollVIew.UpdateInfo(m_backItems.Count, OnCallUpdate, bTother);
		}
		else
		{
			//更新信息
			int index = GetPropItemIndex(iItemId);
			if (index < 0 || index >= m_backItems.Count)
			{
				UpdateBack(CItemDefine.NoPropType, true, 0, false);//防拿人家获得新的
				m_itemsParent.GetComponent<UIGrid>().Reposition();
				return;
			}
			int nNum = CGameWorld.MainRole().GetBackPack().Count(m_backItems[index].m_pItem.m_iItemID);
			// When none of that item id is left in the backpack the row is destroyed and the grid
			// closes the gap; otherwise the row redraws with the new count.
			if (nNum < 1)
			{
				DestroyImmediate(m_propsItems[index]);
				m_itemsParent.GetComponent<UIGrid>().Reposition();
				m_itemsParent.GetComponent<UIDraggablePanel>().Press(true);
				m_itemsParent.GetComponent<UIDraggablePanel>().Press(false);
			}
			else
			{
				IcEquipItem oEquipItem = m_propsItems[index].GetComponent<IcEquipItem>();
				if (null != oEquipItem)
				{
					oEquipItem.UpdateItemInfo(m_NowRole, m_backItems[index], false, bTother, null);
				}
			}
		}
		// Runs on both paths; the rebuild branch reaches it through its recursive call.
		UpdateBackCapacity();
	}
	/// <summary>
	/// 点击type 更新列表
	/// </summary>
	/// <param name="go"></param>
	/// <param name="iIndex"></param>
	/// <param name="args"></param>
	private void OnCallUpdate(GameObject go, int iIndex, params object[] args)
	{
		// args[0] is the bTother flag passed to UpdateInfo. Rows that are in m_selectedObj are
		// drawn as selected; a props row is kept by its index for the refresh after a use.
		bool bTother = (bool)args[0];
		if (bTother)
		{
			m_propsItems[iIndex] = go;
		}
		IcEquipItem oEquipItem = go.GetComponent<IcEquipItem>();
		if (oEquipItem != null && m_NowRole != null)
		{
			if (m_selectedObj.Contains(m_backItems[iIndex]))
			{
				oEquipItem.UpdateItemInfo(m_NowRole, m_backItems[iIndex], true, bTother, this);
			}
			else
			{
				oEquipItem.UpdateItemInfo(m_NowRole, m_backItems[iIndex], false, bTother, this);
			}
		}
	}
	/// <summary>
	/// Linear search by object id m_oId; returns int.MinValue, not -1, when nothing matches, which
	/// the caller's range check rejects.
	/// </summary>
	private int GetPropItemIndex(int itemId)
	{
		for (int i = 0; i < m_backItems.Count; ++i)
		{
			if (m_backItems[i].m_oId == itemId)
			{
				return i;
			}
		}
		return int.MinValue;
	}

	/// <summary>
	/// Loads the debris list unsorted and refreshes the compose tip, since the debris counts may
	/// have changed.
	/// </summary>
	private void UpdateDebrisBack(EIsType iType)
	{
		if (m_itemsParent == null || m_itemScrollVIew == null)
		{
			return;
		}
		ClearBack();
		SetTip();
		m_backItems = CGameWorld.GetDebrisManage().GetItemDebrisList();
		m_itemScrollVIew.UpdateInfo(m_backItems.Count, OnCallUpdate, false);
	}

	/// <summary>
	/// Unlike the other tab loaders it does not call ClearBack or reset the panel position before
	/// redrawing.
	/// </summary>
	private void UpdateGemStone()
	{
		m_backItems = CGameWorld.GetGemsManage().GetItemGemsList();
		m_itemScrollVIew.UpdateInfo(m_backItems.Count, OnCallUpdate, false);
	}

	/// <summary>
	/// Runs after a gem change: the hero view redraws first, then refreshGemEquippanel may send the
	/// next request of a running equip-all or unequip-all chain, then the gem list, labels and
	/// combine panel refresh.
	/// </summary>
	public void updateHeroGem()
	{
		if (m_heroItem != null)
		{
			m_heroItem.updateGemView();
		}
		refreshGemEquippanel();
		UpdateGemStone();
		UpdateRoleAttrInfo();
		m_gemCombinepanel.GetComponent<IcGemCombine>().combineCallBack();

	}

	/// <summary>
	/// Ends a running chain, so the next updateHeroGem sends no further request and both gem
	/// buttons work again.
	/// </summary>
	public void stopEquipOrUnEquipGem()
	{
		isInEquipAllSlot = false;
		isInunEquipAllSlot = false;
	}

	#region 行囊行为

	/// <summary>
	/// 清空行囊
	/// </summary>
	private void ClearBack()
	{
		if (m_itemsParent != null)
		{
			CUtil.DeleteAllChildren(m_itemsParent);
			m_backItems.Clear();
			float disPanelY = m_itemsParent.transform.localPosition.y;
			disPanelY = m_sourcePanelPosY - disPanelY;
			m_itemsParent.GetComponent<UIDraggablePanel>().ResetPosition();
			m_itemsParent.GetComponent<UIDraggablePanel>().MoveRelative(new Vector3(0, disPanelY, 0));
		}
	}
	#endregion
	#region 行囊操作按钮
	/// <summary>
	/// All six tab buttons are wired only when every one is assigned; if any is null none gets a
	/// handler, but the jump button is still wired.
	/// </summary>
	private void InitItemOperateButtons()
	{
		if (!IsItemOperateButtonsNull())
		{
			UIEventListener.Get(m_itemOperateButtons[0]).onClick = TriggetWeaponButton;
			UIEventListener.Get(m_itemOperateButtons[1]).onClick = TriggerShiPinButton;
			UIEventListener.Get(m_itemOperateButtons[2]).onClick = TriggerBaoWuButton;
			UIEventListener.Get(m_itemOperateButtons[3]).onClick = TriggerPropsButton;
			UIEventListener.Get(m_itemOperateButtons[4]).onClick = TriggerSuiPianButton;
			UIEventListener.Get(m_itemOperateButtons[5]).onClick = TriggerGemButton;
		}
		InitJumpButton();
	}
	/// <summary>
	/// Checks exactly six entries, so the serialized array must hold at least six.
	/// </summary>
	private bool IsItemOperateButtonsNull()
	{
		for (int i = 0; i < 6; ++i)
		{
			if (m_itemOperateButtons[i] == null)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Each tab handler stores its tab number and lets TriggerButtonEvent decide whether a redraw
	/// is needed; only the gem tab switches to the gem view.
	/// </summary>
	private void TriggetWeaponButton(GameObject go)
	{
		m_selectButtonNum = 0;
		TriggerButtonEvent();
		m_heroItem.OnShowEquipOrGem(true);
		showBackOrGemView(true);
		if(IcNewGuideManagerUI.Instance!=null)
			IcNewGuideManagerUI.Instance.HandleGuild();
	}
	private void TriggerShiPinButton(GameObject go)
	{
		m_selectButtonNum = 1;
		TriggerButtonEvent();
		showBackOrGemView(true);
	}
	private void TriggerBaoWuButton(GameObject go)
	{
		m_selectButtonNum = 2;
		TriggerButtonEvent();
		showBackOrGemView(true);
	}
	private void TriggerPropsButton(GameObject go)
	{
		m_selectButtonNum = 3;
		TriggerButtonEvent();
		showBackOrGemView(true);
		if (IcNewGuideManagerUI.Instance != null)
			IcNewGuideManagerUI.Instance.HandleGuild();
	}
	private void TriggerSuiPianButton(GameObject go)
	{
		m_selectButtonNum = 4;
		TriggerButtonEvent();
		showBackOrGemView(true);
	}
	private void TriggerGemButton(GameObject go)
	{
		m_selectButtonNum = 5;
		TriggerButtonEvent();
		showBackOrGemView(false);
	}

	/// <summary>
	/// Redraws whichever tab was last drawn; if none was drawn, both fields end at -1 and nothing
	/// happens.
	/// </summary>
	public void UpdateBackCompulsive()
	{
		m_selectButtonNum = m_compareNum;
		m_compareNum = -1;
		TriggerButtonEvent();
	}
	private void showBackOrGemView(bool showBack)
	{
		m_heroItem.OnShowEquipOrGem(showBack);
		m_backExpansion.SetActive(showBack);
		m_gemExpansion.SetActive(!showBack);
	}
	/// <summary>
	/// 触发按钮事件
	/// </summary>
	/// <param name="iItemId"></param>
	private void TriggerButtonEvent(int iItemId = 0, bool isUse = false)
	{
		// Same tab as last drawn: nothing to do, which keeps a repeated click on the open tab from
		// reloading the list.
		if (m_compareNum == m_selectButtonNum)
		{
			return;
		}
		m_compareNum = m_selectButtonNum;
		SetSelectButtonEffect(m_selectButtonNum);
		switch (m_selectButtonNum)
		{
			case 0:
				UpdateBack(CItemDefine.NewEquipType, false, 0, false);
				break;
			case 1:
				UpdateBack(CItemDefine.ShiPinType, false, 0, false);
				break;
			case 2:
				UpdateBack(CItemDefine.BaoWuType, false, 0, false);
				break;
			case 3:
				// Only the props tab passes iItemId and isUse on, so a single-row refresh happens
				// only there.
				UpdateBack(CItemDefine.NoPropType, true, iItemId, isUse);
				break;
			case 4:
				UpdateDebrisBack(EIsType.EIS_ITEM_DEBRIS);
				break;
			case 5:
				UpdateGemStone();
				break;
			default:
				break;
		}
		// The one-key button reads as compose-all on the debris tab and give-all elsewhere,
		// matching the branch taken in TriggerYiJianButton.
		if (m_selectButtonNum == 4)
		{
			m_oneKeyLabel.text = Language.Get("TextBtn_CompositeAll");
		}
		else
			m_oneKeyLabel.text = Language.Get("TextBtn_GiveAll");
	}
	/// <summary>
	/// The chosen button is drawn white and the rest grey at 0.45; an index outside 0 to 5, such as
	/// -1, greys all of them.
	/// </summary>
	private void SetSelectButtonEffect(int index)
	{
		for (int i = 0; i < 6; ++i)
		{
			if (i == index)
			{
				if (m_allButtonSprs[i] != null)
				{
					m_allButtonSprs[i].color = Color.white;
				}
			}
			else
			{
				if (m_allButtonSprs[i] != null)
				{
					m_allButtonSprs[i].color = new Color(0.45f, 0.45f, 0.45f);
				}
			}
		}
	}
	#endregion
	#region 下边按钮行为

	private void InitDownPartButtons()
	{
		//分解
		if (m_fenJieButton != null)
		{
			UIEventListener.Get(m_fenJieButton).onClick = TriggerFenJieButton;
		}
		//出售
		if (m_sellButton != null)
		{
			UIEventListener.Get(m_sellButton).onClick = TriggerSellButton;
		}
		//一键装备
		if (m_yiJianButton != null)
		{
			UIEventListener.Get(m_yiJianButton).onClick = TriggerYiJianButton;
		}
		//一键卸下宝石
		if (m_unEquipAllGem != null)
		{
			UIEventListener.Get(m_unEquipAllGem).onClick = TriggerUnEquipAllGemButton;
		}
		//一键镶嵌宝石
		if (m_EquipAllGem != null)
		{
			UIEventListener.Get(m_EquipAllGem).onClick = TriggerEquipAllGemButton;
		}
	}
	/// <summary>
	/// Replaces any open popup with the prefab in slot 4 and fills it for the current role with 0.
	/// </summary>
	private void TriggerSellButton(GameObject go)
	{
		if (!CGameWorld.CanClick)
		{
			return;
		}
		CUtil.DeleteAllChildren(m_levelTwoParent);
		GameObject obj = CUtil.AddChild(m_levelTwoParent, m_prefabs[4]);
		IcEquipSellOrFenJieUI oUI = obj.GetComponent<IcEquipSellOrFenJieUI>();
		if (oUI != null)
		{
			oUI.UpdateSellItems(m_NowRole, 0);
		}


	}
	/// <summary>
	/// Looks up VIP shop entry 19 and offers to buy a backpack expansion while purchases remain.
	/// When maxBuy is zero or less the count stays 999 and the prompt always shows; for example
	/// maxBuy 5 with 5 already used gives 0, so the limit message is shown instead.
	/// </summary>
	private void TriggerFenJieButton(GameObject go)
	{
		if (!CGameWorld.CanClick)
		{
			return;
		}
		//改为扩充背包
		stVipShopData shopData = CGameWorld.GetItemManager().GetVipShopItem(19);
		if (shopData == null)
		{
			return;
		}
		int mSellCount = 999;
		int maxBuy = shopData.GetBuyNumMax(CGameWorld.MainRole().GetVipLv());
		if (maxBuy > 0)
		{
			mSellCount = maxBuy - CGameWorld.MainRole().GetCheckPlayerVarDec(shopData.m_iValueIndex, shopData.m_iVarNumIndex);
		}
		if (mSellCount > 0)
		{
			string szText = string.Format(Language.Get("FormatExpandBackpack"), shopData.m_iNeedMoney, shopData.m_iNum);
			// shopData travels as the callback argument and is read back in SendExpandBack.
			IcMessageBox.ShowMessage(szText, Language.Get("OK"), Language.Get("Cancel"), SendExpandBack, null, shopData);
		}
		else
			IcMessageQueue.PushMessage(Language.GetToClientMsg(EToClientMsg.Msg_Err_ExpandMax));


	}

	/// <summary>
	/// Acts only when exactly one argument, the shop entry, comes back from the message box.
	/// </summary>
	void SendExpandBack(params object[] args)
	{
		if (args.Length == 1)
		{
			stVipShopData data = (stVipShopData)args[0];
			if (data != null)
			{
				data.SendBuyVipShopItem(1);
			}
		}
	}

	private void TriggerYiJianButton(GameObject go)
	{
		// Uses CanClickRewrite, not CanClick as the sell and expand buttons do.
		if (!CGameWorld.CanClickRewrite)
		{
			return;
		}
		if (m_selectButtonNum == 4)
		{
			//一键合成
			OnTraggerOneKeyCompositeItems();
		}
		else
		{
			//一键装备
			OnTraggerOneKeyGiveItems();
		}
	}

	/// <summary>
	/// 一键装备
	/// </summary>
	private void OnTraggerOneKeyGiveItems()
	{
		if (m_NowRole == null)
		{
			return;
		}
		List<CIsObject> oTotalItems = CGameWorld.MainRole().GetBackPack().GetItemByRole(m_NowRole);
		if (oTotalItems == null || oTotalItems.Count < 1)
		{
			//没有东西装备
			IcMessageQueue.PushMessage(Language.Get("HasNoBetterEquip"));
			return;
		}
		List<CIsObject> oChoseItems = new List<CIsObject>();
		for (int i = 0; i < 9; ++i)
		{
			List<CIsObject> oItems = GetObjectListByPart(oTotalItems, (EEquipPart)i);
			if (oItems == null || oItems.Count < 1)
			{
				continue;
			}
			if (oItems.Count > 1)
			{
				// Compare sorts the better item first, so oItems[0] is the best candidate for this
				// part.
				oItems.Sort(Compare);
			}
			// A negative result means the candidate is strictly better, or the slot is empty,
			// since Compare puts null last; the amulet part is only filled when empty.
			if (Compare(oItems[0], m_NowRole.GetEquipBox().FindPetItemByPort((EEquipPart)i)) < 0)
			{
				if(i!=(int)EEquipPart.EEP_Amulets
					||m_NowRole.GetEquipBox().FindPetItemByPort((EEquipPart)i) == null)//防止身倷胡袍报错
				oChoseItems.Add(oItems[0]);
			}
		}
		// Saved so UpdateRoleAttrInfo waits for this many refreshes before reading fight power.
		m_yiJianNum = oChoseItems.Count;
		if (m_yiJianNum > 0)
		{
			m_yiJianBool = true;
		}
		if (m_yiJianNum < 1)
		{
			IcMessageQueue.PushMessage(Language.Get("HasNoBetterEquip"));
			//没有东西装备
		}
		else
		{
			m_isYiJian = true;
			CGameWorld.MainRole().GivePetItemNum = 0;
			for (int i = 0; i < oChoseItems.Count; ++i)
			{
				UpdateItemByOperateClick(oChoseItems[i]);
			}
			// SetAttrEffect runs once here for the whole batch instead of once per item.
			if (m_isYiJian)
			{
				m_isYiJian = false;
				SetAttrEffect();
			}
		}

		if (IcNewGuideManagerUI.Instance != null)
			IcNewGuideManagerUI.Instance.HandleGuild();
	}
	/// <summary>
	/// Returns null for a null list or a part outside the enum range, otherwise a list that may be
	/// empty.
	/// </summary>
	private List<CIsObject> GetObjectListByPart(List<CIsObject> list, EEquipPart iPart)
	{
		if (list == null || iPart < EEquipPart.EEP_NULL || iPart >= EEquipPart.EEP_Max)
		{
			return null;
		}
		List<CIsObject> oItems = new List<CIsObject>();
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i].QueryItem().m_ePart == iPart)
			{
				oItems.Add(list[i]);
			}
		}
		return oItems;
	}
	/// <summary>
	/// Nulls sort last; a higher GetChengZhangCompare comes first, ties go to the higher
	/// EIA_RoleAttr1_Attr. For example values 5 and 3 give -1, so x sorts ahead.
	/// </summary>
	public static int Compare(CIsObject x, CIsObject y)
	{
		if (x == null)
		{
			if (y == null)
			{
				return 0;
			}
			return 1;
		}
		if (y == null)
		{
			return -1;
		}
		int nXApe = x.GetChengZhangCompare();
		int nYApe = y.GetChengZhangCompare();
		if (nXApe < nYApe)
		{
			return 1;
		}
		if (nXApe > nYApe)
		{
			return -1;
		}
		int nXAttr1 = x.QueryData().GetAttr(EItemAttr.EIA_RoleAttr1_Attr);
		int nYAttr1 = y.QueryData().GetAttr(EItemAttr.EIA_RoleAttr1_Attr);
		if (nXAttr1 < nYAttr1)
		{
			return 1;
		}
		if (nXAttr1 > nYAttr1)
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Needs a non-empty list; returns the first item with the highest EIA_RoleAttr1_Attr value.
	/// </summary>
	private CIsObject GetMaxIsObject(List<CIsObject> list)
	{
		CIsObject obj = list[0];
		int iValue = -1;
		for (int i = 0; i < list.Count; ++i)
		{
			int nValue = list[i].QueryData().GetAttr(EItemAttr.EIA_RoleAttr1_Attr);
			if (nValue > iValue)
			{
				iValue = nValue;
				obj = list[i];
			}
		}
		return obj;
	}
	/// <summary>
	/// Redraws only while the debris tab is showing, then closes the wait indicator.
	/// </summary>
	public void CompoundPanel()
	{
		if (m_selectButtonNum == 4)
		{
			m_compareNum = -1;
			TriggerButtonEvent();
			CloseWait();
		}
	}
	private void InitItemType()
	{
		UpdateBack(CItemDefine.NewEquipType, false, 0, false);
	}

	private void InitJumpButton()
	{
		if (m_jumpButton != null)
		{
			UIEventListener.Get(m_jumpButton).onClick = TriggerBackButton;
		}
	}

	/// <summary>
	/// Leaves for the attribute panel and removes the guide tip.
	/// </summary>
	private void TriggerBackButton(GameObject go)
	{

		JumpToOtherPanel(WindName.equippanel, WindName.attributepanel);
		CGameWorld.GetUIDataManager().DeleteGuideTipPanel();
	}

	#endregion
	#region Slot操作

	/// <summary>
	/// Keeps m_selectedObj free of duplicates; UpdateBackItem compares its count with finished sell
	/// callbacks.
	/// </summary>
	private void AddSelectedObj(CIsObject cObj, bool selected)
	{
		if (selected)
		{
			//添加该物品
			if (!m_selectedObj.Contains(cObj))
			{
				m_selectedObj.Add(cObj);
			}
		}
		else
		{
			//移除该物品
			if (m_selectedObj.Contains(cObj))
			{
				m_selectedObj.Remove(cObj);
			}
		}
	}


	#endregion Slot操作
	/// <summary>
	/// 获取Prefab下标
	/// </summary>
	/// <param name="type"></param>
	/// <returns></returns>
	private int GetPrefabIndex(EIsType type)
	{
		int nIndex = 0;
		if (CItemDefine.IsEquipType(type) || CItemDefine.IsOwnSuiPianType(type))
		{
			nIndex = 1;
		}
		else if (CItemDefine.IsNoPropType(type))
		{
			if (type == EIsType.EIS_TeShu)
			{
				nIndex = 3;
			}
			else
			{
				nIndex = 2;
			}
		}
		return nIndex;
	}
	/// <summary>
	/// 点击Slot的显示
	/// </summary>
	/// <param name="go"></param>
	/// <param name="pObj"></param>
	private void OnSelectedSlot(GameObject go, object pObj)
	{
		if (pObj == null)
		{
			return;
		}
		if (pObj is CBaseCreature)
		{
			IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("closewin"), 1.0f, false, eAudioType.SoundUI);
			CBaseCreature oBase = pObj as CBaseCreature;
			IcRole oRole = CGameWorld.MainRole().FindServantByTypeId(oBase.GetTypeId());
			SetClickEffect(go, oRole);
		}
		else
		{
			CIsObject cobj = pObj as CIsObject;
			if (cobj == null)
			{
				return;
			}
			IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("mapnode"), 1.0f, false, eAudioType.SoundUI);
			int nIndex = GetPrefabIndex(cobj.QueryItem().m_eType);
			// Checked before anything is destroyed, so a missing prefab leaves the current popup
			// open.
			if (m_levelTwoParent == null || m_prefabs[nIndex] == null)
			{
				return;
			}
			GameObject objSlot = CGameWorld.GetUIDataManager().GameSlot;
			if (null != objSlot)
			{
				CUtil.Destroy(objSlot);
			}
			CUtil.DeleteAllChildren(m_levelTwoParent);

			GameObject obj;
			switch (nIndex)
			{
				case 1:
					//装备物品
					obj = CUtil.AddChild(m_levelTwoParent, m_prefabs[nIndex]);
					CGameWorld.GetUIDataManager().GameSlot = obj;
					IcEquipItemInfoUi zhuangbei = obj.GetComponent<IcEquipItemInfoUi>();
					if (zhuangbei != null && m_NowRole != null)
					{
						zhuangbei.InitData(cobj, m_NowRole, true);
					}
					break;
				case 2:
					//物品信息
					if (cobj.QueryItem().m_eType == EIsType.EIS_Stuff_ATTR)
					{
						return;
					}

					if (cobj.QueryItem().m_iLifeXiangGuan == 0)
					{
						obj = CUtil.AddChild(m_levelTwoParent, m_prefabs[nIndex]);
						IcItemChuChuInfoUI prop = obj.GetComponent<IcItemChuChuInfoUI>();
						if (prop != null)
						{
							prop.SetChuChuInfo(cobj.QueryItem());
						}
					}
					else
					{
						obj = CUtil.AddChild(m_levelTwoParent, m_prefabs[1]);
						string[] itemIds = new string[3];
						string Description = cobj.QueryItem().Description;
						// The description holds up to three ids split on an ASCII or full-width
						// semicolon, chosen by the main role's job starting at 1. For example
						// "101;102;103" with job 2 shows 102; job 0, a job above 3 or a
						// non-numeric part shows the popup without data.
						string[] tempId = Description.Split(new Char[] { ';', '；' });
						for (int i = 0; i < 3; i++)
						{
							if (i < tempId.Length)
								itemIds[i] = tempId[i];
							else
								itemIds[i] = string.Empty;
						}
						int metier = CGameWorld.MainRole().GetAttr((int)EItemAttr.EIA_Job);
						int itemid;
						if ((metier - 1) >= 0 && (metier - 1) < itemIds.Length && int.TryParse(itemIds[metier - 1], out itemid))
						{
							CIsItem item = CGameWorld.GetItemManager().Search(itemid);
							if (item != null)
							{
								IcEquipItemInfoUi iidata = obj.GetComponent<IcEquipItemInfoUi>();
								if (iidata != null)
								{
									iidata.InitItemData(item, true);
								}
							}
						}
					}
					CGameWorld.GetUIDataManager().GameSlot = obj;
					break;
				case 3:
					//宝箱物品
					obj = CUtil.AddChild(m_levelTwoParent, m_prefabs[nIndex]);
					CGameWorld.GetUIDataManager().GameSlot = obj;
					IcFixedBoxItemInfo boxIcon = obj.GetComponent<IcFixedBoxItemInfo>();
					if (null != boxIcon)
					{
						boxIcon.SetInfo(cobj);
					}
					break;
				default:
					//碎片物品
					obj = CUtil.AddChild(m_levelTwoParent, m_prefabs[nIndex]);
					CGameWorld.GetUIDataManager().GameSlot = obj;
					IcEquipItemInfoUi suipian = obj.GetComponent<IcEquipItemInfoUi>();
					if (suipian != null && m_NowRole != null)
					{
						suipian.InitData(cobj, m_NowRole, true);
					}
					break;
			}
		}
	}
	#region 消息回调
	/// <summary>
	/// 更新一键装备下边的列表
	/// </summary>
	public void UpdateBackItem(int iItemId = 0, bool isUse = false)
	{
		if (IcCommonUIManager.Instance.IsSellMore)
		{
			m_sellMoreNum++;
			if (m_sellMoreNum == m_selectedObj.Count)
			{
				ShowBackItem();
				IcCommonUIManager.Instance.IsSellMore = false;
				m_sellMoreNum = 0;
			}
		}
		else
		{
			ShowBackItem(iItemId, isUse);
		}
	}
	/// <summary>
	/// Forces a redraw of the current tab, clears the batch flag and selection, then refreshes
	/// money and labels; the change report is skipped during one-key equip.
	/// </summary>
	public void ShowBackItem(int iItemId = 0, bool isUse = false)
	{
		m_compareNum = -1;
		IcCommonUIManager.Instance.IsSellMore = false;
		TriggerButtonEvent(iItemId, isUse);
		m_selectedObj.Clear();
		UpdateMoney();
		UpdateRoleAttrInfo();
		if (!m_isYiJian)
		{
			SetAttrEffect();
		}
	}

	/// <summary>
	/// Sums each attribute key over all equip slots. An item with attributes 20 and 21 adds half
	/// its GetAttrSum under key 20 with integer division, so 15 adds 7; other items add the value
	/// after EIA_RoleAttr1_Attr under attr1 and, when positive, EIA_RoleAttr2_Attr under attr2.
	/// </summary>
	private void SetInitRoleAttrValue()
	{
		if (m_NowRole == null)
		{
			return;
		}
		m_oldDict.Clear();
		for (int i = 0; i < (int)EEquipPart.EEP_Max; ++i)
		{
			CIsObject item = m_NowRole.GetEquipBox().m_PetItem[i];
			if (item != null)
			{
				int nKey = item.m_pItem.m_iRoleAttr1;
				if (item.m_pItem.m_iRoleAttr1 == 20 && item.m_pItem.m_iRoleAttr2 == 21)
				{
					if (m_oldDict.ContainsKey(nKey))
					{
						m_oldDict[nKey] += (item.QueryData().GetAttrSum() / 2);
					}
					else
					{
						m_oldDict.Add(nKey, (item.QueryData().GetAttrSum() / 2));
					}
				}
				else
				{
					if (m_oldDict.ContainsKey(nKey))
					{
						m_oldDict[nKey] += item.QueryData().GetAttr((EItemAttr)((int)EItemAttr.EIA_RoleAttr1_Attr + 1));
					}
					else
					{
						m_oldDict.Add(nKey, item.QueryData().GetAttr((EItemAttr)((int)EItemAttr.EIA_RoleAttr1_Attr + 1)));
					}
					if (item.QueryData().GetAttr(EItemAttr.EIA_RoleAttr2_Attr) > 0)
					{
						nKey = item.m_pItem.m_iRoleAttr2;
						if (m_oldDict.ContainsKey(nKey))
						{
							m_oldDict[nKey] += item.QueryData().GetAttr(EItemAttr.EIA_RoleAttr2_Attr);
						}
						else
						{
							m_oldDict.Add(nKey, item.QueryData().GetAttr(EItemAttr.EIA_RoleAttr2_Attr));
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Last time's totals become the old ones; if there are none, the first call after a role
	/// change keeps the snapshot and later calls start from empty. The new totals use the same
	/// summing as SetInitRoleAttrValue.
	/// </summary>
	private void SetAttrEffect()
	{
		if (m_NowRole == null)
		{
			return;
		}
		if (m_newDict.Count > 0)
		{
			m_oldDict.Clear();
			foreach (KeyValuePair<int, int> pair in m_newDict)
			{
				m_oldDict.Add(pair.Key, pair.Value);
			}
		}
		else
		{
			//判断是否是当前Role
			if (m_isHandle)
			{
				m_oldDict.Clear();
			}
			else
			{
				m_isHandle = true;
			}
		}
		m_newDict.Clear();
		for (int i = 0; i < (int)EEquipPart.EEP_Max; ++i)
		{
			CIsObject item = m_NowRole.GetEquipBox().m_PetItem[i];
			if (item != null)
			{
				int nKey = item.m_pItem.m_iRoleAttr1;
				if (item.m_pItem.m_iRoleAttr1 == 20 && item.m_pItem.m_iRoleAttr2 == 21)
				{
					if (m_newDict.ContainsKey(nKey))
					{
						m_newDict[nKey] += (item.QueryData().GetAttrSum() / 2);
					}
					else
					{
						m_newDict.Add(nKey, (item.QueryData().GetAttrSum() / 2));
					}
				}
				else
				{
					if (m_newDict.ContainsKey(nKey))
					{
						m_newDict[nKey] += item.QueryData().GetAttr((EItemAttr)((int)EItemAttr.EIA_RoleAttr1_Attr + 1));
					}
					else
					{
						m_newDict.Add(nKey, item.QueryData().GetAttr((EItemAttr)((int)EItemAttr.EIA_RoleAttr1_Attr + 1)));
					}
					if (item.QueryData().GetAttr(EItemAttr.EIA_RoleAttr2_Attr) > 0)
					{
						nKey = item.m_pItem.m_iRoleAttr2;
						if (m_newDict.ContainsKey(nKey))
						{
							m_newDict[nKey] += item.QueryData().GetAttr(EItemAttr.EIA_RoleAttr2_Attr);
						}
						else
						{
							m_newDict.Add(nKey, item.QueryData().GetAttr(EItemAttr.EIA_RoleAttr2_Attr));
						}
					}
				}
			}
		}
		// Each key is compared: a rise is green, a fall red with its signed difference, no change
		// is left out, a new key shows +value and a vanished key -value. For example old {4:50}
		// and new {4:70} gives a green 20.
		List<string> msgList = new List<string>();
		foreach (KeyValuePair<int, int> pair in m_newDict)
		{
			if (pair.Key == 0)
			{
				continue;
			}
			string szMsg;
			Color c = Color.green;
			if (m_oldDict.ContainsKey(pair.Key))
			{
				if (pair.Value > m_oldDict[pair.Key])
				{
					c = Color.green;
				}
				else if (pair.Value < m_oldDict[pair.Key])
				{
					c = Color.red;
				}
				else
				{
					continue;
				}
				szMsg = string.Format("{0}:{1}", CRoleDefine.GetRoleAttrString(pair.Key), pair.Value - m_oldDict[pair.Key]);
				msgList.Add(IcColorDB.GetColorFormatStr(c, szMsg));
			}
			else
			{
				c = Color.green;
				szMsg = string.Format("{0}: +{1}", CRoleDefine.GetRoleAttrString(pair.Key), pair.Value);
				msgList.Add(IcColorDB.GetColorFormatStr(c, szMsg));
			}
		}
		foreach (KeyValuePair<int, int> pair in m_oldDict)
		{
			string szMsg;
			Color c = Color.green;
			if (m_newDict.ContainsKey(pair.Key))
			{
				continue;
			}
			else
			{
				c = Color.red;
				szMsg = string.Format("{0}: -{1}", CRoleDefine.GetRoleAttrString(pair.Key), pair.Value);
				msgList.Add(IcColorDB.GetColorFormatStr(c, szMsg));
			}
		}
		if (IcCommonUIManager.Instance.TextEffectUIManage != null)
		{
			IcCommonUIManager.Instance.TextEffectUIManage.SetEffectZhanLi(msgList);
		}
	}
	public void RefreshItemBackNum(CIsObject pObj = null)
	{
		if (m_itemsParent != null)
		{
			IcEquipItem[] oItems = m_itemsParent.GetComponentsInChildren<IcEquipItem>();
			foreach (IcEquipItem item in oItems)
			{
				item.SetUseProp(pObj);
			}
		}
	}
	/// <summary>
	/// True when the role's use port is below EEP_NULL; m_NowRole must be set.
	/// </summary>
	public bool IsEquipIn(CIsObject pItem)
	{
		EEquipPart iPart = m_NowRole.GetItemUsePort(pItem);
		if (iPart >= EEquipPart.EEP_NULL)
		{
			return false;
		}
		return true;
	}

	private string BackCapacity
	{
		set
		{
			if (m_backCapacity != null)
			{
				m_backCapacity.text = value;
			}
		}
	}

	/// <summary>
	/// Shows used over total, where total is the saved EIA_Props001 value plus the backpack's
	/// maxCount; for example 40 items, 20 and 100 gives "40/120".
	/// </summary>
	public void UpdateBackCapacity()
	{
		BackCapacity = string.Format("{0}/{1}", CGameWorld.MainRole().GetBackPack().GetItemCount(), CGameWorld.MainRole().GetSaveAttr((int)EItemAttr.EIA_Props001) + CGameWorld.MainRole().GetBackPack().maxCount);
	}
	private string RoleFight//战力
	{
		set
		{
			if (m_roleFight != null)
			{
				m_roleFight.text = value;
			}
		}
	}
	private string RoleAtt//攻击
	{
		set
		{
			if (m_roleAtt != null)
			{
				m_roleAtt.text = value;
			}
		}
	}
	private string RoleDef//防御
	{
		set
		{
			if (m_roleDef != null)
			{
				m_roleDef.text = value;
			}
		}
	}
	private string RoleHp//血量
	{
		set
		{
			if (m_roleHp != null)
			{
				m_roleHp.text = value;
			}
		}
	}
	//更新属性根据是或否是更新该装备
	private void UpdateRoleAttrInfo()
	{
		//更新当期战力（战力变化）
		//更新HP
		//更新防御
		//更新攻击
		if (m_NowRole != null)
		{
			bool isHab = false;


			#region 战力变化
			// Both branches display the role's current GetZhanLi; they differ only in whether
			// m_currectFight is refreshed and, during one-key equip, whether the counters are
			// reset after the last expected refresh.
			if (isChangeFight)
			{
				//判断是否是一键装备
				if (!m_yiJianBool)
				{
					m_currectFight = m_NowRole.GetZhanLi();
					isHab = true;
				}
				else
				{
					m_hasYiJianNum++;
					if (m_yiJianNum == m_hasYiJianNum)
					{
						m_yiJianBool = false;
						m_yiJianNum = 0;
						m_hasYiJianNum = 0;
						m_yiJianSend = false;
						m_currectFight = m_NowRole.GetZhanLi();
						isHab = true;
					}
				}
			}


			if (isHab)
			{
				m_oldFight = m_currectFight;
			}
			else
			{
				m_oldFight = m_NowRole.GetZhanLi();
			}
			#endregion
			RoleFight = m_oldFight.ToString();

			RoleAtt = m_NowRole.GetValidAttr(20).ToString();
			// The defence label adds two attribute ids together.
			RoleDef = (m_NowRole.GetValidAttr(4) + m_NowRole.GetValidAttr(5)).ToString();
			RoleHp = m_NowRole.GetValidAttr(1).ToString();
		}
	}

	/// <summary>
	/// 战力特效
	/// </summary>
	private void SetZhanLiEffect()
	{
		// Stopping coroutines keeps an earlier hide from switching off a new label midway.
		StopAllCoroutines();
		isChangeFight = false;//克服该表记录性更差
		//设置开始具体变量值和位置
		//设置状态
		if (m_currectFight > m_oldFight)
		{
			// iTween calls the named methods by string, so renaming those handlers breaks the
			// tween; the value counts from 0 to the gain over 1.5 seconds while a second tween
			// moves the label up.
			iTween.ValueTo(gameObject, iTween.Hash
				("from", 0,
				"to", (m_currectFight - m_oldFight),
				"time", 1.5f,
				"onupdate", "OnFightUpUpdate",
			"onstart", "OnFightUpStart",
			"oncomplete", "OnFightUpComplete"));
			iTween.ValueTo(gameObject, iTween.Hash
				("from", m_oldPos,
				"to", m_currectPos,
				"time", 1.5f,
				"onupdate", "OnFightUpPosUpdate"));
		}
		else if (m_currectFight < m_oldFight)
		{
			// A drop shows a fixed red label for 1.5 seconds instead of a tween; equal values show
			// nothing.
			StartCoroutine(OnDownZhanLiCorout());
		}
	}

	IEnumerator OnDownZhanLiCorout()
	{
		if (m_roleFightChange != null)
		{
			m_roleFightChange.enabled = true;
			m_roleFightChange.cachedTransform.localPosition = m_currectPos;
			m_roleFightChange.color = Color.red;
			m_roleFightChange.text = string.Format("-{0}", m_oldFight - m_currectFight);
			yield return new WaitForSeconds(1.5f);
			m_roleFightChange.enabled = false;
		}
	}
	void OnFightUpPosUpdate(Vector3 val)
	{
		if (m_roleFightChange != null)
		{
			m_roleFightChange.cachedTransform.localPosition = val;
		}
	}
	/// <summary>
	/// Receives the counter value from the tween and shows it as a green gain.
	/// </summary>
	void OnFightUpUpdate(int val)
	{
		if (m_roleFightChange != null)
		{
			m_roleFightChange.color = Color.green;
			m_roleFightChange.text = string.Format("+{0}", val);
		}
	}
	void OnFightDownUpdate(int val)
	{
		if (m_roleFightChange != null)
		{
			m_roleFightChange.color = Color.red;
			m_roleFightChange.text = string.Format("-{0}", val);
		}
	}
	/// <summary>
	/// Shows the label at its lower start point before the move tween lifts it.
	/// </summary>
	void OnFightUpStart()
	{
		if (m_roleFightChange != null)
		{
			m_roleFightChange.enabled = true;
			m_roleFightChange.cachedTransform.localPosition = m_oldPos;
		}
	}
	void OnFightDownStart()
	{
	}
	/// <summary>
	/// Keeps the final gain visible one more second before hiding it.
	/// </summary>
	void OnFightUpComplete()
	{
		StartCoroutine(OnUpCorout());

	}

	IEnumerator OnUpCorout()
	{
		yield return new WaitForSeconds(1f);
		if (m_roleFightChange != null)
		{
			m_roleFightChange.enabled = false;
		}
	}

	void OnFightDownComplete()
	{

		if (m_roleFightChange != null)
		{
			m_roleFightChange.enabled = false;
		}
	}

	#endregion

	/// <summary>
	/// 是否有可合成
	/// </summary>
	private bool HeChengTip
	{
		set
		{
			if (m_hechengTip != null)
			{
				m_hechengTip.enabled = value;
			}
		}
	}

	/// <summary>
	/// Shows the sprite while the debris manager reports something that can be composed.
	/// </summary>
	public void SetTip()
	{
		HeChengTip = CGameWorld.GetDebrisManage().IsHasDebrisHeCheng();
	}
	#region 连接
	public void BeginWait()
	{
		// EndWait is registered as the wait callback; it calls TriggerButtonEvent, which redraws
		// only if m_compareNum was reset.
		CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeHeroEquip, EndWait);
	}

	public void CloseWait()
	{
		CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeHeroEquip);
	}

	public void EndWait()
	{
		TriggerButtonEvent();
	}
	#endregion
	/// <summary>
	/// Items whose m_iMetier equals the role type id come first; then items matching the role's
	/// job, higher GetBaseZhanLi first; all others compare equal. m_NowRole must be set.
	/// </summary>
	private int CompareByType(CIsObject objX, CIsObject objY)
	{
		if (objX == null)
		{
			if (objY == null)
			{
				return 0;
			}
			return 1;
		}
		if (objY == null)
		{
			return -1;
		}
		if (objX.m_pItem.m_iMetier == m_NowRole.GetTypeId() && objY.m_pItem.m_iMetier != m_NowRole.GetTypeId())
		{
			return -1;
		}
		else if (objY.m_pItem.m_iMetier == m_NowRole.GetTypeId() && objX.m_pItem.m_iMetier != m_NowRole.GetTypeId())
		{
			return 1;
		}
		else
		{
			int roleMetier = m_NowRole.GetAttr((int)EItemAttr.EIA_Job);
			int xMetier = objX.m_pItem.m_iMetier;
			int yMetier = objY.m_pItem.m_iMetier;
			if (xMetier == roleMetier)
			{
				if (yMetier == roleMetier)
				{
					int iX = objX.GetBaseZhanLi();
					int iY = objY.GetBaseZhanLi();
					if (iX < iY)
					{
						return 1;
					}
					if (iX > iY)
					{
						return -1;
					}
					return 0;
				}
				else
				{
					return -1;
				}
			}
			else
			{
				if (yMetier == roleMetier)
				{
					return 1;
				}
				else
				{
					return 0;
				}
			}
		}
	}

	/// <summary>
	/// Script items come first; List.Sort is unstable, so equal items may change order.
	/// </summary>
	private int CompareOther(CIsObject objX, CIsObject objY)
	{
		if (objX == null)
		{
			if (objY == null)
			{
				return 0;
			}
			return 1;
		}
		if (objY == null)
		{
			return -1;
		}
		if (objX.m_pItem.m_eType == EIsType.EIS_Script && objY.m_pItem.m_eType != EIsType.EIS_Script)
		{
			return -1;
		}
		if (objY.m_pItem.m_eType == EIsType.EIS_Script && objX.m_pItem.m_eType != EIsType.EIS_Script)
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// The panel is shown, then given the item and count to use.
	/// </summary>
	public void ShowUseNumberPanel(CIsObject Cobj, int count)
	{
		if (null != m_useNumberPanel)
		{
			m_useNumberPanel.SetActive(true);
		}
		IcUseItemNumber useItemPanel = m_useNumberPanel.GetComponent<IcUseItemNumber>();
		useItemPanel.SetItemInfo(Cobj, count);
	}


	//一键合成按钮
	private void OnTraggerOneKeyCompositeItems()
	{
		CIsObject objX = null;
		List<CIsObject> listX = new List<CIsObject>();
		for (int i = 0, count = m_backItems.Count; i < count; ++i)
		{
			objX = m_backItems[i];
			if (objX != null)
			{
				// Only items with GetCompoundNum of at least 1 qualify; for example 2.5 qualifies
				// and 0.8 does not. One CompoundItem call is made per qualifying item.
				if (objX.GetCompoundNum() >= 1.0f)
				{
					listX.Add(objX);
				}
			}
		}
		if (listX.Count < 1)
		{
			IcMessageQueue.PushMessage(Language.Get("TextNoCompositeItem"));
			return;
		}
		for (int i = 0, count = listX.Count; i < count; ++i)
		{
			CGameWorld.MainRole().CompoundItem(listX[i].QueryItem());
		}
	}

	/// <summary>
	/// The part info is kept so refreshGemEquippanel can redraw the same panel after each gem
	/// change.
	/// </summary>
	public void ShowGemPanel(EquipPartGemInfo geminfo)
	{
		CUtil.DeleteAllChildren(m_levelTwoParent);

		GameObject obj = CUtil.AddChild(m_levelTwoParent, gemEquipPrefab);
		icgemEquip = obj.GetComponent<IcGemEquipPanel>();
		if (icgemEquip != null)
		{
			icgemEquip.setGemInfo(geminfo);
		}
		current_partinfo = geminfo;
	}
	/// <summary>
	/// After the redraw, a running chain sends its next single request; its reply reaches
	/// updateHeroGem and comes back here, repeating until a step finds nothing to send.
	/// </summary>
	private void refreshGemEquippanel()
	{
		if (icgemEquip != null)
		{
			icgemEquip.setGemInfo(current_partinfo);
		}

		if (isInunEquipAllSlot)
			UnEquipAllGems();

		if (isInEquipAllSlot)
			EquipAllGems();
	}

	private void TriggerUnEquipAllGemButton(GameObject go)
	{
		// Ignored while either chain is running.
		if (isInEquipAllSlot || isInunEquipAllSlot)
			return;

		UnEquipAllGems();
	}

	/// <summary>
	/// Walks the role's parts and slots in dictionary order and unequips the first slot with a gem,
	/// one slot per call. The flag is set only when a request goes out and cleared once the 36th
	/// slot is visited.
	/// </summary>
	private void UnEquipAllGems()
	{
		int index = 0;
		foreach (EquipPartGemInfo partinfo in m_NowRole.gemInfo.Values)
		{
			foreach (RoleGemSlotInfo rolecurGem in partinfo.equipInfo.Values)
			{
				index++;
				if (index >= 36)
					isInunEquipAllSlot = false;
				if (rolecurGem.gemID > 0)
				{
					// 说明已经镶嵌
					IcGemEquipPanel.unEquipGem(rolecurGem);
					isInunEquipAllSlot = true;
					return;
				}
			}
		}

	}

	private void TriggerEquipAllGemButton(GameObject go)
	{
		if (isInEquipAllSlot || isInunEquipAllSlot)
			return;
		EquipAllGems();
	}

	/// <summary>
	/// Fills the first open slot for which getMaxLevelGem finds a gem; open slots with no fitting
	/// gem are passed over.
	/// </summary>
	private void EquipAllGems()
	{
		int index = 0;
		CIsObject recGem = null;
		foreach (EquipPartGemInfo partinfo in m_NowRole.gemInfo.Values)
		{
			foreach (RoleGemSlotInfo rolecurGem in partinfo.equipInfo.Values)
			{
				index++;
				if (index >= 36)
					isInEquipAllSlot = false;
				if (rolecurGem.state == GemSlotState.GemSlotState_Open)
				{
					// 说明开启但是没有镶嵌宝石
					recGem = getMaxLevelGem(m_NowRole, rolecurGem);
					if (recGem != null)
					{
						IcGemEquipPanel.EquipGem(rolecurGem, recGem);
						isInEquipAllSlot = true;
						return;
					}
				}
			}
		}
	}

	/// <summary>
	/// Candidates are gems whose m_iVNum0 equals the hole's canEquipType; the highest
	/// m_iSmithingLvl wins and the first found wins ties, so levels 3, 5, 5 give the first 5.
	/// Returns null when the hole info or a match is missing.
	/// </summary>
	public static CIsObject getMaxLevelGem(IcRole roleinf, RoleGemSlotInfo infos)
	{
		List<CIsObject> list = CGameWorld.GetGemsManage().GetItemGemsList();

		GemSlotInfo xx = CGameWorld.GetItemManager().getGemHoleInfo(infos.parttype, infos.slotIndex);
		if (xx == null)
			return null;
		int canEquipType = xx.canEquipType;
		CIsObject recGem = null;
		for (int j = 0; j < list.Count; j++)
		{
			if (list[j].QueryItem().m_iVNum0 == canEquipType)
			{
				// 要是可以镶嵌
				if (recGem == null)
				{
					recGem = list[j];
				}
				else
				{
					// 选择比较大的 数值
					if (list[j].QueryItem().m_iSmithingLvl > recGem.QueryItem().m_iSmithingLvl)
						recGem = list[j];
				}

			}
		}
		return recGem;
	}

	/// <summary>
	/// Activates the combine panel and passes it the gem; updateHeroGem later calls its
	/// combineCallBack.
	/// </summary>
	public void showCombinePanel(CIsObject gemdata)
	{
		m_gemCombinepanel.SetActive(true);
		m_gemCombinepanel.GetComponent<IcGemCombine>().setCombineInfo(gemdata);
	}
	#endregion

}
