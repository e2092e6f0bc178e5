/*
 * Serves as the one persistent root of the game. Awake stores the instance in a static field,
 * builds every data manager, spawns the managers, login show, world map, arena tower and UI
 * objects from prefabs, creates the login and map connections, and starts a blank main role. Other
 * code reaches everything through the static getters, which read that instance, so most of them
 * only work once Awake has run. Init then loads every table, switches on the common UI manager and
 * requests account input. Update pumps both connections before ticking scene, roles, fights and
 * the current map. Click throttles, system settings, open wait reasons and a server-clock offset
 * are shared through this class.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 游戏世界：首个场景根节点上的组件。持有各管理器、登录与地图两条连接和游戏状态。
/// </summary>
public class CGameWorld : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; most static getters below dereference it without a check, so calling them
	/// before Awake throws a NullReferenceException.
	/// </summary>
	static CGameWorld m_app = null;

	#region 静态数据
	public static IcRole g_ScriptRole = null;            //脚本当前操作的角色
	public static string g_ScriptParams = string.Empty;  //脚本参数
	public static string IP = string.Empty;              //更新列表给出的服务器地址
	public static bool m_isLoginError = false;           //被顶号
	public static List<int> m_ListclickSkill = new List<int>();   //已点击过技能的角色类型

	/// <summary>
	/// Only SetGameOnline writes this, and it only ever sets it to true.
	/// </summary>
	static bool m_bGameOnline = false;
	static IcPlayer m_mainRole = null;
	static IcRole m_fightRole = null;
	/// <summary>
	/// A setting that was never stored reads as false in IsSystemSeting.
	/// </summary>
	static Dictionary<eSystemSeting, bool> m_oSystemSeting = new Dictionary<eSystemSeting, bool>();

	const string CommandTable = "otherdata/attrres/command";     //剧情命令表
	/// <summary>
	/// Minimum gap in seconds for CanClick and CanClickRewrite; LONGER_CLICK_INTERVAL is the gap
	/// for CanLongerClick.
	/// </summary>
	const float CLICK_INTERVAL = 0.3f;
	const float LONGER_CLICK_INTERVAL = 1.0f;
	/// <summary>
	/// Starting at -100 makes the first check pass: realtimeSinceStartup is never negative, so the
	/// gap is at least 100 seconds, more than either interval.
	/// </summary>
	static float m_fLastClick = -100f;
	static float m_fLastClickRewrite = -100f;
	static float m_fLastLongerClick = -100f;
	#endregion

	#region 管理器
	IcConfig m_gameConfig = new IcConfig();
	IcResourceManager m_resourceManager;
	IcAssetManagerSec m_assetManager;
	CRoleManager m_roleManager;
	CItemManager m_itemManager;
	CItemCollection m_itemCollection;
	CSkillManager m_skillManager;
	IcEffectManager m_effectManager;
	IcFightManager m_fightManager;
	IcAffectManger m_affectManger;
	IcTaskManager m_taskManager;
	IcTeamManager m_teamManager;
	IcTeamInvit m_teamInvit;
	IcUIDataManager m_uiDataManager;
	IcGuildDataManage m_guildDataManage;
	IcSocialityData m_socialityData;
	IcArenaDataManage m_arenaDataManage;
	IcChallengeDataMange m_challengeManage;
	IcMailDataManage m_mailDataManage;
	IcChengHaoDataManage m_chengHaoManage;
	IcChengJiuDataManage m_chengJiuData;
	IcHuoYueDataManage m_huoYueData;
	IcGuideManager m_guideManager;
	CDebrisManage m_debrisManage;
	CGemStoneManage m_gemsManage;
	IcEquipDataManage m_equipDataManage;
	IcLookPlayerData m_lookPlayerData;
	IcYuanZhengShopDataManager m_yzShopDataManage;
	IcAutoSystem m_autoSystem;
	IcTrialManager m_trialManager;
	IcPromotionManage m_promotionManage;
	IcPkDataManage m_pkDataManage;
	IcRuleConfig m_ruleConfig;
	IcVipConfig m_vipConfig;
	IcEntityManager m_entityManager;
	IcGestureHandler m_gestureHandler;
	IcAnimatorManager m_animatorManager;

	IcResources m_resources;
	IcSceneManager m_sceneManager;
	IcCameraManager m_cameraManager;
	IcGameHandler m_gameHandler;
	SDKManager m_sdkManager;
	IcDebugGizmos m_debugGizmos;
	IcUIManager m_uiManager;
	#endregion

	#region 连接与状态
	CLoginNet m_loginNet;
	CMapNet m_mapNet;

	public EGameStatusType CurrentGameStatus = EGameStatusType.EGameStatusNone;
	public EGameStatusType NextGameStatus = EGameStatusType.EGameStatusNone;

	public bool init = false;                 //表格已加载
	public bool LoginAllOk = false;           //登录流程全部完成
	public bool m_bReconnect = false;         //断线重连中
	public bool m_updateRoleAI = true;
	public bool m_useNavMesh = false;
	public bool enableProcessTouch = true;
	public bool m_showServerList = false;     //用包内服务器列表
	public sbyte GMPower = 0;
	public eFightMode fightMode = eFightMode.eFightMode_PlayerControl;

	public string UserName = string.Empty;
	public string UserPwd = string.Empty;
	public sbyte LoginType = 1;
	public string ServerIp = string.Empty;
	public int ServerId = 0;
	public string serverName = string.Empty;
	public string platform = string.Empty;
	public string remoteUrl = string.Empty;
	public string appVersion = string.Empty;

	public string m_cachedLoginIP = string.Empty;
	public int m_cachedLoginPort = 0;
	public int m_cachedSelectedRoleIndex = 0;

	public CBaseCreature CurrentHero = null;  //当前查看的英雄
	IcMotionBinder m_motionBinder;

	/// <summary>
	/// Equals 1,099,511,627,776; ids from CreateId are always above this value.
	/// </summary>
	const long CLIENT_ID_BASE = 1L << 40;
	/// <summary>
	/// Counter behind CreateId; ClearData resets it, so numbering restarts at CLIENT_ID_BASE + 1.
	/// </summary>
	long m_iCreateId = 0;
	/// <summary>
	/// Last server time received and the local realtimeSinceStartup at that moment; the serverTime
	/// getter adds the local time elapsed since then.
	/// </summary>
	int m_iServerTime = 0;
	float m_fServerTimeAt = 0f;

	/// <summary>
	/// Open wait reasons. The waiting panel is hidden only when this set is empty, and calling
	/// WaitStart twice with the same type still counts as one reason.
	/// </summary>
	HashSet<EWaitType> m_oWaits = new HashSet<EWaitType>();
	#endregion

	#region 取管理器
	public static CGameWorld GetApp() { return m_app; }
	public static IcPlayer MainRole() { return m_mainRole; }
	public static IcRole FightRole() { return m_fightRole; }
	/// <summary>
	/// This getter and the ones after it read m_app without a null check.
	/// </summary>
	public static IcConfig GetGameConfig() { return m_app.m_gameConfig; }
	public static IcResourceManager GetResourceManager() { return m_app.m_resourceManager; }
	public static IcAssetManagerSec GetAssetManager() { return m_app.m_assetManager; }
	public static IcResources GetResources() { return m_app.m_resources; }
	public static CRoleManager GetRoleManager() { return m_app.m_roleManager; }
	public static CItemManager GetItemManager() { return m_app.m_itemManager; }
	public static CItemCollection GetItemCollection() { return m_app.m_itemCollection; }
	public static CSkillManager GetSkillManager() { return m_app.m_skillManager; }
	public static IcEffectManager GetEffectManager() { return m_app.m_effectManager; }
	public static IcFightManager GetFightManager() { return m_app.m_fightManager; }
	public static IcAffectManger GetAffectManger() { return m_app.m_affectManger; }
	public static IcTaskManager GetTaskManager() { return m_app.m_taskManager; }
	public static IcTeamManager GetTeamManager() { return m_app.m_teamManager; }
	public static IcTeamInvit GetTeamInvit() { return m_app.m_teamInvit; }
	public static IcUIDataManager GetUIDataManager() { return m_app.m_uiDataManager; }
	public static IcGuildDataManage GetGuildDataManage() { return m_app.m_guildDataManage; }
	public static IcSocialityData GetSocialityData() { return m_app.m_socialityData; }
	public static IcArenaDataManage GetArenaDataManage() { return m_app.m_arenaDataManage; }
	public static IcChallengeDataMange GetChallengeManage() { return m_app.m_challengeManage; }
	public static IcMailDataManage GetMailDataManage() { return m_app.m_mailDataManage; }
	public static IcChengHaoDataManage GetChengHaoManage() { return m_app.m_chengHaoManage; }
	public static IcChengJiuDataManage GetChengJiuData() { return m_app.m_chengJiuData; }
	public static IcHuoYueDataManage GetHuoYueData() { return m_app.m_huoYueData; }
	public static IcGuideManager GetGuideManager() { return m_app.m_guideManager; }
	public static CDebrisManage GetDebrisManage() { return m_app.m_debrisManage; }
	public static CGemStoneManage GetGemsManage() { return m_app.m_gemsManage; }
	public static IcEquipDataManage GetEquipDataManager() { return m_app.m_equipDataManage; }
	public static IcLookPlayerData GetLookPlayerData() { return m_app.m_lookPlayerData; }
	public static IcYuanZhengShopDataManager GetYZShopDataManage() { return m_app.m_yzShopDataManage; }
	public static IcAutoSystem GetAutoSystem() { return m_app.m_autoSystem; }
	public static IcTrialManager GetTrialManager() { return m_app.m_trialManager; }
	public static IcPromotionManage GetPromotionManage() { return m_app.m_promotionManage; }
	public static IcPkDataManage GetPkDataManage() { return m_app.m_pkDataManage; }
	public static IcRuleConfig GetRuleConfig() { return m_app.m_ruleConfig; }
	public static IcVipConfig GetVipConfig() { return m_app.m_vipConfig; }
	public static IcEntityManager GetEntityManager() { return m_app.m_entityManager; }
	public static IcGestureHandler GetGestureHandler() { return m_app.m_gestureHandler; }
	public static IcSceneManager GetSceneManager() { return m_app.m_sceneManager; }
	public static IcCameraManager GetCameraManager() { return m_app.m_cameraManager; }
	public static IcGameHandler GetGameHandler() { return m_app.m_gameHandler; }
	public static SDKManager GetSDKManager() { return m_app.m_sdkManager; }
	public static IcDebugGizmos GetDebugGizmos() { return m_app.m_debugGizmos; }
	/// <summary>
	/// The only manager getter that tolerates a missing instance: it returns null instead of
	/// throwing.
	/// </summary>
	public static IcUIManager GetUIManager() { return m_app != null ? m_app.m_uiManager : null; }
	/// <summary>
	/// The world itself hosts coroutines, because it is a MonoBehaviour kept alive across scene
	/// loads.
	/// </summary>
	public static MonoBehaviour GetCoroutineManager() { return m_app; }

	public static CBaseMap GetMap()
	{
		// Gives null while the scene manager is unset, but m_app itself must exist.
		return m_app.m_sceneManager != null ? m_app.m_sceneManager.GetCurrentMap() : null;
	}

	//装备强化等级上限：不超过主角等级
	public static int GetStrengthMaxlvl()
	{
		// Returns 0 when there is no main role, so no strengthening level is allowed.
		return m_mainRole != null ? m_mainRole.GetLevel() : 0;
	}

	public CLoginNet LoginNet { get { return m_loginNet; } }
	public CMapNet MapNet { get { return m_mapNet; } }
	public IcMotionBinder motionBinder { get { return m_motionBinder; } }
	#endregion

	#region 全局开关
	public static bool IsGameOnline() { return m_bGameOnline; }
	public static void SetGameOnline() { m_bGameOnline = true; }

	public static bool IsSystemSeting(eSystemSeting eSet)
	{
		bool value;
		// A missing key makes TryGetValue fail, so the result is false without reading value.
		return m_oSystemSeting.TryGetValue(eSet, out value) && value;
	}

	public static void SetSystemSeting(eSystemSeting eSet, bool value)
	{
		// The indexer adds a new key or overwrites an existing one, so repeated calls never throw.
		m_oSystemSeting[eSet] = value;
	}

	//防连点：两次点击至少间隔 CLICK_INTERVAL
	public static bool CanClick
	{
		get { return PassClick(ref m_fLastClick, CLICK_INTERVAL); }
	}

	/// <summary>
	/// Uses the same interval as CanClick but has its own timestamp, so reading it does not use up
	/// CanClick's window.
	/// </summary>
	public static bool CanClickRewrite
	{
		get { return PassClick(ref m_fLastClickRewrite, CLICK_INTERVAL); }
	}

	public static bool CanLongerClick
	{
		get { return PassClick(ref m_fLastLongerClick, LONGER_CLICK_INTERVAL); }
	}

	/// <summary>
	/// Reading one of these properties changes state: a passing check stores the current time.
	/// Example: last = 5.0, a check at 5.2 fails because 0.2 &lt; 0.3 and leaves last unchanged; a
	/// check at 5.35 passes and sets last = 5.35. Rejected taps therefore never extend the wait.
	/// </summary>
	static bool PassClick(ref float last, float interval)
	{
		if (Time.realtimeSinceStartup - last < interval)
		{
			return false;
		}
		last = Time.realtimeSinceStartup;
		return true;
	}

	/// <summary>
	/// Only a test; SetFightRole is what actually changes m_fightRole. It fails for null, for the
	/// current fight role and for a dead role.
	/// </summary>
	public static bool TrySetFightRole(IcRole role)
	{
		return role != null && role != m_fightRole && role.IsAlive();
	}

	//设置当前操控的角色；bChangeActiveSkillMode 时主动技能随之换成该角色的
	public static void SetFightRole(IcRole role, bool bChangeActiveSkillMode = false)
	{
		// A null role leaves the current fight role and its state unchanged.
		if (role == null)
		{
			return;
		}
		m_fightRole = role;
		role.Enable();
		if (bChangeActiveSkillMode)
		{
			// Active skills are re-sorted only on request; by default the new role keeps its
			// existing order.
			role.SortActiveSkill();
		}
	}
	#endregion

	#region 启动
	void Awake()
	{
		// m_app is assigned first, so the getters already return this instance while the code
		// below runs.
		m_app = this;
		// Keeps the root and every child spawned under it, including the managers object and the
		// UI root, alive when scenes load.
		DontDestroyOnLoad(gameObject);
		gameObject.AddComponent<IcStickBinder>();   //外部摇杆按名字发给根物体的方向与技能消息，战斗界面交给它技能按钮

		// Configuration and the two static systems are set up before any manager is constructed.
		m_gameConfig.Load();
		IcSurroundProcessor.Initialize();
		IcNavigationSystem.Initialize();

		m_resourceManager = new IcResourceManager();
		m_assetManager = new IcAssetManagerSec();
		m_entityManager = new IcEntityManager();
		m_roleManager = new CRoleManager();
		m_itemManager = new CItemManager();
		m_itemCollection = new CItemCollection();
		m_skillManager = new CSkillManager();
		m_effectManager = new IcEffectManager();
		m_fightManager = new IcFightManager();
		m_affectManger = new IcAffectManger();
		m_taskManager = new IcTaskManager();
		m_teamManager = new IcTeamManager();
		m_teamInvit = new IcTeamInvit();
		m_uiDataManager = new IcUIDataManager();
		m_guildDataManage = new IcGuildDataManage();
		m_socialityData = new IcSocialityData();
		m_arenaDataManage = new IcArenaDataManage();
		m_challengeManage = new IcChallengeDataMange();
		m_mailDataManage = new IcMailDataManage();
		m_chengHaoManage = new IcChengHaoDataManage();
		m_chengJiuData = new IcChengJiuDataManage();
		m_huoYueData = new IcHuoYueDataManage();
		m_guideManager = new IcGuideManager();
		m_debrisManage = new CDebrisManage();
		m_gemsManage = new CGemStoneManage();
		m_equipDataManage = new IcEquipDataManage();
		m_lookPlayerData = new IcLookPlayerData();
		m_yzShopDataManage = new IcYuanZhengShopDataManager();
		m_autoSystem = new IcAutoSystem();
		m_trialManager = new IcTrialManager();
		m_promotionManage = new IcPromotionManage();
		m_pkDataManage = new IcPkDataManage();
		m_ruleConfig = new IcRuleConfig();
		m_vipConfig = new IcVipConfig();
		m_gestureHandler = new IcGestureHandler();
		m_animatorManager = new IcAnimatorManager();

		// The scene's objects come from their prefabs: the managers' object, the login show, the UI root.
		GameObject managers = Spawn("scene/managers", "Managers", transform);
		m_resources = managers.AddComponent<IcResources>();
		m_cameraManager = managers.AddComponent<IcCameraManager>();
		m_sceneManager = managers.AddComponent<IcSceneManager>();
		m_gameHandler = managers.AddComponent<IcGameHandler>();
		m_sdkManager = managers.AddComponent<SDKManager>();
		m_debugGizmos = managers.AddComponent<IcDebugGizmos>();
		m_debugGizmos.m_drawBuf = false; // a released scene's: no buffs' debug text for the title over a visible role
		m_motionBinder = managers.AddComponent<IcMotionBinder>();
		managers.AddComponent<IcAudioSystem>();
		managers.AddComponent<IcCmdParser>();
		managers.AddComponent<PlatformScript>();
		managers.AddComponent<YunvaIM.YvImDelegate>();
		// Reads m_hudRoot from the IcSceneManager added a few lines earlier and attaches the hud
		// component to it.
		m_sceneManager.m_hudRoot.gameObject.AddComponent<IcHudRoot>();

		Spawn("scene/loginshow", "LoginShow", transform).AddComponent<IcLoginShow>();
		Spawn("scene/worldmap", "WorldMap", transform).AddComponent<IcWorldMap>();
		Spawn("scene/arenatower", "ArenaTower", transform).AddComponent<IcArenaTower>();

		GameObject uiRoot = Spawn("ui/uiroot", "UI Root", transform);
		uiRoot.AddComponent<UIRoot>();
		uiRoot.AddComponent<IcCommonUIManager>().enabled = false;   //表格加载后才开始每帧检查
		m_uiManager = uiRoot.AddComponent<IcUIManager>();
		// The joystick and new-guide objects are parented to the UI root, not to the world root
		// like the other spawns.
		Spawn("ui/joystick", "joystick", uiRoot.transform).AddComponent<IcJoystick>();
		Spawn("ui/newguide", "newguide", uiRoot.transform).AddComponent<IcNewGuideManagerUI>();

		// Each connection registers its command handlers as soon as it is built, before
		// ConnectLoginServer or ConnectSceneServer can open it.
		m_loginNet = new CLoginNet();
		m_loginNet.RegisterCmdFunction();
		m_mapNet = new CMapNet();
		m_mapNet.RegisterCmdFunction();

		// A blank main role with id 0 exists from startup, so MainRole() and FightRole() are not
		// null before login.
		InitMainRole(0);
	}

	//按预制件生成场景中的一个物体，挂到 parent 下
	public static GameObject Spawn(string prefab, string name, Transform parent)
	{
		// The 'as' cast yields null when the loaded object is not a GameObject; an empty
		// GameObject is created in its place, so callers can still add components to the result.
		GameObject go = Instantiate(Resources.Load(prefab)) as GameObject;
		if (go == null)
		{
			go = new GameObject();
		}
		go.name = name;
		// keepLocal is false, so the spawned object sits at the parent's origin with identity
		// rotation and unit scale.
		CUtil.AddChild(parent, go.transform, false);
		return go;
	}

	void Start()
	{
		// Start runs after every Awake, so m_uiManager exists here. The resource update panel is
		// the first window opened.
		m_uiManager.AddWindow(IcUIDefine.RESOURCE_UPDATE_PANEL, EWindowOpenType.EWT_None);
	}

	//加载全部表格，完成后进入账号输入
	public bool Init()
	{
		// Uses &= instead of &&, so every step runs even after one fails, and ok ends false if any
		// step failed. Steps run in the order listed.
		bool ok = true;
		ok &= Step(() => CForbidName.InitAll(), "ForbidName");
		ok &= Step(() => CForbidChat.InitAll(), "ForbidChat");
		ok &= Step(() => m_cameraManager.Init(), "CameraManager");
		ok &= Step(() => m_animatorManager.InitAll(), "AnimatorManager");
		ok &= Step(() => m_skillManager.InitAll(), "SkillManager");
		ok &= Step(() => m_effectManager.InitAll(), "EffectManager");
		ok &= Step(() => m_itemManager.InitAll(), "ItemManager");
		ok &= Step(() => m_roleManager.InitAll(), "RoleManager");
		ok &= Step(() => m_itemManager.InitAward(), "ItemAward");
		ok &= Step(() => m_equipDataManage.Initialize(), "EquipDataManage");
		ok &= Step(() => m_affectManger.Load(), "AffectManger");
		ok &= Step(() => m_fightManager.InitAll(), "FightManager");
		ok &= Step(() => m_taskManager.Initialize(), "TaskManager");
		ok &= Step(() => m_teamManager.InitAll(), "TeamManager");
		ok &= Step(() => m_guildDataManage.Load(), "GuildDataManage");
		ok &= Step(() => m_chengHaoManage.Load(), "ChengHaoManage");
		ok &= Step(() => m_guideManager.Load(), "GuideManager");
		ok &= Step(() => m_sceneManager.Init(), "SceneManager");
		ok &= Step(() => IcWorldMap.instance.InitAll(), "WorldMap");
		ok &= Step(() => m_gameHandler.Init(), "GameHandler");
		ok &= Step(() => IcCmdDatabase.instance.Load(CommandTable), "CmdDatabase");
		// Steps whose loaders return nothing are wrapped to return true, so they fail only by
		// throwing.
		ok &= Step(() => { m_uiDataManager.InitMapAccount(); return true; }, "UIDataManager");
		ok &= Step(() => { IcLuaEngine.InitLuaEngine(); return true; }, "LuaEngine");

		// Per-frame UI checks start here and account input is requested even when some steps
		// failed; only the returned ok reports the failure.
		IcCommonUIManager.Instance.enabled = true;
		NextGameStatus = EGameStatusType.EGameStatusAccountInput;
		return ok;
	}

	//一项加载：失败或出错都记入日志，其余各项照常加载
	static bool Step(Func<bool> load, string name)
	{
		// A thrown exception counts as a failure: it is logged, followed by the same '<name> init
		// failed.' line that a false result produces.
		bool ok;
		try
		{
			ok = load();
		}
		catch (Exception e)
		{
			IcLog.LogException(e);
			ok = false;
		}
		if (!ok)
		{
			IcLog.LogError(string.Format("{0} init failed.", name));
		}
		return ok;
	}

	//重建主角
	public bool InitMainRole(long roleId)
	{
		// Builds a new IcPlayer and installs it as both main role and fight role, replacing the
		// previous ones. Always returns true.
		IcPlayer role = new IcPlayer();
		role.m_iId = roleId;
		role.InitContainer(true);
		role.InitHitCounter();   //连击数：战斗侍从的命中计在主角身上
		m_mainRole = role;
		m_fightRole = role;
		// Clears the script target, so scripts must pick a role again after a rebuild.
		g_ScriptRole = null;
		return true;
	}

	public void ClearData()
	{
		// Does not touch the main role; InitMainRole rebuilds that separately.
		m_oWaits.Clear();
		m_bReconnect = false;   //地图已清除：再次登录地图按首次进入
		m_iCreateId = 0;
		CurrentHero = null;
		m_ListclickSkill.Clear();
	}
	#endregion

	#region 每帧
	void Update()
	{
		// Both connections are processed first, so packets received this frame are applied before
		// scene, roles, fights and map update.
		m_loginNet.Process();
		m_mapNet.Process();

		m_sceneManager.OnUpdate();
		m_roleManager.Update();
		m_fightManager.Update();
		if (m_mainRole != null)
		{
			m_mainRole.UpdateHitCounter();
		}
		m_effectManager.Update();
		m_resourceManager.Update();
		m_autoSystem.Update();
		IcNavigationSystem.Update();
		// GetMap is null while no map is loaded, so the map tick is skipped.
		CBaseMap map = GetMap();
		if (map != null)
		{
			map.Update();
		}
	}

	//帧末：相机跟随，Hud 朝向相机
	void LateUpdate()
	{
		m_cameraManager.OnLateUpdate();
		IcHudRoot hudRoot = IcHudRoot.GetInstance();
		if (hudRoot != null)
		{
			hudRoot.OnLateUpdate();
		}
	}

	void OnApplicationQuit()
	{
		// Closes both connections when the application quits.
		m_loginNet.Close();
		m_mapNet.Close();
	}
	#endregion

	#region 连接
	public bool ConnectLoginServer(string ip, int port)
	{
		// The address is cached before connecting, so it is kept even when the connect fails.
		m_cachedLoginIP = ip;
		m_cachedLoginPort = port;
		// Any earlier login connection is shut through OnClose(false) before the new Connect.
		m_loginNet.OnClose(false);
		if (!m_loginNet.Connect(ip, port))
		{
			IcLog.LogWarning(string.Format("connect login server {0}:{1} failed.", ip, port));
			return false;
		}
		return true;
	}

	public bool ConnectSceneServer(string ip, int port)
	{
		// Same pattern for the map connection, but the address is not cached.
		m_mapNet.OnClose(false);
		if (!m_mapNet.Connect(ip, port))
		{
			IcLog.LogWarning(string.Format("connect scene server {0}:{1} failed.", ip, port));
			return false;
		}
		return true;
	}
	#endregion

	#region 等待界面
	public void WaitStart(EWaitType eType, IcWaitConnect.EndWait endWait = null)
	{
		// EWaitTypeNone neither records a reason nor shows the panel.
		if (eType == EWaitType.EWaitTypeNone)
		{
			return;
		}
		m_oWaits.Add(eType);
		m_uiManager.ShowWaiting(true);
		GameObject go = m_uiManager.GetWindow(IcUIDefine.WAIT_PANEL);
		// The end callback, which may be null, is passed on only when the wait panel window and
		// its IcWaitConnect component exist.
		IcWaitConnect wait = go != null ? go.GetComponent<IcWaitConnect>() : null;
		if (wait != null)
		{
			wait.AddEndWait(endWait);
		}
	}

	public void WaitClose(EWaitType eType)
	{
		// Removing a type that was never added has no effect. Example: WaitStart(A), WaitStart(B),
		// WaitClose(A) keeps the panel shown; WaitClose(B) then hides it.
		m_oWaits.Remove(eType);
		if (m_oWaits.Count == 0)
		{
			m_uiManager.ShowWaiting(false);
		}
	}

	public void WaitCloseNow()
	{
		// Drops every open reason and hides the panel no matter who opened it.
		m_oWaits.Clear();
		m_uiManager.ShowWaiting(false);
	}

	public bool IsWaitUIOpen()
	{
		return m_uiManager.IsHasWindow(IcUIDefine.WAIT_PANEL);
	}
	#endregion

	#region 时间与编号
	//服务器时间（秒），设置后按本地时间走
	public int serverTime
	{
		// Example: set to 1000 when realtimeSinceStartup is 50.0; read at 62.7, it gives 1000 +
		// (int)12.7 = 1012, because the elapsed time is truncated to whole seconds.
		get { return m_iServerTime + (int)(Time.realtimeSinceStartup - m_fServerTimeAt); }
		set { m_iServerTime = value; m_fServerTimeAt = Time.realtimeSinceStartup; }
	}

	public DateTime GetServerTime()
	{
		// serverTime is taken as seconds since the Unix epoch in UTC and converted to the device's
		// local time zone.
		return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(serverTime).ToLocalTime();
	}

	//客户端对象编号（从 CLIENT_ID_BASE 起，与服务器编号区分）
	public long CreateId()
	{
		// Pre-increment, so the first call after start or ClearData returns CLIENT_ID_BASE + 1.
		return CLIENT_ID_BASE + (++m_iCreateId);
	}
	#endregion

	#region 状态查询
	public bool IsDrama()
	{
		// A drama counts as running while the command parser instance exists and is running.
		return IcCmdParser.instance != null && IcCmdParser.instance.running;
	}

	public bool IsGameEditor()
	{
		// This method and IsLoadLevel always return false.
		return false;
	}

	public bool IsLoadLevel()
	{
		return false;
	}

	public bool IsUseNavMesh()
	{
		return m_useNavMesh;
	}

	public bool IsUpdateRoleAI()
	{
		return m_updateRoleAI;
	}

	public bool ShouldProcessTouch()
	{
		// Touches are handled only when touch processing is enabled and no drama is running.
		return enableProcessTouch && !IsDrama();
	}

	public void SetRoleStop()
	{
		if (m_fightRole != null)
		{
			m_fightRole.StopMove();
		}
	}
	#endregion

	#region 排行榜
	public void LookPaiHang(int iType)
	{
		// Request layout: a short command id followed by the rank type as one byte.
		CG_CmdPacket pPacket = m_loginNet.BeginWrite();
		pPacket.WriteShort(CmdDefine.c2l_rank);
		pPacket.WriteByte((sbyte)iType);
		m_loginNet.Send(pPacket);
	}

	public void RecePaiHang(CG_CmdPacket pPacket)
	{
		// Reply layout: a signed byte for the rank type, an int for the player's own rank, a short
		// count, then count entries. A count of zero or less gives an empty list.
		int iIndex = pPacket.ReadSByte();
		int iMyRank = pPacket.ReadInt();
		int iCount = pPacket.ReadShort();
		List<CRankData> list = new List<CRankData>();
		for (int i = 0; i < iCount; ++i)
		{
			CRankData data = new CRankData();
			// PVP rankings use a different entry layout, so reading the wrong one would shift
			// every field after it.
			if (iIndex == IcRankingPanelManage.PAIHANG_PVP)
			{
				data.ReadPvpInfo(pPacket);
			}
			else
			{
				data.ReadInfo(pPacket);
			}
			list.Add(data);
		}
		// If the ranking panel is not available, the parsed list is dropped.
		IcRankingPanelManage panel = IcCommonUIManager.Instance.RankingPanelManage;
		if (panel != null)
		{
			panel.UpdateRank(iIndex, iMyRank, list);
		}
	}
	#endregion

	#region 版本与统计
	//客户端版本过旧：提示下载新包
	public void NewBundle()
	{
		// The message box's OK callback is OpenDownUrl.
		IcMessageBox.ShowMessage(Language.Get("NewBundle"), Language.Get("OK"), null, OpenDownUrl);
	}

	void OpenDownUrl(params object[] args)
	{
		// Opens the download address that IcUpdateAssistant holds in m_strDownUrl.
		Application.OpenURL(IcUpdateAssistant.m_strDownUrl);
	}

	public void GatherUserDataLoginUi()
	{
		IcLog.AddLogText(string.Format("login ui, platform={0}, version={1}", platform, appVersion));
	}

	public void GatherUserDataEnterGame()
	{
		IcLog.AddLogText(string.Format("enter game, user={0}, server={1}", UserName, ServerId));
	}
	#endregion
}
