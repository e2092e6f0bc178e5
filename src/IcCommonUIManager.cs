/*
 * Serves as a single hub at the root of the UI hierarchy. It holds references to the individual
 * panel managers, routes window show, hide and delete requests to the UI manager from CGameWorld,
 * and builds NGUI buttons and pooled floating texts in code. It also plays UI sounds and turns
 * gains of items, experience and player attributes into popup or chat messages, depending on the
 * map type and which panels are registered. Cross-screen state lives here too: the chosen NPC, a
 * pre-fight snapshot of gold and servant levels for the settlement screen, a read-once string fed
 * through OnString, and a timer-driven check in Update that asks for guild city info once server
 * time passes a begin time. Several coroutines poll for up to five seconds until a panel has
 * registered its manager before acting on it. Awake must run before anyone reads Instance, and
 * Start must run before SetGameBackground or the task-state icon have any effect.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Text;
using PathologicalGames;

/// <summary>
/// UI管理
/// </summary>
public class IcCommonUIManager : MonoBehaviour 
{
	/// <summary>
	/// Singleton slot filled in Awake by the first instance to wake; later copies destroy their own
	/// GameObject, so Instance stays null until some IcCommonUIManager has awoken and keeps
	/// pointing at that first one.
	/// </summary>
	private static IcCommonUIManager instance = null;
	public static IcCommonUIManager Instance 
	{
		get { return instance; }
	}

	private const int 	ZERO_NUM 		= 0;
	
	/// <summary>
	/// 一。
	/// </summary>
	private const int 	ONE_NUM 		= 1;
	
	private const int 	TWO_NUM 		= 2;
	
	private const int 	THREE_NUM 		= 3;
	
	private const int 	FOUR_NUM 		= 4;
	
	private const int   MAX_ROLE_NUM    = 5;

	/// <summary>
	/// Cached in Awake; SetAllPanelDisable walks this transform's direct children through it, so it
	/// needs Awake to have run.
	/// </summary>
	private Transform m_transform = null;

	/// <summary>
	/// First UITexture under this object, found in Start; while it is null (before Start, or with
	/// no texture in the tree) SetGameBackground does nothing.
	/// </summary>
	private UITexture m_texture = null;

	/// <summary>
	/// The Get* methods and the DemoPanel property below fill several of these fields lazily from
	/// active children and return the cached reference afterwards.
	/// </summary>
	private IcCityUIManager 			 m_cityUImanager;      		// 城市UI管理
	private IcFightUIMessage 			 m_fightUImanager;      	// 战斗UI管理
	private IcRoleSelected			 	 m_roleSelctManager;    	// 角色选择UI管理
	private IcSocialityPanelManage 		 m_socialityPanelManager; 	// 人物UI管理
	private IcHeroEquipManage 			 m_heroEquipManager;    	// 装备UI管理
	private IcHeroUiManage 				 m_heroUIManager;       	// 可升、升阶界面		
	private IcAttributePanelManage 		 m_attibutePanelManage; 	// 属性、宠物界面
	private IcMakeItemManage 			 m_makeItemManager;     	// 强化UI管理
	private IcMakePanelManage            m_makePanelManage;
	private IcCombatSettlementUI 		 m_combatUIManager;     	// 战斗结算UI管理
	private IcDemoPanel 				 m_demoManager;         	// 撑场景大小
	private IcChatUIManager 			 m_chatUIManager;       	// 聊天UI管理
	private IcTeamSelectedUI 		 	 m_teamselectManager;   	// 编队UI管理
	private IcRecruitPanelManage 		 m_recruitManager;      	// 招募UI管理
	private IcPreparingPanelmanager 	 m_preparingPanelManager; 	// 编队信息管理
	private IcLotteryUI	 			 	 m_lotteryUI;           	// 抽奖UI管理
	private IcMailPanelManage 		 	 m_mailUI;              	// 邮箱UI管理
	private IcRankingPanelManage 		 m_rankUI;              	// 排行榜UI管理
	private IcPreparingUI 				 m_preparManager;       	// 布阵UI管理
    private IcZhenPanel                  m_zhenPanel;               // 布阵布局
	private IcTaskDialogUi 		 	 m_taskDialogUI;        	// 布局UI管理
	private IcCityHandleUI             m_cityHandleUI;        	// 默认界面UI管理
	private IcTaskPanelManager           m_taskPanelManager;    	// 任务界面管理器
	private IcAchievementPanelManager    m_achievementPanelManager; // 成就界面管理器
	private IcBossDpsRankUI              m_bossDpsRankUI;       // 世界BossDps界面
	private IcActivityPanelManager       m_activityPanelManage; // 活动界面管理器
	private IcLibaoPanelManager          m_liBaoPanelManage;    // 活动福利界面管理器
	private IcChargePanelManager         m_chargePanelManage;   // 充值界面管理器
	private IcHuoYuePanelManager         m_huoyuePanelManage;   // 日常活跃度界面
	private IcShopPanelManager           m_shopUI;              // 商店UI管理
	private IcLoginPanelManager          m_loginPanel;          // 装备强化成功界面管理器
    private IcArenaPanelManager          m_arenaUI;             // 竞技场UI管理
    private IcTextEffectUI               m_textEffectUI;        // 收获道具特效UI管理
    private IcAddStuffUI                 m_addStuffUI;          // 获得时界面
    private IcJunXianPanel               m_junxianPanel;        // 军衔界面管理器
    private IcGuildEnter                 m_guildPanel;          // 加入公会界面管理器
    private IcMyGuildPanelManage         m_myGuildPanel;        // 我的公会界面管理器
    private IcActivityYuanZhengShopUI    m_yzShopUI;            // 元征商店UI管理
    private IcZhaoHuanPanel              m_zhaoHuanPanel;       // 竞技场商店UI管理
    private IcDynamicMenu                m_dynamicMenu;         // 动态右下菜单UI管理
    private IcOpActivityManager          m_opActivityManager;   // 运营活动界面管理器

    private IcNewGuideFightUI            m_newGuideFightUi;
    private IcSystemConfigUI             m_systemConfigUI;          // 系统设置管理器
    private IcQiRiActivityPanel          m_qiRiActivityPanel;          // 七日活动界面管理器

	/// <summary>
	/// NPC stored by SetNPCRole (ExecLua calls it) and returned by GetNPCRole; reading it does not
	/// clear it.
	/// </summary>
	private IcRole m_role;
	/// <summary>
	/// Read-once value: GetRoleId returns it and resets it to 0, so a second read without a new
	/// SetNPCRoleId yields 0.
	/// </summary>
	private int m_npcId;     // NPC的type_id(暂时用于保存声音)，NPC的对应的ID
    /// <summary>
    /// Found by name "elements" under the UI manager's GameObject on first use and then cached;
    /// when the search fails, AddScreenText returns null and searches again on the next call.
    /// </summary>
    private Transform    screenTextRoot;
    /// <summary>
    /// Found by name "UIText" on the first AddUIText call; ShowUIText can toggle it only after one
    /// of those calls has located it.
    /// </summary>
    private Transform    UITextRoot;
    private StringBuilder uiTextSb = new StringBuilder(20);


	/// <summary>
	/// Local position and scale of the highlight sprite, captured by InitializeTransform and
	/// reapplied by SetSpriteParent so the sprite keeps the same placement under every new parent.
	/// </summary>
	private Vector3 buttonDownPosition = Vector3.zero;
    private Vector3 buttonDownScale = Vector3.zero;
    private UISprite _buttonDownSprite = null;
    
    /// <summary>
    /// The one reused source behind PlaySingleSound: created on the first call, then stopped and
    /// given a new clip on each later call, so only one such sound plays at a time.
    /// </summary>
    private IcAudioSource m_singleAudio = null;
    
	#region 回调参数
	/// <summary>
	/// Public hooks that panels assign and invoke; of all the delegate fields here, this class
	/// itself assigns only OnString, in Awake.
	/// </summary>
	public RoleDelegate onRole;
	public IndexObjDelegate onIndexObj;
	public RoleDeadDelegate onDeadRole;
	public SkillDelegate onSkill;
	public CheckDelegate onCheck;
	#endregion
	#region 回调属性
	public RoleSelectedDelegate OnRoleSelected;
	public ServantSelectedDelegate OnServantSelected;
	public BaseCreatureSelectedDelegate OnCreatureSelected;
	public ItemSelectedDelegate OnItemSelected;
	public SlotSelectedDelegate OnSlotSelected;
	public CisObjectDelegate OnCisObjected;
    public ObjSelDelegate OnObjSel;
	public PosDelegate OnPos;
	public GuideDelegate OnGuide;
	public ObjDelegate OnObj;
	public StringDelegate OnString;
	/// <summary>
	/// Created with new on the first read of GuildManager rather than found as a component.
	/// </summary>
	IcDemoUIManage m_guildManager;

    private bool m_isSellMore = false;//是否选择了超过五件物品出售
	#endregion
	
	public IcRole g_goToUiRole;                // 本次去的那个UIRole

	/// <summary>
	/// Child name to GameObject map, filled by SetAllPanelDisable with every child it deactivates
	/// and read by GetShowPanel to reactivate one by name; this class removes an entry only to
	/// replace it with a child of the same name.
	/// </summary>
	public Dictionary<string, GameObject> m_gameobject = new Dictionary<string, GameObject>();
	
	//解决强化界面刷新作用
	private stOldFightData m_OldFightData = new stOldFightData();

	/// <summary>
	/// Plain get/set over m_gotoTarget, which starts as EMD_None.
	/// </summary>
	public EMaterialDefault gotoTarget
	{
		set { m_gotoTarget = value; }
		get { return m_gotoTarget; }
	}
	private EMaterialDefault m_gotoTarget = EMaterialDefault.EMD_None;

    /// <summary>
    /// A duplicate returns right after Destroy, so it never overwrites instance, m_transform or
    /// OnString. OnString is bound to OnStringDelegate, so anything invoking it stores the string
    /// for a later GetStringDelegate.
    /// </summary>
    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        m_transform = transform;
        OnString = new StringDelegate(OnStringDelegate);
    }

    /// <summary>
    /// 世界BOSS数据
    /// </summary>
    public CBigBossBaseInfo worldBoss { set; get; }

    // 是否可以启用多指操作
    public void UpdateMultiTouchOrNot()
    {
        // Multi-touch is enabled only when a map is loaded and it is not the main city; with no
        // map it is turned off. If the UI camera or its UICamera component is missing, the setting
        // is left as it was.
        Camera eraCamera = CGameWorld.GetCameraManager().uiCamera;
        if (eraCamera != null)
        {
            UICamera ngCamera = eraCamera.GetComponent<UICamera>();
            if (ngCamera != null)
            {
                CBaseMap curMap = CGameWorld.GetMap();
                ngCamera.allowMultiTouch = (curMap != null && !curMap.IsMainCityMap());
            }
        }
    }

    #region Get&Set
    /// <summary>
    /// Lazy lookup: GetComponentInChildren without includeInactive finds only active objects, so
    /// the search repeats on each call while the panel is inactive or not yet created, and stops
    /// once a component has been cached.
    /// </summary>
    public IcCityUIManager GetCityUIManager()
    {
        if (m_cityUImanager == null)
        {
            m_cityUImanager = transform.GetComponentInChildren<IcCityUIManager>();
        }
        return m_cityUImanager;
    }

    /// <summary>
    /// This and the other auto-properties do no lookup: they stay null until a panel or other
    /// caller assigns them, which is why the coroutines near the end poll them and why null checks
    /// on them are used to tell whether a panel is open.
    /// </summary>
    public IcFightUIMessage FightUIMessageManage
    {
        get;
        set;
    }

    public IcRoleSelected RoleSelectedManage
    {
        get;
        set;
    }

    public IcSocialityPanelManage SocialityPanelManage
    {
        get;
        set;
    }

    public IcHeroEquipManage HeroEquipManage
    {
        get;
        set;
    }

    public IcHeroUiManage HeroUiManage
    {
        get;
        set;
    }

    public IcAttributePanelManage AttributePanelManage
    {
        get;
        set;
    }

    public IcZhaoHuanPanel ZhaoHuanPanelManage
    {
        get;
        set;
    }

    public IcMakeItemManage MakeItemManage
    {
        get;
        set;
    }

    public IcMakePanelManage MakePanelManage
    {
        get;
        set;
    }

    // 获取战斗结算UI层
    public IcCombatSettlementUI CombatSettlementManage
    {
        get;
        set;
    }

    public IcActivityPanelManager ActivityManage
    {
        get;
        set;
    }

    public IcQiRiActivityPanel QiRiActivityManage
    {
        get;
        set;
    }

    public IcLibaoPanelManager LiBaoManage
    {
        get;
        set;
   }


    public IcChargePanelManager ChargeManage
    {
        get;
        set;
    }

    public IcOpActivityManager OpActivityManage
    {
        get;
        set;
    }
    public IcHuoYuePanelManager GetHuoYuePanelManage()
    {
        if (m_huoyuePanelManage == null)
        {
            m_huoyuePanelManage = transform.GetComponentInChildren<IcHuoYuePanelManager>();
        }
        return m_huoyuePanelManage;
    }

    /// <summary>
    /// Same lazy search-and-cache pattern as GetCityUIManager, exposed as a read-only property.
    /// </summary>
    public IcDemoPanel DemoPanel
    {
        get
        {
            if (m_demoManager == null)
            {
                m_demoManager = transform.GetComponentInChildren<IcDemoPanel>();
            }
            return m_demoManager;
        }
    }

    public IcChatUIManager ChatUIManage
    {
        get;
        set;
    }

    public IcTeamSelectedUI TeamSelectedUIManage
    {
        get;
        set;
    }

    public IcRecruitPanelManage GetRecruitManager()
    {
        if (m_recruitManager == null)
        {
            m_recruitManager = transform.GetComponentInChildren<IcRecruitPanelManage>();
        }
        return m_recruitManager;
    }

    public IcPreparingPanelmanager PreparingPanelManager
    {
        get;
        set;
    }

    public IcLotteryUI LotteryUIManage
    {
        get;
        set;
    }

    public IcMailPanelManage MailPanelManage
    {
        get;
        set;
    }

    public IcArenaPanelManager ArenaPanelManage
    {
        get;
        set;
    }

    public IcRankingPanelManage RankingPanelManage
    {
        get;
        set;
    }

    public IcShopPanelManager GetShopManage()
    {
        if (null == m_shopUI)
        {
            m_shopUI = transform.GetComponentInChildren<IcShopPanelManager>();
        }
        return m_shopUI;
    }

    public IcPreparingUI GetPreParManager()
    {
        if (m_preparManager == null)
        {
            m_preparManager = transform.GetComponentInChildren<IcPreparingUI>();
        }
        return m_preparManager;
    }

    public IcZhenPanel ZhenPanelManage
    {
        get;
        set;
    }

    public IcTaskDialogUi TaskDialogUIManage
    {
        get;
        set;
    }

    public IcCityHandleUI CityHandUIManage
    {
        get;
        set;
    }

    public IcTaskPanelManager GetTaskPanelManager()
    {
        if (m_taskPanelManager == null)
        {
            m_taskPanelManager = transform.GetComponentInChildren<IcTaskPanelManager>();
        }
        return m_taskPanelManager;
    }

    public IcAchievementPanelManager AchievementPanelManage
    {
        get;
        set;
    }

    public IcBossDpsRankUI BossDpsRankUIManage
    {
        get;
        set;
    }
    
    public IcLoginPanelManager LoginPanelManage
    {
        set;
        get;
    }

    public IcWorldMapUI WorldMapUIManage
    {
        set;
        get;
    }

    public IcCourageSeaPanel CourageSea
    {
        set;
        get;
    }

    public IcArenaTowerPanel ArenaTower
    {
        set;
        get;
    }

    public IcArenaFightUI ArenaFightUI
    {
        set;
        get;
    }

    // 获取收获道具层的UI
    public IcTextEffectUI TextEffectUIManage
    {
        get;
        set;
    }

    public IcAddStuffUI AddStuffUIManage
    {
        get;
        set;
    }

    public IcJunXianPanel GetJunXianPanel()
    {
        if (m_junxianPanel == null)
        {
            m_junxianPanel = transform.GetComponentInChildren<IcJunXianPanel>();
        }
        return m_junxianPanel;
    }

    public IcGuildEnter GetGuildPanel()
    {
        if (m_guildPanel == null)
        {
            m_guildPanel = transform.GetComponentInChildren<IcGuildEnter>();
        }
        return m_guildPanel;
    }

    public IcMyGuildPanelManage MyGuildPanelManage
    {
        get; 
        set; 
    }

    /// <summary>
    /// Unlike the other getters, this searches on every call and returns the first shop whose
    /// GameObject is active in the hierarchy, recording it in m_yzShopUI; when none is active it
    /// returns null and m_yzShopUI keeps the last shop found.
    /// </summary>
    public IcActivityYuanZhengShopUI GetYzShopUI()
    {
        IcActivityYuanZhengShopUI[] shopList = this.transform.GetComponentsInChildren<IcActivityYuanZhengShopUI>();
        for (int i = 0, cnt = shopList.Length; i < cnt; ++i)
        {
            if (shopList[i].gameObject.activeInHierarchy)
            {
                m_yzShopUI = shopList[i];
                return m_yzShopUI;
            }
        }

        return null;
    }

    public IcDynamicMenu GetDynamicMenu()
    {
        if (m_dynamicMenu == null)
        {
            m_dynamicMenu = transform.GetComponentInChildren<IcDynamicMenu>();
        }
        return m_dynamicMenu;
    }

    public IcNewGuideFightUI GetNewGuideFightUI
    { get; set; }

    public IcSystemConfigUI SystemConfigUIManage
    {
        set;
        get;
    }
    //红包
    public IcRedEnvelopePanelManage RedEnvelopePanelmanage
    {
        get;
        set;
    }
    //添加界面
    public IcAddSelectionUI AddSelectionUI
    {
        get;
        set;
    }
    //装备合成界面
    public IcEquipHeChengPanel EquipHeChengPanel
    {
        get;
        set;
    }
    //水晶关卡
    public IcCrystalFightUI CrystalFightUI
    {
        get;
        set;
    }
    //称号界面
    public IcChengHaoUIManage ChengHaoUI
    {
        get;
        set;
    }
    #endregion //Set&Get

    #region 聊天界面

   
    //是否在聊天
    public Boolean IsFightChat
    {
        get;
        set;
    }
    
    //聊天对象是否全部显示
    public Boolean ChatTip
    {
        get;
        set;
    }
    //显示聊天界面
    public void ShowPrivatePanel(IcRole role)
    {
        // Started by name so the role can be passed as its single argument; role must be non-null,
        // because the coroutine reads its name.
        StartCoroutine("DelayShowPrivateChat", role);

    }

    /// <summary>
    /// Waits 0.1 s and then uses whatever chat manager has registered by then; with none
    /// registered, the request is dropped without error.
    /// </summary>
    IEnumerator DelayShowPrivateChat(IcRole role)
    {
        yield return new WaitForSeconds(0.1f);
        IcChatUIManager chatUIManage = this.ChatUIManage;
        if (chatUIManage != null)
        {
            chatUIManage.targetName = role.GetName();
            chatUIManage.ButtonWhispleEvent();
        }
        yield break;
    }
    #endregion

    #region MyRegion
    //关闭界面
    public void DestoryPanel(GameObject go)
    {
        // 将特效干掉
        CUtil.Destroy(go);
    }
    #endregion

    #region 背景处理
    /// <summary>
    /// 获取贴图
    /// </summary>
    /// <returns></returns>
    UITexture GetTexture()
    {
        return m_texture;
    }

    /// <summary>
    /// 背景条控制
    /// </summary>
    public void SetGameBackground(float a, bool colEnable)
    {
        // Only alpha is taken from a, and RGB is forced to white; colEnable toggles the texture's
        // GameObject. ShowWindow passes (1.0, true) and DeleteWindow passes (0, false).
        UITexture texture = GetTexture();
        if (texture != null)
        {
            texture.color = new Color(1.0f, 1.0f, 1.0f, a);
            texture.gameObject.SetActive(colEnable);
        }
    }
    #endregion//背景处理

    #region 操作面板
    /// <summary>
    /// Deactivates every active direct child, recording each in m_gameobject, and then adds the
    /// window through SetShowState, which defers AddWindow past the zero-second wait.
    /// </summary>
    public void AddUIWindow(string str)
    {
        SetAllPanelDisable();
        SetShowState(str, EWindowOpenType.EWT_LeftUp);
    }
    //显示界面
    public void ShowWindow(string window)
    {
        // Chains to the three-argument overload with EWT_None and bol true, so the window list is
        // cleared before this window is added.
        ShowWindow(window, EWindowOpenType.EWT_None);
    }
    //逐个显示界面
    public void ShowWindow(string window, EWindowOpenType type)
    {
        ShowWindow(window, type, true);
    }
    //显示界面
    public void ShowWindow(string window, EWindowOpenType type, bool bol)
    {
        // Returns without doing anything when UIDataManager's IsMapAccount reports the name;
        // DeleteWindow clears that record with DeleteMapAccount.
        if (CGameWorld.GetUIDataManager().IsMapAccount(window))
        {
            return;
        }

        // Hides every window, then passes on to the alpha overload at full opacity, which clears the
        // window list when bol is true, adds this window and turns the background on.
        CGameWorld.GetUIManager().HideAllWindow();
        ShowWindow(window, type, bol, 1.0f);
        
    }

    //显示界面
    public void ShowWindow(string window, EWindowOpenType type, bool bol, float alpha)
    {
        // With bol false the existing window list is kept and the new window is added on top of
        // it; with true the list is emptied first.
        if (bol)
        {
            CGameWorld.GetUIManager().RemoveAllWindow();
        }
        CGameWorld.GetUIManager().AddWindow(window, type, 0.0f);

        SetGameBackground(alpha, true);
    }


    //设置界面的显示与隐藏
    public void SetWindow(string window, bool bol)
    {
        // The virtual joystick is switched with the same flag, so the common pattern
        // SetWindow(GetMapType(), false) hides both the current map's HUD and the joystick.
        CGameWorld.GetUIManager().ShowWindow(window, bol);
	    //隐藏虚拟摇杆
        if (IcJoystick.instance != null)
        {
            IcJoystick.instance.gameObject.SetActive(bol);
        }
    }

    //删除界面
    public void DeleteWindow(string window)
    {
        //删除记录
        CGameWorld.GetUIDataManager().DeleteMapAccount(window);

        // The record was removed just before, so a later ShowWindow with this name is no longer
        // stopped by the IsMapAccount check; the background is then turned off at zero alpha.
        CGameWorld.GetUIManager().RemoveWindow(window);

        SetGameBackground(0.0f, false);

    }


    //显示界面状态
    public void SetShowState(string windowName, EWindowOpenType type)
    {
        // Adds the window from a coroutine rather than directly, so the add happens after the
        // current call returns.
        StartCoroutine(DelayShow(windowName, type));
    }

    private IEnumerator DelayShow(string windowName, EWindowOpenType type)
    {
        // A zero-second wait still yields, so AddWindow runs after the code that started the
        // coroutine, such as AddUIWindow after it has deactivated the children; the UI manager is
        // null-checked because it is fetched again after the wait.
        yield return new WaitForSeconds(0);
        IcUIManager uiManager = CGameWorld.GetUIManager();
        if (uiManager != null)
        {
            uiManager.AddWindow(windowName, type, 0.0f);
        }
    }

    //赞时放到这里 后期需优化
    public void SetNPCRole(IcRole role)
    {
        m_role = role;
    }

    public IcRole GetNPCRole()
    {
        return m_role;
    }

    // 调用对应的LUA程序
    public void ExecLua(int typeId)
    {
        // When no role has this type id, nothing happens. Otherwise the role becomes the task
        // manager's selected NPC and this class's NPC, one Lua script runs, and a random talk line
        // plays.
        IcRole role = CGameWorld.GetRoleManager().GetTypeRole(typeId);
        if (role != null)
        {
            CGameWorld.GetTaskManager().NowSelectNpc = role;
            SetNPCRole(role);
            SetNPCRoleId(role.GetTypeId());
            //武道会调用武道会的LUA
if (CGameWorld.GetUIDataManager().BActivityTuanZhan)
{
    // The flag is consumed here, so only the next tap runs onFun; later taps fall back to onTap.
    // For example, type id 1001 with the flag set runs "otherdata/lua/role/1001/onFun".
    CGameWorld.GetUIDataManager().BActivityTuanZhan = false;
    //武道会界面LUA
    string strGwXMLPath = string.Format("otherdata/lua/role/{0}/onFun", role.GetTypeId());
    IcLuaEngine.ExecLuaFile(strGwXMLPath);
}
else
{
    // 对应NPC的LUAXML文件
    string strXMLPath = string.Format("otherdata/lua/role/{0}/onTap", role.GetTypeId());
    IcLuaEngine.ExecLuaFile(strXMLPath);
}


            SetMusic(role);
        }
    }

	/// <summary>
	/// Looks up the NPC's audio list by type id and gives up on a null role or a null list.
	/// </summary>
	public void SetMusic(IcRole role)
	{
		if(role != null){
			List<string> listAudio = CGameWorld.GetRoleManager().GetNpcMusicById(role.GetTypeId());
			if(listAudio == null)
				return;
			
			// The integer form of Random.Range excludes its upper bound, so a list of 3 names
			// yields an index of 0, 1 or 2.
			int index = UnityEngine.Random.Range(0,listAudio.Count);
			
			string str = listAudio[index];
			// Empty entries and entries equal to "0" are skipped, so that draw plays no sound.
			if(!string.IsNullOrEmpty(str) && str != "0")
			{
				role.PlayAudio(str, 1.0f, false, eRoleAudio.Talk);
			}
		}
	}

    /// <summary>
    /// 获取场景类型
    /// </summary>
    public string GetMapType()
    {
        // Returns the window name of the HUD for the current scene. Normal maps give "fightUI" for
        // the world boss, world and FuMuo sub-types and "cityui" otherwise; other map types give
        // "arenaFightUI" for arena, guild LuanZhan and arena tower maps and "fightUI" otherwise;
        // with no map the result is "cityui".
        CBaseMap map = CGameWorld.GetMap();
        if (map != null)
        {
            if (map.GetMapType() == eMapType.eMapType_Normal)
            {
                eMapTypeSub groupType = map.GetMapTypeSub();
                // 世界Boss
               if (groupType == eMapTypeSub.eMapTypeSub_WorldBoss || groupType == eMapTypeSub.eMapTypeSub_World || groupType == eMapTypeSub.eMapTypeSub_FuMuo)
               {
                    return "fightUI";
               }
               return "cityui";
            }
            else
            {
                // The map is fetched from CGameWorld again here instead of using the local map, so
                // both must be the same loaded map.
                if (CGameWorld.GetMap().IsArenaMap() || CGameWorld.GetMap().IsGuildLuanZhanMap() || CGameWorld.GetMap().IsArenaTowerMap())
                {
                    return "arenaFightUI";
                }
                else
                {
                    return "fightUI";
                }
            }
        }


        return "cityui";
    }

    public void SetNPCRoleId(int num)
    {
        m_npcId = num;
    }

    /// <summary>
    /// Read-once: returns the stored id and resets it to 0.
    /// </summary>
    public int GetRoleId()
    {
        int iNpcId = m_npcId;
        m_npcId = 0;
        return iNpcId;

    }


    #endregion

    #region 屏幕文字


    #region 创建按钮
    //创建按钮
    public GameObject CreateButton(GameObject parent, string mtext, int index, Vector2 bgSize)
    {
        // Shortest overload: axial 0 stacks buttons downward, with the default sprite, atlas, font
        // and dragging.
        return CreateButton(parent, mtext, index, bgSize, 0);
    }

    /// <summary>
    /// Spawns a pooled screen text under the "elements" root. It returns null when the root, prefab
    /// or spawn is missing; the "ScreenText" pool is indexed directly, so it must already exist.
    /// </summary>
    public IcScreenText AddScreenText(eScreenText type, int num, UIWidget.Pivot pivot, float viewportX, float viewportY)
    {
        if (screenTextRoot == null)
        {
            GameObject root = CUtil.FindInChildren(CGameWorld.GetUIManager().gameObject, "elements", true);
            if (root == null)
                return null;
            screenTextRoot = root.transform;
        }

        // Level texts use the Ex prefab, and every other type uses the plain one.
        string prefabName = (type == eScreenText.Level) ? "effects/common/screenTextPrefabEx" :
                                        "effects/common/screenTextPrefab";
        GameObject prefab = CGameWorld.GetResources().GetPrefab(prefabName) as GameObject;
        IcScreenText screenText = null;
        if (prefab != null)
        {
            // The pooled transform is reparented under the root without keeping its world
            // position.
            Transform trans = PoolManager.Pools["ScreenText"].Spawn(prefab.transform);
            if (trans != null)
            {
                CUtil.AddChild(screenTextRoot, trans, false);
                screenText = trans.GetComponent<IcScreenText>();
            }
        }
        if (screenText != null)
        {
            screenText.pivot = pivot;
            // The content string is the numeric enum value, "_0_5_" and num; for an enum value of
            // 2 and num 150 it is "2_0_5_150".
            screenText.content = (int)type + "_0_5_" + num;

            // Viewport coordinates run from 0 to 1 across the UI camera, so (0.5, 0.5) places the
            // text at the screen centre.
            Vector3 pos = UICamera.mainCamera.ViewportToWorldPoint(new Vector3(viewportX, viewportY, 0));
            screenText.cachedTransform.position = pos;
        }
        return screenText;
    }

    /// <summary>
    /// Despawns only transforms that the "ScreenText" pool reports as spawned, so repeated calls
    /// with the same text, or transforms from elsewhere, are ignored.
    /// </summary>
    public void RemoveScreenText(IcScreenText text)
    {
        if (null == text)
        {
            return;
        }

        Transform trans = (text != null) ? text.transform : null;
        if (trans != null && PoolManager.Pools["ScreenText"].IsSpawned(trans))
            PoolManager.Pools["ScreenText"].Despawn(trans);
    }

    #endregion

    /// <summary>
    /// Toggles the floating-text root; before any AddUIText call has found it, this does nothing.
    /// </summary>
    public void ShowUIText(bool bShow)
    {
        if (null != UITextRoot)
        {
            UITextRoot.gameObject.SetActive(bShow);
        }
    }

    /// <summary>
    /// World-position variant. It returns null when the root, the "UIText" pool, the prefab or the
    /// spawn is missing; otherwise it reparents the spawned text under the root and starts it with
    /// the effect and coordinate mode.
    /// </summary>
    public IcUIText AddUIText(string text, Vector3 pos, UITextEffect effect = UITextEffect.LinearUp, Coordinate coord = Coordinate.World)
    {
        if (UITextRoot == null)
        {
            GameObject root = CUtil.FindInChildren(CGameWorld.GetUIManager().gameObject, "UIText",true);
            if (root == null)
                return null;
            UITextRoot = root.transform;
        }

        // Checked with ContainsKey first, so a missing pool gives null instead of failing on the
        // indexer.
        if (!PoolManager.Pools.ContainsKey("UIText"))
            return null;

        GameObject prefab = CGameWorld.GetResources().GetPrefab("effects/uiEffect/UITextPrefab") as GameObject;
        if (prefab != null && UITextRoot != null)
        {
            Transform trans = PoolManager.Pools["UIText"].Spawn(prefab.transform);
            if (trans != null)
            {
                CUtil.AddChild(UITextRoot, trans, false);
                IcUIText uiText = trans.GetComponent<IcUIText>();
                if (uiText != null)
                {
                    uiText.Show(text, pos, effect, coord);
                }
                return uiText;
            }
        }
        return null;
    }

    /// <summary>
    /// Target-following variant with the same lookup and spawn steps as the one above; Show
    /// receives the transform and an offset instead of a fixed position.
    /// </summary>
    public IcUIText AddUIText(string text, Transform target, Vector3 offset, UITextEffect effect = UITextEffect.LinearUp)
    {
        if (UITextRoot == null)
        {
            GameObject root = CUtil.FindInChildren(CGameWorld.GetUIManager().gameObject, "UIText",true);
            if (root == null)
                return null;
            UITextRoot = root.transform;
        }

        if (!PoolManager.Pools.ContainsKey("UIText"))
            return null;

        GameObject prefab = CGameWorld.GetResources().GetPrefab("effects/uiEffect/UITextPrefab") as GameObject;
        if (prefab != null && UITextRoot != null)
        {
            Transform trans = PoolManager.Pools["UIText"].Spawn(prefab.transform);
            if (trans != null)
            {
                CUtil.AddChild(UITextRoot, trans, false);
                IcUIText uiText = trans.GetComponent<IcUIText>();
                if (uiText != null)
                {
                    uiText.Show(text, target, offset, effect);
                }
                return uiText;
            }
        }
        return null;
    }

	//创建按钮（一维）
	//不同按钮背景 不同字体 按拖动滑屏 
    //以高图集为背景 + 字体 隐藏
	public GameObject CreateButton(GameObject parent, string mtext,  int index, Vector2 bgSize, int axial)
	{
		// Defaults: the "icon_hud_hp" sprite from the fight UI atlas, the dynamic font, and
		// dragging enabled.
		return CreateButton(parent, mtext, index, bgSize, axial, "icon_hud_hp", "picData/fightUI/fightUI Atlas", "font/ZH/ZH_dynamicFont", true);
	}

	//创建按钮（一维）
	//不同按钮背景 不同字体 按拖动滑屏 
    //以高图集为背景 + 字体 隐藏
	public GameObject CreateButton(GameObject parent, string mtext, int index, Vector2 bgSize, int axial, string bgSpriteName, string atlas, string font, bool isDrag)
	{	
		// Builds a button under parent, named after its text and on the parent's layer. It has a
		// background sprite, an optional label, a collider sized to the sprite, button, scale and
		// sound components, and a position derived from index.
		GameObject btnObj = NGUITools.AddChild(parent);
		btnObj.layer = parent.layer;
		btnObj.name = mtext;
		
		UISprite bgSprite = NGUITools.AddWidget<UISprite>(btnObj);
		bgSprite.depth = 2;
		// A zero bgSize keeps a Simple sprite at its atlas size; any other size switches to Sliced
		// and stretches the sprite through localScale to that size.
		if (bgSize == Vector2.zero)
		{
			bgSprite.type = UISprite.Type.Simple;
		}
		else 
		{
			bgSprite.type = UISprite.Type.Sliced;
			bgSprite.cachedTransform.localScale = new Vector3(bgSize.x, bgSize.y, 1);
		}
		// Top pivot makes the sprite hang down from the button origin; the collider centre set
		// below at minus half the height matches this.
		bgSprite.pivot = UISprite.Pivot.Top;
		bgSprite.cachedTransform.localPosition = Vector3.zero;
		bgSprite.name = "Background";

		bgSprite.atlas	= CGameWorld.GetResources().GetAtlas(atlas);

		//需从上至下置顶！右对齐
		bgSprite.spriteName = bgSpriteName;

		bgSprite.MakePixelPerfect();

		// The label is added only when the font asset loads, so a wrong font path gives a button
		// with background and no text. The label is placed 10 units below the top and at z -1, in
		// front of the background.
		UIFont uiFont =  (UIFont)Resources.Load(font, typeof(UIFont));
		//背景在图集中高度 > 字体高度
		if (uiFont != null )
		{
			UILabel label = NGUITools.AddWidget<UILabel>(btnObj);
			label.font	= uiFont;
			label.text	= mtext;
			label.pivot = UISprite.Pivot.Top;
			label.cachedTransform.localScale = new Vector3(20, 20, 1);
			label.cachedTransform.localPosition = new Vector3(0, -10, -1);
			label.color = Color.black;
		}

		//Collider		
		BoxCollider collider = NGUITools.AddWidgetCollider(btnObj);
  		// Collider size is taken from the sprite's localScale. With bgSize (200, 60) it is 200 by
  		// 60 and centred at (0, -30, -1), covering the downward-hanging sprite.
  		collider.size	= new Vector3(bgSprite.cachedTransform.localScale.x, bgSprite.cachedTransform.localScale.y, 0);
		collider.center	= new Vector3(0f, -collider.size.y / 2, -1);
		// UIButton tweens the background sprite, not the whole button object.
		btnObj.AddComponent<UIButton>().tweenTarget = bgSprite.gameObject;
		btnObj.AddComponent<UIButtonScale>();
		btnObj.AddComponent<UIButtonSound>();

		if (isDrag)
		{
			// The panel is searched for on the button's own GameObject, so the drag contents are
			// linked only when that object carries a UIDraggablePanel.
			UIDragPanelContents contents = btnObj.AddComponent<UIDragPanelContents>();
			UIDraggablePanel panel = btnObj.GetComponent<UIDraggablePanel>();
			if (contents != null && panel != null)
			{
				contents.draggablePanel = panel;
			}
		}

		// Axial 0 stacks downward by index times the collider height, and any other value lays
		// buttons out to the right by index times the width; with a height of 60, index 3 lands at
		// y = -180.
		if (axial == 0)
		{
			btnObj.transform.localPosition = new Vector3(0, -index * btnObj.GetComponentInChildren<BoxCollider>().size.y, 0);
		}
		else
		{
			btnObj.transform.localPosition = new Vector3(index * btnObj.GetComponentInChildren<BoxCollider>().size.x, 0, 0);
		}
		
		return btnObj;
	}	
	#endregion
	
	#region  UI操作	
	/// <summary>
	/// 隐藏所有界面
	/// </summary>
	public void SetAllPanelDisable()
	{
		// Only active direct children are hidden and recorded; inactive ones are neither touched
		// nor added to the map. With two children of the same name, the later one replaces the
		// earlier entry.
		for(int i=0;i<m_transform.childCount;i++)
		{
			Transform t = m_transform.GetChild(i);
			if(NGUITools.GetActive(t.gameObject))
			{
				if(m_gameobject.ContainsKey(t.name))	
				{
					m_gameobject.Remove(t.name);
				}
				m_gameobject.Add(t.name, t.gameObject); 	
				NGUITools.SetActive(t.gameObject,false);
			}
		}
	}

	/// <summary>
	/// 显示界面
	/// </summary>
	/// <param name="key"></param>
	public void GetShowPanel(string key)
	{
		// Reactivates a child recorded by SetAllPanelDisable; an unknown key only logs an error.
		GameObject go;
        if (m_gameobject.TryGetValue(key, out go))
        {
			NGUITools.SetActive(go, true);
        }
        else
        {
            IcLog.LogError("not exit the panel " + key);
        }

	}

	/// <summary>
	/// 动画界面
	/// </summary>
	/// <param name="go"></param>
	public void ConvertPanelScale(GameObject go)
	{
		// The panel jumps to IcUIDefine.m_fromLeftUp at zero scale and grows to full scale over
		// 0.2 s; its position is not tweened, so it stays at that point.
		go.transform.localScale = Vector3.zero;
		go.transform.localPosition = IcUIDefine.m_fromLeftUp;
        TweenScale.Begin(go, 0.2f, Vector3.one);
	}

    /// <summary>
    /// The panel jumps to v and then slides to (0, 0, -10) over 0.5 s.
    /// </summary>
    public void ConvertPanelPosition(GameObject go, Vector3 v)
    {
        go.transform.localPosition = v;
        TweenPosition.Begin(go, 0.5f, new Vector3(0, 0, -10));
    }

    // 黑屏效果
    public void SetAlpha(Transform tr, float v)
    {
        //遍历下级
        foreach (UISprite sprite in tr.GetComponentsInChildren<UISprite>())
        {
            // Only alpha changes and RGB is kept; the search covers tr itself and its active
            // descendants.
            Color col = sprite.color;
            col.a = v;
            sprite.color = col;
        }
    }

    // 黑屏效果
    public void SetAlpha(Transform tr, float v, bool isCollider, bool reduction = false)
    {
        // Enables or disables every active collider under tr. With reduction true, each sprite is
        // reset to opaque white and v is ignored.
        BoxCollider[] bo = tr.GetComponentsInChildren<BoxCollider>();
        foreach (BoxCollider boxcoll in bo)
        {
            boxcoll.enabled = isCollider;
        }
        //遍历下级
        foreach (UISprite sprite in tr.GetComponentsInChildren<UISprite>())
        {
            // Without reduction only the alpha channel is replaced, as in the two-argument
            // overload.
            if (!reduction)
            {
                Color col = sprite.color;
                col.a = v;
                sprite.color = col;
            }
            else
            {
                sprite.color = new Color(1.0f, 1.0f, 1.0f);
            }
        }
    }

    // 设置颜色
    public void SetColor(Transform tr, bool isCollider, Color col, int childId = -1)
    {
        // Colliders are switched first. childId -1 colours every sprite under tr; any other value
        // colours only the UISprite on the direct child at that index, which must exist and carry
        // a sprite.
        foreach (BoxCollider boxcoll in tr.GetComponentsInChildren<BoxCollider>())
        {
            boxcoll.enabled = isCollider;
        }
        if (childId == -1)
        {
            //遍历下级
            foreach (UISprite sprite in tr.GetComponentsInChildren<UISprite>())
            {
                sprite.color = col;
            }
        }
        else
        {
            // GetChild needs 0 <= childId < tr.childCount.
            UISprite sprite = tr.GetChild(childId).GetComponent<UISprite>();
            sprite.color = col;
        }
    }

    // 界面初始化
    public void InitializeTransform(UISprite buttonDown)
    {
        // Must be called before SetSpriteParent, which returns early while no sprite has been
        // given. The sprite's current local placement is captured here as the one to restore.
        _buttonDownSprite = buttonDown;
        //位置
        buttonDownPosition    = _buttonDownSprite.cachedTransform.localPosition;
        //缩放大小
        buttonDownScale = _buttonDownSprite.cachedTransform.localScale;
    }
    
    // 设置图片
    public void SetSpriteParent(Transform tr)
    {
        // Moves the highlight sprite under tr, restores the placement captured in
        // InitializeTransform, and tints the first label under tr orange.
        if(_buttonDownSprite == null)
        {
            return;
        }
        _buttonDownSprite.cachedTransform.parent = tr;
        //父类坐标 一致
        _buttonDownSprite.cachedTransform.localPosition = buttonDownPosition;
        //常规尺寸
        _buttonDownSprite.cachedTransform.localScale = buttonDownScale;
		// Only the new parent's label is tinted; the label under the previous parent keeps the
		// orange colour unless something else resets it.
		UILabel tmpLabel = tr.GetComponentInChildren<UILabel>();
		if (tmpLabel != null)
        {
            tmpLabel.color = new Color(251.0f / 255, 163.0f / 255, 0);
        }
    }



    #endregion

	#region  UI音效
    // 增加了按钮的点击音效    
	public void PlaySingleSound(string fileName, float volume = 1f, bool loop = false, eAudioType audioType = eAudioType.SoundUI)
	{
		// The first call goes through PlaySound with the given audioType and keeps the returned
		// source; while that source is null, each call tries PlaySound again.
		if (m_singleAudio == null )
		{
			m_singleAudio = PlaySound( fileName,  volume,  loop, audioType );
		}
		else
		{
            m_singleAudio.Stop();
            // Later calls load from the UI audio folder whatever the audioType, so "click" becomes
            // "syncLoad/audio/ui/click". When the clip is missing, the previous sound has already
            // been stopped and only an error is logged.
            string filePath = "syncLoad/audio/ui/" + fileName;
            AudioClip clip = CGameWorld.GetResources().GetAudioClip(filePath);
            if (clip == null)
            {
                IcLog.LogError("Audio asset not found, path =" + filePath);
                return;
            }
            m_singleAudio.audio.clip = clip;
            m_singleAudio.volume = volume;
            m_singleAudio.loop = loop;
            m_singleAudio.Play();
		}
	}

    /// <summary>
    /// Dispatches on audioType: SoundUI goes to PlayUISound, SoundEffect plays at the audio
    /// system's UI root, and any other value is played as music.
    /// </summary>
    public IcAudioSource PlaySound(string fileName, float volume = 1f, bool loop = false, eAudioType audioType = eAudioType.SoundUI)
    {
        IcAudioSource ias = null;
        if (audioType == eAudioType.SoundUI)
        {
            ias = IcAudioSystem.Instance.PlayUISound(fileName, volume, loop);
        }
        else if (audioType == eAudioType.SoundEffect)
        {
            Transform tran = IcAudioSystem.Instance.m_UIRoot;
            ias = IcAudioSystem.Instance.PlayEffect(fileName, tran, volume, loop);
        }
        else 
        {
            ias = IcAudioSystem.Instance.PlayMusic(fileName, volume, loop);
        }
        return ias;
    }
	#endregion

    #region 人物变换保存数据

    /// <summary>
    /// Player and servant ids stored by ChangeHero and resolved back to roles by GetChange.
    /// </summary>
    public long m_playerId { get; set; }

    public long m_servantId { get; set; }

    /// <summary>
    /// Both out roles are assigned even on failure; the result is true only when both ids resolve
    /// to roles.
    /// </summary>
    public bool GetChange(out IcRole player, out IcRole servant)
    {
        player = CGameWorld.GetRoleManager().GetRole(m_playerId);
        servant = CGameWorld.GetRoleManager().GetRole(m_servantId);
        if (player != null && servant != null)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Only stores the ids; no role is looked up until GetChange.
    /// </summary>
    public void ChangeHero(long playerId, long servantId)
    {
        m_playerId = playerId;
        m_servantId = servantId;

    }
    #endregion
    #region UI位置
    public int m_uiPos { get; set; }
    #endregion

    //CityUIManage
    #region 战斗结算界面
    //显示选择界面
    public void ShowRoleFunSelection()
    {
        // Does nothing while the city UI is not active, since the lazy lookup then returns null.
        IcCityUIManager cityui = GetCityUIManager();
        if (null != cityui)
        {
            cityui.RoleFunSelect();
        }

    }
    #region 通关副本统计战斗结算界面
    public int DungeonId { set; get; }

    //显示战斗结算界面
    public void ShowCombatSettlement(int starNum)
    {
        // 解决界面跳转时先隐藏聊天界面
        if (CGameWorld.GetUIManager().IsHasWindow("citychat"))
        {
            // The chat window is deleted first, so its DeleteWindow also turns the background off
            // before the settlement window opens.
            instance.DeleteWindow("citychat");
        }

        // Hides the current HUD, then stacks the settlement window (bol false) on the existing
        // window list.
        Instance.SetWindow(Instance.GetMapType(), false);
        Instance.ShowWindow("combatsettlement", EWindowOpenType.EWT_LeftUp, false);
	
  		// The star count is passed on, and RemainCountDown is read only once the settlement UI is
  		// found, so a value set in the meantime is the one used.
  		StartCoroutine(UpdateRemainCountDown(starNum));
    }

    //更新战斗剩余战斗时间
    IEnumerator UpdateRemainCountDown(int starNum)
    {
        // Polls each frame until the settlement UI appears or 5 s of summed deltaTime pass, which
        // is about 300 frames at 60 fps; on timeout it gives up without any message.
        IcCombatSettlementUI combatSettlement = GetComponentInChildren<IcCombatSettlementUI>();
        if (combatSettlement != null)
        {
            combatSettlement.CalResult(RemainCountDown, starNum);
        }
        else
        {
            // The same wait-up-to-five-seconds loop is repeated in the coroutines of the channel
            // region below.
            float timeOut = 5.0f;
            float acTime = 0.0f;
            while (combatSettlement == null && acTime < timeOut)
            {
                yield return null;
                acTime += Time.deltaTime;
                combatSettlement = GetComponentInChildren<IcCombatSettlementUI>();
            }
            if (combatSettlement != null)
            {
                combatSettlement.CalResult(RemainCountDown, starNum);
            }
        }
    }
    #endregion
    // 活动类型
    public eMapTypeSub MapSubType
    {
        get;
        set;
    }

    //是否在胜利区
    public bool IsWin
    {
        get
        {
            return m_isWin;
        }
        set
        {
            m_isWin = value;
        }
    }

    private bool m_isWin = false;

    //显示倒计时
    public int CountDown
    {
        get;
        set;
    }

    //剩余时间
    public int RemainCountDown
    {
        get;
        set;
    }

    //记录战斗时间
    public int FightAllTime
    {
        get;
        set;
    }

    /// <summary>
    /// Takes a pre-fight snapshot into m_OldFightData for the settlement screen, which reads it
    /// back through GetOldFightData. It clears first, so slots without a servant stay at level 0
    /// and exp 0. MainRole must exist, and the role array must hold at least three entries.
    /// </summary>
    public void SaveOldFightData(bool bSaoDang = false)
    {
        ClearOldFightData();
        IcPlayer pl = CGameWorld.MainRole();
        m_OldFightData.m_iOldGold = pl.GetSaveAttr((int)PlayerAttr.ePA_Money);
        IcRole role = null;
        // bSaoDang reads the ZhenServant line-up instead of the FightServant one, for slots 0 to
        // 2.
        for (int i = 0; i < 3; ++i)
        {
            if (bSaoDang)
            {
                role = pl.GetZhenServant(i);
            }
            else
            {
                role = pl.GetFightServant(i);
            }
            if (role != null)
            {
                m_OldFightData.m_oRoles[i].Lvl = role.GetAttr((int)RoleAttr.eRA_Level);
                m_OldFightData.m_oRoles[i].Exp = role.GetAttr((int)RoleAttr.eRA_Exp);
            }
        }
    }

    /// <summary>
    /// Returns the snapshot from the last SaveOldFightData; before any save it holds the initial
    /// values.
    /// </summary>
    public stOldFightData GetOldFightData()
    {
        return m_OldFightData;
    }

    /// <summary>
    /// Zeroes gold and the first three role entries.
    /// </summary>
    private void ClearOldFightData()
    {
        m_OldFightData.m_iOldGold = 0;
        for (int i = 0; i < 3; ++i)
        {
            m_OldFightData.m_oRoles[i].Lvl = 0;
            m_OldFightData.m_oRoles[i].Exp = 0;
        }
    }
    #endregion //战斗结算界面

    #region MyRegion
    /// <summary>
    /// 任务副本Id
    /// </summary>
    public int TaskMapId { get; set; }

    #endregion

    #region 世界地图
    /// <summary>
    /// 世界地图是否已打开
    /// </summary>
    public bool IsOpenWorldMap { get; set; }

    /// <summary>
    /// 打开世界地图
    /// </summary>
    public void OpenWorldMap(string str)
    {
        // Hides the HUD and stacks the map window without clearing the list. It then turns the
        // background off, plays the map button sound through the single channel (stopping any
        // earlier one) and opens the world map.
        Instance.SetWindow(Instance.GetMapType(), false);
        Instance.ShowWindow(str, EWindowOpenType.EWT_LeftUp, false);
        Instance.SetGameBackground(0, false);
        Instance.PlaySingleSound(IcAudioData.Query("mapbutton"), 1f, false, eAudioType.SoundUI);
        IcWorldMap.instance.Open();
    }

    /// <summary>
    /// 打开镇妖塔地图
    /// </summary>
    /// <param name="str"></param>
    public void OpenArenaTowerUI(string str)
    {
        // Same steps as OpenWorldMap, but with EWT_Left and the arena tower opened at the end.
        Instance.SetWindow(Instance.GetMapType(), false);
        Instance.ShowWindow(str, EWindowOpenType.EWT_Left, false);
        Instance.SetGameBackground(0, false);
        Instance.PlaySingleSound(IcAudioData.Query("mapbutton"), 1f, false, eAudioType.SoundUI);
        IcArenaTower.Instance.Open();
    }

    #endregion

    #region NPC任务指引
    /// <summary>
    /// 副本任务ID值
    /// </summary>
    private int m_historyDungeonId = -1;
    /// <summary>
    /// Writable from outside but readable only inside this class; -1 means no dungeon is
    /// remembered.
    /// </summary>
    public int HistoryDungeonId 
    {
        private get { return m_historyDungeonId; }
        set { m_historyDungeonId = value; }
    }

    /// <summary>
    /// Acts only when the player is back on a normal map.
    /// </summary>
    public void GoToNpcFromDungeon()
    {
        if (CGameWorld.GetMap() == null || CGameWorld.GetMap().GetMapType() != eMapType.eMapType_Normal)
        {
            return;
        }
        // The remembered dungeon must map to a non-normal map setting; otherwise the id is kept
        // and nothing happens.
        IcMapSetting setMap = CGameWorld.GetSceneManager().GetMapSettingByDungeonId(HistoryDungeonId);
        if (setMap == null || setMap.mapType == eMapType.eMapType_Normal)
        {
            return;
        }

        // The first slot of the current-task list must exist; a null task there also leaves the id
        // unchanged.
        IcTask nowTask = CGameWorld.GetTaskManager().m_pNowDoTask[0];
        if (nowTask == null)
        {
            return;
        }
        // Cleared before the finished check, so the navigation is tried at most once for each id
        // set, whether or not the task is finished.
        HistoryDungeonId = -1;
        if (CGameWorld.GetTaskManager().IsNowTask(nowTask.m_id) && nowTask.CheckFinished())
        {
            CGameWorld.GetTaskManager().GoToNpc(nowTask);
			return;
        }

    }

    public bool TaskFinished { get; set; }

    public bool TaskStarted { get; set; }
    #endregion

    #region 任务界面轨迹特效

    #region 创建向导箭头
    /// <summary>
    /// Prefab for the task-state arrow, assigned in the inspector; Start instantiates it through
    /// InitTaskState.
    /// </summary>
    [SerializeField]
    private GameObject m_taskStateTemp;
    /// <summary>
    /// Instance created from the prefab; while it is null, TaskStateUI returns null and the setters
    /// below do nothing.
    /// </summary>
    private GameObject m_taskStaeObj;
    /// <summary>
    /// Adds the prefab under this object at z -10, in front of the UI; with no prefab assigned,
    /// nothing is created.
    /// </summary>
    private void InitTaskState()
    {
        if (m_taskStateTemp != null)
        {
            m_taskStaeObj = CUtil.AddChild(this.gameObject, m_taskStateTemp);
            m_taskStaeObj.transform.localPosition = new Vector3(0f, 0f, -10.0f);
        }
    }
    private IcTaskStateUI m_taskStateUI = null;
    /// <summary>
    /// Returns null until InitTaskState has created the object; otherwise it returns the
    /// IcTaskStateUI on that object.
    /// </summary>
    private IcTaskStateUI TaskStateUI 
    {
        get 
        {
            if (m_taskStaeObj == null)
            {
                return null;
            }
            if (m_taskStateUI == null)
            {
                return m_taskStaeObj.GetComponent<IcTaskStateUI>();
            }
            else
            {
                return m_taskStateUI;
            }
        }
    }
    #endregion

    // Use this for initialization
    void Start()
    {
        // The background texture lookup and the task-state object creation both wait until Start,
        // so calls that depend on them are ignored before then.
        m_texture = GetComponentInChildren<UITexture>();
        InitTaskState();
    }

    /// <summary>
    /// 设置任务状态图
    /// </summary>
    /// <param name="state"></param>
    public void SetTaskStateUIIconState(string state)
    {
        // Forwarded only once the task-state object exists.
        if (TaskStateUI != null)
        {
            TaskStateUI.SetIconState(state);
        }
    }

    /// <summary>
    /// 设置自动寻路状态显示
    /// </summary>
    /// <param name="isShow"></param>
    public void SetTaskStateUIAutoRout(bool isShow)
    {
        // The flag is recorded only when the task-state UI exists, so TaskStateAutoRoutEnable
        // keeps its old value if this is called before Start.
        if (TaskStateUI != null)
        {
            TaskStateAutoRoutEnable = isShow;
            TaskStateUI.SetAutoRout(isShow);
        }
    }

    public bool TaskStateAutoRoutEnable
    {
        get;
        set;
    }

    // 自动寻路状态显示
    private IEnumerator UpdateAutoRoutState(bool isShow)
    {
        yield return new WaitForSeconds(0.5f);
        TaskStateUI.SetAutoRout(isShow);
    }

    #endregion
    #region 代理监听

    /// <summary>
    /// Backing store for the read-once string passed through OnString.
    /// </summary>
    private string DelegateString
    {
        get;
        set;
    }

    private void OnStringDelegate(string str)
    {
        DelegateString = str;
    }

    /// <summary>
    /// Read-once: returns the stored string and clears it. After OnString("abc"), the first call
    /// gives "abc" and true, and the second gives "" and false.
    /// </summary>
    public bool GetStringDelegate(out string str)
    {
        str = DelegateString;
        DelegateString = string.Empty;
        return !string.IsNullOrEmpty(str);
    }

    #endregion

    #region 指引tip
    public void UpdateEquipRole(IcRole role)
    {
        if (role == null)
        {
            return;
        }
        // A null role or one rejected by TrySetFightRole changes nothing, and the switch flag is
        // not set.
        if (!CGameWorld.TrySetFightRole(role))
        {
            return;
        }

        // 在线支持设置默认角色，否则本地设置
        if (CGameWorld.IsGameOnline()
            && CGameWorld.GetMap() != null
            && !CGameWorld.GetMap().IsClientDungeonMap())
        {
            // When online and outside a client dungeon map, the change goes to the server by data
            // id; otherwise the fight role is set locally.
            CGameWorld.GetRoleManager().SendChangeFightServant(role.m_iDataId);
        }
        else
        {
            CGameWorld.SetFightRole(role, true);
        }
        // Set in both branches, after the request or the local change.
        CGameWorld.GetGameHandler().m_bSwitchHeroByUI = true;
    }
    #endregion

    #region 复活

    //复活界面
    public void ShowResurrePanel()
    {
        // With a map loaded, this closes chat, plays the lose sound, hides the HUD and opens the
        // resurrect window for the map type. Without a map none of this happens, but the new-guide
        // skip below still runs.
        CBaseMap map = CGameWorld.GetMap();
        if (map != null)
        {
            if (CGameWorld.GetUIManager().IsHasWindow("citychat"))
            {
                instance.DeleteWindow("citychat");
            }
            Instance.PlaySingleSound(IcAudioData.Query("losetask"), 1.0f, false, eAudioType.SoundUI);
            Instance.SetWindow(Instance.GetMapType(), false);
            // World boss maps use their own resurrect panel and also call ByDaDuan on the crystal
            // fight UI when one is registered.
            if (map.IsWorldBossMap())
            {
                Instance.ShowWindow("worldBossResurrectPanel", EWindowOpenType.EWT_None, false);
                if (Instance.CrystalFightUI != null)
                {
                    Instance.CrystalFightUI.ByDaDuan();
                }
            }
            else
            {
                 Instance.ShowWindow("resurrectpanel", EWindowOpenType.EWT_None, false);
            }
        }

        // During the new-player guide the skip button is triggered with a null sender;
        // IcNewGuideManagerUI.Instance must exist.
        if (IcNewGuideManagerUI.Instance.IsInNewGuild)
        {
            IcNewGuideManagerUI.Instance.OnTriggerSkipButton(null);
        }
    }
    #endregion

    #region GuildManider

    /// <summary>
    /// Creates the manager on first read and returns the same one afterwards.
    /// </summary>
    public IcDemoUIManage GuildManager
    {
        get
        {
            if (m_guildManager == null)
            {
                m_guildManager = new IcDemoUIManage();
            }
            return m_guildManager;
        }
    }

    public int OnRoleEquip
    {
        get;
        set;
    }

    public bool IsSellMore
    {
        get
        {
            return m_isSellMore;
        }
        set
        {
            m_isSellMore = value;
        }
    }
    #endregion

    #region 数据处理
    /// <summary>
    /// 获取队伍信息
    /// </summary>
    /// <returns></returns>
    public IcTeamPanelManage TeamManager
    {
        // Searches on every read and returns null while no IcTeamPanelManage is active under this
        // object.
        get
        {
            return GetComponentInChildren<IcTeamPanelManage>();
        }
    }
    #endregion

    #region 特效相关
    // 获得特效
    public void SetAwardEffect(int iExp)
    {
        // The local named gameObject hides the inherited property, which is why the parent is
        // written as this.gameObject. The effect is placed at (0, 100, -100) in front of the UI.
        GameObject gameObject = Resources.Load("ui/effect/award_effect") as GameObject;
        if (gameObject != null)
        {
            GameObject go = CUtil.AddChild(this.gameObject, gameObject);
            go.transform.localPosition = new Vector3(0.0f, 100.0f, -100.0f);
            // Destroys the effect one second later; a failed Resources.Load shows nothing.
            StartCoroutine(EffectCoroutine(go));
        }
    }

    IEnumerator EffectCoroutine(GameObject go)
    {
        yield return new WaitForSeconds(1.0f);
        CUtil.Destroy(go);
    }
    #endregion
    #region
    public string FightDeadChoose
    {
        get;
        set;
    }

    public int FightLandId
    {
        get;
        set;
    }

    public bool FightDeadChooseEnable
    {
        get;
        set;
    }
    #endregion

    #region 获得物品逻辑处理
    /// <summary>
    /// When false, gains on normal maps are not queued as popups; messages on other map types still
    /// go to chat.
    /// </summary>
    public bool IsShowItemChange = true;

    /// <summary>
    /// Items judged better than what a line-up servant wears in that slot, kept sorted with
    /// IcHeroEquipManage.Compare after each addition.
    /// </summary>
    public List<CIsObject> m_newItemList = new List<CIsObject>();

    //类型是物品
    public void ShowItemNumChange(CIsObject pObject, int iNum)
    {
        // Null objects, counts below 1 and objects with no item part are ignored. The message
        // itself goes through the CIsItem overload before the better-gear check.
        if (pObject == null || iNum < 1)
        {
            return;
        }
        CIsItem isItem = pObject.QueryItem();
        if (isItem == null)
        { return; }
        ShowItemNumChange(isItem, iNum);

        //宠物蛋
        if (!IcNewGuideManagerUI.Instance.IsInNewGuild && (int)isItem.m_eType < 64 && isItem.m_eType != EIsType.EIS_PET_EGG)
        {
            // Outside the guide, and only for item types below 64 that are not pet eggs, the three
            // ZhenServant slots are checked in order.
            for(int i = 0; i < 3; ++i)
            {
                IcRole role = CGameWorld.MainRole().GetZhenServant(i);
                if (role == null)
                {
                    continue;
                }
                // A negative Compare against the item in the same part marks it as better. The
                // first servant that can use it causes one addition and a return, so each call
                // adds at most once, though the same object can be added again on a later call.
                if(isItem.CanUseByMetier(role) && IcHeroEquipManage.Compare(pObject, role.GetEquipBox().FindPetItemByPort( isItem.m_ePart)) < 0)
                {
                    m_newItemList.Add(pObject);
                    m_newItemList.Sort(IcHeroEquipManage.Compare);
                    return;
                }
            }
        }
    }

    //获得物品
    public void ShowItemNumChange(CIsItem pItem, int iNum)
    {
        if (pItem == null || iNum < 1)
        {
            return;
        }
        if (CGameWorld.GetMap() == null)
        {
            return;
        }
        // On normal maps the first matching branch wins, in this order: LiBao registered (an award
        // animation only on its ChengJiu panel, otherwise silence), then QiRi, Charge, world map,
        // lottery and OpActivity registered (silence), then the make panel (award animation), then
        // IsShowItemChange false (silence), and finally the popup queue.
        if (CGameWorld.GetMap().GetMapType() == eMapType.eMapType_Normal)
        {
            //成就界面
            if (LiBaoManage != null)
            {
                // The return after this block covers both cases, so with LiBao registered nothing
                // reaches the popup queue.
                if (LiBaoManage.IsChengJiuPanel())
                {
                    IcGetSingerAward icGetSingerAward = IcGetSingerAward.CreateInstance();
                    if (icGetSingerAward != null)
                    {
                        if (CGameWorld.GetItemManager().Search(pItem.m_iItemID) != null)
                        {
                            // The item id is passed negated, so id 2001 is sent as -2001. The
                            // award is set only when the item manager knows the id, but the
                            // animation plays either way.
                            icGetSingerAward.SetAward((int)EAwardType.eAward_Item, (0 - pItem.m_iItemID), iNum);
                        }
                        icGetSingerAward.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);
                    }
                }
                return;
            }
            else if (null != QiRiActivityManage)
            {
                return;
            }
			else if (ChargeManage != null)
			{
				return;
			}
            else if (WorldMapUIManage != null)
            {
                return;
            }
            else if (LotteryUIManage != null)
            {
                return;
            }
            else if (OpActivityManage != null)
            {
                return;
            }
            else if (null != MakePanelManage)
            {
                // Unlike the ChengJiu branch, the award is set without checking the item manager.
                IcGetSingerAward icGetSingerAward = IcGetSingerAward.CreateInstance();
                if (icGetSingerAward != null)
                {
                    icGetSingerAward.SetAward((int)EAwardType.eAward_Item, (0 - pItem.m_iItemID), iNum);
                    icGetSingerAward.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);
                }
                return;
            }
            else if (!IsShowItemChange)
            {
                return;
            }
            // The localized "AddItemNum" template is filled with the quality-coloured name and the
            // count.
            IcMessageQueue.PushMessage(string.Format(Language.Get("AddItemNum"), pItem.QualityName, iNum));
        }
        else
        {
            // Off normal maps the same text goes to chat under the system sender name.
            IcChatUIData.PushMessage(string.Format(Language.Get("AddItemNum"), pItem.QualityName, iNum), Language.Get("Hero_System"));

            // Random maps also record the gain in the item collection.
            if (CGameWorld.GetMap() != null && CGameWorld.GetMap().IsRandomMap())
            {
                CGameWorld.GetItemCollection().AddItem(pItem.m_iItemID, iNum);
            }
        }
    }

    //类型是经验
    public void ShowExpAdd(int iNum, string roleName = "")
    {
        // Counts below 1 are ignored.
        if (iNum < 1)
        {
            return;
        }

        // With a role name, the localized text is wrapped in NGUI colour markup; name "A" and 50
        // exp give "[[00ffff] A [-]" followed by the filled "AddExp" text and "]".
        string str = string.Empty;
        if (string.IsNullOrEmpty(roleName)) {
            str = string.Format(Language.Get("AddExp"), iNum);
        } else {
            str = string.Format("[[00ffff] {0} [-]{1}]", roleName, string.Format(Language.Get("AddExp"), iNum));
        }
        // The map is not null-checked here, so a map must be loaded before calling.
        CBaseMap cbm = CGameWorld.GetMap();
        if (cbm.GetMapType() == eMapType.eMapType_Normal && !cbm.IsWorldBossMap())
        {
            if (null != WorldMapUIManage)
            {
                return;
            }

            if (!IsShowItemChange)
            {
                return;
            }
            IcMessageQueue.PushMessage(str);
        }
        else
        {
            IcChatUIData.PushMessage(str, Language.Get("Hero_System"));
        }

    }

    public void ShowSaveAttrAdd(int iIndex, int iNum)
    {
        if (iNum < 1)
        {
            return;
        }
        string str = string.Empty;
        EAwardType eAwardType = EAwardType.eAward_None;
        // Maps the attribute index to a localized template and award type; for example, ePA_Money
        // with 500 gives the "AddMoney" text and eAward_Money. Indices not listed return at once.
        switch (iIndex)
        {
            case (int)PlayerAttr.ePA_Money:
                {
                    str = string.Format(Language.Get("AddMoney"), iNum);
                    eAwardType = EAwardType.eAward_Money;
                }
                break;
            case (int)PlayerAttr.ePA_GuanKaStar:
                {
                    str = string.Format(Language.Get("AddGuanKaStar"), iNum);
                    eAwardType = EAwardType.eAward_Star;
                }
                break;
            case (int)PlayerAttr.ePA_CourageMoney:
                {
                    str = string.Format(Language.Get("AddCourageMoney"), iNum);
                    eAwardType = EAwardType.eAward_Courage;
                }
                break;
            case (int)PlayerAttr.ePA_ShengWang:
                {
                    str = string.Format(Language.Get("AddShengWang"), iNum);
                    eAwardType = EAwardType.eAward_ShengWang;
                }
                break;
            case (int)PlayerAttr.ePA_ZhanXun:
                {
                    str = string.Format(Language.Get("AddZhanXun"), iNum);
                    eAwardType = EAwardType.eAward_ZhanXun;
                }
                break;
            case (int)PlayerAttr.ePA_RongYu:
                {
                    str = string.Format(Language.Get("AddRongYu"), iNum);
                    eAwardType = EAwardType.eAward_RongYu;
                }
                break;
            case (int)PlayerAttr.ePA_GongXian:
                {
                    str = string.Format(Language.Get("AddGuildGongXian"), iNum);
                    eAwardType = EAwardType.eAward_GongXian;
                }
                break;
            case (int)PlayerAttr.ePA_FengMoShi:
                {
                    str = string.Format(Language.Get("AddFengMoShi"), iNum);
                    eAwardType = EAwardType.eAward_Feng_Stone;
                }
                break;
            default:
                {
                    return;
                }
        }

        // Can only be hit when a localized template formats to an empty string.
        if (str == string.Empty)
        {
            return;
        }

        if (CGameWorld.GetMap() == null)
        {
            return;
        }

        // Same routing as the item overload, except that lottery and make panels are not checked.
        if (CGameWorld.GetMap().GetMapType() == eMapType.eMapType_Normal)
        {
            //成就界面
            if (LiBaoManage != null)
            {
                if (LiBaoManage.IsChengJiuPanel())
                {
                    IcGetSingerAward icGetSingerAward = IcGetSingerAward.CreateInstance();
                    if (icGetSingerAward != null)
                    {
                        // Currency awards pass 0 first and the award type second, where item
                        // awards pass the item award type and the negated id.
                        icGetSingerAward.SetAward(0, (int)eAwardType, iNum);
                        icGetSingerAward.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);
                    }
                }
                return;
            }
            else if (null != QiRiActivityManage)
            {
                return;
            }
			else if (ChargeManage != null)
			{
				return;
			}
            else if (WorldMapUIManage != null)
            {
                return;
            }
            else if (OpActivityManage != null)
            {
                return;
            }
            else if (!IsShowItemChange)
            {
                return;
            }
            IcMessageQueue.PushMessage(str);
        }
        else
        {
            IcChatUIData.PushMessage(str, Language.Get("Hero_System"));
        }
    }
    #endregion

    #region 通道
    // UI通道
    // 切换界面至主城
    public IEnumerator HeroUiCoroutine(int iIndex)
    {
        // Acts immediately when the hero UI is registered, or else waits up to 5 s for it. Only
        // ePA_Friendly leads to ClickShowFriendly; any other index just ends.
        IcHeroUiManage manager = Instance.HeroUiManage;
        if (manager != null)
        {
            if (iIndex == (int)PlayerAttr.ePA_Friendly)
            {
                manager.ClickShowFriendly();
            }
        }
        else
        {
            float timeOut = 5.0f;
            float acTime = 0.0f;
            while (manager == null && acTime < timeOut)
            {
                yield return null;
                acTime += Time.deltaTime;
                manager = Instance.HeroUiManage;
            }
            if (manager != null && iIndex == (int)PlayerAttr.ePA_Friendly)
            {
                manager.ClickShowFriendly();
            }
        }
    }

    // 切换界面至主城
    public IEnumerator HeroUiCoroutine(EIsType str)
    {
        // Same wait as the int overload, keyed on EIS_FAVOR instead of an attribute index.
        IcHeroUiManage manager = Instance.HeroUiManage;
        if (manager != null)
        {
            if (str == EIsType.EIS_FAVOR)
            {
                manager.ClickShowFriendly();
            }
        }
        else
        {
            float timeOut = 5.0f;
            float acTime = 0.0f;
            while (manager == null && acTime < timeOut)
            {
                yield return null;
                acTime += Time.deltaTime;
                manager = Instance.HeroUiManage;
            }
            if (manager != null && str == EIsType.EIS_FAVOR)
            {
                manager.ClickShowFriendly();
            }
        }
    }

    // 通过道具强化
    public IEnumerator MakeUiCoroutine(int iIndex)
    {
        // ePA_XiLian opens the wash view and ePA_MingKe the transfer view, both with no role or
        // item; other indices do nothing once the manager is found.
        IcMakeItemManage manager = Instance.MakeItemManage;
        if (manager != null)
        {
            if (iIndex == (int)PlayerAttr.ePA_XiLian)
            {
                manager.ShowWashsUi(null, null);
            }
            else if (iIndex == (int)PlayerAttr.ePA_MingKe)
            {
                manager.ShowTranferUi(null, null);
            }
        }
        else
        {
            float timeOut = 5.0f;
            float acTime = 0.0f;
            while (manager == null && acTime < timeOut)
            {
                yield return null;
                acTime += Time.deltaTime;
                manager = Instance.MakeItemManage;
            }
            if (manager != null)
            {
                if (iIndex == (int)PlayerAttr.ePA_XiLian)
                {
                    manager.ShowWashsUi(null, null);
                }
                else if (iIndex == (int)PlayerAttr.ePA_MingKe)
                {
                    manager.ShowTranferUi(null, null);
                }
            }
        }
    }

    // 通过道具强化
    public IEnumerator MakeUiCoroutine(EIsType str, IcRole pRole, CIsObject pItem)
    {
        // EIS_POLISHED opens the wash view and EIS_MINGKE the transfer view; every other type
        // falls to the strengthen view, all with the given role and item.
        IcMakeItemManage manager = Instance.MakeItemManage;
        if (manager != null)
        {
            if (str == EIsType.EIS_POLISHED)
            {
                manager.ShowWashsUi(pRole, pItem);
            }
            else if (str == EIsType.EIS_MINGKE)
            {
                manager.ShowTranferUi(pRole, pItem);
            }
            else
            {
                manager.ShowStrengthUi(pRole, pItem);
            }
        }
        else
        {
            float timeOut = 5.0f;
            float acTime = 0.0f;
            while (manager == null && acTime < timeOut)
            {
                yield return null;
                acTime += Time.deltaTime;
                manager = Instance.MakeItemManage;
            }
            if (manager != null)
            {

                if (str == EIsType.EIS_POLISHED)
                {
                    manager.ShowWashsUi(pRole, pItem);
                }
                else if (str == EIsType.EIS_MINGKE)
                {
                    manager.ShowTranferUi(pRole, pItem);
                }
                else
                {
                    manager.ShowStrengthUi(pRole, pItem);
                }
            }
        }
    }

    // 活动界面
    public IEnumerator ActivityUiCoroutine()
    {
        // MapSubType is read when the manager is found; only the two TiaoZhan sub-types open the
        // challenge view.
        IcActivityPanelManager manager = Instance.ActivityManage;
        if (manager != null)
        {
            if (MapSubType == eMapTypeSub.eMapTypeSub_TiaoZhan_Demon || MapSubType == eMapTypeSub.eMapTypeSub_TiaoZhan_Hero)
            {
                manager.TriggerActivityTiaoZhan(null);
            }
        }
        else
        {
            float timeOut = 5.0f;
            float acTime = 0.0f;
            while (manager == null && acTime < timeOut)
            {
                yield return null;
                acTime += Time.deltaTime;
                manager = Instance.ActivityManage;
            }
            if (manager != null)
            {
                if (MapSubType == eMapTypeSub.eMapTypeSub_TiaoZhan_Demon || MapSubType == eMapTypeSub.eMapTypeSub_TiaoZhan_Hero)// 挑战界面
                {
                    manager.TriggerActivityTiaoZhan(null);
                }
            }
        }
    }

    // 活动界面
    public IEnumerator ActivityMaterialDefaultCoroutine(int index)
    {
        // The activity window is shown first, stacked without clearing, so its manager can
        // register while this coroutine polls; then SetEffect receives index.
        Instance.ShowWindow("activitypanel", EWindowOpenType.EWT_None, false);
        IcActivityPanelManager manager = Instance.ActivityManage;
        if (manager != null)
        {
            manager.SetEffect(index);
        }
        else
        {
            float timeOut = 5.0f;
            float acTime = 0.0f;
            while (manager == null && acTime < timeOut)
            {
                yield return null;
                acTime += Time.deltaTime;
                manager = Instance.ActivityManage;
            }
            if (manager != null)
            {
                manager.SetEffect(index);
            }
        }
    }

    // 活动界面
    public IEnumerator LiBaoCoroutine()
    {
        // After the wait, the DengLu button handler is triggered on the LiBao manager.
        IcLibaoPanelManager manager = Instance.LiBaoManage;
        if (manager != null)
        {
            manager.OnTriggerDengLuButton();
        }
        else
        {
            float timeOut = 5.0f;
            float acTime = 0.0f;
            while (manager == null && acTime < timeOut)
            {
                yield return null;
                acTime += Time.deltaTime;
                manager = Instance.LiBaoManage;
            }
            if (manager != null)
            {
                manager.OnTriggerDengLuButton();
            }
        }
    }
    #endregion

    public bool IsRoleLevelUp
    {
        get;
        set;
    }

    public bool IsCanSkill()
    {
        // Skills unlock at level 10: level 9 returns false and level 10 returns true. MainRole
        // must exist.
        int iLv = CGameWorld.MainRole().GetSaveAttr((int)PlayerAttr.ePA_Level);
        if (iLv < 10)
        {
            return false;
        }
        
        return true;
        
    }
    //可进阶
    public bool IsCanAdvance()
    {
        //等级
        int iLvLimit = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_RoleJinJie);
        // The main role must first reach the JinJie panel's level limit; after that, any of the
        // three ZhenServant slots that can advance makes the result true.
        if (CGameWorld.MainRole().GetLevel() < iLvLimit)
        {
            return false;
        }

        for (int i = 0; i < 3; ++i)
        {
            IcRole pRole = CGameWorld.MainRole().GetZhenServant(i);
            if (pRole != null && pRole.IsCanAdvance())
            {
                return true;
            }
        }

        return false;
    }

    public bool StrengthTip
    {
        get;
        set;
    }

    #region 点击跳转后的异常处理
    //清理界面
    public void ClearUIForReconnect()
    {
        //判断背包、强化、布阵前界面
        if (null != ActivityManage)
        {
            // Closes the challenge view if the activity manager is registered, and the arena tower
            // panel if the tower reports itself open.
            ActivityManage.CloseChallenge();
        }
        if (IcArenaTower.Instance.isOpen)
        {
            IcArenaTowerPanel.Instance.OnClose();
        }
    }

    //背包
    public bool IsBackPackConnected()
    {
        // A panel counts as connected while its manager is registered; Connect opens the window
        // only when it is not, Disconnect deletes it only when it is, and Reconnection switches
        // between the two.
        return null != HeroEquipManage ? true : false;
    }

    public void DisConnectBackPack()
    {
        if (IsBackPackConnected())
        {
            Instance.DeleteWindow("equippanel");
        }
    }

    /// <summary>
    /// Hides the current HUD first, so the equip panel opens stacked on the existing window list.
    /// </summary>
    public void ConnectBackPack()
    {
        if (!IsBackPackConnected())
        {
            Instance.SetWindow(Instance.GetMapType(), false);
            Instance.ShowWindow("equippanel", EWindowOpenType.EWT_None, false);
        }
    }

    /// <summary>
    /// Toggles the equip panel: deletes it when open and opens it otherwise.
    /// </summary>
    public void ReconnectionBackPack()
    {
        if (IsBackPackConnected())
        {
            Instance.DeleteWindow("equippanel");
        }
        else
        {
            Instance.SetWindow(Instance.GetMapType(), false);
            Instance.ShowWindow("equippanel", EWindowOpenType.EWT_None, false);
        }
    }

    //强化
    public bool IsMakeConnected()
    {
        // Same pattern for the make panel, with the window name "makenewpanel".
        return null != MakeItemManage ? true : false;
    }
    
    public void DisConnectMake()
    {
        if (IsMakeConnected())
        {
            Instance.DeleteWindow("makenewpanel");
        }
    }

    public void ConnectMake()
    {
        if (!IsMakeConnected())
        {
            Instance.SetWindow(Instance.GetMapType(), false);
            Instance.ShowWindow("makenewpanel", EWindowOpenType.EWT_None, false);
        }
    }

    public void ReconnectionMake()
    {
        if (IsMakeConnected())
        {
            Instance.DeleteWindow("makenewpanel");
        }
        else
        {
            Instance.SetWindow(Instance.GetMapType(), false);
            Instance.ShowWindow("makenewpanel", EWindowOpenType.EWT_None, false);
        }
    }
    
    //布阵前
    public bool IsPreparingConnected()
    {
        // Uses the lazy IcPreparingUI lookup, so the zhenpanel counts as connected only while such
        // a component is active or still cached.
        return null != GetPreParManager() ? true : false;
    }

    public void DisConnectPreparing()
    {
        if (IsPreparingConnected())
        {
            Instance.DeleteWindow("zhenpanel");
        }
    }

    public void ConnectPreparing()
    {
        if (!IsPreparingConnected())
        {
            Instance.SetWindow(Instance.GetMapType(), false);
            Instance.ShowWindow("zhenpanel", EWindowOpenType.EWT_None, false);
        }
    }

    public void ReconnectionPreparing()
    {
        if (IsPreparingConnected())
        {
            Instance.DeleteWindow("zhenpanel");
        }
        else
        {
            Instance.SetWindow(Instance.GetMapType(), false);
            Instance.ShowWindow("zhenpanel", EWindowOpenType.EWT_None, false);
        }
    }
    #endregion

    #region 申请加入帮派检测器
    /// <summary>
    /// Runs the guild check every frame; the regulator inside decides when it actually does work.
    /// </summary>
    void Update()
    {
        SetTimeTip();
    }

    /// <summary>
    /// Checks server time against the TuanZhan begin time and asks for XinYang city info once it
    /// has passed.
    /// </summary>
    void SetTimeTip()
    {
        // The regulator, constructed with 5, gates the work; while it is not ready, the frame does
        // nothing.
        if (m_regulator != null && m_regulator.IsReady())
        {
            m_dateTime = CGameWorld.GetApp().GetServerTime();
            int hour = m_dateTime.Hour;
            int minite = m_dateTime.Minute;

            // The TuanZhan info is looked up once, by the EMD_TuanZhan value used as an id, and
            // then reused.
            if (m_tuanZhanInfo == null)
            {
                int id = (int)EMaterialDefault.EMD_TuanZhan;
                m_tuanZhanInfo = CGameWorld.GetSceneManager().FindTuanZhanInfo(id);
            }

            // Server time is encoded as hhmm, so 20:05 becomes 2005 and is compared with
            // iBeginTime. Once passed, m_bGuildDuoCheng stays true, so the request is sent at most
            // once for the life of this component.
            int hourMinite = m_dateTime.Hour * 100 + m_dateTime.Minute;
            if (hourMinite > m_tuanZhanInfo.iBeginTime && !m_bGuildDuoCheng)
            {
                m_bGuildDuoCheng = true;
                CGameWorld.GetGuildDataManage().LookXinYangCityInfo();
            }
        }
    }

    /// <summary>
    /// State for the check above: the gating regulator, the last server time read, the cached
    /// TuanZhan info and the sent-once flag.
    /// </summary>
    IcRegulator m_regulator = new IcRegulator(5f);
    DateTime m_dateTime;
    stTuanZhanInfo m_tuanZhanInfo;
    bool m_bGuildDuoCheng = false;
    #endregion

    #region 回调定义
    /// <summary>
    /// Signatures of the public callback fields declared near the top of the class.
    /// </summary>
    public delegate void BaseCreatureSelectedDelegate(GameObject go, IcRoleInfo role);
    public delegate void CheckDelegate(int id, bool state);
    public delegate void CisObjectDelegate(CIsObject cObj, bool selected);
    public delegate void GuideDelegate(EGuideStep step, Vector3 v);
    public delegate void IndexObjDelegate(int index, GameObject go);
    public delegate void ItemSelectedDelegate(GameObject go, object item);
    public delegate void ObjDelegate(object obj);
    public delegate void ObjSelDelegate(object obj, bool Selected);
    public delegate void PosDelegate(int x, int y);
    public delegate void RoleDeadDelegate(int index);
    public delegate void RoleDelegate(int index, GameObject go);
    public delegate void RoleSelectedDelegate(GameObject go, IcRole role);
    public delegate void ServantSelectedDelegate(int iIndex, IcRole role);
    public delegate void SkillDelegate(int skillId);
    public delegate void SlotSelectedDelegate(GameObject go, object slot);
    public delegate void StringDelegate(string str);
    #endregion
}
