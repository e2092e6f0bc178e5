/*
 * Dungeon entry window for one dungeon id in three difficulty modes. Start or InitDungeon runs
 * Init, which wires the mode tabs, picks a starting mode from the task map, and wires the sweep
 * and enter buttons. Choosing a mode stores it in m_modeSelect, repaints the tab backgrounds and
 * effect, then loads the map setting for that dungeon and mode into m_mapSetting and fills the
 * labels and reward slots from it. Entering checks that the lower difficulty has a star, then
 * stamina and the daily limit, and changes map before closing the window named fubenui.
 */
using UnityEngine;

public class IcMapDungeonUI : MonoBehaviour {
	/// <summary>
	/// Mode values double as eDungeonDifficulty values: InitCurrentMap casts m_modeSelect directly,
	/// and iSExistPreviousMap casts mode - 1 to reach the difficulty below.
	/// </summary>
	private const int MODE_GENERAL = 0;
	private const int MODE_ELITE = 1;
	private const int MODE_HERO = 2;
	
	// 可用背景UISprite
	private Color MODE_COLOR_SELECTED = new Color(75f/255f, 24f/255f, 0, 1f);
	
	// 不可用背景UISprite
	private Color MODE_COLOR_UNSELECTED = new Color(107f/255f, 42f/255f, 24f/255f, 1f);

	// 副本模式所相关的一些游戏物体或组件
	[SerializeField]
	private GameObject[] m_DungeonModes = new GameObject[3];
	[SerializeField]
	private UISprite[] m_dungeonModeBgs = new UISprite[3];
	[SerializeField]
	private UISprite m_dungeonModeEffect = null;
	
	// 当前选择的副本难度 : 0普通, 1精英, 2英雄
	private int m_modeSelect = -1;
	
	// 地图名称
	[SerializeField]
	private UILabel m_mapName = null;
	
	// 玩家当前战力
	[SerializeField]
	private UILabel m_myFight = null;
	
	// 地图推荐战力
	[SerializeField]
	private UILabel m_mapFightRecommend = null;
	
	// 通关奖励灵魂
	[SerializeField]
	private UILabel m_mapMoney = null;
	
	// 通关奖励N点经验
	[SerializeField]
	private UILabel m_mapExp = null;
	
	// 消耗体力
	[SerializeField]
	private UILabel m_mapConsumeTili = null;
	
	// 三星通关时间
	[SerializeField]
	private UILabel m_threeStarTime = null;
	
	// 二星通关时间
	[SerializeField]
	private UILabel m_twoStarTime = null;

	// 地图奖励图标精灵
	[SerializeField]
	private UISprite[] m_mapItemIcons = new UISprite[4];
	
	// 地图奖励图标边框精灵
	[SerializeField]
	private UISprite[] m_mapItemFrames = new UISprite[4];
	
	// 地图奖励物品信息
	private CIsItem[] m_mapItems = new CIsItem[4];
	
	// 扫荡按钮
	[SerializeField]
	private GameObject m_saoDangButton = null;
	
	// 进入副本按钮
	[SerializeField]
	private GameObject m_intoButton = null;
	
	// 关闭按钮
	[SerializeField]
	private GameObject m_closeButton = null;

	// 奖励按钮
	private int m_index = -1;
	[SerializeField]
	private GameObject[] m_itemButtons = new GameObject[4];
	[SerializeField]
	private GameObject m_itemShowPanel = null;

	//副本ID
	private int m_dungeonId = 0;
	// 副本配置信息
	IcMapSetting m_mapSetting = null;


	// Use this for initialization
	void Start() {
		Init();
	}

	/// <summary>
	/// 副本界面初始化
	/// </summary>
	private void Init() {
		if (!gameObject.activeSelf) {
			gameObject.SetActive(true);
		}
		
		// 初始化三种模式下的按钮
		InitDungeonMode();
		
		//设置当前正在推进的副本
		SetSelectedMode();
		
		// 初始化按钮
		InitButtons();
	}

	//设置当前副本是推进的哪一个副本
	private void SetSelectedMode() {
		// Falls back to the manager's current DungeonId when no id was passed to InitDungeon.
		if (m_dungeonId == 0) {
			// A nonzero id stays stored, so later Init runs keep using it instead of the manager's
			// value.
			m_dungeonId = IcCommonUIManager.Instance.DungeonId;
		}

		int mapId = IcCommonUIManager.Instance.TaskMapId;
		IcMapSetting currMapSetting = CGameWorld.GetSceneManager().GetMapSetting(mapId);
		if ( null != currMapSetting ) {
			// The starting mode is chosen relative to the task map. If the task map belongs to
			// another dungeon, or it has no setting, the general tab opens.
			if ( currMapSetting.dungeonId != m_dungeonId ) {
				//说明副本Id不是主线副本，应该显示普通副本
				TriggerModeGeneralEvent(null);
				return;
			}

			// Opens one step above the task map's difficulty: a normal task map selects the elite
			// tab, a hard one selects the hero tab, and anything else selects the general tab.
			switch( currMapSetting.dungeonDifficulty ) {
			case eDungeonDifficulty.normal:
				TriggerModeEliteEvent(null);
				break;
			case eDungeonDifficulty.hard:
				TriggerModeHeroEvent(null);
				break;
			default:
				TriggerModeGeneralEvent(null);
				break;
		
			}

		} else {
			TriggerModeGeneralEvent(null);
		}
	}

	public void InitDungeon(int dungeonId) {
		m_dungeonId = dungeonId;
		gameObject.SetActive(true);

		// Start also calls Init. A second run only reassigns the same handlers and recomputes the
		// starting mode.
		Init();
		
	}
	
	/// <summary>
	/// 初始化副本模式
	/// </summary>
	private void InitDungeonMode(){
		for (int i = 0; i < 3; i++) {
			// The first unassigned mode object ends the wiring, so later tabs stay without
			// handlers.
			if (m_DungeonModes[i] == null) return;
			
			// 设置不同难度副本模式选中后的回调方法
			if (i == MODE_GENERAL) {
				UIEventListener.Get(m_DungeonModes[i]).onClick = TriggerModeGeneralEvent;
			}
			else if (i == MODE_ELITE) {
				UIEventListener.Get(m_DungeonModes[i]).onClick = TriggerModeEliteEvent;
			}
			else {
				UIEventListener.Get(m_DungeonModes[i]).onClick = TriggerModeHeroEvent;
			}
		}
	}
	
	/// <summary>
	/// 触发普通模式
	/// </summary>
	/// <param name="go"></param>
	private void TriggerModeGeneralEvent(GameObject go) {
		m_modeSelect = MODE_GENERAL;
		TriggerModeSelect();
	}
	
	/// <summary>
	/// 触发精英模式
	/// </summary>
	/// <param name="go"></param>
	private void TriggerModeEliteEvent(GameObject go) {
		m_modeSelect = MODE_ELITE;
		TriggerModeSelect();
	}
	
	/// <summary>
	/// 触发英雄模式
	/// </summary>
	/// <param name="go"></param>
	private void TriggerModeHeroEvent(GameObject go) {
		m_modeSelect = MODE_HERO;
		TriggerModeSelect();
	}
	
	/// <summary>
	/// 触发关卡模式切换后的回调函数
	/// </summary>
	private void TriggerModeSelect() {
		// 更新地图模式的选中特效显示
		UpdateModeSelectEffect();
		// 初始化并显示当前地图的具体信息
		InitCurrentMap();
	}
	
	/// <summary>
	/// 是否存在前一张地图可进入，只有当前地图前一张地图通过才能进入
	/// </summary>
	/// <returns> bool </returns>
	private bool iSExistPreviousMap() {
		if (m_modeSelect == MODE_GENERAL) {
			return true;
		}
		else if (m_modeSelect < MODE_ELITE || m_modeSelect > 3) {
			return false;
		}
		else {
			// Elite and hero need at least one star on the map of the same dungeon one difficulty
			// lower. Hero (2) checks difficulty 1 and elite (1) checks difficulty 0. A missing
			// setting counts as not cleared.
			IcMapSetting ms = CGameWorld.GetSceneManager().GetMapSetting(m_dungeonId, (eDungeonDifficulty)(m_modeSelect - 1) );
			if (ms != null && CGameWorld.MainRole().GetGuanStar((short)ms.id) > 0) {
				return true;
			}
		}
		return false;
	}
	
	
	/// <summary>
	/// 更新地图模式的选中特效显示
	/// </summary>
	private void UpdateModeSelectEffect() {
		if (m_dungeonModeEffect == null) return;
		
		// Skips repainting while no mode is chosen, such as the initial -1.
		if (m_modeSelect < MODE_GENERAL || m_modeSelect > 3) return;
		
		for (int i = 0; i < 3; i++) {
			// A missing background stops the loop, which leaves later tabs unpainted.
			if (m_dungeonModeBgs[i] == null) return;
			
			if (i == m_modeSelect) {
				// The chosen tab takes MODE_COLOR_UNSELECTED and every other tab takes
				// MODE_COLOR_SELECTED. The effect sprite is reparented under the chosen tab's
				// object at a fixed local offset.
				m_dungeonModeBgs[i].color = MODE_COLOR_UNSELECTED;
				
				// 设置当前副本模式特效的位置
				m_dungeonModeEffect.cachedTransform.parent = m_DungeonModes[i].transform;
				m_dungeonModeEffect.cachedTransform.localPosition = new Vector3(150f, -40f, 0f);
			}
			else {
				m_dungeonModeBgs[i].color = MODE_COLOR_SELECTED;
			}
		}
	}

	private void UpdateMapModeInfo() {
	}
	
	// 地图名称
	string MapName
	{
		set
		{
			if (null != m_mapName)
			{
				m_mapName.text = value;
			}
		}
	}
	
	// 玩家当前战力
	string MyFight
	{
		set
		{
			if (null != m_myFight)
			{
				m_myFight.text = value;
			}
		}
	}
	
	// 地图推荐战力
	string MapFightRecommend
	{
		set
		{
			if (null != m_mapFightRecommend)
			{
				m_mapFightRecommend.text = value;
			}
		}
	}
	
	// 通关奖励灵魂
	string MapMoney
	{
		set
		{
			if (null != m_mapMoney)
			{
				m_mapMoney.text = value;
			}
		}
	}
	
	// 通关奖励N点经验
	string MapExp
	{
		set
		{
			if (null != m_mapExp)
			{
				m_mapExp.text = value;
			}
		}
	}
	
	// 消耗体力
	string MapConsumeTili
	{
		set
		{
			if (null != m_mapConsumeTili)
			{
				m_mapConsumeTili.text = value;
			}
		}
	}
	
	// 三星通关时间
	string ThreeStarTime
	{
		set
		{
			if (null != m_threeStarTime)
			{
				m_threeStarTime.text = value;
			}
		}
	}
	
	// 二星通关时间
	string TwoStarTime
	{
		set
		{
			if (null != m_twoStarTime)
			{
				m_twoStarTime.text = value;
			}
		}
	}

	/// <summary>
	/// 更新当前副本模式下的地图具体信息
	/// </summary>
	private void InitCurrentMap() {
		// When no setting exists for this dungeon and mode, the labels and reward slots keep the
		// previous mode's content.
		m_mapSetting = CGameWorld.GetSceneManager().GetMapSetting(m_dungeonId, (eDungeonDifficulty)m_modeSelect);
		
		if (m_mapSetting != null) {
			// 更新左下部副本的地图信息
			UpdateCurrentMapInfo(m_mapSetting);
		}
	}
	
	/// <summary>
	/// 更新左下部副本的地图信息
	/// </summary>
	/// <param name="mapSetting"> IsMapSetting </param>
	private void UpdateCurrentMapInfo(IcMapSetting mapSetting) {
		// 更新地图名称
		MapName = mapSetting.trimName;
		
		// 玩家战力
		MyFight = string.Format(Language.Get("Dungeon_MyFight"), CGameWorld.MainRole().GetAllZhanLi());
		
		// 地图推荐战力
		MapFightRecommend = string.Format(Language.Get("Dungeon_TuiJian"), mapSetting.recomFight);
		
		// 金币奖励
		MapMoney = string.Format(Language.Get("Dungeon_FinishGold"), mapSetting.m_awardMoney);
		
		// 经验奖励
		MapExp = string.Format(Language.Get("Dungeon_FinishExp"), mapSetting.m_awardExp);
		
		// 体力消耗
		MapConsumeTili = string.Format(Language.Get("Dungeon_XiaoHaoTiLi"), mapSetting.exhaustion);
		
		//三星通关时间
		int time = (int)(mapSetting.limitTime*0.8f);
		// Three-star time is 80% of limitTime, truncated. For example, 150 becomes 120 and shows 2
		// minutes, 100 becomes 80 and shows 1 minute 20 seconds, and 40 becomes 32 and shows
		// seconds only. A result of 0 sets no text, so the old label stays.
		if(time/60 != 0){
			if(time%60 != 0){
				ThreeStarTime = string.Format(Language.Get("Dungeon_FinishTime"), time/60 ,time%60);
			}else{
				ThreeStarTime = string.Format(Language.Get("Dungeon_FinishMin"), time/60 );
			}
		}else {
			if(time%60 != 0){
				ThreeStarTime = string.Format(Language.Get("Dungeon_FinishSecond"), time%60 );
			}
		}
		
		// 二星通关时间
		time = mapSetting.limitTime;
		// Two-star time uses limitTime unchanged with the same minute and second split, so 150
		// shows 2 minutes 30 seconds.
		if(time/60 != 0){
			if(time%60 != 0){
				TwoStarTime = string.Format(Language.Get("Dungeon_FinishTime"), time/60 , time%60);
			}else{
				TwoStarTime = string.Format(Language.Get("Dungeon_FinishMin"), time/60 );
			}
		}else {
			if(time%60 != 0){
				TwoStarTime = string.Format(Language.Get("Dungeon_FinishSecond"), time%60 );
			}
		}
		
		// 得到副本奖励物品列表
		for (int i = 0; i < 4; i++) {
			// m_awardItemId needs at least four entries. Each id is resolved through the item
			// manager.
			m_mapItems[i] = CGameWorld.GetItemManager().Search(mapSetting.m_awardItemId[i]);
		}
		
		// 显示副本奖励物品列表
		for (int i = 0; i < 4; i++) {
			// A slot whose item is not found keeps whatever data it showed before.
			if ((m_itemButtons[i] != null) && (m_mapItems[i] != null)){
				IcItemSlot itemSlot = m_itemButtons[i].GetComponent<IcItemSlot>();
				
				if (itemSlot != null) {
					itemSlot.SetItemData(m_mapItems[i], null);
				}
			}
		}
	}
	
	/// <summary>
	/// 初始化按钮
	/// </summary>
	private void InitButtons() {
		// Neither button is wired unless both exist.
		if (m_saoDangButton == null || m_intoButton == null) return;
		
		// 设置扫荡按钮事件
		UIEventListener.Get(m_saoDangButton).onClick = TriggerSaoDangButton;

		// 设置进入副本按钮事件
		UIEventListener.Get(m_intoButton).onClick = TriggerIntoButton;
		
		for (int i = 0; i < 4; i++) {
			if (m_itemButtons[i] == null) return;
		}
	}
	
	/// <summary>
	/// 扫荡按钮点击回调
	/// </summary>
	/// <param name="go"></param>
	private void TriggerSaoDangButton(GameObject go) {
		// The sweep button runs the same difficulty gate as the enter button and picks a message
		// key by mode. Elite and hero each have their own key, and general never reaches this
		// branch because it is never gated.
		if (!iSExistPreviousMap()) {
			if (m_modeSelect == MODE_ELITE) {
				IcMessageQueue.PushMessage(Language.Get("TextNomalMapSucces"));
			}
			else if (m_modeSelect == MODE_HERO) {
				IcMessageQueue.PushMessage(Language.Get("TextBossMapSucces"));
			}
			return;
		}
		
		if (m_mapSetting == null) return;
	}
	
	/// <summary>
	/// 进入副本按钮点击回调
	/// </summary>
	/// <param name="go"></param>
	private void TriggerIntoButton(GameObject go) {
		if (!iSExistPreviousMap()) {
			if (m_modeSelect == MODE_ELITE) {
				IcMessageQueue.PushMessage(Language.Get("TextNomalMapSucces"));
			}
			else if (m_modeSelect == MODE_HERO) {
				IcMessageQueue.PushMessage(Language.Get("TextBossMapSucces"));
			}
			return;
		}
		
		if (m_mapSetting != null){
			// A cost of 0 or less skips both resource checks. eMapTypeSub_TiaoZhan_Demon maps
			// compare saved attribute 17 against the cost, and all other maps compare saved
			// attribute 1.
			if (m_mapSetting.exhaustion > 0) {
				if (m_mapSetting.subType == eMapTypeSub.eMapTypeSub_TiaoZhan_Demon || m_mapSetting.subType == eMapTypeSub.eMapTypeSub_TiaoZhan_Demon) {
					if(CGameWorld.MainRole().GetSaveAttr(17) < m_mapSetting.exhaustion){ //检查精力值
						Language.ShowToClientMsg(EToClientMsg.Msg_Err_NaiLi);
						return;
					}
					
				}else {
					if (CGameWorld.MainRole().GetSaveAttr(1) < m_mapSetting.exhaustion){ //检查体力值
						Language.ShowToClientMsg(EToClientMsg.Msg_Err_TiLi);
						return;
					}
				}
			}
			
			// 检查次数
			if (m_mapSetting.limitNum > 0 && CGameWorld.MainRole().GetGuanNum((short)m_mapSetting.id) >= m_mapSetting.limitNum) {
				Language.ShowToClientMsg(EToClientMsg.Msg_Err_DayNumMap);
				return;
			}
			
			int destMap = m_mapSetting.id;
			
			// Online, the world map target effects are cleared first, and the world map and this
			// window close only when ChangeToMapServer returns true. Offline, the map changes
			// directly and both close unconditionally.
			if (CGameWorld.IsGameOnline()) {
				IcWorldMap.instance.RemoveEffectByType (wnEffect.TargetLevel,true);
				IcWorldMap.instance.RemoveEffectByType (wnEffect.TargetLand,true);
				if(CGameWorld.GetSceneManager().ChangeToMapServer(destMap))
				{
					IcWorldMap.instance.Close();
					//进入副本
					IcCommonUIManager.Instance.DeleteWindow("fubenui");
				}
			}else {
				CGameWorld.GetSceneManager().ChangeToMap(destMap);
				IcWorldMap.instance.Close();
				IcCommonUIManager.Instance.DeleteWindow("fubenui");
			}
		}
	}

	/// <summary>
	/// 关闭界面
	/// </summary>
	private void TriggerCloseButton() {
		//关闭副本界面
		IcCommonUIManager.Instance.DeleteWindow("fubenui");

		//显示世界地图界面
		IcCommonUIManager.Instance.ShowWindow("worldmapui");

		IcCommonUIManager.Instance.SetGameBackground(0, false);
	}
	
	/// <summary>
	/// 设置当前队伍
	/// </summary>
	/// <param name="index">当前队伍的下标</param>
	private void SetCurrentTeam(int index) {
		IcTeamPanelManage icTeamPanelManage = CUtil.FindInParents<IcTeamPanelManage>(gameObject);
		
		if (icTeamPanelManage != null) {
			// Any positive index passes true, and zero or below passes false. Nothing happens when
			// no IcTeamPanelManage is found among the parents.
			icTeamPanelManage.SetCurrentTeam((index > 0));
		}
	}
	
	private void TriggerItemButton01(GameObject go) {
		// Each item handler only stores its slot index and then shares TriggerItemButton.
		m_index = 0;
		TriggerItemButton();
	}
	
	private void TriggerItemButton02(GameObject go) {
		m_index = 1;
		TriggerItemButton();
	}
	private void TriggerItemButton03(GameObject go) {
		m_index = 2;
		TriggerItemButton();
	}

	
	/// <summary>
	/// 装备按钮
	/// </summary>
	private void TriggerItemButton() {
		if (m_index < 0 || m_index > 4)
		{
			return;
		}
		
		if (m_mapItems[m_index] != null && m_itemShowPanel != null) {
			// Spawns a detail panel as a child of this window for the chosen reward item, at local
			// z -10. Nothing is spawned when that slot has no item or no panel prefab is set.
			GameObject go = CUtil.AddChild(gameObject, m_itemShowPanel);
			
			go.transform.localPosition = new Vector3(0, 0, -10);
			
			// 绑定数据
			IcEquipItemInfoUi equipItemInfoUi = go.GetComponent<IcEquipItemInfoUi>();
			
			if (equipItemInfoUi != null) {
				equipItemInfoUi.InitItemData(m_mapItems[m_index], true, false, false, false, null);
			}
		}
	}
}
