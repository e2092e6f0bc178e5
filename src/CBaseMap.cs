/*
 * Represents one game map while it is loaded: it reads its settings, entity list, config, walk
 * grid, dynamic obstacles and height map, builds the scene, places the player's fighters and the
 * map's monsters, and then drives waves, triggers, drops, scene skills and star goals each frame.
 * Init must run before CreateMap, because Init fills m_setting and the preload list that the
 * Preload coroutine reads. Preload creates a scene object whose loader calls EntityLoaded, which
 * ends in StartEnter; that coroutine waits for the born servant and then calls Enter, which sets
 * up fighters and monsters by map type. Nearly every branch keys off m_setting through the Is*Map
 * checks. Update compares m_MonsterList with the previous frame's m_hasMonster to notice when a
 * wave is cleared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CBaseMap
{
	public int AstarWalkArea { get; private set; }
	/// <summary>
	/// Map id passed to the constructor; it fills the entity, config and obstacle file paths and
	/// the scene object's name.
	/// </summary>
	public int m_iId;
	IcGridGraph m_gridGraph;
	public bool ClientFight = false;															//开始战斗
	/// <summary>
	/// Wave tables for ChuangLou maps, filled from the trial manager in Init and read by
	/// LoadWave(int).
	/// </summary>
	stMapMonster m_monsters;
	GameObject m_gameObject;
	public IcMapConfig m_config;
	
	/// <summary>
	/// Bit flags for map state, seeded from the setting's stateAttr in InitSetting and changed
	/// through SetStateAttr.
	/// </summary>
	protected long	m_StateAttr;																			//地图属性
	public IcMapSetting m_setting;
	IcEntityDataList m_entityData;
	
	/// <summary>
	/// Highest "wave" value found among the role entities in InitMapEntity; zero means the map has
	/// no wave-tagged monsters.
	/// </summary>
	public int maxWave { get; set; }
	/// <summary>
	/// Wave most recently spawned; the non-trial LoadWave only moves it forward, and AddEntity uses
	/// it to decide which new monsters to track.
	/// </summary>
	public int currentWave { get; private set; }												//当前波数
	
	/// <summary>
	/// Role entity data grouped by their positive "wave" value, built in InitMapEntity and spawned
	/// one group at a time by LoadWave.
	/// </summary>
	public Dictionary<int, List<IcEntityData>> m_MonsterWave = new Dictionary<int, List<IcEntityData>>();
	/// <summary>
	/// Value of HasMonster from the previous Update; a change from true to false is how a cleared
	/// wave is detected. LoadWave and AddMonster also set it directly.
	/// </summary>
	bool m_hasMonster = false;
	/// <summary>
	/// Time gathered since the last one-second tick in Update.
	/// </summary>
	float m_iTmpTime;
	
	/// <summary>
	/// Role ids of the monsters that count toward the current wave; Update removes ids whose role
	/// is missing or dead.
	/// </summary>
	private List<long> m_MonsterList = new List<long>();
	public bool CompleteCameraAdjust { get; set; }																		
	/// <summary>
	/// Lowest id that GetNextNpcId will hand out; AddNpc keeps it one above the largest id
	/// registered so far.
	/// </summary>
	int m_iNextNpcId = 100;
	Dictionary<int, IcRole> m_npcDict = new Dictionary<int, IcRole>();
	/// <summary>
	/// Running enter coroutine, kept so a new StartEnter or DestroyMap can stop it.
	/// </summary>
	IcCoroutine m_enterHandler;
	
	Vector3 m_bornpoint0;
	Quaternion m_bornpoint0Rotation;
	Vector3 m_bornpoint1;
	Quaternion m_bornpoint1Rotation;
	/// <summary>
	/// Set by Enter so that LoopTrace fires onTraceRoleLoaded once, after every traced role has
	/// loaded.
	/// </summary>
	bool m_bStartTrace;
	public delegate void OnTraceRoleLoaded();
	public event OnTraceRoleLoaded onTraceRoleLoaded;
	public bool m_bShowReconnectWaitingUI = false;
	/// <summary>
	/// Becomes true when the scene load callback runs, even if the asset failed, so the loading
	/// progress in Preload can advance.
	/// </summary>
	bool m_bMapLoaded = false;
	public IcRole m_triggerCommand;
	/// <summary>
	/// Candidate entities whose role type equals the setting's randomTypeId; LoadRandom picks from
	/// them and LoadOther skips them.
	/// </summary>
	public List<IcEntityData> m_randomEntities;
	public long escortRole { get; set; }																	
	public IcHeightMapData heightMap { get; private set; }
	
	IcScreenText m_trialLevel;
	/// <summary>
	/// Seconds spent on the map, added in whole-tick chunks by Update except while a drama plays;
	/// it is reset in ClearData and in LoadResourceOk.
	/// </summary>
	float	m_iFightUseTime;																	//副本花费时间
	
	// 动态障碍物（机关）
	List<IcDynamicObstacle> m_dynamicObstacles;
	
#region 成员
	/// <summary>
	/// Roles registered on this map, keyed by role id; ClearRole empties it on exit or reset.
	/// </summary>
	Dictionary<long, IcRole> m_oRole = new Dictionary<long, IcRole>();
	IcTriggerSystem m_triggerSystem = new IcTriggerSystem();
	/// <summary>
	/// Map position for each wave number, taken from wave command triggers; GetNextWavePositon
	/// reads it to guide the player to the next wave.
	/// </summary>
	Dictionary<int, Vector3> m_waveTriggerPos = new Dictionary<int, Vector3>();
	
	List<IcEntityData> mTeleports = new List<IcEntityData>();
	/// <summary>
	/// Cleared and refilled each frame with the current roles before it is passed to the trigger
	/// system.
	/// </summary>
	List<IcRole> m_tmpRoles = new List<IcRole>();
	/// <summary>
	/// Ids of roles whose models are still loading; once it is empty LoopTrace fires
	/// onTraceRoleLoaded.
	/// </summary>
	List<long> m_traceRole = new List<long>(); 
	
	/// <summary>
	/// Dropped items keyed by object id; only items that received a trigger id above zero are
	/// stored.
	/// </summary>
	Dictionary<long, CIsObject> m_dropItem = new Dictionary<long, CIsObject>();
	List<IcSkillScene> m_sceneSkill = new List<IcSkillScene>();
	
	List<IcNpcListData> m_npcShowList = new List<IcNpcListData>();
	
	static IcRole.OnLoaded mAssistServantLoaedDelegate;
	static IcRole.OnLoaded mAssistArenaLoaedDelegate;
	/// <summary>
	/// Distinct prefab paths of role entities, gathered in InitMapEntity and walked by Preload to
	/// load them up front and report progress.
	/// </summary>
	List<string> toPreload = new List<string>();
 
#endregion  	
	
	/// <summary>
	/// Only stores the id; Init has to be called before the map can be used.
	/// </summary>
	public CBaseMap(int mapId)
	{
		m_iId = mapId;
	}
	
#region 外部接口
	public IcGridGraph GetGridGraph()
	{
		return m_gridGraph;
	}
	
	public IcRole FindNpc(int iId)
	{
		IcRole role;
		if (m_npcDict.TryGetValue(iId, out role)) 
		{
			return role;
		}
		return null;
	}
	
	/// <summary>
	/// Rejects a null role and an id already in use. The counter moves to one above the larger of
	/// itself and the new id: with the counter at 100, adding 150 sets it to 151, and adding 120
	/// after that sets it to 152.
	/// </summary>
	public bool AddNpc(int iId, IcRole role)
	{
		if (role == null)
		{
			return false;
		}
		if (FindNpc(iId) != null)
		{
			return false;
		}
		m_npcDict.Add(iId, role);
		m_iNextNpcId = Mathf.Max(m_iNextNpcId, iId) + 1;
		return true;
	}
	
	/// <summary>
	/// Only reads the counter; the caller must pass the id to AddNpc to move past it, as LoadWave
	/// does.
	/// </summary>
	public int GetNextNpcId()
	{
		return m_iNextNpcId;
	}
	
	public string GetName()
	{
		if (m_setting != null)
		{
			return m_setting.name;
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Falls back to the city type when no setting was found, so city rules apply to an
	/// uninitialised map.
	/// </summary>
	public eMapType GetMapType()
	{
		if(null != m_setting)
		{
			return m_setting.mapType;
		}
		return eMapType.eMapType_city;
	}
	
	public eMapTypeSub GetMapTypeSub()
	{
		if (m_setting != null)
		{
			return m_setting.subType;
		}
		return eMapTypeSub.eMapTypeSub_Normal;
	}
	
	public eDungeonDifficulty GetDungeonDifficulty()
	{
		if (m_setting != null)
		{
			return m_setting.dungeonDifficulty;
		}
		return eDungeonDifficulty.normal;
	}
	
	public IcTriggerSystem GetTriggerSystem()
	{
		return m_triggerSystem;
	}
	
	/// <summary>
	/// Wave numbers of zero or below are ignored, and the first position recorded for a wave is
	/// kept.
	/// </summary>
	private void AddWaveTriggerPos(int wave, Vector3 position)
	{
		if (wave <= 0)
		{
			return;
		}
		if (m_waveTriggerPos.ContainsKey(wave))
		{
			return;
		}
		m_waveTriggerPos.Add(wave, position);
	}
	
	private void ClearWaveTriggerPos()
	{
		m_waveTriggerPos.Clear();
	}
	
	public List<IcEntityData> GetTeleports()
	{
		return mTeleports;
	}
	
	/// <summary>
	/// True if any bit of v is set in the state. For example v = 6 (binary 110) against state 2
	/// (010) gives true.
	/// </summary>
	public bool IsStateAttr(long v)
	{
		if(0 == (v & m_StateAttr)) 
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Adding ORs the bits in; removing ANDs with the complement, so only the bits in v are
	/// cleared.
	/// </summary>
	public void SetStateAttr(long v, bool bAdd)
	{
		if(bAdd) 
		{
			m_StateAttr |= v;
		}
		else 
		{
			v = ~v;
			m_StateAttr &= v;
		}
	}
	
	public void ClearStateAttr()
	{
		m_StateAttr  = 0;
	}
	
	public long GetStateAttr()
	{
		return m_StateAttr;
	}

	
	// 初始化地图
	public bool Init()
	{
		if (!InitSetting())
		{
			return false;
		}
		if (IsLouMap())
		{
			if(!CGameWorld.GetTrialManager().GetMonsters(m_iId, out m_monsters))
			{
				IcLog.LogError(string.Format("Trial map data not found. mapId = {0}", m_iId), null);
				return false;
			}
		}
		else if (!IsYuanZhengMap())
		{
			InitMapEntity();
		}
		
		InitMapConfig();
		
		if (!LoadGridGraph())
		{
			return false;
		}
		
		LoadDynamicObstacles();
		LoadHeightMap();
		
		return true;
	}
	
	
	public IcEntityData GetEntityData(int npcId)
	{
		if (m_entityData != null)
		{
			return m_entityData.GetEntityData(npcId);
		}
		return null;
	}
	
	/// <summary>
	/// Team and world boss maps ask the scene manager for a server point; other maps look up the
	/// trigger position recorded for currentWave + 1, so the call returns false after the last
	/// recorded wave.
	/// </summary>
	public bool GetNextWavePositon(out Vector3 position)
	{
		if (IsTeamMap() || IsWorldBossMap())
		{
			return	CGameWorld.GetSceneManager().GetServMapPt(m_iId, out position);
		}

		int wave = currentWave + 1;
		return m_waveTriggerPos.TryGetValue(wave, out position); 
	}
	
	/// <summary>
	/// Per-frame driver: scene skills, then triggers, then monster tracking and the road sign, then
	/// wave-end handling, then the trace callback and the fight timer.
	/// </summary>
	public void Update()
	{
		LoopSceneSkill();
		
		m_tmpRoles.Clear();
		foreach (var role in m_oRole.Values)
		{
			m_tmpRoles.Add(role);
		}

		m_triggerSystem.Update(m_tmpRoles);

		bool bNearOtherMonster = false;
		IcRole main = CGameWorld.FightRole();
		float trigAlert = main.GetAttr((int)eRoleAttr.TriggerAlert);
		float trigAlert2 = trigAlert * trigAlert;
		// Walks backwards so that RemoveAt does not skip entries. The range check squares the
		// TriggerAlert value instead of taking a root: an alert of 5 compares squared distances
		// against 25.
		for (int i = m_MonsterList.Count - 1; i >= 0; i--)
		{
			IcRole role = CGameWorld.GetRoleManager().GetRole(m_MonsterList[i]);
			if (role == null || !role.IsAlive())
			{
				m_MonsterList.RemoveAt(i);
				continue;
			}

			if (bNearOtherMonster == false && role.IsAlive() && role.isVisible)
			{
				//检查怪物附近有没有其它怪
				float dist = Vector3.SqrMagnitude(role.GetPosition() - main.GetPosition());
				if (dist < trigAlert2)
				{
					bNearOtherMonster = true;
				}
			}
		}
		
		// The road sign is hidden while the fight role is within alert range of a tracked monster,
		// once currentWave is past maxWave, or when the last wave has been cleared. Otherwise it
		// points at the first tracked monster, or, when no monster is alive, at the next wave's
		// position with a radius of 0.5.
		bool hasMonster = HasMonster();
		if (bNearOtherMonster || (currentWave > maxWave) || (currentWave == maxWave && !hasMonster))
		{
			IcNavigationSystem.HideRoadSign();
		}
		else if (hasMonster)
		{
			// After the pruning above, entries left in the list belong to existing living roles,
			// and hasMonster being true means the list is not empty.
			IcRole monster = CGameWorld.GetRoleManager().GetRole(m_MonsterList[0]);

			if (monster.IsExist())
			{
				IcNavigationSystem.ShowRoadSign(monster.GetPosition(), trigAlert);
			}
			
			// 显示指引
			if (currentWave == 4 && IsFirstLoginShowMap() && IcCommonUIManager.Instance.GetNewGuideFightUI != null)
			{
				IcCommonUIManager.Instance.GetNewGuideFightUI.SetLastEffect();
			}
		}
		else
		{
			Vector3 position;
			if (GetNextWavePositon(out position))
			{
				IcNavigationSystem.ShowRoadSign(position, 0.5f);
			}
		}
		

		//monsters finish, trigger event
		if (m_hasMonster && !hasMonster)
		{
			if (m_config != null)
			{
				int cmd = m_config.GetCommandOfWave(currentWave);
				if (cmd > 0)
				{
					IcCmdParser.instance.Excecute(cmd);
				}
			}
			
			// 初次引导副本
			if (currentWave == 1 && IsFirstLoginShowMap() && !HasMonster())
			{
				if (IcCommonUIManager.Instance.GetNewGuideFightUI != null)
				{
					IcCommonUIManager.Instance.GetNewGuideFightUI.SetNexeWaveInfo(ENewGuideType.EGT_FingerMoveSecond);
				}
			}
			else if (currentWave == 2 && IsFirstLoginShowMap() && !HasMonster())
			{
				if (IcCommonUIManager.Instance.GetNewGuideFightUI != null)
				{
					IcCommonUIManager.Instance.GetNewGuideFightUI.SetNexeWaveInfo(ENewGuideType.EGT_FingerMove);
				}
			}
			else if (currentWave == 3 && IsFirstLoginShowMap())
			{
				// On map 2001, clearing wave 3 also brings in two more fighters through
				// InitFightHeroForFirstLoginShowMap.
				InitFightHeroForFirstLoginShowMap();
				if (!HasMonster() && IcCommonUIManager.Instance.GetNewGuideFightUI != null)
				{
					IcCommonUIManager.Instance.GetNewGuideFightUI.SetNexeWaveInfo(ENewGuideType.EGT_FingerMoveNew);
				}
			}
			
		}
		
		// ChuangLou maps report the cleared wave to the server; YuanZheng maps end the run as a
		// win.
		if (IsLouMap() && m_hasMonster && !hasMonster)
		{
			// Trial map wave end ...
			ShiLianCorout();
		}
		
		if(IsYuanZhengMap() && m_hasMonster && !hasMonster)
		{
			YuanZhengEnd(true);
		}
		m_hasMonster = hasMonster;
		
		LoopTrace();
		// Once at least a second has built up, the elapsed time is added to the fight time
		// (skipped during dramas), the counter resets, and the BossTime star event receives the
		// whole seconds, with -1 as its first value.
		m_iTmpTime += Time.deltaTime;
		if(m_iTmpTime >= 1.0f)
		{
			if(!CGameWorld.GetApp().IsDrama())
			{
				m_iFightUseTime += m_iTmpTime;
			}
			m_iTmpTime = 0f;
			DoStarEvent(eStarEventType.EventBossTime, -1, (int)m_iFightUseTime);
		}
	}
	
	/// <summary>
	/// Creates the two client-side fighters for map 2001 at fixed positions and facings. Each one
	/// gets a load callback that makes it follow the fight role with automatic fighting turned off.
	/// </summary>
	private void InitFightHeroForFirstLoginShowMap()
	{
		IcRole.OnLoaded d = delegate(IcRole r)
		{
			IcServant pServant = r as IcServant;
			if (pServant != null)
			{
				pServant.SortActiveSkill();
			}
			r.SetFollowTarget(CGameWorld.FightRole());
			r.SetAutoFight(false);
		};

		IcRole servant = CGameWorld.GetRoleManager().CreateClientSpecialFightRole(1007);															// add fight servant
		CGameWorld.MainRole().AddServantToFightList(servant);
		if (servant != null)
		{
			servant.m_initPosition = new Vector3(29f, -10f, 28f);
			servant.m_initRotation = Quaternion.Euler(0f, 35f, 0f);
			servant.m_iHandleId = 1007;
			servant.OnRoleLoaded += d;
		}
		
		servant = CGameWorld.GetRoleManager().CreateClientSpecialFightRole(1008);															// add fight servant
		CGameWorld.MainRole().AddServantToFightList(servant);
		if (servant != null)
		{
			servant.m_initPosition = new Vector3(26f, -10f, 31f);
			servant.m_initRotation = Quaternion.Euler(0f, 22f, 0f);
			servant.m_iHandleId = 1008;
			servant.OnRoleLoaded += d;
		}
	}
	
	/// <summary>
	/// Sends the ChuangLou wave-end packet and starts a wait of type EWaitTypeLouEnd with EndWait
	/// as its callback.
	/// </summary>
	private void ShiLianCorout()
	{
		CNet pNet = CGameWorld.GetApp().MapNet;
		if (pNet != null)
		{
			CG_CmdPacket pPacket = pNet.BeginWrite();
			if (pPacket != null)
			{
				pPacket.WriteShort(977);
				pPacket.WriteByte((sbyte)98);
				//客户端是从0开始算,服务器是从1开始算
				pPacket.WriteShort((short)(currentWave - 1));
				pNet.Send(pPacket);
				
				CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeLouEnd, EndWait);
			}
		}
	}
	
	/// <summary>
	/// Wait callback: sends the wave-end packet again while the map is still a ChuangLou map, so
	/// the request repeats until the wait is ended some other way.
	/// </summary>
	public void EndWait()
	{
		if (IsLouMap())
		{
			ShiLianCorout();
		}
	}
	
	// 加载场景模型成功的回调
	private void EntityLoaded(Object asset)
	{
		m_bMapLoaded = true;
		
		if (asset == null)
		{
			return;
		}
		//模型加载的过程中被destroy了，数据有可能被清除
		if (m_gameObject == null)
		{
			return;
		}
		
		var sceneInstance = Object.Instantiate(asset) as GameObject;
		if (sceneInstance == null)
		{
			return;
		}
		
		CUtil.AddChild(m_gameObject.transform, sceneInstance.transform);

		// The lightmap, born points, light removal and static batching run here only when the
		// scene comes as a prefab; a streamed level goes through OnLevelWasLoadedCB instead.
		if (!CGameWorld.GetApp().IsLoadLevel())
		{
			var lightmap = m_gameObject.GetComponentInChildren<IcLightmap>();
			if (lightmap != null)
			{
				SetLightmap(lightmap);
				lightmap.SetRenderSettings();
				lightmap.SetCameraSettings(CGameWorld.GetCameraManager().mainCamera, false);
			}
			InitBornpoint(m_gameObject);
			RemoveSceneLights(m_gameObject);
			try
			{
				StaticBatchingUtility.Combine(m_gameObject);
			}
			catch (System.Exception e)
			{
				IcLog.LogError(string.Format("StaticBatching Combine Exception, mapId={1}, exception={0}", e, m_iId), null);
			}
		}	

		OverwriteRenderSettings();
		IcSystemConfig.OnSceneLoaded();
		IcWeather.instance.weather = eWeather.None;
		
		CGameWorld.GetCameraManager().mainCamera.fieldOfView = 45f;
		float x  = CGameWorld.GetCameraManager().relativeXAngle;
		float y = CGameWorld.GetCameraManager().relativeYAngle;
		float z = CGameWorld.GetCameraManager().relativeZAngle;
		CGameWorld.GetCameraManager().SetCameraRotation(x, y, z);
		
		
		
		// The setting's weather is a bit mask. Values of 0 or 1 give no weather, a single bit
		// above 1 is used as it is, and a mix picks one of its set bits among 1, 2, 4 and 8 at
		// random: weather = 6 picks 2 or 4.
		if (m_setting != null)
		{
			IcAudioSystem.Instance.PlayBGMusic(m_setting.sceneMusic);
			eWeather weather = eWeather.None;
			if (m_setting.weather > 1)
			{
				if (Mathf.IsPowerOfTwo(m_setting.weather))
				{
					weather = (eWeather)m_setting.weather;
				}
				else
				{
					List<int> weatherList = new List<int>(4);
					for (int mask = 1, maxMask = 8; mask <= maxMask; mask <<= 1)
					{
						if ((m_setting.weather & mask) != 0)
						{
							weatherList.Add(mask);
						}
					}
					if (weatherList.Count > 0)
					{
						int index = Random.Range(0, weatherList.Count);
						weather = (eWeather)weatherList[index];
					}
				}
			}
			IcWeather.instance.weather = weather;
			
			// The main city drops the Damage, UIText and ScreenText spawn pools; every other map
			// creates them.
			if (IsMainCityMap())
			{
				IcWorldMap.instance.Load();
                IcArenaTower.Instance.Load();

				CUtil.DestroySpawnPool("Damage");
				CUtil.DestroySpawnPool("UIText");
				CUtil.DestroySpawnPool("ScreenText");
			}
			else
			{
				CUtil.CreateSpawnPool("Damage");
				CUtil.CreateSpawnPool("UIText");
				CUtil.CreateSpawnPool("ScreenText");
			}
			IcJoystick.instance.SetJoystickPos();
		}
		
		CGameWorld.GetCameraManager().GetFollowCamera().RefreshValues();
		
		// Entering starts only after the scene is in place and the camera and weather have been
		// set.
		StartEnter();
		
		CGameWorld.GetResourceManager().UnloadUnusedAssetsImmediate(true);
	}
	
	/// <summary>
	/// Stops any enter coroutine still running, so only one enter sequence is active at a time.
	/// </summary>
	public void StartEnter()
	{
		if (m_enterHandler != null)
		{
			m_enterHandler.Stop();
		}
		m_enterHandler = new IcCoroutine(DoEnter(), true);
	}
	
	/// <summary>
	/// On maps that are not client dungeons this waits, frame by frame, until the main role has a
	/// born servant, because Enter reads that servant.
	/// </summary>
	IEnumerator DoEnter()
	{
		if (!IsClientDungeonMap())
		{
			while (CGameWorld.MainRole().GetBornServant() == null)
			{
				yield return null;
			}
		}
		
		Enter();
	}
	
	// 非主角战斗场景的情况下，会直接load一个场景，需要在这里设置场景相关的参数
	public void OnLevelWasLoadedCB(GameObject sceneGo)
	{
		if (sceneGo == null)
		{
			return;
		}
		
		var scCam = sceneGo.GetComponentInChildren<Camera>();
		if (scCam != null)
		{
			CUtil.CopyCameraSetting(scCam, CGameWorld.GetCameraManager().mainCamera);
			CUtil.Destroy(scCam.gameObject);
		}
		InitBornpoint(sceneGo);
		try
		{
			StaticBatchingUtility.Combine(m_gameObject);
		}
		catch (System.Exception e)
		{
			IcLog.LogError(string.Format("StaticBatching Combine Exception, mapId={1}, exception={0}", e, m_iId), null);
		}
		RemoveSceneLights(sceneGo);
		
		if (m_gameObject != null)
		{
			CUtil.AddChild(m_gameObject.transform, sceneGo.transform);
		}
	}
	
	// 根据出生点自动设置主角的朝向
	private void InitBornpoint(GameObject sceneGo)
	{
		if (sceneGo == null)
		{
			return;
		}
		
		var bp = CUtil.FindInChildren(sceneGo, "bornpoint0");
		if (bp != null)
		{
			m_bornpoint0 = bp.transform.position;
			m_bornpoint0Rotation = bp.transform.rotation;
		}
		else
		{
			IcLog.LogError(string.Format("bornpoint0 not found in map {0}.", GetName()), null);
		}
		
		if (IsArenaMap() || IsGuildLuanZhanMap() || IsChallengeMap() || IsArenaTowerMap())
		{
			bp = CUtil.FindInChildren(sceneGo, "bornpoint1");
			if (bp != null)
			{
				m_bornpoint1 = bp.transform.position;
				Vector3 lookDir = m_bornpoint0 - m_bornpoint1;
				m_bornpoint1Rotation = Quaternion.LookRotation(lookDir);
				lookDir = m_bornpoint1 - m_bornpoint0;
				m_bornpoint0Rotation = Quaternion.LookRotation(lookDir);
			}
			else
			{
				IcLog.LogError(string.Format("bornpoint1 not found in map {0}.", GetName()), null);
			}
		}
	}
	
	// 设置光照贴图
	private void SetLightmap(IcLightmap lm)
	{
		if (lm == null)
		{
			return;
		}
		
		LightmapData[] ldArray = lm.GetLightmapData();
		if (ldArray != null)
		{
			LightmapSettings.lightmapsMode = lm.mode;
			LightmapSettings.lightmaps = ldArray;
		}
	}
	
	/// <summary>
	/// Finds inactive lights too, and destroys each light's whole GameObject, not only the
	/// component.
	/// </summary>
	private void RemoveSceneLights(GameObject go)
	{
		if (go == null)
		{
			return;
		}
		var lights = go.GetComponentsInChildren<Light>(true);
		if (lights == null)
		{
			return;
		}

		foreach (var l in lights)
		{
			CUtil.Destroy(l.gameObject);
		}
	}
	
	/// <summary>
	/// The ambient light always comes from IcConfig, whatever the scene asset set.
	/// </summary>
	private void OverwriteRenderSettings()
	{
		RenderSettings.ambientLight  = IcConfig.AmbientLight;
	}
	
	/// <summary>
	/// Born coordinates in the setting override the scene marker only when both are nonzero; for
	/// example (0, 35) keeps the marker position.
	/// </summary>
	public Vector3  GetBornPoint0()
	{
		Vector3 ret = m_bornpoint0;

        if (m_setting != null && m_setting.bornPointX != 0 && m_setting.bornPointY != 0)
        {
            ret = CGameWorld.GetSceneManager().GetPosition(m_setting.bornPointX, m_setting.bornPointY);
        }

		return ret;
	}
	
	/// <summary>
	/// Uses the same nonzero test as GetBornPoint0; when it passes, the setting's bornRotation is
	/// applied as degrees around the up axis.
	/// </summary>
	private Quaternion  GetBornpoint0Rotation()
	{
		Quaternion ret = m_bornpoint0Rotation;

        if (m_setting != null && m_setting.bornPointX != 0 && m_setting.bornPointY != 0)
        {
            ret = Quaternion.AngleAxis(m_setting.bornRotation, Vector3.up);
        }

		return ret;
	}

	/// <summary>
	/// Fighters are set up before monsters because LoadWave and LoadRandom read or move the fight
	/// role's position. Tracing starts only after both have queued their roles.
	/// </summary>
	public void Enter()
	{
		if (IsHileJoystickMap())
		{
			IcJoystick.instance.enable   = false;
		}
		else
		{
			IcJoystick.instance.enable       = true;
		}
		InitFightHeroOnEnterMap();
		InitNonsterOnEnterMap();
		m_bStartTrace = true;
		if(GetMapType() != eMapType.eMapType_city)
		{
			IcCommonUIManager.Instance.SaveOldFightData();
		}
		IcCommonUIManager.Instance.UpdateMultiTouchOrNot();
		InitStarEvent();
		IcCommonUIManager.Instance.ShowUIText(true);
		// update fightui 
		IcFightUIMessage fui = IcCommonUIManager.Instance.FightUIMessageManage;
		if(fui != null)
		{
			fui.UpdateInfo(this);
		}
		// 地图加载完成回调
		CGameWorld.GetUIDataManager().OnCallBack(Delegate_Type.DT_Normal);
	}
	
	/// <summary>
	/// Clears the trace list, places the main fight role, then builds the fighter team for the map
	/// type. Arena and LuanZhan fighters only sort their skills when loaded, while dungeon fighters
	/// also follow the fight role and fight on their own.
	/// </summary>
	private void InitFightHeroOnEnterMap()
	{
		m_traceRole.Clear();

		InitMainFightHeroOnEnterMap();

		if (IsArenaMap() || IsNormalClientDungeonMap())
		{
			CGameWorld.MainRole().InitZhenFigthServants();
			// On a dungeon map a stored assisting servant joins the fight list once and is then
			// cleared, unless ClientFight is set.
			if (IsDungeonMap() && CGameWorld.MainRole().m_pNowZhuZhan != null && !ClientFight)
			{
                CGameWorld.MainRole().AddServantToFightList(CGameWorld.MainRole().m_pNowZhuZhan);
				CGameWorld.MainRole().m_pNowZhuZhan = null;
			}
		}
		else if (IsTeamMap() || IsWorldBossMap())
		{
			CGameWorld.MainRole().ClearFightServant();
			CGameWorld.MainRole().AddServantToFightList(CGameWorld.FightRole());
		}

		if (IsArenaMap() || IsGuildLuanZhanMap())
		{
			CGameWorld.MainRole().AddFightServantEnterMap();
			CGameWorld.MainRole().EnableAssistFightServant(AddTrace, OnArenaRoleLoaded);
		}
		else if (IsArenaTowerMap())
		{
			CGameWorld.MainRole().AddFightServantEnterMap();
			CGameWorld.MainRole().EnableAssistArenaTowerServant(m_bornpoint0, AddTrace, OnArenaRoleLoaded);
		}
		else if (IsNormalClientDungeonMap() || IsYuanZhengOrShiLianMap() || IsFirstLoginShowMap() || IsCourageSeaMap())
		{
			//副本
			IcRole.OnLoaded d = delegate(IcRole role)
			{
				IcServant pServant = role as IcServant;
				if (pServant != null)
				{
					pServant.SortActiveSkill();
				}
				role.SetFollowTarget(CGameWorld.FightRole());
				role.SetAutoFight(true);
			}; 
			
			CGameWorld.MainRole().EnableAssistFightServant(AddTrace, d);
			if (IsClientDungeonMap() || IsYuanZhengOrShiLianMap() || IsCourageSeaMap() || ClientFight)
			{
				CGameWorld.MainRole().AddFightServantEnterMap();
			}
		}
		
		CGameWorld.MainRole().InitAllFightServantHp(this);
		CGameWorld.MainRole().ResetAllFightServantSkillCoolDown(); 
	}
	
	private void OnLoaded(IcRole pRole)
	{
		if (pRole == null)
		{
			return;
		}

		IcServant pServant = pRole as IcServant;
		if (pServant != null)
		{
			pServant.SortActiveSkill();
		}

		pRole.SetFollowTarget(CGameWorld.FightRole());
		pRole.SetAutoFight(true);
	}
	
	/// <summary>
	/// Unlike the dungeon callback, this leaves follow target and automatic fighting alone and only
	/// orders the servant's active skills.
	/// </summary>
	private void OnArenaRoleLoaded(IcRole pRole)
	{
		if (pRole == null)
		{
			return;
		}
		
		IcServant pServant = pRole as IcServant;
		if (pServant != null)
		{
			pServant.SortActiveSkill();
		}
	}
	
	// 创建主角自己控制的战斗宠物;      见CGameWorld::GetRoleManager().CreateClientSpecialFightRole
	private void InitMainFightHeroOnEnterMap()
	{			
		IcPlayer main = CGameWorld.MainRole();
		if (IsRandomMap() || IsSkillShowMap() || IsFirstLoginShowMap())
		{
			main.ClearFightServant();												// clear main fight servant
			IcRole specialFightRole = CGameWorld.GetRoleManager().CreateClientSpecialFightRole(GetSpecialFightRoleId());			// add fight special role
			if (IsSkillShowMap() && specialFightRole.GetTypeId() == CGameWorld.MainRole().GetTypeId())
			{
				specialFightRole.CopyRoleAppearance(CGameWorld.MainRole().GetBornServant(), true);
			}

			CGameWorld.SetFightRole(specialFightRole);
			main.AddServantToFightList(CGameWorld.FightRole());
		}
		else if (IsYuanZhengOrShiLianMap() || IsChallengeMap() || IsCourageSeaMap() || IsArenaTowerMap())
		{
			IcRole servant = main.GetFightServant(0);
			if (servant != null)
			{
				CGameWorld.SetFightRole(servant);
			}
			else
			{
				main.AddServantToFightList(CGameWorld.FightRole());
			}
		}
		else if (CGameWorld.FightRole() != CGameWorld.MainRole().GetBornServant())
		{
			// restore fight hero to born servant
			CGameWorld.SetFightRole(CGameWorld.MainRole().GetBornServant());
		}
		
		if (!CGameWorld.IsGameOnline()
			|| IsClientDungeonMap())
		{
			CGameWorld.FightRole().m_initPosition = GetBornPoint0();
			CGameWorld.FightRole().m_initRotation = GetBornpoint0Rotation();
		}
		else
		{
			CGameWorld.FightRole().m_initPosition = CGameWorld.MainRole().m_initPosition;
			CGameWorld.FightRole().m_initRotation = GetBornpoint0Rotation();
		}

		CGameWorld.FightRole().SortActiveSkill();
		CGameWorld.FightRole().SetControlledByAI(false);
		CGameWorld.GetRoleManager().AddRole(CGameWorld.FightRole());
		AddTrace(CGameWorld.FightRole());
	}

	/// <summary>
	/// Chooses the role type for the special fighter; maps that match none of the listed kinds use
	/// the main role's own type.
	/// </summary>
	private int GetSpecialFightRoleId()
	{
		if (IsRandomMap())
		{
			return 5019;
		}
		else if (IsSkillShowMap())
        {
			return CGameWorld.GetGameHandler().m_showSkillRoleType;
		}
		else if (IsFirstLoginShowMap())
		{
			return CGameWorld.MainRole().GetTypeId() + 3;
		}
		return CGameWorld.MainRole().GetTypeId();
	}
	
	/// <summary>
	/// Spawns the map's opposition by map type. ChuangLou loads the wave after the stored level in
	/// save attribute 10 taken modulo 1000 (2037 gives 37, so wave 38); YuanZheng uses save
	/// attribute 24. Other maps with no special branch place random entities, then the non-wave
	/// entities if there are waves, or else the whole entity list when no random set was loaded.
	/// </summary>
	private void InitNonsterOnEnterMap()
	{
		if (IsLouMap())
		{
			// Trial map ... monsters
			int saveAttrIndex = 10;
			int currentLevel = CGameWorld.MainRole().GetSaveAttr(saveAttrIndex) % 1000;
			LoadWave(currentLevel + 1);
		}
		else if (IsYuanZhengMap())
		{
			int iCurLevel = CGameWorld.MainRole().GetSaveAttr(24);
			stYuanZhengMonster pMon = CGameWorld.GetTrialManager().GetYuanZhengMonsters(iCurLevel);
			if(null == pMon)
			{
				IcLog.LogError(string.Format("Trial map data not found. iLevel = {0}", iCurLevel), null);
				return;
			}
			LoadWave(iCurLevel + 1 , pMon.m_Monster);
		}
		else if (IsArenaMap())
		{
			LoadOpponent();
		}
		else if (IsChallengeMap())
		{
			LoadChallengeTar();
		}
		else if(IsGuildLuanZhanMap())
		{
			LoadLuanZhanOpponent();
		}
		else if (IsMainCityMap())
		{
			LoadMapEntity();
		}
		else if (IsArenaTowerMap())
		{
			LoadArenaTowerOpponent();
		}	
		else if (CGameWorld.GetApp().IsGameEditor())
		{
			// load map entity
			LoadMapEntity();
		}
		else if (m_setting.mapType == eMapType.eMapType_dungeon_team)
		{
			if (CGameWorld.IsGameOnline())
			{
				LoadCommandTrigger();
			}
		}
		else 
		{
			bool bLoaded = LoadRandom();
			if (this.maxWave > 0)
			{
				LoadOther();
			}
			else if (!bLoaded)
			{
				LoadMapEntity();
			}
		}
	}

	/// <summary>
	/// Adds a role to the fight list and places it one unit from the fight role, turned 135 degrees
	/// from the fight role's initial facing. Facing +Z, the offset is about (0.71, 0, -0.71).
	/// Follow target and automatic fighting wait until the model has loaded; the follow target
	/// defaults to the fight role.
	/// </summary>
	public bool AddRoleToMap(IcRole pRole, IcRole pFollowTar = null)
	{
		if (pRole == null)
		{
			return false;
		}
		
		CGameWorld.MainRole().AddServantToFightList(pRole);
		if (pFollowTar == null)
		{
			pFollowTar = CGameWorld.FightRole();
		}
		
		Vector3 fightRolePos = CGameWorld.FightRole().GetPosition();
		Quaternion fightRoleRot = CGameWorld.FightRole().GetRotation();
		Vector3 fightRoleLookDir = (CGameWorld.FightRole().m_initRotation * Vector3.forward).normalized;
		Vector3 otherRoleOffset = (Quaternion.Euler(0f, 135f, 0f) * fightRoleLookDir).normalized * 1f;
		pRole.m_initPosition = fightRolePos + otherRoleOffset;
		pRole.m_initRotation = fightRoleRot;
		
		if (GetRole(pRole.GetId()) == null)
		{
			AddRole(pRole);
		}
		
		pRole.Enable();
		CGameWorld.GetEntityManager().RegisterEntity(pRole);
		CGameWorld.GetRoleManager().AddRole(pRole);
		pRole.Resurrect();
		pRole.SetAttr(14, pRole.GetValidAttr(1));
		IcRole.OnLoaded d = delegate(IcRole role)
		{
			if (pFollowTar != null)
			{
				role.SetFollowTarget(pFollowTar);
			}
			role.SetAutoFight(true);
			// pRole上身上技能全都ready
			role.ClearSkillCoolDown();
			IcServant pServant = role as IcServant;
			if (pServant != null)
			{
				pServant.SortActiveSkill();
			}
		};

        pRole.OnRoleLoaded += d;
		return true;
	}
	
	/// <summary>
	/// Unlike AddRoleToMap, this needs the role to be on the map already, returning false
	/// otherwise, and applies follow, automatic fighting and skill reset at once instead of on
	/// load.
	/// </summary>
	public bool AddRoleToFightList(IcRole pRole)
	{
		if (pRole == null)
		{
			return false;
		}
		if (GetRole(pRole.GetId()) == null)
		{
			return false;
		}
		
		CGameWorld.MainRole().AddServantToFightList(pRole);

		AddRole(pRole);
		pRole.Resurrect();
		pRole.SetAttr(14, pRole.GetValidAttr(1));
		pRole.SetFollowTarget(CGameWorld.FightRole());
		pRole.SetAutoFight(true);
		// pRole上身上技能全都ready
		pRole.ClearSkillCoolDown();
		
		pRole.InitRoleSkill();

		IcServant pServant = pRole as IcServant;
		if (pServant != null)
		{
			pServant.SortActiveSkill();
		}
		return true;
	}
	
  	bool IsAllEnterRoleLoaded()
  	{
		if (m_traceRole.Count == 0)
  		{
			return true;
		}
  		return false;
  	}
	
	/// <summary>
	/// Fires the subscribed handlers once when tracing is on and no traced role is still loading,
	/// then clears them and stops tracing; a later Enter needs fresh subscriptions.
	/// </summary>
	private void LoopTrace()
	{
		if(m_bStartTrace 
			&& onTraceRoleLoaded != null
			&& IsAllEnterRoleLoaded())
		{
			onTraceRoleLoaded();
			onTraceRoleLoaded = null;
			m_bStartTrace = false;
		}
	}
	
	/// <summary>
	/// Each id is traced once; RemoveTrace runs from the role's load event and takes the id out of
	/// the waiting list.
	/// </summary>
	public void AddTrace(IcRole role)
	{
		if (role == null)
		{
			return;
		}
		
		if (!m_traceRole.Contains(role.GetId()))
		{
			m_traceRole.Add(role.GetId());
			role.OnRoleLoaded += RemoveTrace;
		}
	}
	
	public void RemoveTrace(IcRole role)
	{
		if (role == null)
		{
			return;
		}
		m_traceRole.Remove(role.GetId());
	}
	
	/// <summary>
	/// Init must have run first, since Preload reads the preload list and the scene path from the
	/// setting.
	/// </summary>
	public void CreateMap()
	{
		CGameWorld.GetCoroutineManager().StartCoroutine(Preload());
	}
	
	/// <summary>
	/// Creates an empty object named "&lt;id&gt;-&lt;name&gt;" under the scene root and gives it a
	/// loader for the scene path; the loaded asset arrives later through EntityLoaded.
	/// </summary>
	private void CreateMap_LoadScene()
	{
		// 场景
		var path = GetRelativeResourcePath();
		string sceneName = string.Format("{0}-{1}", m_iId, GetName());
		m_gameObject = new GameObject(sceneName);
		var sceneRoot = CGameWorld.GetSceneManager().GetSceneRoot();
		if (sceneRoot != null)
		{
			CUtil.AddChild(sceneRoot, m_gameObject.transform);
		}
		IcLoader loader = m_gameObject.AddComponent<IcLoader>();
		loader.SetAssetPath(path);
		loader.SetLoadedCallback(EntityLoaded);
	}
	
	/// <summary>
	/// Stopping every coroutine in the manager also cancels delayed monster spawns and the level
	/// banner animation.
	/// </summary>
	private void ClearData()
	{
		m_iFightUseTime	= 0;
		ClientFight = false;																												//开始战斗
		m_bShowReconnectWaitingUI = false;
		CGameWorld.GetCoroutineManager().StopAllCoroutines();
	}
	
	/// <summary>
	/// Resets the fight role to the main role, then tears down the scene object, roles, triggers,
	/// loaded resources, effects, the enter coroutine and the dynamic obstacle objects.
	/// </summary>
	public void DestroyMap()
	{
		CGameWorld.MainRole().RemoveAllFightServatAttrByJunXian();
		ClearData();
		IcSystemConfig.OnSceneDestroy();
		IcAudioSystem.Instance.OnSceneDestroy();
		IcSurroundProcessor.instance.OnSceneDestroy();
		
		IcWorldMap.instance.UnLoad();
		
		CGameWorld.SetFightRole(CGameWorld.MainRole());										// set  FightRole to main role
		
		if (m_gameObject != null)
		{
			m_gameObject.transform.parent = null;												// delete from host node first to avoid costly destroy delets an entire hierarchical tree
		}
		
		CUtil.Destroy(m_gameObject);
		m_gameObject = null;
		m_triggerCommand = null;
		
		ClearRole();
		m_triggerSystem.Clear();
		m_waveTriggerPos.Clear();
		
		CGameWorld.GetResourceManager().ClearLoadedResource();
		CGameWorld.GetDebugGizmos().ClearAll();
		
		CGameWorld.GetCameraManager().SetCameraFollow(true);
		CGameWorld.GetAutoSystem().StopAll();
		CGameWorld.GetEffectManager().ClearAllEffects();
		
		if (m_enterHandler != null)
		{
			m_enterHandler.Stop();
		}
		
		RemoveDynamicObstacles();
	}
	
	/// <summary>
	/// Clears only roles, drops and scene skills, leaving the scene and walk grid in place for the
	/// reconnect.
	/// </summary>
	public void ClearMapForReconnect()
	{
		CGameWorld.GetRoleManager().RemoveRolesForReconnect();
		RemoveAllDropItem();
		RemoveAllSceneSkill();
	}
	
	public bool IsLoaded()
	{
		return m_bMapLoaded;
	}
	
	public Dictionary<long, IcRole> GetAllRole()
	{
		return m_oRole;
	}
	
	public IcRole GetRole(long roleId)
	{
		IcRole role;
		m_oRole.TryGetValue(roleId, out role);
		return role;
	}
	
	/// <summary>
	/// A role already stored under the same id is replaced by the new one, and the role is told its
	/// map before it is stored.
	/// </summary>
	public void AddRole(IcRole role)
	{
		if(null != role)
		{
			long roleId = role.m_iId;
			if(GetRole(roleId))
			{
				// 地图中已经包含了，不能添加。
				m_oRole.Remove(roleId);
			}
			role.SetMap(this);
			m_oRole.Add(roleId, role);
		}
		
	}

	/// <summary>
	/// Also removes the triggers tied to that role, so the trigger system keeps no reference to it.
	/// </summary>
	public void RemoveRole(long roleId)
	{
		IcRole role = GetRole(roleId);
		if (role != null)
		{
			m_oRole.Remove(roleId);
			if (m_triggerSystem != null)
			{
				m_triggerSystem.ClearTrigger(role);
			}
		}
	}
	
	/// <summary>
	/// Servants of the main role and roles flagged IsNoDeleteRole are only detached and disabled so
	/// they can come back on another map; all other roles are deleted.
	/// </summary>
	private void ClearRole()
	{
		foreach(IcRole role in m_oRole.Values)
		{
			if(null != role)
			{
				role.LeaveMap(this);
				if ((CGameWorld.MainRole().IsServant(role))
					|| role.IsNoDeleteRole)
				{
					role.SetMap(null);
					role.Disable();
				}
				else
				{
					role.Delete();
				}
			}
		}
		
		m_oRole.Clear();
	}
	
	public bool IsHaveMonsterAlive()
	{
		foreach(IcRole role in m_oRole.Values)
		{
			if(role != null)
			{
				if (role.IsMonster(false) && role.IsAlive())
				{
					return true;
				}
			}
		}
		return false;
	}
	
	public void MakeMonsterAllDead(bool ani = true)
	{
		foreach(IcRole role in m_oRole.Values)
		{
			if(role != null)
			{
				if (role.IsMonster(false) && role.IsAlive())
				{
					role.Dead(ani);
				}
			}
		}
	}
	
	public void MakeMonsterAI(bool bFight = true)
	{
		foreach(IcRole role in m_oRole.Values)
		{
			if(role != null)
			{
				if (role.IsMonster(false) && role.IsAlive())
				{
					role.SetAutoFight(bFight);
				}
			}
		}
	}
		
  	// 使用出生点动态生成随机坐标点
	public void AddDropItem(CIsObject item, bool bDungeon)
	{
		if (item == null)
		{
			return;
		}
		
		Vector3 serverPos = Vector3.zero;
		Vector3 startPos = serverPos;
		if (bDungeon)
		{
			serverPos = CGameWorld.GetSceneManager().GetPosition(item.m_dropServerX, item.m_dropServerZ, eMapHeightType.raycast);
			startPos = serverPos;
			serverPos += Random.insideUnitSphere * 2;
			Vector3 tmpPos;
			if (CGameWorld.GetSceneManager().WorldToGroundPosition(serverPos, out tmpPos))
			{
				serverPos = tmpPos;
			}
		}
		else
		{
            serverPos = CGameWorld.GetSceneManager().GetPosition(item.m_dropServerX, item.m_dropServerZ, eMapHeightType.raycast);
			startPos  = serverPos;
			if (item.m_iHostDataID > 0)
			{
				IcRole host = CGameWorld.GetRoleManager().GetRoleByDataId(item.m_iHostDataID);
				if (host != null)
				{
					startPos = host.GetPosition();
				}             
				
			}
		}
		serverPos = CGameWorld.FightRole().CalcPositionReachable(serverPos);
		
		AddDropItem(item, startPos, serverPos);
	}
	
	/// <summary>
	/// A drop whose object id is already stored is ignored, and only drops that get a positive
	/// trigger id are kept, so RemoveDropItem finds only those.
	/// </summary>
	public void AddDropItem(CIsObject item, Vector3 startPt, Vector3 targetPt)
	{
		if (item == null)
		{
			return;
		}
		
		if (m_triggerSystem == null)
		{
			return;
		}
		
		if (m_dropItem.ContainsKey(item.m_oId))
		{
			return;
		}
		
		item.m_dropTriggerId = m_triggerSystem.AddTrigger(item, startPt, targetPt);
		if (item.m_dropTriggerId > 0)
		{
			m_dropItem.Add(item.m_oId, item);
		}
	}
	
	public void RemoveDropItem(int itemId)
	{
		if (m_triggerSystem == null)
		{
			return;
		}
		
		CIsObject item = null;
		if (m_dropItem.TryGetValue(itemId, out item))
		{
			if (item != null)
			{
				m_triggerSystem.RemoveTrigger(item.m_dropTriggerId);
			}
			m_dropItem.Remove(itemId);
		}
	}
	
	private void RemoveAllDropItem()
	{
		if (m_triggerSystem == null)
		{
			return;
		}
		
		foreach (CIsObject item in m_dropItem.Values)
		{
			if (item != null)
			{
				m_triggerSystem.RemoveTrigger(item.m_dropTriggerId);
			}
		}
		m_dropItem.Clear();
	}
	
	/// <summary>
	/// Init is called before the skill joins the list, so LoopSceneSkill only updates initialised
	/// skills.
	/// </summary>
	public void AddSceneSkill(IcSkillScene skill)
	{
		if (skill == null)
		{
			return;
		}

		skill.Init();
		m_sceneSkill.Add(skill);
	}

	/// <summary>
	/// Builds a scene skill from the skill prototype: no host, the given level, and a ground
	/// position taken from the server coordinates. An unknown skill type logs a warning and adds
	/// nothing.
	/// </summary>
	public void AddSceneSkill(long skillId, int skillType, int skillLvl, int serverX, int serverY)
	{
		var skillProto = CGameWorld.GetSkillManager().FindSkill(skillType);
		if (skillProto == null)
		{
			IcLog.LogWarning(string.Format("SceneSkill {0} not found.", skillId), null);
			return;
		}
		skillProto.SetHost(null);
		skillProto.LevelUp(skillLvl);
		var skill = skillProto.CreateSceneSkill();
		skill.m_oId = skillId;
		skill.mPosition = CGameWorld.GetSceneManager().GetPosition(serverX, serverY, eMapHeightType.raycast);
		AddSceneSkill(skill);
	}

	/// <summary>
	/// Removes and clears only the first skill with the matching id.
	/// </summary>
	public void RemoveSceneSkill(long skillId)
	{
		for (int i = m_sceneSkill.Count - 1; i >= 0; i--)
		{
			var skill = m_sceneSkill[i] as IcSkillScene;
			if (skill != null && skill.m_oId == skillId)
			{
				m_sceneSkill.RemoveAt(i);
				skill.Clear();
				break;
			}
		}
	}
	
	private void RemoveAllSceneSkill()
	{
		for (int i = m_sceneSkill.Count - 1; i >= 0; i--)
		{
			var skill = m_sceneSkill[i] as IcSkillScene;
			if (skill != null)
			{
				skill.Clear();
			}
		}
		m_sceneSkill.Clear();
	}
	
	/// <summary>
	/// Walks backwards so removals are safe; null entries are dropped, and deleted skills are
	/// cleared before they are removed.
	/// </summary>
	public void LoopSceneSkill()
	{
		for (int i = m_sceneSkill.Count - 1; i >= 0; i--)
		{
			var skill = m_sceneSkill[i] as IcSkillScene;
			if (skill == null)
			{
				m_sceneSkill.RemoveAt(i);
				continue;
			}
			if (skill.IsDelete())
			{
				skill.Clear();
				m_sceneSkill.RemoveAt(i);
				continue;
			}
			skill.Update();
		}
	}

    /// <summary>
    /// Without a setting Init stops here, so nothing else is loaded.
    /// </summary>
    private bool InitSetting()
    {
		m_setting = CGameWorld.GetSceneManager().GetMapSetting(m_iId);
		if (m_setting == null)
		{
			IcLog.LogWarning(string.Format("map {0} setting not found.", m_iId), null);
			return false;
		}
		m_StateAttr = m_setting.stateAttr;
        return true;
    }
	
	/// <summary>
	/// Path templates filled with the map id.
	/// </summary>
	public static string PathEntityFile = "otherdata/map/entity/{0}";
	public static string PathConfigFile = "otherdata/map/config/{0}";
	public static string PathDynamicObstacleFile = "otherdata/map/dynamicObstacle/{0}";
	
    /// <summary>
    /// Strips leading slashes from the setting path and appends "_hm": "/maps/a" becomes
    /// "maps/a_hm". A path with no leading slash, or made only of slashes, is used unchanged
    /// without the suffix. Returns false if the file or its parsed data is missing.
    /// </summary>
    private bool LoadHeightMap()
	{
		if (m_setting == null)
		{
			return false;
		}
		
		string path = m_setting.path;
		
		int i = 0;
		int len = path.Length;
		while (i < len)
		{
			char ch = path[i];
			if (ch == '/' || ch == '\\')
			{
				++i;
				continue;
			}
			break;
		}
		
		if(i > 0 && i < len)
		{
			path = path.Substring(i) + "_hm";
		}
		
		TextAsset ta = CGameWorld.GetResources().GetBinaryFile(path);
		if(ta != null)
		{
			heightMap = IcHeightMapUtil.LoadDataFromBytes(ta.bytes);
		}
		else
		{
			return false;
		}
		
		if (heightMap == null)
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Gives 0 when the ground raycast misses, when the height map type is asked for but none is
	/// loaded, or for any other height type.
	/// </summary>
	public float GetHeight(Vector3 pos, eMapHeightType eType)
	{
		float height = 0;
		if(eType == eMapHeightType.raycast)
		{	
			Vector3 hit;
			if (CGameWorld.GetSceneManager().WorldToGroundPosition(pos, out hit))
			{
				height = hit.y;
			}
		}
		else if((eType == eMapHeightType.heightMap) && (heightMap != null))
		{
			height = heightMap.GetHeight(pos.x, pos.z);
		}			
		return height;
	}

	// 加载Astar格子
	private bool LoadGridGraph()
	{
		if (m_setting == null)
		{
			return false;
		}
		
		string path = m_setting.path.Substring(1) + "_block";
		TextAsset ta = CGameWorld.GetResources().GetBinaryFile(path);
		if (ta == null)
		{
			return false;
		}
		
		var data = ta.bytes;
		
		m_gridGraph = new IcGridGraph();

		return m_gridGraph.LoadGridGraph(data);
	}
	
	public List<IcNpcListData> GetNpcShowList()
	{
		return m_npcShowList;
	}
	
	/// <summary>
	/// Shows the loading screen and waits up to about one second for it to open, builds the scene,
	/// then reports progress. With preloads the total counts the prefabs plus two extra steps, map
	/// loaded and fight role existing: with 3 prefabs, after the first one and both extras done,
	/// progress is 3/5. Without preloads it waits for those two steps, showing 0, 0.5 and 1.
	/// </summary>
	IEnumerator Preload()
	{
		CGameWorld.GetUIManager().ShowLoading();
		
		float t = 0;
		// 这是因为ui在下一帧才会打开
		if (IcLoading.Instance == null)
		{
			while (t < 1f)
			{
				yield return null;
				// 这是因为ui在下一帧才会打开
				if (IcLoading.Instance != null)
				{
					break;
				}
				t += Time.deltaTime;
			}
		}
		IcLoading inst = IcLoading.Instance;
		if(inst != null)
		{
			inst.SetProgress(0);
		}
		
		// Waits one frame and the end of the next one before building the scene.
		yield return null;
		yield return new WaitForEndOfFrame();
		CreateMap_LoadScene();
		
		int enToLoad = toPreload.Count;
		int enLoaded = 0;
		if (enToLoad != 0)
		{
			for (int i = 0; i < toPreload.Count; ++i)
			{			
				string dataPath = toPreload[i];
				// Prefabs are fetched here only when asset bundles are in use; the progress count
				// still advances either way.
				if(CGameWorld.GetResourceManager().IsLoadAssetBundle())
				{
					CGameWorld.GetResources().GetPrefab(dataPath);
				}
				enLoaded++;
				inst = IcLoading.Instance;
				if(inst != null)
				{
					int loaded = enLoaded;
					if (IsLoaded())
					{
						loaded++;
					}
					if (CGameWorld.FightRole() != null && CGameWorld.FightRole().IsExist())
					{
						loaded++;
					}
					float progress = (float)loaded / (float)(enToLoad + 2);
					inst.SetProgress(progress);
				}
				yield return null;
			}
		}
		else
		{
			while (true)
			{
				int loaded = 0;
				if (IsLoaded())
				{
					loaded++;
				}
				if (IsLoaded() && CGameWorld.FightRole() != null && CGameWorld.FightRole().IsExist())
				{
					loaded++;
				}
				
				float progress = (float)loaded / 2f;
				inst = IcLoading.Instance;
				if(inst != null)
				{
					inst.SetProgress(progress);
				}
				
				if (loaded == 2)
				{
					yield return null;
					break;
				}
				yield return null;
			}
		}
		// Holds the loading screen until CompleteCameraAdjust is set, then shows full progress,
		// clears the flag, waits a frame, hides the screen and finishes with LoadResourceOk.
		while (true)
		{
			if (CompleteCameraAdjust)
			{
				inst = IcLoading.Instance;
				if(inst != null)
				{
					inst.SetProgress(1f);
					CompleteCameraAdjust = false;
					yield return null;
					CGameWorld.GetUIManager().HideLoading();
					break;
				}
			}
			
			yield return null;
		}
		toPreload.Clear();
		LoadResourceOk();
	}
	
	/// <summary>
	/// Post-load setup: rank attributes for servants on maps other than team, arena and main city,
	/// the entry voice line, zeroed fight time, the joystick, and the guide and city hand UI.
	/// </summary>
	private void LoadResourceOk()
	{
		if (!IsTeamMap() && !IsArenaMap() && !IsMainCityMap())
		{
			CGameWorld.MainRole().AddAllFightServatAttrByJunXian();
		}
		
		// 播放出场语音
		if (!IsMainCityMap() && !IsFirstLoginShowMap())
		{
			string roleDialogAudio = CGameWorld.FightRole().GetDialogAudio();
			// An empty voice name or "0" means no voice line.
			if (!string.IsNullOrEmpty(roleDialogAudio) && roleDialogAudio != "0")
			{
				CGameWorld.FightRole().PlayAudio(roleDialogAudio, 1f, false, eRoleAudio.Talk);
				if (IcCommonUIManager.Instance.FightUIMessageManage != null)
				{
					IcCommonUIManager.Instance.FightUIMessageManage.MusicLoop = true;
				}
			}
		}
		
		m_iFightUseTime = 0.0f;
		
		// 初始化小摇杆
		if (IcJoystick.instance != null)
		{
			IcJoystick.instance.gameObject.SetActive(true);
		}
		
		// 初始化引导
		if (IcCommonUIManager.Instance.GetNewGuideFightUI != null)
		{
			IcCommonUIManager.Instance.GetNewGuideFightUI.InitGuideMap();
		}
		
		if (IcCommonUIManager.Instance.CityHandUIManage != null)
		{
			IcCommonUIManager.Instance.CityHandUIManage.HandleEventFromFightScence();
		}
	}
	
	
	// 加载地图实体
	private void InitMapEntity()
	{
		// 实体
		string path = string.Format(PathEntityFile, m_iId);
		TextAsset ta = CGameWorld.GetResources().GetJsonFile(path);
		if (ta == null)
		{
			IcLog.LogWarning(string.Format("{0} not found.", path), null);
			return;
		}
		
		m_entityData = LitJson.JsonMapper.ToObject<IcEntityDataList>(ta.text);
		toPreload.Clear();
		if(m_entityData != null)
		{
			List<IcEntityData> entitys = m_entityData.entitys;
			m_randomEntities = new List<IcEntityData>(entitys.Count);
			for (int i = 0; i < entitys.Count; ++i)
			{
				IcEntityData data = entitys[i];
				if (data != null)
				{
					if(data.entityType == eEntityType.role)
					{
						if (!toPreload.Contains(data.path))
						{
							toPreload.Add(data.path);
						}
						
						if (m_setting != null && data.roleTypeId > 0 && data.roleTypeId == m_setting.randomTypeId)
						{
							m_randomEntities.Add(data);
						}
						else
						{
							int wave = data.GetInt("wave");
							if (wave > 0)
							{
								List<IcEntityData> waveEntities;
								if (!m_MonsterWave.TryGetValue(wave, out waveEntities))
								{
									waveEntities = new List<IcEntityData>();
									m_MonsterWave.Add(wave, waveEntities);
								}
								waveEntities.Add(data);
								this.maxWave = Mathf.Max(maxWave, wave);
							}
						}
					}
					
					AddToNpcShowList(data);
				}
			}
		}
	}
	
	/// <summary>
	/// Only role entities whose type is found in the creature templates appear in the show list,
	/// each with the entity's position.
	/// </summary>
	private void AddToNpcShowList(IcEntityData data)
	{
		if (data == null)
		{
			return;
		}
		if (data.entityType == eEntityType.role && data.roleTypeId > 0)
		{
			var role = CGameWorld.GetRoleManager().FindCreatureTP(data.roleTypeId);
			if (role == null)
			{
				return;
			}
			
			IcNpcListData npc = new IcNpcListData();
			npc.role  = role;
			npc.position = data.position;
			m_npcShowList.Add(npc);
		}
	}
	
	private void InitMapConfig()
	{
		string path = string.Format(PathConfigFile, m_iId);
		TextAsset ta = CGameWorld.GetResources().GetJsonFile(path);
		if (ta == null)
		{
			IcLog.LogWarning(string.Format("{0} not found.", path), null);
			return;
		}
		
		m_config = LitJson.JsonMapper.ToObject<IcMapConfig>(ta.text);
	}
	

	/// <summary>
	/// Adds only the command event triggers from the entity list; it is used on online team
	/// dungeons.
	/// </summary>
	private void LoadCommandTrigger()
	{
		if (m_entityData == null || m_entityData.entitys == null)
		{
			return;
		}

		List<IcEntityData> entitys = m_entityData.entitys;
		for (int i = 0; i < entitys.Count; ++i)
		{
			IcEntityData data = entitys[i];
			if (data.entityType == eEntityType.eventTrigger 
				&& data.eEventType == eTriggerEventType.eTriggerEventCommand)
			{
				// 倒计时之类的用命令通知
				AddEntity(data);
			}
		}
		
	}
	/// <summary>
	/// Adds every entity and then drops the entity data, so later calls do nothing and
	/// GetEntityData returns null.
	/// </summary>
	private void LoadMapEntity()
	{
		if (!NeedLoadMapEntity())
		{
			return;
		}		
		
		if (m_entityData == null || m_entityData.entitys == null)
		{
			return;
		}

		List<IcEntityData> entitys = m_entityData.entitys;
		for (int i = 0; i < entitys.Count; ++i)
		{
			IcEntityData data = entitys[i];
			AddEntity(data);
		}
		m_entityData = null;
	}
	/// <summary>
	/// False only for online city or team maps whose subtype is not Normal.
	/// </summary>
	private bool NeedLoadMapEntity()
	{		
		if (CGameWorld.IsGameOnline() && m_setting != null)
		{
			if (m_setting.mapType == eMapType.eMapType_city || m_setting.mapType == eMapType.eMapType_dungeon_team)
			{
				if (m_setting.subType != eMapTypeSub.eMapTypeSub_Normal)
				{					
					return false;		//实体由服务器创建
				}
			}
		}
		return true;
	}
	
	/// <summary>
	/// Adds randomCount entities picked from the candidates, then picks one of the leftovers as the
	/// fight role's start position. Returns true whenever candidates exist, even if nothing was
	/// picked.
	/// </summary>
	private bool LoadRandom()
	{
		if (m_setting == null || m_randomEntities == null || m_randomEntities.Count == 0)
		{
			return false;
		}
		
		IcEntityData[] arryData = m_randomEntities.ToArray();
		IcEntityData[] selected = IcMathUtil.RandomSelect<IcEntityData>(arryData, m_setting.randomCount);
		if (selected != null && selected.Length > 0)
		{
			for (int i = 0; i < selected.Length; ++i)
			{			
				AddEntity(selected[i]);
			}
		}
		
		IcEntityData[] left = IcMathUtil.Exclude<IcEntityData>(arryData, selected);
		if (left != null && left.Length > 0)
		{
			IcEntityData[] arrSuggestEntities = IcMathUtil.RandomSelect<IcEntityData>(left, 1);
			if (arrSuggestEntities != null && arrSuggestEntities.Length > 0)
			{
				IcEntityData suggestEntity = arrSuggestEntities[0];
				if (suggestEntity != null)
				{
					Vector3 suggestPosition = suggestEntity.position;
					CGameWorld.FightRole().m_initPosition = suggestPosition;
				}						
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Adds non-role entities and roles without a wave, skipping random candidates; wave roles come
	/// later from LoadWave. On online city and team maps it adds nothing.
	/// </summary>
	private void LoadOther()
	{
		//实体由服务器创建
		if (m_entityData == null || m_entityData.entitys == null 
			|| ((m_setting.mapType == eMapType.eMapType_city || m_setting.mapType == eMapType.eMapType_dungeon_team)
			    && CGameWorld.IsGameOnline()))
		{
			return;
		}

		// load other entity
		List<IcEntityData> entitys = m_entityData.entitys;
		for (int i = 0; i < entitys.Count; ++i)
		{			
			IcEntityData data = entitys[i];
			if (m_randomEntities != null && data.entityType == eEntityType.role && m_randomEntities.Contains(data))
			{
				continue;
			}
			
			if (data != null)
			{
				if (data.entityType != eEntityType.role || data.GetInt("wave") == 0)
				{
					AddEntity(data);
				}
			}
		}
	}

	/// <summary>
	/// Opponents appear at bornpoint1 and are traced, so the countdown fires only once both sides'
	/// models have loaded.
	/// </summary>
	private void LoadOpponent()
	{
		CGameWorld.GetArenaDataManage().LoadOpponent(m_bornpoint1, m_bornpoint1Rotation, AddTrace);		
		onTraceRoleLoaded += CGameWorld.GetArenaDataManage().StartCountdown;
	}
	
	private void LoadChallengeTar()
	{
		CGameWorld.GetChallengeManage().LoadOpponent(m_bornpoint1, m_bornpoint1Rotation, AddTrace);
		onTraceRoleLoaded += CGameWorld.GetChallengeManage().StartCountdown;
	}	
	
	private void LoadLuanZhanOpponent()
	{		
		CGameWorld.GetArenaDataManage().LoadOpponent(m_bornpoint1, m_bornpoint1Rotation, AddTrace);		
		onTraceRoleLoaded += CGameWorld.GetArenaDataManage().StartCountdown;
	}

	private void LoadArenaTowerOpponent()
	{
		IcArenaTower.Instance.LoadOpponent(m_bornpoint1, m_bornpoint1Rotation, AddTrace);
		onTraceRoleLoaded += IcArenaTower.Instance.StartCountdown;
	}
	
	/// <summary>
	/// True if any tracked id still points to a living role; unlike Update, this does not prune the
	/// list.
	/// </summary>
	public bool HasMonster()
	{
		if (m_MonsterList.Count == 0)
		{
			return false;
		}
		for(int i = 0, len = m_MonsterList.Count; i < len; ++i)
		{
			IcRole role = CGameWorld.GetRoleManager().GetRole(m_MonsterList[i]);
			if(role != null && role.IsAlive())
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Compares squared distances against a starting limit of 9999, so monsters more than about 100
	/// units away are never returned.
	/// </summary>
	public IcRole GetNearestMonster(IcRole pRole)
	{
		if (pRole == null)
		{
			return null;
		}
		if (m_MonsterList.Count == 0)
		{
			return null;
		}
		Vector3 rolePos = pRole.GetPosition();
		
		IcRole nearest = null;
		float	nearestDist  = 9999f;
		
		for (int i = 0, len = m_MonsterList.Count; i < len; ++i)
		{
			IcRole role = CGameWorld.GetRoleManager().GetRole(m_MonsterList[i]);
			if (role != null && role.IsAlive())
			{
				float dist = Vector3.SqrMagnitude(role.GetPosition() - rolePos);
				if (dist < nearestDist)
				{
					nearest = role;
					nearestDist = dist;
				}
			}
		}
		return nearest;
	}

	/// <summary>
	/// Creates the level banner the first time; only then does the animation wait 0.5 seconds
	/// before moving.
	/// </summary>
	private void ShowLevel(int wave, bool alpha)
	{
		bool start = false;
		if (m_trialLevel == null)
		{
			m_trialLevel = IcCommonUIManager.Instance.AddScreenText(eScreenText.Level, wave, UIWidget.Pivot.Center, 0.5f, 0.9f);
			start = true;
		}
		if (m_trialLevel != null)
		{
			m_trialLevel.gameObject.SetActive(true);
			
			string msg = string.Format("{0}_0_-5_{1}", 9, wave);
			
			m_trialLevel.content = msg;
			CGameWorld.GetCoroutineManager().StartCoroutine(ShowLvlCoroutine(start, alpha));
		}
	}
	
	public void HideLevel(bool hide = true)
	{
		if (m_trialLevel != null)
		{
			m_trialLevel.gameObject.SetActive(!hide);
		}
	}
	
	/// <summary>
	/// Starts the banner large at 60% of screen height, then over 0.4 seconds moves it to 85% and
	/// shrinks it from 2.5 to 1, fading it when alpha is set. t = elapsed time × 2.5, so at 0.2
	/// seconds t is 0.5, the scale is 1.75 and the alpha 0.5. The end snaps to the final pose.
	/// </summary>
	IEnumerator ShowLvlCoroutine(bool wait, bool alpha)
	{
		if (m_trialLevel == null)
		{
			yield break;
		}
		Vector3 position = UICamera.mainCamera.ViewportToWorldPoint(new Vector3(0.5f, 0.6f, 0f));
		Vector3 targetPos = UICamera.mainCamera.ViewportToWorldPoint(new Vector3(0.5f, 0.85f, 0f));
		m_trialLevel.cachedTransform.position = position;
		m_trialLevel.cachedTransform.localScale = 2.5f * Vector3.one;
		
		UIWidget[] w = m_trialLevel.GetComponentsInChildren<UIWidget>();
		if (w != null && w.Length > 0)
		{
			for (int i = 0; i < w.Length; ++i)
			{
				UIWidget wd = w[i];
				if (wd != null)
				{
					wd.alpha = 1f;
				}
			}
		}
		if (wait)
		{
			yield return new WaitForSeconds(0.5f);
		}
			
		float acTime = 0f;
		while(acTime < 0.4f)
		{
			yield return null;
			acTime += Time.deltaTime;
			if (m_trialLevel != null)
			{
				float t = acTime *  2.5f;
				Vector3 pos = Vector3.Lerp(position, targetPos, t);
				Vector3 scale = Vector3.Lerp(2.5f * Vector3.one, Vector3.one, t);
				m_trialLevel.cachedTransform.localScale = scale;
				m_trialLevel.cachedTransform.position = pos;
				if (alpha && w != null && w.Length > 0)
				{
					float alphaValue = Mathf.Lerp(1f,0f, t);
					for (int i = 0; i < w.Length; ++i)
					{
						UIWidget wd = w[i];
						if (wd != null)
						{
							wd.alpha = alphaValue;
						}
					}
				}
			}
		}
		if (m_trialLevel != null)
		{
			m_trialLevel.cachedTransform.localScale = Vector3.one;
			m_trialLevel.cachedTransform.position = targetPos;
		}
	}
	
	
	/// <summary>
	/// Returns the first elite or boss template found across the waves; when there are several,
	/// which one depends on dictionary order.
	/// </summary>
	public IcRoleInfo GetMonsterBoss()
	{
		foreach (List<IcEntityData> entities in m_MonsterWave.Values)
		{
			for (int i = 0; i < entities.Count; i++)
			{
				IcEntityData data = entities[i];
				if (data == null)
				{
					continue;
				}
				IcRoleInfo roleInfo = CGameWorld.GetRoleManager().FindCreatureTP(data.roleTypeId);
				if (roleInfo != null && (roleInfo.GetPlayerType() == ERoleType.EROLE_MONSTER_ELITE || roleInfo.GetPlayerType() == ERoleType.EROLE_BOSS))
				{
					return roleInfo;
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// Spawns a trial wave. Cluster i uses HP slots starting at 4 × i, and each spawn takes the
	/// next slot, so the second cluster's two monsters use slots 4 and 5. On YuanZheng maps a slot
	/// whose stored HP is below 1 still uses up its slot but spawns nothing, and spawned monsters
	/// get the stored HP and remember their slot.
	/// </summary>
	private bool LoadWave(int iLvl, stMonsterWave monWave)
	{
		if(null == monWave.clusters)
		{
			IcLog.LogError(string.Format("Challenge map wave {0} has no monster, mapId = {1}", iLvl, m_iId), null);
			return false;
		}
		
		int iMoseHpIndex =-1;
		
		IcRole bossRole = null;
		for(int i = 0; i < monWave.clusters.Length; ++i)
		{
			stMonsterCluster pCluster = monWave.clusters[i];
			
			if(null == pCluster.datas)
			{
				continue;
			}
			
			iMoseHpIndex = 4*i;
			for(int datas = 0; datas < pCluster.datas.Length; ++datas)
			{
				
				stMonsterData pData = pCluster.datas[datas];
				IcRoleInfo role = CGameWorld.GetRoleManager().FindCreatureTP(pData.typeId);
				if (role == null)
				{
					IcLog.LogError(string.Format("Challenge map cluster monster type not found, mapId = {0}, wave = {1}, cluster = {2}, roleType id = {3}", m_iId, iLvl, i+1, pData.typeId), null);
					continue;
				}
				
				for (int pCount = 0; pCount < pData.count; pCount++)
				{
					//哪怕是闯天关，那么最多也只有4个怪物位置
					int iMoseHp = CGameWorld.MainRole().m_iYuanZhengMoseHp[iMoseHpIndex];
					iMoseHpIndex = iMoseHpIndex +1;
					if(IsYuanZhengMap() && (iMoseHp < 1))
					{
						continue;
					}
					
					// Each monster stands at a random point within three units of the cluster
					// centre and faces away from it along its offset.
					Vector2 posOffset = Random.insideUnitCircle * 3;
					Vector3 offset = new Vector3(posOffset.x, 0, posOffset.y);
					Vector3 pos = pCluster.coordinate + offset;
					int iNpcId = GetNextNpcId();
					Quaternion tmpRot = Quaternion.LookRotation(offset, Vector3.up);
					IcRole pMonster = CGameWorld.GetRoleManager().CreateRole(pData.typeId, pos, tmpRot, iNpcId);
					
					AddNpc(iNpcId, pMonster);
					AddMonster(pMonster.m_iId);
					// ChuangLou maps count only bosses for the banner and boss UI, other maps
					// count elites too; the one with the highest value of attribute 1 is used.
					if (IsLouMap())
					{
						if (pMonster.GetPlayerType() == ERoleType.EROLE_BOSS)
						{
							if (bossRole == null || bossRole.GetValidAttr(1) < pMonster.GetValidAttr(1))
							{
								bossRole = pMonster;
							}
						}
					}
					else if (pMonster.GetPlayerType() == ERoleType.EROLE_MONSTER_ELITE || pMonster.GetPlayerType() == ERoleType.EROLE_BOSS)
					{
						if (bossRole == null || bossRole.GetValidAttr(1) < pMonster.GetValidAttr(1))
						{
							bossRole = pMonster;
						}
					}
					if(IsYuanZhengMap())
					{
						pMonster.SetAttr((int)eRoleAttr.HP, iMoseHp);
						pMonster.m_iMonterIndex = iMoseHpIndex - 1;				//记住自己的位置
					}
					
					m_hasMonster = true;
				}
			}
		}
		
		// The banner fades out only when the wave has a boss.
		bool bboss = (bossRole != null);
		ShowLevel(iLvl, bboss);
		if (bboss)
		{
			IcFightUIMessage fui = IcCommonUIManager.Instance.FightUIMessageManage;
			if (fui != null)
			{
				fui.InitBossInfo(bossRole);
			}
			bossRole = null;
		}
		
		currentWave = iLvl;
		
		return true;
	}
	
	// 创建怪物
	public bool LoadWave(int wave)
	{	
		if(IsLouMap())
		{
			if(HasMonster())
			{
				return false;
			}
			
			if (wave < 1 || m_monsters.m_monterWaves == null || wave > m_monsters.m_monterWaves.Length)
			{
				IcLog.LogError(string.Format("Challenge map wave {0} data not found, mapId = {1}", wave, m_iId), null);
				return false;
			}
			stMonsterWave monWave = m_monsters.m_monterWaves[wave - 1];
			return LoadWave(wave, monWave);
		}
		
		else
		{
			if (wave < 1 || wave > maxWave || currentWave >= wave)
			{
				return false;
			}
			currentWave = wave;
			
			List<IcEntityData> datas;
			if(m_MonsterWave.TryGetValue(wave, out datas) && datas.Count > 0)
			{
				
				// The entity closest to the fight role on the XZ plane is spawned right away; the
				// rest come in later through delayed coroutines.
				IcEntityData mainRole = datas[0];
				Vector3 mainPos = CGameWorld.FightRole().GetPosition();
				Vector3 p0 = datas[0] != null ? datas[0].position : Vector3.zero;
				float d = IcMathUtil.SqrMagnitudeXZ(mainPos, p0);
				for (int i = 1; i < datas.Count; ++i)
				{
					IcEntityData data = datas[i];
					if (data != null && data != mainRole)
					{
						float dist = IcMathUtil.SqrMagnitudeXZ(datas[i].position, mainPos);
						if (dist < d)
						{
							mainRole = data;
							d = dist;
						}
					}
				}
				AddEntity(mainRole);	//创建最近的怪物
				//创建其它怪物,分时创建
				for (int i = 0; i < datas.Count; ++i)
				{
					IcEntityData data = datas[i];
					if (data != null && data != mainRole)
					{
						// Bosses wait 0.8 to 1.5 seconds, born type 3 waits up to 3 seconds, other
						// roles up to 0.5 seconds, and roles with no template spawn at once.
						float delay = 0f;
						var roleInfo = CGameWorld.GetRoleManager().FindCreatureTP(data.roleTypeId);
						if (roleInfo != null)
						{
							if (roleInfo.GetPlayerType() == ERoleType.EROLE_BOSS)
							{
								delay = UnityEngine.Random.Range(0.8f, 1.5f);
							}
							else if (roleInfo.GetBornType() == 3)
							{
								delay = UnityEngine.Random.Range(0f, 3f);
							}
							else
							{
								delay = UnityEngine.Random.Range(0f, 0.5f);
							}
						}
						CGameWorld.GetCoroutineManager().StartCoroutine(AddEntityDelay(data, delay));
					}
				}
			
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Delayed spawns run in the coroutine manager, so ClearData cancels any that have not fired
	/// yet.
	/// </summary>
	public IEnumerator AddEntityDelay(IcEntityData data, float delay)
	{
		if (data == null)
		{
			yield break;
		}
		
		yield return new WaitForSeconds(delay);
		AddEntity(data);
	}
	
	/// <summary>
	/// Ids below 100 are not tracked, but the flag is still set.
	/// </summary>
	public void AddMonster(long iId)
	{
		if (iId >= 100 &&!m_MonsterList.Contains(iId))
		{
			m_MonsterList.Add(iId);
		}
		m_hasMonster = true;
	}
	
	/// <summary>
	/// Roles are created from the template and registered under the entity's npc id. Monsters,
	/// traps and path NPCs get the dynamic level when the map uses one, and those from the current
	/// wave, other than collection objects, are tracked. Event triggers are added to the trigger
	/// system, and wave command triggers record their wave's position.
	/// </summary>
	public void AddEntity(IcEntityData data)
	{
		if (data == null)
		{
			return;
		}
		
		if (data.entityType == eEntityType.role)
		{
			if (data.roleTypeId > 0)
			{
				IcRole role = CGameWorld.GetRoleManager().CreateRole(data.roleTypeId, data.position, data.rotation, data.npcId);
				if (role == null)
				{
					return;
				}
				role.SetExtraData(data);
				if (role.IsMonster(true) || role.IsTrap() || role.IsPathNpc())
				{
					if (m_setting != null
						 && m_setting.IsDynamicLvl()
						&& role.GetMonlvlIndex() >= 0
						&& role.GetMonlvlIndex() < 9
						)
					{
						// The dynamic level is the main role's level plus the map's difference,
						// clamped to 1 to 90: level 5 with a difference of -10 gives 1.
						int dynLvl = CGameWorld.MainRole().GetLevel();
						dynLvl += m_setting.dynamicLvlDiff;
						if (dynLvl < 1)
						{
							dynLvl = 1;
						}
						if (dynLvl > 90)
						{
							dynLvl = 90;
						}
						role.SetMonAttrByLvl(dynLvl);
					}
					// AddMonster is not used here, so this path adds no duplicate check and no id
					// floor.
					if ((role.GetPlayerType() != ERoleType.EROLE_COLLECTION) && (data.GetInt("wave") == currentWave) && (currentWave > 0))
					{
						m_MonsterList.Add(role.m_iId);
					}
					if (data.GetInt("slowMotion") > 0)
					{
						IcFightUIMessage fui = IcCommonUIManager.Instance.FightUIMessageManage;
						if (fui != null)
						{
							fui.InitBossInfo(role);
						}
					}
				}
				AddNpc(data.npcId, role);
			}
		}
		else if (data.entityType == eEntityType.effect)
		{
		}
		else if (data.entityType == eEntityType.eventTrigger)
		{
			if (m_triggerSystem != null)
			{
				long id = m_triggerSystem.AddTrigger(data);
				if (id > 0 && data.eEventType == eTriggerEventType.eTriggerEventCommand)
				{
			        IcTrigger_Command cmd = m_triggerSystem.GetTrigger(id) as IcTrigger_Command;
					// Outside the editor, team dungeons drop wave command triggers because the
					// server decides the waves there; elsewhere the first parameter is read as the
					// wave number for AddWaveTriggerPos.
					if (cmd != null && cmd.semantic == IcStatement.Semantic.MonsterWave)
					{
						// waveTrigger
						if (!CGameWorld.GetApp().IsGameEditor() 
							&& m_setting.mapType == eMapType.eMapType_dungeon_team)	// PvE副本 服务端决定 波数 
						{
							m_triggerSystem.RemoveTrigger(id);
						}
						else
						{
							AddWaveTriggerPos(CUtil.ParseInt(cmd.parameters[0]), data.position);
						}
					}
				}
			}
		}
		else
		{
			IcLog.LogWarning(string.Format("EntityType {0} not implement.", data.entityType), null);
		}
	}
	
	public void RemoveEntity(IcEntity entity)
	{
	}
		
	// 是不是普通副本
	public bool IsNormalClientDungeonMap()
	{		
		if (IsClientDungeonMap() && !IsRandomMap() && !IsArenaMap() && !IsYuanZhengOrShiLianMap() && !IsSkillShowMap() && !IsFirstLoginShowMap() && !IsChallengeMap() && !IsCourageSeaMap() && !IsArenaTowerMap())
		{
			return true;
		}
		return false;
	}
	
	// 只有主角加侍从的地图（随机地图、竞技场）、区别与「只有FightRole战斗的副本」和「多人服务端控制的副本」)
	public bool IsOnlyFightRoleMap()
	{
		if (!IsClientDungeonMap() || IsRandomMap() || IsArenaMap())
		{
			return true;
		}	
		return false;
	}
	
	// 是否是任务副本
	public bool IsClientDungeonMap()
	{		
		if (m_setting != null)
		{
			if (m_setting.mapType == eMapType.eMapType_dungeon)
			{
				return true;
			}
		}
		return false;
	}
	
	public bool IsDungeonMap()
	{
		if (m_setting == null)
		{
			return false;
		}
		return m_setting.IsDungeonMap();
	}
	
	public bool IsStarEventMap()
	{
		if (IsDungeonMap() || IsCourageSeaMap())
		{
			return true;
		}
		return false;
	}
	
	// 是否是闯楼
	public bool IsLouMap()
	{
		if (m_setting != null)
		{
			if ((m_setting.mapType == eMapType.eMapType_dungeon)
				&& (m_setting.subType == eMapTypeSub.eMapTypeSub_ChuangLou))
			{
				return true;
			}
		}
		return false;
	}
	
	// 是否是竞技场
	public bool IsArenaMap()
	{
		if (m_setting != null)
		{
			if ((m_setting.mapType == eMapType.eMapType_dungeon) 
				&& (m_setting.subType == eMapTypeSub.eMapTypeSub_Arena))
			{
				return true;
			}
		}
		return false;
	}
	
	public bool IsHileJoystickMap()
	{
		if (IsArenaMap() || IsArenaTowerMap())
		{
			return true;
		}
		return false;
	}

	public bool IsArenaTowerMap()
	{
		if (m_setting != null)
		{
			if ((m_setting.mapType == eMapType.eMapType_dungeon)
				&& (m_setting.subType == eMapTypeSub.eMapTypeSub_ArenaTower))
			{
				return true;
			}
		}
		return false;
	}
	
	// 是否是乱斗
	public bool IsGuildLuanZhanMap()
	{
		if (m_setting != null)
		{
			if ((m_setting.mapType == eMapType.eMapType_dungeon) 
				&& (m_setting.subType == eMapTypeSub.eMapTypeSub_LuanZhan))
			{
				return true;
			}		
		}
		return false;
	}
	
	// 是否是挑战
	public bool IsChallengeMap()
	{	
		if (m_setting != null)
		{
			return m_setting.IsChallengeMap();
		}
		return false;
	}
	
	public bool IsCourageSeaMap()
	{
		if (m_setting != null)
		{
			return m_setting.IsCourageSeaMap();
		}
		return false;
	}
	
	// 是否是公会副本
	public bool IsGuildMap()
	{
		if (m_setting != null)
		{
			if ((m_setting.mapType == eMapType.eMapType_dungeon) 
				&& (m_setting.subType == eMapTypeSub.eMapTypeSub_Guild))
			{
				return true;
			}
		}
		return false;
	}	

	/// <summary>
	/// Map 2001, counted only while the app's init flag is set.
	/// </summary>
	public bool IsNewGuideMap()
	{
		return CGameWorld.GetApp().init && m_iId == 2001;
	}
	
	public bool IsBornMap()
	{
		if (IsTeamMap() || IsWorldBossMap() || IsTaskMap())
		{
			return true;
		}
		return false;
	}
	
	public bool IsRandomMap()
	{
		if (m_setting != null)
		{
			if (m_setting.mapType == eMapType.eMapType_dungeon 
				&& m_setting.subType == eMapTypeSub.eMapTypeSub_Random)
			{
				return true;
			}
		}
		return false;
	}
	
	public bool IsMoWangBoxMap()
	{
		if (m_setting != null)
		{
			return m_setting.IsMoWangBoxMap();
		}
		return false;	
	}
	
	public bool IsYuanZhengOrShiLianMap()
	{
		return IsYuanZhengMap() || IsShiLianMap();
	}
	
	//是否是原征
	public bool IsYuanZhengMap()
	{
		if (m_setting != null)
		{
			return m_setting.IsYuanZhengMap();
		}
		return false;
	}
	
	//是否是试炼
	public bool IsShiLianMap()
	{
		if (m_setting != null)
		{
			return m_setting.IsShiLianMap();
		}
		return false;
	}
	
	public bool IsEscortMap()
	{
		if (m_setting != null)
		{
			if (m_setting.mapType == eMapType.eMapType_dungeon 
				&& m_setting.subType == eMapTypeSub.eMapTypeSub_Escort)
			{
				return true;
			}
		}
		return false;
	}
	
	// 是否是世界或个人BOSS副本
	public bool IsWorldBossMap()
	{
		if (IsBossMap() || IsWorldMap())
		{
			return true;
		}
		return false;
	}
	
	public bool IsBossMap()
	{
		if (m_setting != null)
		{
			if ((m_setting.mapType == eMapType.eMapType_city) 
				&& (m_setting.subType == eMapTypeSub.eMapTypeSub_WorldBoss))
			{
				return true;
			}
		}
		return false;
	}
	
	// 是否是世界地图
	public bool IsWorldMap()
	{
		if (m_setting != null)
		{
			if ((m_setting.mapType == eMapType.eMapType_city) 
				&& (m_setting.subType == eMapTypeSub.eMapTypeSub_World))
			{
				return true;
			}
		}
		return false;
	}
	
	public bool IsHpSkillMap()
	{
		if (IsTeamMap() || IsWorldBossMap() || IsTaskMap())
		{
			return true;
		}
		return false;
	}
		
	public bool IsTaskMap()
	{		
		if (m_setting != null)
		{
			return m_setting.IsTaskMap();
		}
		return false;
	}
	
	public bool IsMainCityMap()
	{
		if (m_setting != null)
		{
			if ((m_setting.mapType == eMapType.eMapType_city) 
				&& (m_setting.subType == eMapTypeSub.eMapTypeSub_Normal))
			{
				return true;
			}
		}
		return false;
	}
	
	public bool IsTeamMap()
	{
		if (m_setting != null)
		{
			if (m_setting.mapType == eMapType.eMapType_dungeon_team)
			{
				return true;
			}
		}
		return false;
	}
	
	public bool IsNormalTeamMap()
	{
		if (m_setting != null)
		{
			if (m_setting.mapType == eMapType.eMapType_dungeon_team 
				&& m_setting.subType == eMapTypeSub.eMapTypeSub_Normal)
			{
				return true;
			}
		}
		
		return false;
	}
	
	public bool IsSkillShowMap()
	{
		if (m_setting != null && m_setting.IsSkillShowMap())
		{
			return true;
		}
		return false;
	}
	
	// 通过地图id是不是2001判断一下
	public bool IsFirstLoginShowMap()
	{
		return m_iId == 2001;
	}

	// 服务器在控制怪物刷新的地图，客户端根据服务器指令来刷新怪物
	public bool IsMultiPlayerServerMap()
	{
		return IsGuildLuanZhanMap() || IsWorldBossMap();
	}
	
	/// <summary>
	/// Without a walk grid this returns false and leaves the position unchanged. A free tile
	/// returns true, also unchanged. A blocked tile searches the grid for a nearby free tile and
	/// converts it back to world space.
	/// </summary>
	public bool IsPositionReachable(Vector3 worldPos, out Vector3 nearestPos)
	{
		nearestPos = worldPos;
		if (m_gridGraph == null)
		{
			return false;
		}
		
		int posServerX, posServerZ;
		CGameWorld.GetSceneManager().GetServerPosition(worldPos, out posServerX, out posServerZ);
		
		bool ret = true;
				
		if (!m_gridGraph.FreeTile(posServerX, posServerZ))
		{					
			ret = m_gridGraph.GetNonBlockRound(ref posServerX, ref posServerZ);
			if (ret)
			{
				nearestPos = CGameWorld.GetSceneManager().GetPosition(posServerX, posServerZ);
			}
		}
		
		return ret;
	}
	
	/// <summary>
	/// Streamed levels use streamedPath, prefabs use path; there is no path without a setting.
	/// </summary>
	private string GetRelativeResourcePath()
	{
		string path = null;
		if (m_setting != null)
		{
			if(CGameWorld.GetApp().IsLoadLevel())
			{
				path = m_setting.streamedPath;
			}
			else
			{
				path = m_setting.path;
			}
		}
		return path;
	}
	
	/// <summary>
	/// For prefabs the path is wrapped as an asset path: "/maps/a" becomes
	/// "Assets/Debug/maps/a.prefab".
	/// </summary>
	private string GetEditorResourcePath()
	{
		if(CGameWorld.GetApp().IsLoadLevel())
		{
			if (m_setting != null)
			{
				return m_setting.fileName;
			}
		}
		else
		{
			string path = GetRelativeResourcePath();
			path = "Assets/Debug" + path + ".prefab";
			return path;
		}
		return null;
	}
	
	public void DrawAssist()
	{
		foreach(IcRole role in m_oRole.Values)
		{
			if(null != role)
			{
				role.DrawAssist();
			}
		}
	}
	
	/// <summary>
	/// Clears the roles first, then on a loss saves each tracked monster still found with HP above
	/// zero into its slot. A loss where none still have HP is sent as a win. The level sent is
	/// currentWave - 1.
	/// </summary>
	public void YuanZhengEnd(bool bWin)
	{
		ClearRole();
		CGameWorld.MainRole().ClearYuanZhengMonsterHp();
		
		//主角打败了
		if(!bWin)
		{
			bool binGood = true;
			//检查并记录
			for(int i = 0; i < m_MonsterList.Count; i++)
			{		
				IcRole pRole = CGameWorld.GetRoleManager().GetRole(m_MonsterList[i]);
				if(null == pRole)
				{
					continue;
				}
				int iHp = pRole.GetAttr((int)eRoleAttr.HP);
				
				if(0 < iHp)
				{
					CGameWorld.MainRole().SetYuanZhengMonsterHp(pRole.m_iMonterIndex,iHp);
					binGood = false;
				}
				
			}			
			
			if(binGood)
			{
				bWin = true;
			}
			
		}
		
		CGameWorld.MainRole().SendYuanZhengEnd(currentWave-1,bWin);
	}
	
	/// <summary>
	/// Clears the roles, runs Enter again to rebuild fighters and the wave, re-adds the fight role
	/// to the map and refreshes the fighter UI.
	/// </summary>
	public void ResetYuanZheng()
	{
		CGameWorld.GetDebugGizmos().ClearAll();
		CGameWorld.GetCameraManager().SetCameraFollow(true);
		CGameWorld.GetAutoSystem().StopAll();
		CGameWorld.GetEffectManager().ClearAllEffects();
		
		ClearRole();
		Enter();
		AddRole(CGameWorld.FightRole());
		
		IcFightUIMessage ui = IcCommonUIManager.Instance.FightUIMessageManage;
		if (ui != null)
		{
			ui.UpdateFightServant(true);
		}
	}
	
	public void ResetChallenge()
	{
		CGameWorld.GetDebugGizmos().ClearAll();
		CGameWorld.GetCameraManager().SetCameraFollow(true);
		CGameWorld.GetAutoSystem().StopAll();
		CGameWorld.GetEffectManager().ClearAllEffects();
		
		ClearRole();
		Enter();
	}
	
	public void ShiLianEnd(bool bWin)
	{
		if(bWin)
		{
			CGameWorld.MainRole().SendShiLianEnd(m_iId,bWin);
		}
		else
		{
			IcCommonUIManager.Instance.ShowResurrePanel();
		}
	}
	
	/// <summary>
	/// Fills the three star slots from the setting, with each slot's starting achieved state taken
	/// from the main role. Maps without star events leave the slots empty.
	/// </summary>
	private void InitStarEvent()
	{
		if(null == m_setting)
		{
			return;
		}

		if(IsStarEventMap())
		{
			for(int i = 0; i < 3;i++)
			{
				m_pDoStarEvent[i] = new stDoStarEvent();
				m_pDoStarEvent[i].m_pEvent = m_setting.m_pStarEvent[i];
				m_pDoStarEvent[i].m_strName = m_setting.m_pStarEvent[i].GetName(m_setting);
				m_pDoStarEvent[i].m_bEvent = CGameWorld.MainRole().GetStarEventDefault(m_setting.m_pStarEvent[i]);
			}
		}
	}
	
	/// <summary>
	/// Accepts type values 1 to 13 only and applies the event to every slot whose goal has that
	/// type.
	/// </summary>
	public void DoStarEvent(eStarEventType iType, int iValue1 = 0, int iValue2 = 0)
	{
			
		if(!IsStarEventMap())
		{
			return;
		}
		
		if((int)iType < 1 || (int)iType >= 14)
		{
			return;
		}
		
		for(int i = 0; i < 3; i++)
		{
			if(null == m_pDoStarEvent[i] || null == m_pDoStarEvent[i].m_pEvent)
			{
				continue;
			}
			if(m_pDoStarEvent[i].m_pEvent.m_eType == iType)
			{				
				DoStarEvent(i,iValue1,iValue2);
			}
		}
	}
	
	/// <summary>
	/// Updates one slot and pushes its state to the fight UI. Kill goals count matching first
	/// values until the second value is reached, then latch and cap: with a second value of 3 the
	/// third match completes it.
	/// </summary>
	private void DoStarEvent(int iIndex, int iValue1, int iValue2)
	{
		stStarEvent pEvent = m_pDoStarEvent[iIndex].m_pEvent;
		if(null == pEvent)
		{
			return;
		}
		switch(pEvent.m_eType)
		{
		case eStarEventType.EventPassMap:
		case eStarEventType.EventFriend:
		case eStarEventType.EventLastDead:
			m_pDoStarEvent[iIndex].m_bEvent = true;
			break;
		case eStarEventType.EventKillMonster:
		case eStarEventType.EventKillBox:
			if(iValue1 == pEvent.m_iValue1)
			{
				m_pDoStarEvent[iIndex].m_DoEvent++;
				if(m_pDoStarEvent[iIndex].m_DoEvent >= pEvent.m_iValue2)
				{
					m_pDoStarEvent[iIndex].m_bEvent = true;
					m_pDoStarEvent[iIndex].m_DoEvent = pEvent.m_iValue2;
				}
			}
			break;
		// Achieved only while the count stays below the limit: with a limit of 2, one event keeps
		// it, the second loses it, and the count is capped at 2.
		case eStarEventType.EventHeroDead:
		case eStarEventType.EventJiGuanDamage:
			m_pDoStarEvent[iIndex].m_DoEvent++ ;
			m_pDoStarEvent[iIndex].m_bEvent = (m_pDoStarEvent[iIndex].m_DoEvent < pEvent.m_iValue2);
			if(m_pDoStarEvent[iIndex].m_DoEvent > pEvent.m_iValue2)
			{
				 m_pDoStarEvent[iIndex].m_DoEvent = pEvent.m_iValue2;
			}
			break;
		// A first value of 1 means reach at least the limit; any other value means stay below it.
		case eStarEventType.EventNpc:
			m_pDoStarEvent[iIndex].m_DoEvent++;
			if(pEvent.m_iValue1 == 1)
			{
				m_pDoStarEvent[iIndex].m_bEvent = ( m_pDoStarEvent[iIndex].m_DoEvent >= pEvent.m_iValue2);
			}
			else
			{
				m_pDoStarEvent[iIndex].m_bEvent = (m_pDoStarEvent[iIndex].m_DoEvent < pEvent.m_iValue2);
			}
			break;
		case eStarEventType.EventPlayerHp:
			m_pDoStarEvent[iIndex].m_bEvent = (iValue1 > pEvent.m_iValue2);
			break;
		case eStarEventType.EventNoFriend:
			m_pDoStarEvent[iIndex].m_bEvent = false;
			break;
		// Before the goal is met and while the count is under the limit, the count follows the
		// time sent. When the first value matches the goal's, it also decides the result: achieved
		// while the time is below the limit.
		case eStarEventType.EventBossTime:
			if(!m_pDoStarEvent[iIndex].m_bEvent && (m_pDoStarEvent[iIndex].m_DoEvent < pEvent.m_iValue2))
			{
				m_pDoStarEvent[iIndex].m_DoEvent =iValue2;
			}
			if(iValue1 == pEvent.m_iValue1)
			{
				m_pDoStarEvent[iIndex].m_DoEvent = iValue2;
				m_pDoStarEvent[iIndex].m_bEvent = (iValue2 < pEvent.m_iValue2);
			}
			break;
		default:
			break;
		}
		IcCommonUIManager.Instance.FightUIMessageManage.UpdateStarEvent(iIndex, GetStarEventState(iIndex));
	}
	//副本完成,得星星数量
	public sbyte GetFinishedStarEventNum()
	{
		sbyte iRet = 0;
		for(int i = 0; i < 3; i++)
		{
			if(m_pDoStarEvent[i] == null ||m_pDoStarEvent[i].m_bEvent == true )
			{
				iRet++;
			}
		}
		
		return iRet;
	}

	
	/// <summary>
	/// Exactly three star slots, matching the loops above.
	/// </summary>
	private readonly stDoStarEvent[] m_pDoStarEvent = new stDoStarEvent[3];

	public string GetStarEventState(int iIndex)
	{
		if(iIndex < 0 || iIndex >= 3 ||m_pDoStarEvent[iIndex] == null)
		{
			return string.Empty;
		}
		else
		{
			return m_pDoStarEvent[iIndex].GetStateName();
		}
	}
	
	/// <summary>
	/// Whole seconds, truncated.
	/// </summary>
	public int FightUseTime
	{
		get { return (int)m_iFightUseTime; }
	}
	
	/// <summary>
	/// The walk grid must already be loaded, since each obstacle writes its blocks into it. Each
	/// obstacle gets its own object under the scene manager's obstacle root. Without the file or
	/// the root nothing is created.
	/// </summary>
	private void LoadDynamicObstacles()
	{
		string path = string.Format(PathDynamicObstacleFile, m_iId);
		TextAsset ta = CGameWorld.GetResources().GetJsonFile(path);
		if (ta == null)
		{
			return;
		}
		
		Transform obRoot = CGameWorld.GetSceneManager().GetDynamicObstaclesRoot();
		if (obRoot == null)
		{
			return;
		}
		
		IcDynamicObstacleDataList obDataList = LitJson.JsonMapper.ToObject<IcDynamicObstacleDataList>(ta.text);
		if (obDataList != null && obDataList.entitys != null && obDataList.entitys.Count > 0)
		{
			m_dynamicObstacles = new List<IcDynamicObstacle>();
			
			List<IcDynamicObstacleData> dataList = obDataList.entitys;
			for (int i = 0; i < dataList.Count; ++i)
			{
				IcDynamicObstacleData data = dataList[i];
				if (data == null)
				{
					continue;
				}

				GameObject obGo = new GameObject(data.GetGoName());
				IcDynamicObstacle ob = obGo.AddComponent<IcDynamicObstacle>();
				ob.LoadData(data);
				ob.AddDynamicBlock(m_gridGraph);
				m_dynamicObstacles.Add(ob);
				CUtil.AddChild(obRoot, obGo.transform);
			}
		}
	}
	
	/// <summary>
	/// Only groups 1 to 6 are accepted; this frees the group's grid cells but leaves the obstacle
	/// objects in place.
	/// </summary>
	public void ClearDynamicObstacles(int group)
	{
		if (group < 1 || group > 6)
		{
			return;
		}
		
		if (m_gridGraph != null)
		{
			m_gridGraph.ClearDynamicBlock(group);
		}
	}
	
	/// <summary>
	/// Deletes every object under the obstacle root.
	/// </summary>
	public void RemoveDynamicObstacles()
	{
		CUtil.DeleteAllChildren(CGameWorld.GetSceneManager().GetDynamicObstaclesRoot());
	}
#endregion	
}
