/*
 * Drives the city HUD: each frame Update refreshes the current-task target line, mirrors the
 * shared chat-tip flag onto a sprite and writes the server time. On ticks of an IcRegulator built
 * with 0.5f, it also refreshes the hero name, level, stamina, endurance, VIP, currency, combat
 * power and experience bar. Start must run first: InitBaseInfo creates that regulator and a fresh
 * CityUIRoleInfo(-1) cache, InitAddButton wires the three buy buttons, and SetExpSpace places the
 * experience-bar tick sprites. Cached values in m_info and m_taskId let a refresh write a widget
 * only when its source value has changed. Click handlers toggle the task panel, open the world map
 * or the title panel, and spawn role-selection or buy prefabs.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// 城镇ui管理
/// </summary>
public class IcCityUIManager : MonoBehaviour
{
	/// <summary>
	/// Number of tick sprites on the experience bar; SetExpSpace divides the width into SPACE_NUM +
	/// 1 = 10 equal gaps.
	/// </summary>
	const int SPACE_NUM = 9;
	float m_scaleW = 0f;
	float m_ScaleH = 0f;
	/// <summary>
	/// Last values written to the hero widgets. UpdateHeroInfo compares each fresh value against
	/// these fields, and InitBaseInfo replaces the whole object so the next refresh compares
	/// against the -1 constructor's values.
	/// </summary>
	CityUIRoleInfo m_info = new CityUIRoleInfo();//存储角色信息
	[SerializeField]
	UILabel m_serverTime;
	
	Vector3 m_rolePosition;
	int m_serverX;
	int m_serverZ;

	#region EndDialog
	public GameObject m_taskParent;
	public GameObject m_taskPrefab;
	#endregion

	#region TaskShow
	[SerializeField]
	UILabel m_taskName;					//任务名称
	[SerializeField]
	UILabel m_taskKill;					//任务杀手
	[SerializeField]
	IcRichText m_taskTarget;			//任务目标
	/// <summary>
	/// -1 means no task shown yet; OnCityUiEnable resets it so re-enabling the UI forces
	/// UpdateTaskShow to rebuild the target text.
	/// </summary>
	int m_taskId = -1;					//任务id
	IcTask pNowTask;					//最上任务
	StringBuilder sb = new StringBuilder(16);
	string roleText;
	#endregion

	#region 任务点击按钮
	[SerializeField]
	GameObject m_roleSelectedPanel;//角色选择界面
	[SerializeField]
	GameObject m_taskZuiZong;//任务最终显示gameobject
	[SerializeField]
	UISprite m_taskIcon;//任务图片
	/// <summary>
	/// True is the default state (panel at x = 0); IsShowTaskButton flips it on each accepted
	/// click.
	/// </summary>
	bool isClickTaskButton = true;
	#endregion
	
	#region 聊天提醒
	bool m_privateChatTip;
	[SerializeField]
	UISprite m_chatTip;
	//提醒
	#endregion

	#region 角色信息
	[SerializeField]
	UILabel m_heroName;					//英雄名称
	[SerializeField]
	UILabel m_heroLevel;				//英雄等级
	[SerializeField]
	UISprite m_heroIcon;				//英雄icon
	[SerializeField]
	UISlider m_TiLiSlider;				//体力slider
	[SerializeField]
	UILabel m_TiLiValue;				//体力值（x/100）
	[SerializeField]
	UISlider m_nailiSlider;				//耐力slider
	[SerializeField]
	UILabel m_nailiValue;				//耐力值（x/30）
	[SerializeField]
	IcScreenText m_vipLvl;              //vip等级所用的图片
	[SerializeField]
	UILabel m_roleFight;				//角色战力
	[SerializeField]
	IcMoneyInfoUI m_moneyInfo;			//货币
	#endregion

	#region 刷新角色信息时间
	IcRole m_fightRole;					//战斗角色
	IcPlayer m_mainRole;				//主角
	IcRegulator m_refreshRoleInfoTime;	//刷新英雄信息时间
	#endregion

	#region 购买类型界面
	[SerializeField]
	GameObject[] m_buttons = new GameObject[(int)EBuyBtn.Max];
	[SerializeField]
	GameObject m_buyUI;
	[SerializeField]
	GameObject m_buyPrefab;
	#endregion
	#region 经验条
	[SerializeField]
	UISlider m_expSlider;
	[SerializeField]
	UISprite m_expBackbg;
	[SerializeField]
	UISprite[] m_spaceSprites = new UISprite[SPACE_NUM];
	#endregion
	
	/// <summary>
	/// Without InitBaseInfo the regulator stays null and UpdateInfo never refreshes the hero
	/// widgets.
	/// </summary>
	void Start()
	{
		InitBaseInfo();
		InitAddButton();
		SetExpSpace();
	}
	
	void Update()
	{
		UpdateTaskShow();
		SetChatTip();
		UpdateInfo();

		if (m_serverTime != null) 
		{
			m_serverTime.text = "Server Time:\n" + CGameWorld.GetApp().GetServerTime ();
		}
	}

	/// <summary>
	/// Keeps at most one entry: all children of m_taskParent are deleted, then one prefab instance
	/// is bound to the task, its text is set and it is placed at the parent's origin.
	/// </summary>
	void CreateTaskList(IcTask task)
	{
		if (m_taskParent == null && m_taskPrefab == null)
			return ;

		CUtil.DeleteAllChildren (m_taskParent);

		var go = CUtil.AddChild (m_taskParent, m_taskPrefab);
		var text = go.GetComponent<IcTaskUIText> ();
		if (text != null)
		{
			text.m_oTask = task;
			text.SetText ();
		}
		go.transform.localPosition = Vector3.zero;
	}

	void OnEnable()
	{
		OnCityUiEnable ();
	}

	#region 任务显示

	/// <summary>
	/// 设置TaskName
	/// </summary>
	string TaskName
	{
		set
		{
			if(null != m_taskName)
			{
				m_taskName.text = value; 
			}
		}
	}

	/// <summary>
	/// 设置TaskKill  Text
	/// </summary>
	string TaskKillText
	{
		set
		{
			if(null != m_taskKill)
			{
				m_taskKill.text = value; 
			}
		}
	}

	/// <summary>
	/// 设置TaskTarget Text
	/// </summary>
	string TaskTargetText
	{
		set
		{
			if(null != m_taskTarget)
			{
				m_taskTarget.text = value; 
			}
		}
	}

	public void OnCityUiEnable()
	{
		m_taskId = -1;
	}
	
	/// <summary>
	/// 更新任务显示
	/// </summary>
	public void UpdateTaskShow()
	{
		// Slot 0 of m_pNowDoTask is read every frame, but the text is rebuilt only when the task
		// id differs from m_taskId or the shared level-up flag is set; the flag is cleared here,
		// so one level-up causes one rebuild.
		pNowTask = CGameWorld.GetTaskManager().m_pNowDoTask[0];
		if (pNowTask != null && (pNowTask.m_id != m_taskId || IcCommonUIManager.Instance.IsRoleLevelUp))
		{
			IcCommonUIManager.Instance.IsRoleLevelUp = false;
			m_taskId = pNowTask.m_id;
			IcRoleInfo role = null;

			int level = CGameWorld.MainRole().GetLevel();
			// Too low for the task: the formatted text shows the required level and returns.
			// Example: level 8 with task level 10 shows 10, and the text stays until the id
			// changes or IsRoleLevelUp is set again, because m_taskId was already stored.
			if (level < pNowTask.m_level)
			{
				TaskTargetText = string.Format(Language.Get("FormatNewMainTask"), pNowTask.m_level);
				return;
			}

			// Not yet accepted: show the start NPC's name. Accepted and finished: show the end
			// NPC's name. Accepted, unfinished and of type 604: show the task's state string.
			if (!CGameWorld.GetTaskManager().IsNowTask(pNowTask.m_id))
			{
				role = CGameWorld.GetRoleManager().FindCreatureTP(pNowTask.m_startNpc);
				if(null != role)
				{
					roleText = role.GetName();
				}
			}
			else
			{
				if(pNowTask.CheckFinished())
				{
					role = CGameWorld.GetRoleManager().FindCreatureTP(pNowTask.m_endNpc);
					if (null != role)
					{
						roleText = role.GetName();
					}
				}
				else
				{
					if (pNowTask.IsType(604))
					{
						roleText = pNowTask.GetTaskState();
					}
				}
			}
			// roleText is not cleared between rebuilds, so when no branch above assigns it, the
			// previous value is shown again.
			TaskTargetText = "#u2" + roleText;
		}
	}
	
	/// <summary>
	/// Acts only once UpdateTaskShow has stored a non-empty roleText; it sends the player to the
	/// NPC and then advances the guide handler.
	/// </summary>
	void TriggerNormalTask()
	{
		if (!string.IsNullOrEmpty(roleText))
		{
			CGameWorld.GetTaskManager().GoToNpc();
			IcNewGuideManagerUI.Instance.HandleGuild();
		}
	}

	void GoToNPC(string str)
	{
	}

	/// <summary>
	/// 用于UICamera任务英雄icon点击事件
	/// </summary>
	void ClickHeroIconEvent()
	{
		// Hides the current map-type window before showing junxianPanel over it.
		IcCommonUIManager.Instance.SetWindow (IcCommonUIManager.Instance.GetMapType(), false);
		IcCommonUIManager.Instance.ShowWindow("junxianPanel", EWindowOpenType.EWT_None, false);
	}

	void ShowTempMapSelection()
	{
		// Only the EFT_MaoXian guide type with INewFunctionId other than 18 sets TaskMapId and
		// gotoTarget; gotoTarget is assigned after OpenWorldMap returns.
		if (CGameWorld.GetUIDataManager().FunctionGuideType == EFunctionGuideType.EFT_MaoXian)
		{
			if (CGameWorld.GetUIDataManager().INewFunctionId == 18)
			{
				IcCommonUIManager.Instance.OpenWorldMap("worldmapui");
			}
			else
			{
				IcCommonUIManager.Instance.TaskMapId = 1501;
				IcCommonUIManager.Instance.OpenWorldMap("worldmapui");
				IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_MapDIffMode;
			}
		}
		else
		{
			IcCommonUIManager.Instance.OpenWorldMap("worldmapui");
		}
	}

	/// <summary>
	/// 聊天，组队，加好友按钮
	/// </summary>
	public void RoleFunSelect()
	{
		//加好友，聊天，组队按钮
		if (null != m_roleSelectedPanel)
		{
			CUtil.AddChild(IcCommonUIManager.Instance.gameObject, m_roleSelectedPanel);
		}
	}

	#endregion

	#region 任务按钮

	/// <summary>
	/// Each of these setters returns without tweening when its widget is unassigned; the tweens
	/// last 0.2.
	/// </summary>
	Vector3 TaskZuiZongPosition
	{
		set
		{
			if (null != m_taskZuiZong)
			{
				TweenPosition.Begin(m_taskZuiZong, 0.2f, value);
			}
		}
	}

	string TaskIcon
	{
		set
		{
			if (null != m_taskIcon)
			{
				m_taskIcon.spriteName = value;
			}
		}
	}

	Vector3 TaskIconPos
	{
		set
		{
			if (null != m_taskIcon)
			{
				TweenPosition.Begin(m_taskIcon.gameObject, 0.2f, value);
			}
		}
	}

	void IsShowTaskButton(GameObject go)
	{
		// Clicks are ignored while the new-player guide is active, so the toggle state cannot
		// drift during the guide.
		if (IcNewGuideManagerUI.Instance != null && IcNewGuideManagerUI.Instance.IsInNewGuild)
		{
			return;
		}

		// Example: starting true, the first click makes it false, which shows the select icon,
		// tweens the panel to x = -270 and the icon to x = 0; a second click restores the default
		// icon, x = 0 and x = -35.
		isClickTaskButton = !isClickTaskButton;
		if(isClickTaskButton)
		{
			TaskIcon = "city_icon_mission_default";
			TaskZuiZongPosition = new Vector3(0, 46, 0);
			TaskIconPos = new Vector3(-35, -28, 0);
		}
		else
		{
			TaskIcon = "city_icon_mission_select";
			TaskZuiZongPosition = new Vector3(-270, 46, 0);
			TaskIconPos = new Vector3(0, -28, 0);
		}
	}

	#endregion

	#region 聊天提醒
	void SetChatTip()
	{
		// Pushes to the widget only when the shared flag changes, so the twinkling component is
		// not re-initialised every frame.
		if (this.m_privateChatTip != IcCommonUIManager.Instance.ChatTip)
		{
			m_privateChatTip = IcCommonUIManager.Instance.ChatTip;
			ChatTip = m_privateChatTip;
		}
	}

	/// <summary>
	/// Enables or hides the tip sprite and passes the same flag to IcToolsTwinkling.Init on that
	/// sprite, if present.
	/// </summary>
	public bool ChatTip
	{
		set
		{
			if (null != m_chatTip)
			{
				m_chatTip.enabled = value;
				var twinkling = m_chatTip.GetComponent<IcToolsTwinkling>();
				if (null != twinkling)
				{
					twinkling.Init(value);
				}
			}
		}
	}
	#endregion

	#region 消息队列
	public IcMessageQueue GetChatQueue()
	{
		return m_chatQueue;
	}
	[SerializeField]
	IcMessageQueue m_chatQueue;
	#endregion

	#region 角色信息

	/// <summary>
	/// 设置英雄名称
	/// </summary>
	string HeroNameText
	{
		set
		{
			if(null != m_heroName)
			{
				m_heroName.text = value;
			}
		}
	}

	/// <summary>
	/// 设置英雄等级
	/// </summary>
	string HeroLevelText
	{
		set
		{
			if(null != m_heroLevel)
			{
				m_heroLevel.text = value;
			}
		}
	}

	/// <summary>
	/// 设置英雄icon
	/// </summary>
	string HeroIconSpriteName
	{
		set
		{
			if(null != m_heroIcon)
			{
				m_heroIcon.spriteName = value;
			}
		}
	}

	/// <summary>
	/// 角色体力slider
	/// </summary>
	float TiLiSliderNum
	{
		set
		{
			if(null != m_TiLiSlider)
			{
				m_TiLiSlider.sliderValue = value;
			}
		}
	}

	/// <summary>
	/// 角色体力值
	/// </summary>
	string TiLiValue
	{
		set
		{
			if(null != m_TiLiValue)
			{
				m_TiLiValue.text = value;
			}
		}
	}

	/// <summary>
	/// 角色耐力slider
	/// </summary>
	float NaiLiSlider
	{
		set
		{
			if(null != m_nailiSlider)
			{
				m_nailiSlider.sliderValue = value;
			}
		}
	}

	/// <summary>
	/// 角色耐力值
	/// </summary>
	string NaiLiValue
	{
		set
		{
			if(null != m_nailiValue)
			{
				m_nailiValue.text = value;
			}
		}
	}

	/// <summary>
	/// 角色战力
	/// </summary>
	string RoleFight
	{
		set
		{
			if (m_roleFight != null)
			{
				m_roleFight.text = value;
			}
		}
	}

	//更新UIManager中英雄属性
	public void UpdateHeroInfo()
	{
		// Both roles are fetched again on every refresh; nothing is written if either is missing
		// or the fight role is not a player.
		m_fightRole = CGameWorld.FightRole();
		m_mainRole = CGameWorld.MainRole();
		if (m_fightRole == null || m_mainRole == null)
		{
			return;
		}
		if (m_fightRole.GetPlayerType() != ERoleType.EROLE_PLAYER)//如果不是玩家
			return;

		HeroNameText = m_fightRole.GetName();
		
		// A level change also swaps the hero icon, whose sprite name is the fight role's type id
		// as text.
		int level = m_fightRole.GetAttr((int)ERoleAttr.ERA_LEVEL);
		if (level != m_info.level)
		{
			HeroLevelText = level.ToString();
			HeroIconSpriteName = m_fightRole.GetTypeId().ToString();
			m_info.level = level;
		}
		
		// Stamina is shown against a fixed maximum of 100: 45 gives slider 0.45 and label
		// "45/100". It is read from the main role, while level and name come from the fight role.
		int tili = m_mainRole.GetSaveAttr((int)ERoleAttr.ERA_TILI);
        if (tili != m_info.currentTili)
		{
			TiLiSliderNum = tili / 100f;
			TiLiValue = string.Format("{0}/{1}", tili, 100);
			m_info.currentTili = tili;
		}
		
		// Endurance uses a fixed maximum of 30: 12 gives slider 0.4 and label "12/30".
		int naili = m_mainRole.GetSaveAttr((int)ERoleAttr.ERA_Remain_Dur);
        if (naili != m_info.currentNaili)
		{
			NaiLiSlider = naili / 30f;
			NaiLiValue = string.Format("{0}/{1}", naili, 30);
			m_info.currentNaili = naili;
		}

		if (m_vipLvl != null)
		{
			int vip = m_mainRole.GetVipLv();
			if (vip != m_info.vipLevel) 
			{
				m_vipLvl.pivot = UIWidget.Pivot.Left;
				// Content is the IcLabelType.VIP value as an integer, then "_0_0_", then the VIP
				// level.
				m_vipLvl.content = (int)IcLabelType.VIP + "_0_0_"+m_mainRole.GetVipLv();
				m_info.vipLevel = vip;
			}
		}

		if (m_moneyInfo != null)
		{
			// Currency is refreshed on every tick without a change check.
			m_moneyInfo.UpdateMoney ();
		}

		int zhanli = m_mainRole.GetAllZhanLi();
		if (zhanli != m_info.zhanli) 
		{
			RoleFight = zhanli.ToString();
			m_info.zhanli = zhanli;
		}
	}

	/// <summary>
	/// 初始化信息
	/// </summary>
	public void InitBaseInfo()
	{
		// Both the refresh timer and the value cache are reset here; Start calls this before the
		// first Update.
		m_refreshRoleInfoTime = new IcRegulator(0.5f);
		m_info = new CityUIRoleInfo(-1);
	}

	/// <summary>
	/// 同步更新信息
	/// </summary>
	public void UpdateInfo()
	{
		// Hero info and the experience bar share one regulator tick, so both refresh together.
		if (m_refreshRoleInfoTime != null && m_refreshRoleInfoTime.IsReady())
		{
			UpdateHeroInfo();
			UpdateExp();
		}
	}
	#endregion 

	#region 购买UI

	/// <summary>
	/// The values double as m_buttons indices and are cast to EGemBuyType, so their order must
	/// match that enum.
	/// </summary>
	enum  EBuyBtn : int
	{
		Gold = 0,
		TiLi = 1,
		NaiLi = 2,
		Max = 3,
	}
	
	/// <summary>
	/// 初始化按钮监听
	/// </summary>
	void InitAddButton()
	{
		for (int i = 0; i < (int)EBuyBtn.Max; ++i)
		{
			if(null != m_buttons[i])
			{
				// The index i registered with the listener is handed back to TriggerAddButton as
				// iIndex.
				UIEventListener.Get(m_buttons[i], i).onClickIndex =  TriggerAddButton;
			}
		}
	}

	/// <summary>
	/// 按钮的事件监听
	/// </summary>
	/// <param name="iIndex">按钮的索引</param>
	void TriggerAddButton(GameObject go, int iIndex)
	{
		// Clearing m_buyUI first keeps a single buy panel, even after repeated clicks.
		CUtil.DeleteAllChildren(m_buyUI);
		var buyui = CUtil.AddChild(m_buyUI, m_buyPrefab).GetComponent<IcBuyTypeUI>();
		if (null != buyui)
		{
			buyui.UpdateInfo ((EGemBuyType)iIndex);
		}
	}

	#endregion

	#region 经验条

	float ExpSlider
	{
		set
		{
			if (m_expSlider != null)
			{
				m_expSlider.sliderValue = value;
			}
		}
	}

	void UpdateExp()
	{
		m_fightRole = CGameWorld.FightRole();
		if (m_fightRole == null)
			return;
		int level = m_fightRole.GetAttr((int)ERoleAttr.ERA_LEVEL);
		int lvlExp = m_fightRole.GetAttr((int)ERoleAttr.ERA_EXPERIENCE);
		// A zero requirement for the level skips the update, which avoids a divide by zero.
		// Example: 300 exp against a requirement of 1200 gives 0.25.
		if (CGameWorld.GetRoleManager().GetLevelExe(level) != 0)
		{
			ExpSlider = (float)lvlExp / (float)CGameWorld.GetRoleManager().GetLevelExe(level);
		}
	}

	void SetExpSpace()
	{
		if (m_expBackbg == null)
			return;

		float screenWidth = GetScreenWidth();

		// Example: a width of 1000 gives space 100, so the nine sprites sit at x = 100, 200 … 900.
		float space = screenWidth / (SPACE_NUM + 1);
		for (int i = 0; i < SPACE_NUM; ++i)
		{
			if (m_spaceSprites[i] != null)
			{
				m_spaceSprites[i].cachedTransform.localPosition = new Vector3((i + 1) * space, 0, 0);
			}
		}
	}


	/// <summary>
	/// Takes the UI camera's pixel width, rescales it to UIRoot.activeHeight when
	/// pixelSizeAdjustment is not 1, then multiplies by the camera's orthographicSize. Example:
	/// 1920x1080 with activeHeight 720 gives scale 0.667 and width 1280, which stays 1280 at
	/// orthographic size 1.
	/// </summary>
	float GetScreenWidth()
	{
		Rect rect = CGameWorld.GetCameraManager().uiCamera.pixelRect;
		
		float pixelSizeAdjustment = CGameWorld.GetUIManager().GetComponent<UIRoot>().pixelSizeAdjustment;
		float w = rect.width;
		float h = rect.height;
		
		// The h > 1 check keeps the activeHeight / h division away from zero or near-zero heights.
		if (pixelSizeAdjustment != 1 && h > 1)
		{
			float scale = CGameWorld.GetUIManager().GetComponent<UIRoot>().activeHeight / h;
			w *= scale;
			h *= scale;
		}
		w *= CGameWorld.GetCameraManager().uiCamera.orthographicSize;

		return w;
	}

	#endregion
}
