/*
 * Loads the game's map-related CSV tables into dictionaries keyed by id, moves the client between
 * game states, and changes maps either by rebuilding a local CBaseMap or by sending 1112 request
 * packets over MapNet. Init must run before any lookup, and its order matters: InitMapList needs
 * the dungeon and star-event tables already loaded, and InitBigBoss and InitTuanZhanInfo check
 * their map ids against the map table. At run time, checks such as TryChangeToMap and the level,
 * stamina and bag tests gate every request before a packet is built, and the shared m_currentMap
 * is replaced only inside ChangeToMap and cleared by ClearMap. Helper methods convert server grid
 * coordinates to world positions at 0.5 units per step and raycast onto the ground layer.
 * Coroutines temporarily lower Time.timeScale for slow motion and camera focus, setting the public
 * isSlowMotion flag while they run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class IcSceneManager : MonoBehaviour
{
    /// <summary>
    /// Parent transforms for the different kinds of scene content, handed out by the getters and by
    /// GetRoot below. As public fields on a MonoBehaviour they are serialized, so they can be set
    /// in the Unity inspector.
    /// </summary>
    public Transform m_roleRoot;
    public Transform m_sceneRoot;
    public Transform m_audioRoot;
    public Transform m_effectRoot;
    public Transform m_entityRoot;
    public Transform m_eventRoot;
    public Transform m_hudRoot;
    public Transform m_shadowRoot;
    public Transform m_damageRoot;
    public Transform m_debugRoot;
    public Transform m_editorRoot;
    public Transform m_dynamicObstaclesRoot;
    public Light m_mainLight;

    /// <summary>
    /// Parsed map-point JSON. It is null until GetMapPointFile first loads the file, and
    /// GetMapPoints replaces it on every call.
    /// </summary>
    NPCVector m_npc;
    /// <summary>
    /// Both cameras are cached by Init, which fails if either is missing, so the getters below
    /// return null before Init succeeds.
    /// </summary>
    Camera m_mainCamera;
    Camera m_uiCamera;
    /// <summary>
    /// The map built by ChangeToMap. It is null before the first map loads, after ClearMap, and
    /// after a failed map Init, because the old map is destroyed before the new one is created.
    /// </summary>
    CBaseMap m_currentMap;

    /// <summary>
    /// Resource path that GetMapPointFile loads. It is a public static field, so any code can
    /// redirect the lookup.
    /// </summary>
    public static string PathPointFile = "otherdata/map/mapPoint";

    //----------------------------------------------
    //【地图信息】读配置表，curMap对象创建何销毁时机，curMap清除自身地图资源
    //----------------------------------------------
    Dictionary<int, IcMapSetting> m_oAllMap = new Dictionary<int, IcMapSetting>();
    /// <summary>
    /// Three-slot buffer reused by GetMapId(int) and returned directly. Every call overwrites it,
    /// so an array a caller kept from an earlier call changes too.
    /// </summary>
    int[] mapIdByDungeonId = new int[3];
    /// <summary>
    /// Boss rows from InitBigBoss, keyed by boss id. They are read by FindBigBoss and
    /// FindBigBossList.
    /// </summary>
    public Dictionary<int, CBigBossBaseInfo> m_oBigBossInfo = new Dictionary<int, CBigBossBaseInfo>();

    //----------------------------------------------
    //【副本信息】
    //----------------------------------------------
    Dictionary<int, IcDungeonInfo> m_oDungeon = new Dictionary<int, IcDungeonInfo>();

    //----------------------------------------------
    //【团战信息】
    //----------------------------------------------
    Dictionary<int, stTuanZhanInfo> m_oTuanZhanInfo = new Dictionary<int, stTuanZhanInfo>();

    //----------------------------------------------
    //【坐标传送点】
    //----------------------------------------------
    Dictionary<int, IcTeleport> m_oTeleport = new Dictionary<int, IcTeleport>();

    //----------------------------------------------
    //【服务器地图坐标】玩家自身处理坐标情况，比如复活点选择其他地图传送点
    //----------------------------------------------
    Dictionary<int, Vector3> m_oServMapPt = new Dictionary<int, Vector3>();

    //----------------------------------------------
    //【地图X星事件】
    //----------------------------------------------
    public Dictionary<int, stStarEvent> m_oMapStarEvent = new Dictionary<int, stStarEvent>();

    /// <summary>
    /// Caches both cameras, then loads each table in turn and stops at the first failure after
    /// logging it. The dungeon list and star events come before the map list because map rows refer
    /// to both, and the map list comes before the boss and team-battle tables because those check
    /// that their map ids exist.
    /// </summary>
    public bool Init()
    {
        m_mainCamera = CGameWorld.GetCameraManager().mainCamera;
        if (!m_mainCamera)
        {
            IcLog.LogError("MainCamera not found.");
            return false;
        }

        m_uiCamera = CGameWorld.GetCameraManager().uiCamera;
        if (!m_uiCamera)
        {
            IcLog.LogError("UICamera not found.");
            return false;
        }

        if (!InitDungeonList())
        {
            IcLog.LogError("DungeonList init error.");
            return false;
        }

        if (!InitMapStarEvent())
        {
            IcLog.LogError("map_star_event init error.");
            return false;
        }

        if (!InitMapList())
        {
            IcLog.LogError("MapList init error.");
            return false;
        }

        if (!InitTeleport())
        {
            IcLog.LogError("Teleport data init error.");
            return false;
        }

        if (!InitServMapPt())
        {
            IcLog.LogError("Server map point init error.");
            return false;
        }

        if (!InitBigBoss())
        {
            IcLog.LogError("BigBossList init error.");
            return false;
        }

        if (!InitTuanZhanInfo())
        {
            IcLog.LogError("TuanZhanInfo init error.");
            return false;
        }

        if (!InitCourageInfo())
        {
            IcLog.LogError("InitCourageInfo init error.");
            return false;
        }
        
        return true;
    }

    //----------------------------------------------
    //【游戏状态】
    //----------------------------------------------

    public void OnUpdate()
    {
        // Only polls for a pending game-status transition.
        UpdateGameStatus();
    }

    /// <summary>
    /// Compares the app's current and next status and does nothing while they match. When they
    /// differ it runs the entry actions for the next status and then copies next into current, so
    /// each transition's actions run once. For example, going from Play to AccountInput shows and
    /// hides the loading screen, switches to the login UI, opens the login scene, plays the login
    /// music, disables the joystick, and hides the billboard through the else branch at the end.
    /// </summary>
    void UpdateGameStatus()
    {
        EGameStatusType StatusType = CGameWorld.GetApp().CurrentGameStatus;         //当前状态
        EGameStatusType nextStatus = CGameWorld.GetApp().NextGameStatus;            //下一个状态

        if (nextStatus == StatusType)
        {
            return;
        }

        if (nextStatus == EGameStatusType.EGameStatusAccountInput)               //登录界面
        {
            // The loading screen is wrapped around ChangeToLogin only when the current status is
            // not Loading. Coming from Loading, neither ShowLoading nor HideLoading is called.
            if (StatusType != EGameStatusType.EGameStatusLoading)
            {
                CGameWorld.GetUIManager().ShowLoading();
            }
            CGameWorld.GetUIManager().ChangeToLogin();
            if (StatusType != EGameStatusType.EGameStatusLoading)
            {
                CGameWorld.GetUIManager().HideLoading("loginAccountInput");
            }
            IcLoginShow.instance.Open();
            AudioClip clip = IcAudioSystem.Instance.m_loginClip;
            IcAudioSystem.Instance.PlayBGMusic(clip);

            IcJoystick.instance.enable = false;                                             //设置摇杆不可用，否则当从战斗界面转到登录界面时摇杆控件仍显示
        }
        if (nextStatus == EGameStatusType.EGameStatusSelectRole)                //选择角色界面
        {
            CGameWorld.GetUIManager().ChangeToSelectRole();
            IcLoginShow.instance.Open();
            IcAudioSystem.Instance.PlayBGMusic(IcAudioSystem.Instance.m_loginClip);

            IcJoystick.instance.enable = false;
        }
        if (nextStatus == EGameStatusType.EGameStatusCreateRole)
        {
           // Only this branch checks IcLoginShow.instance for null; the other branches call it
           // directly.
           if (IcLoginShow.instance != null && IcLoginShow.instance.IsOpen())
            {
                IcLoginShow.instance.HideRenWu(true);
                IcLoginShow.instance.PlayAnim();
            }
            CGameWorld.GetUIManager().ChangeToCreateRole();                                     //创建角色界面
            AudioClip clip = IcAudioSystem.Instance.m_createRoleClip;
            IcAudioSystem.Instance.PlayBGMusic(clip);

            IcJoystick.instance.enable = false;                                                 //设置摇杆不可用，否则当从战斗界面转到创建角色界面时摇杆控件仍显示
        }
        // Play is the only status that enables the joystick and lets the billboard follow the
        // shutDownScrollInfo setting. Any other next status hides the billboard, including
        // statuses that have no branch above.
        if (nextStatus == EGameStatusType.EGameStatusPlay)                                      //战斗界面
        {
            IcJoystick.instance.enable = true;
            bool isHide = IcSystemConfig.shutDownScrollInfo;
            IcBillboard.Hide(isHide);                                                           //公告（滚动信息）显示

        }
        else
        {
            IcBillboard.Hide(true);//隐藏公告
        }
        // The commit comes last, so a status that stays unchanged does not repeat the actions on
        // later frames.
        CGameWorld.GetApp().CurrentGameStatus = nextStatus;
    }
    //----------------------------------------------
    //【主相机】
    //----------------------------------------------
    public Camera GetMainCamera()
    {
        return m_mainCamera;
    }

    //----------------------------------------------
    //【UI相机】
    //----------------------------------------------
    public Camera GetUICamera()
    {
        return m_uiCamera;
    }

    //----------------------------------------------
    //【当前地图】
    //----------------------------------------------
    public CBaseMap GetCurrentMap()
    {
        return m_currentMap;
    }

    //--------------------------------------------------------
    //【是客户端自己表现的地图】
    //--------------------------------------------------------
    public bool IsClientMap()
    {
        return true;
    }

    //----------------------------------------------
    //【进入服务端地图】
    //----------------------------------------------
    public bool ChangeToMapServer(int mapId)
    {
        // Uses the map's configured born point when the setting exists. If the setting is missing,
        // it passes 0,0, and the overload then logs a warning and returns false.
        IcMapSetting setting = GetMapSetting(mapId);
        if (setting != null)
        {
            return ChangeToMapServer(mapId, setting.bornPointX, setting.bornPointY);
        }

        return ChangeToMapServer(mapId, 0, 0);
    }

    //----------------------------------------------
    //【进入服务端地图】
    //----------------------------------------------
    public bool ChangeToMapServer(int mapId, int serverX, int serverY)
    {
        // Applies the checks in a fixed order and returns false with a message at the first
        // failure: not already on this map, setting exists, entry level, stamina, daily count, and
        // a free bag slot. It then sends a request that depends on the map type. After the checks
        // pass it returns true whether or not a packet could actually be written, and map types
        // other than city, dungeon and team dungeon send nothing.
        if (!TryChangeToMap(mapId))
        {
            return false;
        }

        IcMapSetting setting = GetMapSetting(mapId);
        if (setting == null)
        {
            IcLog.LogWarning(string.Format("MapSetting id={0} not found.", mapId));
            return false;
        }

        setting.bAccount = false;

        // Guild maps compare the guild's first attribute, m_iAttrs[0], against intoLvl, and a
        // player with no guild data is refused. Other maps use the role level. Example: intoLvl 30
        // with level 29 pushes the level message and returns false, while an intoLvl of 0 skips
        // the test.
        if (setting.intoLvl > 0)
        {
            int nLevel = 0;
            if (setting.IsGuildMap())
            {
                stMyGuildData myinfo = CGameWorld.GetGuildDataManage().GetMyGuildData();
                if (myinfo == null)
                {
                    Language.ShowToClientMsg(EToClientMsg.Msg_Err_NoGuild);
                    return false;
                }

                nLevel = myinfo.m_iAttrs[0];
            }
            else
            {
                nLevel = CGameWorld.MainRole().GetLevel();
            }

            if (nLevel < setting.intoLvl)
            {
                IcMessageQueue.PushMessage(string.Format(Language.Get("Text_CurFuBenNeddLevel"), setting.intoLvl));
                return false;
            }
        }

        if (setting.exhaustion > 0)
        {
            // Demon challenge maps draw on saved attribute 17 and report the NaiLi error. Every
            // other map draws on saved attribute 1 and reports the TiLi error. Both compare
            // against setting.exhaustion, and exhaustion 0 skips the whole check.
            if (setting.subType == eMapTypeSub.eMapTypeSub_TiaoZhan_Demon || setting.subType == eMapTypeSub.eMapTypeSub_TiaoZhan_Demon)
            {
                if (CGameWorld.MainRole().GetSaveAttr(17) < setting.exhaustion)
                {
                    Language.ShowToClientMsg(EToClientMsg.Msg_Err_NaiLi);
                    return false;
                }
            }
            else
            {
                if (CGameWorld.MainRole().GetSaveAttr(1) < setting.exhaustion )
                {
                    Language.ShowToClientMsg(EToClientMsg.Msg_Err_TiLi);
                    return false;
                }
            }
        }
        

        //玩法次数
        if(setting.limitNum > 0 &&  CGameWorld.MainRole().GetGuanNum((Int16)mapId) >= setting.limitNum)
        {
            // Reached when the map has a positive limitNum and GetGuanNum for this map id, cast to
            // Int16, is already at or above it. A limitNum of 0 disables the count check.
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_DayNumMap);
            return false;
        }


        // Requires at least one empty bag slot, but only for maps that NeedBackPackFullCheck
        // selects.
        if (NeedBackPackFullCheck(setting) && CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < 1)          //背包满了就不让进
        {
            string uiName = "worldmapui";
            
            // The full-bag message normally points the player to worldmapui. The listed map ids,
            // which include the arena (2031) and plunder (2032) ids used below, point to
            // activitypanel instead.
            switch (mapId)
            {
                case 2002:
                case 2031:
                case 2003:
                case 2121:
                case 2122:
                case 2034:
                case 2032:
                    uiName = "activitypanel";
                    break;
            }
            if (IcCommonUIManager.Instance.TextEffectUIManage != null)
            {
                IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(
                  Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), uiName, EMaterialDefault.EMD_Back);
            }
            return false;
        }

        // Runs only after every check has passed, just before the request is sent.
        IcCommonUIManager.Instance.SetGameBackground(0, false);

        if (setting.mapType == eMapType.eMapType_City)
        {                          // 2016-03-18 part-team-auto-leave
            // Only a plain city with subType None sends anything. The packet carries no
            // destination id; its byte depends on the map being left: 1 when currently in a city,
            // and otherwise 4, the same byte SendDungeonLeave uses.
            if (setting.subType == eMapTypeSub.eMapTypeSub_None)
            {
                CNet net = CGameWorld.GetApp().MapNet;
                if (net != null)
                {
                    CG_CmdPacket packet = net.BeginWrite();
                    if (packet != null)
                    {
                        CBaseMap map = CGameWorld.GetMap();
                        if (null != map)
                        {
                            packet.WriteShort(1112);
                            
                            eMapType type = map.GetMapType();

                            if (type == eMapType.eMapType_City)
                            {
                                packet.WriteByte((sbyte)1); 
                            }
                            else
                            {
                                packet.WriteByte((sbyte)4);    
                            }
                            net.Send(packet);
                            //如果是组队地图 则发送退出组队请求
                            if (type == eMapType.eMapType_dungeon_team)
                            {
                                 CGameWorld.MainRole().SendLeaveTeam();
                            }
                            
                            // 转服 2016-02-26 天梯出来 - 发送 1112
                            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeEnterMap);
                        }
                    }
                }
            }
        }
        else if (setting.mapType == eMapType.eMapType_dungeon)
        {
            // Dungeon entry: command 1112, byte 2, then the map id cast to short, followed by
            // starting the EnterMap wait.
            CNet net = CGameWorld.GetApp().MapNet;
            if (net != null)
            {
                CG_CmdPacket packet = net.BeginWrite();
                if (packet != null)
                {
                    packet.WriteShort(1112);
                    packet.WriteByte((sbyte)2);
                    packet.WriteShort((short)mapId);
                    net.Send(packet);

                    // 转服 2016-02-26 天梯出来 - 发送 1112
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeEnterMap);
                }
            }
        }
        else if (setting.mapType == eMapType.eMapType_dungeon_team)
        {
            // Team-dungeon entry: command 1112, byte 3, the map id, then two fixed shorts (176 and
            // 41). Unlike the city and dungeon branches, this branch starts no wait.
            CNet net = CGameWorld.GetApp().MapNet;
            if (net != null)
            {
                CG_CmdPacket packet = net.BeginWrite();
                if (packet != null)
                {
                    packet.WriteShort(1112);
                    packet.WriteByte((sbyte)3);
                    packet.WriteShort((short)mapId);
                    packet.WriteShort(176);
                    packet.WriteShort(41);
                    net.Send(packet);
                }
            }
        }
        return true;
    }

    //--------------------------------------------------------
    //【是否满背包检测】
    //--------------------------------------------------------
    bool NeedBackPackFullCheck(IcMapSetting setting)           //背包满的话就不让它进
    {
        // Returns true only for a non-null, non-city map that is neither a skill-show map nor a
        // challenge map. Those are the cases where a full bag blocks entry.
        if (setting == null)
        {
            return false;
        }

        if (setting.mapType == eMapType.eMapType_City)
        {
            return false;
        }
        // 技能展示场景判断 - 不判断背包是否已满 2015-12-26
        if (setting.IsSkillShowMap())
        {
            return false;
        }

        // 挑战追杀之乱舞战斗场景 判断 - 不判断背包是否已满 2016-02-01
        if (setting.IsChallengeMap())
        {
            return false;
        }

        return true;
    }

    //--------------------------------------------------------
    //【进入团战】// // 2016-01-25 进入团战 新加一个参数 阵营信息  // 2016-03-06 测试 阵营功能 
    //--------------------------------------------------------
    public bool IntoTuanZhan(int tuanzhanId)
    {
        // Sends command 1112 with byte 80 and the battle id as a short. It returns true only when
        // the packet was actually sent, unlike ChangeToMapServer.
        if (!CheckIntoTuanZhan(tuanzhanId))
        {
            return false;
        }

        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort(1112);
                packet.WriteByte((sbyte)80);
                packet.WriteShort((short)tuanzhanId);
                net.Send(packet);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Same request as the one-argument overload, with the camp value appended as one byte. A value
    /// above 255 wraps when cast to byte.
    /// </summary>
    public bool IntoTuanZhan(int tuanzhanId,int iPhyle)
    {
        if (!CheckIntoTuanZhan(tuanzhanId))
        {
            return false;
        }

                 CNet net = CGameWorld.GetApp().MapNet;
                if (net != null)
                {
                    CG_CmdPacket packet = net.BeginWrite();
                    if (packet != null)
                    {
                        packet.WriteShort(1112);
                        packet.WriteByte((sbyte)80);
                        packet.WriteShort((short)tuanzhanId);
                        packet.WriteByte((byte)iPhyle);
                        net.Send(packet);
                        return true;
                    }
                }
 
                return false;
    }

    
    //-------------------------------------------------------------------
    bool CheckIntoTuanZhan(int tuanzhanId)
    {
        // Accepts the battle only if its row exists and GetIndex maps the role level to 0, 1 or 2,
        // which matches the three map and level-range slots read per row in InitTuanZhanInfo. Any
        // other index shows the level error.
        stTuanZhanInfo info = FindTuanZhanInfo(tuanzhanId);
        if (info == null)
        {
            IcLog.LogWarning(string.Format("TuanZhanInfo not found, id={0}.", tuanzhanId));
            return false;
        }

        int lvl = CGameWorld.MainRole().GetLevel();
        int idx = info.GetIndex(lvl);
        if (idx < 0 || idx >= 3)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Lvl);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Command 1112 with byte 4 and no payload. No wait is started here.
    /// </summary>
    public void SendDungeonLeave()
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort(1112);
                packet.WriteByte((sbyte)4);
                net.Send(packet);
            }
        }
    }
    //----------------------------------------------
    //【进入本地地图】
    //----------------------------------------------
    public void ChangeToMap(int mapId, bool ignoreCheck = false, bool bClient = false)
    {
        // Loads a map locally. ignoreCheck skips only the same-map guard; a missing setting still
        // aborts with a warning.
        if (!ignoreCheck && !TryChangeToMap(mapId))
        {
            return;
        }

        IcMapSetting setting = GetMapSetting(mapId);
        if (setting == null)
        {
            IcLog.LogWarning(string.Format("MapSetting id={0} not found.", mapId));
            return;
        }

        // Map 101 fully resurrects the main role on entry. The same id is the fallback in GetMapId
        // and the target of ReturnToCity().
        if (mapId == 101)
        {
            CGameWorld.MainRole().ResurrectAll();
        }

        setting.bAccount = false;

        if (IcWorldMap.instance != null)
        {
            IcWorldMap.instance.Close();//切换地图时，如果世界地图打开，则关闭世界地图
        }
        
        if (null != IcLoginShow.instance)
        {
            IcLoginShow.instance.Close();
        }

        // The old map is destroyed before the new one is built. If the new map's Init fails,
        // m_currentMap is left null rather than restored.
        if (m_currentMap != null)
        {
            m_currentMap.DestroyMap();
            m_currentMap = null;
        }

        CBaseMap map = new CBaseMap(mapId);
        if (!map.Init())
        {
            map = null;
            IcLog.LogError(string.Format("map {0} init failed.", mapId));
            return;
        }

        m_currentMap = map;
        // ClientFight is set only after CreateMap has run. ChangeToClientMap passes true for it.
        m_currentMap.CreateMap();
        m_currentMap.ClientFight = bClient;
        IcCommonUIManager.Instance.SetGameBackground(0, false);
        CGameWorld.GetUIManager().ChangeToMain(bClient);

        // PurgeAsset runs first, then Resources.UnloadUnusedAssets. The latter returns an
        // AsyncOperation that is not awaited here.
        CGameWorld.GetAssetManager().PurgeAsset();                                              //释放未用到的资源
        Resources.UnloadUnusedAssets();
    }

    bool TryChangeToMap(int mapId)
    {
        // Returns false only when the current map already has this id. Map 2032 is exempt and can
        // be re-entered. Example: while on 101, ChangeToMap(101) is refused unless ignoreCheck is
        // true; while on 2032, ChangeToPlunder still proceeds.
        if (m_currentMap != null && m_currentMap.m_iId == mapId && m_currentMap.m_iId != 2032) // 掠夺不加锁 - 2016-04-14
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Unlike ChangeToMap, this unloads unused assets immediately through the resource manager. It
    /// does nothing when no map is loaded.
    /// </summary>
    public void ClearMap()
    {
        if (m_currentMap != null)
        {
            m_currentMap.DestroyMap();
            m_currentMap = null;
            CGameWorld.GetResourceManager().UnloadUnusedAssetsImmediate(true);
        }
    }
    /// <summary>
    /// Reads the map id as a short and the star count as an sbyte. The message is ignored unless it
    /// names the current map. Role AI updates stop first; guild maps then open fightSuccessPanel
    /// straight away, and other maps show the settlement with starNum after 2 seconds.
    /// </summary>
    public void RecvDungeonClear(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return;
        }

        int mapId = pPacket.ReadShort();
        int starNum = pPacket.ReadSByte();
        if (m_currentMap != null && m_currentMap.m_iId == mapId)
        {
            CGameWorld.GetApp().m_updateRoleAI = false;
            if (m_currentMap.IsGuildMap())
            {
                CGameWorld.GetGuildDataManage().ReadGuildFuBenAward(mapId);

                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_GuildFuBen;
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                IcCommonUIManager.Instance.ShowWindow("fightSuccessPanel");
            }
            else
            {
                IcCommonUIManager.Instance.RemainCountDown = IcCommonUIManager.Instance.CountDown;
                IcCommonUIManager.Instance.IsWin = true;
                StartCoroutine(ReturnToCity(starNum, 2f));
            }
        }

    }

    /// <summary>
    /// Mirrors the dungeon-clear path with a 7 second delay. The count of players who left is what
    /// ReturnToCity hands to ShowCombatSettlement as its star argument.
    /// </summary>
    public void TeamFightEnd(CG_CmdPacket pPacket)
    {
        if(pPacket == null)
		{
			return ;
		}
		
		short mapId = pPacket.ReadShort();
		int count = pPacket.ReadSByte();//表示退出了多少个人
		
		if ( m_currentMap != null && m_currentMap.m_iId == mapId )
        {
            IcCommonUIManager.Instance.RemainCountDown = IcCommonUIManager.Instance.CountDown;
            IcCommonUIManager.Instance.IsWin = true;
            StartCoroutine(ReturnToCity(count, 7f));
        }
    }
    /// <summary>
    /// Consumes the map id. Only when it matches the current map does it go on to read one sbyte
    /// and four pairs of shorts (item data id, item count); otherwise the rest of the packet is
    /// left unread.
    /// </summary>
    public void RecvDungeonCard(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return;
        }

        int mapId = pPacket.ReadShort();
        if (m_currentMap != null && m_currentMap.m_iId == mapId)
        {
            int nLeftCardCard = pPacket.ReadSByte();
            for (int i = 0; i < 4; i++)
            {
                int nItemDataId = pPacket.ReadShort();
                int nItemNum = pPacket.ReadShort();
            }
        }
    }
    
    /// <summary>
    /// Despite its name, this changes no map. After iTime seconds of scaled time it shows the
    /// combat settlement, but only if the current map is not a city, and it first records the
    /// dungeon id and map subtype for the settlement UI.
    /// </summary>
    IEnumerator ReturnToCity(int starNum, float iTime = 2.0f)
    {
        yield return new WaitForSeconds(iTime);
        if (GetCurrentMap().GetMapType() != eMapType.eMapType_City)
        {
            IcCommonUIManager.Instance.HistoryDungeonId = CGameWorld.GetMap().m_setting.dungeonId;
            IcCommonUIManager.Instance.MapSubType = GetCurrentMap().GetMapTypeSub();//为了得到完成情况
            IcCommonUIManager.Instance.ShowCombatSettlement(starNum);
        }
    }

    /// <summary>
    /// Goes to map 101. It uses the server path when the game is online and the login connection is
    /// not flagged as disconnected, and otherwise builds the map locally, which then skips the
    /// server-side entry checks.
    /// </summary>
    public void ReturnToCity()
    {
        int mapId = 101;
        CNet net = CGameWorld.GetApp().LoginNet;
        if (CGameWorld.IsGameOnline() && !net.m_bDisconnectLogin)
        {
            CGameWorld.GetSceneManager().ChangeToMapServer(mapId);
        }
        else
        {
            CGameWorld.GetSceneManager().ChangeToMap(mapId);
        }
    }

    //----------------------------------------------
    //【sceneRoot】
    //----------------------------------------------
    public Transform GetSceneRoot()
    {
        return m_sceneRoot;
    }

    //----------------------------------------------
    //【roleRoot】
    //----------------------------------------------
    public Transform GetRoleRoot()
    {
        return m_roleRoot;
    }

    //----------------------------------------------
    //【audioRoot】
    //----------------------------------------------
    public Transform GetAudioRoot()
    {
        return m_audioRoot;
    }

    //----------------------------------------------
    //【effectRoot】
    //----------------------------------------------
    public Transform GetEffectRoot()
    {
        return m_effectRoot;
    }

    //----------------------------------------------
    //【entityRoot】
    //----------------------------------------------
    public Transform GetEntityRoot()
    {
        return m_entityRoot;
    }

    //----------------------------------------------
    //【eventRoot】
    //----------------------------------------------
    public Transform GetEventRoot()
    {
        return m_eventRoot;
    }

    //----------------------------------------------
    //【hudRoot】
    //----------------------------------------------
    public Transform GetHudRoot()
    {
        return m_hudRoot;
    }

    //----------------------------------------------
    //【shadowRoot】
    //----------------------------------------------
    public Transform GetShadowRoot()
    {
        return m_shadowRoot;
    }

    //----------------------------------------------
    //【damageRoot】
    //----------------------------------------------
    public Transform GetDamageRoot()
    {
        return m_damageRoot;
    }

    //----------------------------------------------
    //【debugRoot】
    //----------------------------------------------
    public Transform GetDebugRoot()
    {
        return m_debugRoot;
    }
    //----------------------------------------------
    //【editorRoot】
    //----------------------------------------------
    public Transform GetEditorRoot()
    {
        return m_editorRoot;
    }

    //----------------------------------------------
    //【dynamicObstaclesRoot】
    //----------------------------------------------
    public Transform GetDynamicObstaclesRoot()
    {
        return m_dynamicObstaclesRoot;
    }

    //----------------------------------------------
    //【返回实体类型相对的sceneRoot】
    //----------------------------------------------
    public Transform GetRoot(eEntityType eEntity)
    {
        // Entity types without their own case, including none, are parented under the entity root.
        switch (eEntity)
        {
            case eEntityType.none: return m_entityRoot;
            case eEntityType.role: return m_roleRoot;
            case eEntityType.effect: return m_effectRoot;
            case eEntityType.eventTrigger: return m_eventRoot;
            default: return m_entityRoot;
        }
    }

    //----------------------------------------------
    //【当场景加载进来时】
    //----------------------------------------------
    public void OnLevelWasLoadedCB(GameObject sceneGo)
    {
        // Forwards only when both the loaded scene object and a current map exist, so a scene that
        // finishes loading after ClearMap is ignored.
        if (sceneGo == null || GetCurrentMap() == null)
        {
            return;
        }

        GetCurrentMap().OnLevelWasLoadedCB(sceneGo);
    }

    //----------------------------------------------
    //【读取地图表】
    //----------------------------------------------
    private bool InitMapList()
    {
        // Reads the map table from the "yinku" section: a row count on the next line, then one row
        // per map in fixed column order. Any failed read, a dungeon map whose dungeon is unknown,
        // a duplicate map id, or a missing star event makes the whole Init fail.
        const string filePath = "otherdata/map/mapList";
        IcCSVFile f = CGameWorld.GetResources().GetCSVFile(filePath);
        if (f == null)
        {
            return false;
        }

        const string rootKey = "yinku";
        if (!f.SkipToKeyWord(rootKey))
        {
            return false;
        }

        int rows = 0;
        if (!f.TextGetInt(out rows, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        int row;
        for (row = 0; row < rows; ++row)
        {
            IcMapSetting ms = new IcMapSetting();
            int intValue;
            string str;

            // id
            if (!f.TextGetInt(out intValue))
            {
                return false;
            }
            ms.id = intValue;

            // name
            if (!f.TextGetString(out str))
            {
                return false;
            }
            ms.name = str;

            // mapType
            if (!f.TextGetInt(out intValue))
            {
                return false;
            }
            ms.mapType = (eMapType)intValue;

            // subType
            if (!f.TextGetInt(out intValue))
            {
                return false;
            }
            ms.subType = (eMapTypeSub)intValue;

            // dungeonId
            if (!f.TextGetInt(out intValue))
            {
                return false;
            }
            ms.dungeonId = intValue;

            // dungeonDifficulty
            if (!f.TextGetInt(out intValue))
            {
                return false;
            }
            ms.dungeonDifficulty = (eDungeonDifficulty)intValue;

            // Dungeon maps register their id in the dungeon's maps array at the slot given by
            // their difficulty. This is why InitDungeonList must have run first.
            if (ms.mapType == eMapType.eMapType_dungeon)
            {
                IcDungeonInfo info = GetDungeonInfo(ms.dungeonId);
                if (info == null)
                {
                    IcLog.LogWarning(string.Format("dungeon {0} not found, map id = {1}", ms.dungeonId, ms.id));
                    return false;
                }
                info.maps[(int)ms.dungeonDifficulty] = ms.id;
            }

            // stateAttr
            if (!f.TextGetString(out str))
            {
                return false;
            }
            // The state column holds '|'-separated ids that are added together, not stored one by
            // one, and empty entries are dropped. Example: "3|5" adds 8 to stateAttr.
            string[] szStateIds = str.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string value in szStateIds)
            {
                long iStateId = CUtil.ParseInt(value);
                ms.stateAttr += iStateId;
            }

            // dynamicLvlDiff
            if (!f.TextGetInt(out intValue))
            {
                return false;
            }
            ms.dynamicLvlDiff = intValue;

            // intoLvl
            if (!f.TextGetInt(out intValue))
            {
                return false;
            }
            ms.intoLvl = intValue;

            // recomFight
            if (!f.TextGetInt(out intValue))
            {
                return false;
            }
            ms.recomFight = intValue;

            // exhaustion
            if (!f.TextGetInt(out intValue))
            {
                return false;
            }
            ms.exhaustion = intValue;

            // limitTime
            if (!f.TextGetInt(out intValue))
            {
                return false;
            }
            ms.limitTime = intValue;

            // limitNum
            if (!f.TextGetInt(out intValue))
            {
                return false;
            }
            ms.limitNum = intValue;

            // m_awardExp
            if (!f.TextGetInt(out intValue))
            {
                return false;
            }
            ms.m_awardExp = intValue;

            // m_awardMoney
            if (!f.TextGetInt(out intValue))
            {
                return false;
            }
            ms.m_awardMoney = intValue;

            // randomTypeId
            if (!f.TextGetInt(out intValue))
            {
                return false;
            }
            ms.randomTypeId = intValue;

            // randomCount
            if (!f.TextGetInt(out intValue))
            {
                return false;
            }
            ms.randomCount = intValue;

            // path
            string path = null;
            // The folder column is followed by the file-name column and joined to it without
            // inserting a separator. Example: "maps/" and "town" give path "maps/town" and
            // streamedPath "maps/town_streamed".
            if (!f.TextGetString(out path))
            {
                return false;
            }
            if (!f.TextGetString(out str))
            {
                return false;
            }
            ms.fileName = str;
            ms.path = path + ms.fileName;
            ms.streamedPath = path + ms.fileName + "_streamed";

            // bornPointX
            if (!f.TextGetInt(out intValue))
            {
                return false;
            }
            ms.bornPointX = intValue;

            // bornPointY
            if (!f.TextGetInt(out intValue))
            {
                return false;
            }
            ms.bornPointY = intValue;

            // mapDesc
            if (!f.TextGetString(out str))
            {
                return false;
            }
            ms.mapDesc = str;

            // bornRotation
            if (!f.TextGetFloat(out ms.bornRotation))
            {
                return false;
            }

            // musicId bgMusic
            if (!f.TextGetString(out str))
            {
                return false;
            }
            ms.sceneMusic = str;

            // weather
            if (!f.TextGetInt(out intValue))
            {
                return false;
            }
            ms.weather = intValue;

            // 显示场景
            if(!f.TextGetString(out str))
            {
                return false;
            }
            ms.display = str;


            // The duplicate check sits after the descriptive columns but before the awards and
            // star events, so a repeated id fails the load at this point.
            if (GetMapSetting(ms.id) != null)
            {
                IcLog.LogWarning(string.Format("map duplicate, id = {0}", ms.id));
                return false;
            }

            //奖励物品
            for (int i = 0; i < 4; i++)
            {
                // Four award item id columns follow, stored in order in m_awardItemId.
                if (!f.TextGetInt(out intValue))
                {
                    return false;
                }
                ms.m_awardItemId[i] = intValue;
            }

            stStarEvent pData = null;

            //star Event
            for (int i = 0; i < 3; i++)
            {
                // Three star-event id columns. A positive id is looked up in m_oMapStarEvent, so
                // InitMapStarEvent must have loaded first.
                if (!f.TextGetInt(out intValue))
                {
                    return false;
                }

                //1010以下的地图不用星星事件
                if (ms.id > 1010 && intValue < 1 && ms.IsDungeonMap() )
                {
                    // Reached for dungeon maps with an id above 1010 whose star column is 0 or
                    // negative. Example: map 1011 with 0 fails the load, while map 1005 with 0
                    // simply leaves that slot unset.
                    IcLog.LogError(string.Format("地图id={0}没有填副本星事件", ms.id));
                    return false;
                }
                if (intValue > 0)
                {
                    pData = FindStarEvent(intValue);
                    if (pData == null)
                    {
                        IcLog.LogError(string.Format("地图id={0}事件找不到，eventId={1}", ms.id, intValue));
                        return false;
                    }

                    ms.m_pStarEvent[i] = pData;
                }
            }


            // Moves the reader to the next row after storing, so the row count at the top decides
            // how many maps are read.
            m_oAllMap.Add(ms.id, ms);
            f.NextLine();
        }

        return (row == rows) ? true : false;
    }

    //----------------------------------------------
    //【根据地图ID，找到该地图配置】
    //----------------------------------------------
    public IcMapSetting GetMapSetting(int mapId)
    {
        // Returns null for an unknown id, since TryGetValue leaves the out value at its default.
        IcMapSetting setting = null;
        m_oAllMap.TryGetValue(mapId, out setting);
        return setting;
    }

    //----------------------------------------------
    //【根据副本ID，找到该副本配置】
    //----------------------------------------------
    public IcMapSetting GetMapSettingByDungeonId(int mapDungeonId)
    {
        // Linear scan that returns the first map carrying this dungeon id in dictionary
        // enumeration order. When several difficulties share the id, which one is returned is not
        // defined by the key.
        foreach (IcMapSetting setting in m_oAllMap.Values)
        {
            if (setting != null && setting.dungeonId == mapDungeonId)
            {
                return setting;
            }
        }

        return null;
    }

    /// <summary>
    /// Same scan as above, but requires both the dungeon id and the difficulty to match.
    /// </summary>
    public IcMapSetting GetMapSetting(int mapDungeonId, eDungeonDifficulty mapDungeonDty)
    {
        foreach (IcMapSetting setting in m_oAllMap.Values)
        {
            if (setting != null && setting.dungeonId == mapDungeonId && setting.dungeonDifficulty == mapDungeonDty)
            {
                return setting;
            }
        }

        return null;
    }


    //----------------------------------------------
    //【地图信息】
    //----------------------------------------------
    public Dictionary<int, IcMapSetting> GetAllMap()
    {
        // Returns the live dictionary, not a copy, so changes a caller makes affect every lookup
        // here.
        return m_oAllMap;
    }


    //----------------------------------------------
    //【根据副本ID，找到所有副本配置】
    //----------------------------------------------
    public int[] GetMapId(int mapDungeonId)
    {
        // Clears the shared buffer, then fills up to three map ids that carry this dungeon id, in
        // enumeration order. Further matches are dropped and unused slots stay 0. Example: a
        // dungeon with maps 1001 and 1002 gives [1001, 1002, 0].
        for (int i = 0; i < 3; i++)
        {
            mapIdByDungeonId[i] = 0;
        }
        foreach (IcMapSetting setting in m_oAllMap.Values)
        {
            if (setting != null && setting.dungeonId == mapDungeonId)
            {
                for (int i = 0; i < 3; i++)
                {
                    if (mapIdByDungeonId[i] != 0)
                    {
                        continue;
                    }
                    mapIdByDungeonId[i] = setting.id;
                    break;
                }
            }
        }
        return mapIdByDungeonId;
    }

	// 2016-02-17 根据地图ID 对应查找副本ID   
	public int GetMapDungeonIdById(int mapId)
	{
        // Returns the dungeon id of the map with this id. An unknown map id comes back unchanged,
        // so 9999 with no row returns 9999.
        foreach (IcMapSetting setting in m_oAllMap.Values)
        {
            if (setting != null && setting.id == mapId)
            {
                mapId = setting.dungeonId;
            }
        }
		return mapId;
	}
	
    //----------------------------------------------
    //【根据副本ID和模式ID，找到该副本配置】
    //----------------------------------------------
    public int GetMapId(int mapDungeonId, eDungeonDifficulty mapDungeonDty)
    {
        // Falls back to 101 when nothing matches. If several maps match, the last one in
        // enumeration order wins because the loop does not stop early.
        int iMapId = 101;
        foreach (IcMapSetting setting in m_oAllMap.Values)
        {
            if (setting != null && setting.dungeonId == mapDungeonId && setting.dungeonDifficulty == mapDungeonDty)
            {
                iMapId = setting.id;
            }
        }
        return iMapId;
    }

    //----------------------------------------------
    //【根据地图路径，查找mapId】
    //----------------------------------------------
    public int GetMapId(string mapPath)
    {
        // Compares against the joined folder-plus-file path built in InitMapList, falls back to
        // 101, and keeps the last match.
        int iMapId = 101;
        foreach (IcMapSetting setting in m_oAllMap.Values)
        {
            if (setting != null && setting.path == mapPath)
            {
                iMapId = setting.id;
            }
        }
        return iMapId;
    }

   
    // --------------------------------------------------------
    //【进入竞技场】
    // --------------------------------------------------------
    public void ChangeToArena()
    {
        // Fixed-id shortcuts like this one go through every ChangeToMapServer check and discard
        // its result.
        ChangeToMapServer(2031);
    }


    // --------------------------------------------------------
    //【进入竞技塔】
    // --------------------------------------------------------
    public void ChangeToArenaTower()
    {
        ChangeToMapServer(2040);
    }


    //--------------------------------------------------------
    //【进入乱战】
    //--------------------------------------------------------
    public void ChangeToLuanZhan()
    {
        ChangeToMapServer(2123);
    }

    // --------------------------------------------------------
    //【夺宝】
    // --------------------------------------------------------
    public void ChangeToPlunder()
    {
        ChangeToMapServer(2032);
    }

    //--------------------------------------------------------
    //【进入挑战】
    //--------------------------------------------------------
    public void ChangeToChallenge()
    {
        ChangeToMapServer(2091);
    }


    //--------------------------------------------------------
    //【进入客户端表现地图】
    //--------------------------------------------------------
    public void ChangeToClientMap(int iMapId, bool bSend = true, bool bNeedZhen = true)
    {
        // Works in two steps. With bSend it only asks the server and starts the ClientMap wait
        // when the request passed its checks. Without it, it closes that wait and builds the map
        // locally with the same-map guard on and ClientFight set to true.
        if (bSend)
        {
            if( SendChangeToClientMap(iMapId, bNeedZhen))
            {
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeClientMap);
            }
        }
        else
        {
            CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeClientMap);
            ChangeToMap(iMapId, false, true);
        }
    }

    /// <summary>
    /// Only dungeon maps qualify. It sends command 1112 with byte 14, the map id, and 1 or 0 for
    /// bNeedZhen, then closes the EnterMap wait. Like ChangeToMapServer, it returns true after its
    /// checks even if no packet was written.
    /// </summary>
    public bool SendChangeToClientMap(int mapId,bool bNeedZhen)
    {
        if(!TryChangeToMap(mapId))
        {
            return false;
        }
        IcMapSetting setting = GetMapSetting(mapId);
        if( setting == null )
        {
            IcLog.LogWarning(string.Format("MapSetting id={0} not found.", mapId));
            return false;
        }
        else if (setting.mapType != eMapType.eMapType_dungeon)
        {
            return false;
        }

        IcCommonUIManager.Instance.SetGameBackground(0, false);

        CNet net = CGameWorld.GetApp().MapNet;
        if( net != null )
        {
            CG_CmdPacket packet = net.BeginWrite();
            if( packet != null )
            {
                packet.WriteShort(1112);
                packet.WriteByte((sbyte)14);
                packet.WriteShort( (short)mapId );
                packet.WriteByte( (sbyte)(bNeedZhen?1:0) );
                net.Send(packet);
                
                // 转服 - 2016-02-26 天梯出来 - 发送 1112
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeEnterMap);
            }
        }
        
        return true;
    }

    //------------------------------------------------------
    //【BigBossList】
    //------------------------------------------------------
    private bool InitBigBoss()
    {
        // Each boss row holds id, name, type, map id and required level. A duplicate id or a map
        // id missing from the map table fails the load, so this must run after InitMapList.
        const string sFileName = "otherdata/attrres/bigboss";
        IcCSVFile f = CGameWorld.GetResources().GetCSVFile(sFileName);
        if (f == null)
            return false;

        const string rootKey = "yinku";
        if (!f.SkipToKeyWord(rootKey))
            return false;

        int iRowCount = 0;
        if (!f.TextGetInt(out iRowCount, IcCSVFile.NEXTLINE))
            return false;

        int iValue = 0;
        for (int i = 0; i < iRowCount; i++)
        {
            if (!f.TextGetInt(out iValue, IcCSVFile.NEXTWORD)) return false;
            if (FindBigBoss(iValue) != null)
            {
                IcLog.LogWarning(string.Format("InitBigBoss duplicate, id = {0}", iValue));
                return false;
            }
            CBigBossBaseInfo pBigBoss = new CBigBossBaseInfo();
            pBigBoss.m_iId = iValue;
            if (!f.TextGetString(out pBigBoss.m_name, IcCSVFile.NEXTWORD)) return false;

            int iType = 0;
            if (!f.TextGetInt(out iType, IcCSVFile.NEXTWORD)) return false;
            pBigBoss.m_iStyle = (EBigBossType)iType;

            if (!f.TextGetInt(out pBigBoss.m_iMapId, IcCSVFile.NEXTWORD)) return false;
            if (GetMapSetting(pBigBoss.m_iMapId) == null)
            {
                IcLog.LogError(string.Format("InitBigBoss error ,no find iMapId = {0}", pBigBoss.m_iMapId));
                return false;
            }
            if (!f.TextGetInt(out pBigBoss.m_iFbLvl, IcCSVFile.NEXTWORD)) return false;//BigBoss副本对应文件数据所需等级

            m_oBigBossInfo.Add(iValue, pBigBoss);
            f.NextLine();
        }
        return true;
    }

    public CBigBossBaseInfo FindBigBoss(int iId)
    {
        CBigBossBaseInfo pInfo = null;
        m_oBigBossInfo.TryGetValue(iId, out pInfo);
        return pInfo;
    }

    /// <summary>
    /// Builds a new list on every call, empty when no boss has this type, in dictionary enumeration
    /// order.
    /// </summary>
    public List<CBigBossBaseInfo> FindBigBossList(EBigBossType iType)
    {
        List<CBigBossBaseInfo> pList = new List<CBigBossBaseInfo>();
        foreach (CBigBossBaseInfo pBigBoss in m_oBigBossInfo.Values)
        {
            if (pBigBoss.m_iStyle == iType)
            {
                pList.Add(pBigBoss);
            }
        }
        return pList;
    }
    //------------------------------------------------------
    // 【DungeonList】
    //------------------------------------------------------
    private bool InitDungeonList()
    {
        // Each dungeon row holds id, name, description and two position values. A duplicate id
        // fails the load, and InitMapList relies on these entries to fill the per-difficulty map
        // slots.
        const string sFileName = "otherdata/map/dungeonList";

        IcCSVFile f = CGameWorld.GetResources().GetCSVFile(sFileName);
        if (f == null)
            return false;
        // 定位文件段
        const string rootKey = "yinku";
        if (!f.SkipToKeyWord(rootKey))
            return false;

        int iRowCount = 0;
        if (!f.TextGetInt(out iRowCount, IcCSVFile.NEXTLINE))
            return false;

        string sValue;

        int iValue = 0;
        int row;
        for (row = 0; row < iRowCount; ++row)
        {
            IcDungeonInfo info = new IcDungeonInfo();

            // 副本ID
            if (!f.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
                return false;
            info.id = iValue;

            // 名称
            if (!f.TextGetString(out sValue, IcCSVFile.NEXTWORD))
                return false;
            info.name = sValue;


            // 介绍
            if (!f.TextGetString(out sValue, IcCSVFile.NEXTWORD))
                return false;
            info.description = sValue;

            // 坐标
            if (!f.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
                return false;
            info.posX = iValue;

            if (!f.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
                return false;
            info.posY = iValue;			
			

            if (GetDungeonInfo(info.id) != null)
            {
                IcLog.LogWarning(string.Format("dungeon duplicate, id = {0}", info.id));
                return false;
            }

            m_oDungeon.Add(info.id, info);
            f.NextLine();
        }	// end for

        return (row == iRowCount) ? true : false;
    }

    //----------------------------------------------
    //【根据副本ID，返回副本信息】
    //----------------------------------------------
    public IcDungeonInfo GetDungeonInfo(int dungeonId)
    {
        // Returns null for an unknown dungeon id.
        IcDungeonInfo info = null;
        m_oDungeon.TryGetValue(dungeonId, out info);
        return info;
    }


    //------------------------------------------------------
    // 【TuanZhanInfo】
    //------------------------------------------------------
    private bool InitTuanZhanInfo()
    {
        // Each row holds id, name, a PK flag, max players, begin and end times, two birth points,
        // and three slots of map id with its minimum and maximum level. Every slot's map must be a
        // city with a subtype other than None, so this also depends on InitMapList.
        const string sFileName = "otherdata/attrres/tuanzhan";

        IcCSVFile f = CGameWorld.GetResources().GetCSVFile(sFileName);
        if (f == null)
            return false;
        // 定位文件段
        const string rootKey = "yinku";
        if (!f.SkipToKeyWord(rootKey))
            return false;

        int iRowCount = 0;
        if (!f.TextGetInt(out iRowCount, IcCSVFile.NEXTLINE))
            return false;

        string sValue;

        int iValue = 0;
        for (int row = 0; row < iRowCount; ++row)
        {
            stTuanZhanInfo info = new stTuanZhanInfo();

            // ID
            if (!f.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
                return false;
            info.iId = iValue;


            if (FindTuanZhanInfo(info.iId) != null)
            {
                IcLog.LogWarning(string.Format("TuanZhanInfo duplicate, id = {0}", info.iId));
                return false;
            }

            // 名称
            if (!f.TextGetString(out sValue, IcCSVFile.NEXTWORD))
                return false;
            info.name = sValue;


            // bPk
            if (!f.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
                return false;
            // Only the exact value 1 turns PK on; any other value leaves bPk at its default.
            if (iValue == 1)
            {
                info.bPk = true;
            }

            // iMaxRole
            if (!f.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
                return false;
            info.iMaxRole = iValue;

            // iBeginTime
            if (!f.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
                return false;
            info.iBeginTime = iValue;

            // iEndTime
            if (!f.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
                return false;
            info.iEndTime = iValue;

            // Two birth coordinate pairs, x then y for each.
            for (int i = 0; i < 2; i++ )
            {
                // 坐标
                if (!f.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
                    return false;
                info.iBrithX[i] = iValue;

                if (!f.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
                    return false;
                info.iBrithY[i] = iValue;
            }

            for (int i = 0; i < 3; ++i)
            {
                // 地图
                if (!f.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
                    return false;
                int mapId = iValue;

                IcMapSetting setting = GetMapSetting(mapId);
                if (setting == null)
                {
                    IcLog.LogWarning(string.Format("InitTuanZhanMap failed, mapSetting not found, mapId={0}, id={1}", mapId, info.iId));
                    return false;
                }
                else if (setting.mapType != eMapType.eMapType_City || setting.subType == eMapTypeSub.eMapTypeSub_None)
                {
                    // Reached when the slot's map is not a city, or is a city with subtype None,
                    // the plain-city case that ChangeToMapServer handles separately.
                    IcLog.LogWarning(string.Format("InitTuanZhanMap failed, map type error, mapId={0}, id={1}", mapId, info.iId));
                    return false;
                }

                info.mapSetting[i] = setting;
                
                // minLvl
                if (!f.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
                    return false;
                info.iMinLvl[i] = iValue;


                // maxLvl 
                if (!f.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
                    return false;
                info.iMaxLvl[i] = iValue;
            }	// for

            m_oTuanZhanInfo.Add(info.iId, info);
            f.NextLine();
        }	// end for

        return true;

    }


    //----------------------------------------------
    //【根据ID，找到对应的配置】
    //----------------------------------------------
    public stTuanZhanInfo FindTuanZhanInfo(int iId)
    {
        // Returns null for an unknown id, which CheckIntoTuanZhan turns into a warning and a
        // refusal.
        stTuanZhanInfo pInfo = null;
        m_oTuanZhanInfo.TryGetValue(iId, out pInfo);
        return pInfo;
    }

    //----------------------------------------------
    //【InitCourageInfo】
    //----------------------------------------------
    public const int MAX_COURAGE_NUM = 20;
    /// <summary>
    /// Courage rows in file order. Because InitCourageInfo requires ids 1 to 20 in sequence, the
    /// list index of each entry is its id minus one.
    /// </summary>
    public List<stCourageInfo> m_oAllCourages = new List<stCourageInfo>();

    /// <summary>
    /// Requires a declared row count of at least MAX_COURAGE_NUM and then reads exactly that many
    /// rows. Each id must equal its row number plus one, so the table must start at 1 with no gaps.
    /// Example: a count of 25 reads only 20 rows, and a count of 19 fails before reading any.
    /// </summary>
    private bool InitCourageInfo()
    {
        string sFileName = "otherdata/attrres/courage_sea";
        IcCSVFile f = CGameWorld.GetResources().GetCSVFile(sFileName);
        if ( f == null )
        {
            return false;
        }

        if(!f.SkipToKeyWord("yinku"))
        {
            return false;
        }
        int iCount = 0;
        if (!f.TextGetInt(out iCount, IcCSVFile.NEXTLINE) || iCount < MAX_COURAGE_NUM)
        {
            return false;
        }
        int iValue = 0;
        for(int row=0; row<MAX_COURAGE_NUM; row++)
        {
            stCourageInfo xInfo = new stCourageInfo();
            if (!f.TextGetInt(out iValue, IcCSVFile.NEXTWORD) || iValue!=(row+1))
            {
                return false;
            }
            xInfo.m_iId = iValue;
            if (!f.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            xInfo.m_iOpenLvl = iValue;
            if (!f.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            xInfo.m_iMapId = iValue;

            string strPos = null;
            // The position is a single text cell parsed by ParseCoordinate, so an empty cell or
            // one with the wrong number of parts fails the load.
            if (!f.TextGetString(out strPos, IcCSVFile.NEXTWORD) || !ParseCoordinate(strPos, out xInfo.m_iPosition))
            {
                return false;
            }

            // Four interleaved award pairs, type then value, are followed by four monster ids.
            for (int i=0; i<4;i++ )
            {
                if (!f.TextGetInt(out xInfo.m_iAwardType[i], IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                if (!f.TextGetInt(out xInfo.m_iAwardValue[i], IcCSVFile.NEXTWORD))
                {
                    return false;
                }
            }
            
            for (int i=0; i<4; i++ )
            {
                if (!f.TextGetInt(out xInfo.m_iMonsterId[i], IcCSVFile.NEXTWORD))
                {
                    return false;
                }
            }


            m_oAllCourages.Add(xInfo);
            f.NextLine();
        }

        return true;
    }

    /// <summary>
    /// Splits on '|', ',' or ';', drops empty pieces, and accepts two or three numbers parsed with
    /// invariant culture, so the decimal point is always '.'. Two numbers fill x and y and leave z
    /// at 0. Example: "1.5,2" gives (1.5, 2, 0), "1|2|3" gives (1, 2, 3), and "1" or "1,2,3,4"
    /// fails with pos left at zero.
    /// </summary>
    private static bool ParseCoordinate(string str, out Vector3 pos)
    {
        pos = Vector3.zero;
        if (string.IsNullOrEmpty(str))
        {
            return false;
        }
        string[] parts = str.Split(new char[] { '|', ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length < 2 || parts.Length > 3)
        {
            return false;
        }
        float[] values = new float[3];
        for (int i = 0; i < parts.Length; i++)
        {
            if (!float.TryParse(parts[i], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out values[i]))
            {
                return false;
            }
        }
        pos = new Vector3(values[0], values[1], values[2]);
        return true;
    }


    //----------------------------------------------
    //【FindCourage】
    //----------------------------------------------
    public stCourageInfo FindCourage(int iId)
    {
        // Ids are 1-based. Id 0, a negative id, or an id above the list size returns null instead
        // of throwing.
        if (iId < 1 || iId > m_oAllCourages.Count)
        {
            return null;
        }
        return m_oAllCourages[iId - 1];
    }



    //----------------------------------------------
    //【传送点信息】
    //----------------------------------------------
    private bool InitTeleport()
    {
        // Several rows may share a teleport id. The first creates the IcTeleport and each later
        // row adds another destination to it. Example: rows (5, 101, 10, 20) and (5, 102, 30, 40)
        // produce teleport 5 with two Add calls. An id below 1 fails the load.
        string path = "otherdata/map/teleport";
        IcCSVFile f = CGameWorld.GetResources().GetCSVFile(path);
        if (f == null)
            return false;

        if (!f.SkipToKeyWord("yinku"))
            return false;

        int rows = 0;
        if (!f.TextGetInt(out rows, IcCSVFile.NEXTLINE))
            return false;

        int value;
        int i = 0;
        IcTeleport tel = null;
        for (i = 0; i < rows; ++i)
        {
            // teleport id
            if (!f.TextGetInt(out value))
                return false;
            if (value < 1)
            {
                return false;
            }

            // new or update
            int teleportId = value;
            if (!m_oTeleport.ContainsKey(teleportId))
            {
                tel = new IcTeleport();
                tel.m_iId = teleportId;
                m_oTeleport.Add(tel.m_iId, tel);
            }
            else
            {
                tel = m_oTeleport[teleportId];
            }

            stTransferData data;
            data = new stTransferData();

            // mapId
            if (!f.TextGetInt(out value))
                return false;
            data.mapId = value;

            // posX
            if (!f.TextGetInt(out value))
                return false;
            data.posX = value;

            // posZ
            if (!f.TextGetInt(out value))
                return false;
            data.posZ = value;

            tel.Add(data);
            f.NextLine();
        }

        return (i == rows) ? true : false;
    }

    //----------------------------------------------
    //【传送点信息】
    //----------------------------------------------
    public bool GetTeleport(int iTeleportId, out IcTeleport tel)
    {
        // On a miss it returns false and tel is null, because TryGetValue sets the out value to
        // its default.
        if (!m_oTeleport.TryGetValue(iTeleportId, out tel))
        {
            return false;
        }

        return true;
    }
    //----------------------------------------------
    //【服务器地图坐标】
    //----------------------------------------------
    private bool InitServMapPt()
    {
        // Each row holds a map id and raw server x and z values stored unscaled, with y left at 0.
        // Vector3 is a struct, so each Add stores its own copy of pt. When a map id repeats, the
        // first row is kept and later ones are skipped without an error.
        string path = "otherdata/map/servMapPt";
        IcCSVFile f = CGameWorld.GetResources().GetCSVFile(path);
        if (f == null)
            return false;

        if (!f.SkipToKeyWord("yinku"))
            return false;

        int rows = 0;
        if (!f.TextGetInt(out rows, IcCSVFile.NEXTLINE))
            return false;

        int value;
        int i = 0;
        int mapId = 0;
        Vector3 pt = Vector3.zero;
        for (i = 0; i < rows; ++i)
        {
            // map id
            if (!f.TextGetInt(out value))
                return false;
            if (value < 1)
            {
                return false;
            }

            // new
            mapId = value;

            // posX
            if (!f.TextGetInt(out value))
                return false;
            pt.x = value;

            // posZ
            if (!f.TextGetInt(out value))
                return false;
            pt.z = value;

            if (!m_oServMapPt.ContainsKey(mapId))
            {
                m_oServMapPt.Add(mapId, pt);
            }

            f.NextLine();
        }

        return (i == rows) ? true : false;
    }
    //----------------------------------------------
    //【GetServMapPt】
    //----------------------------------------------
    public bool GetServMapPt(int iMapId, out Vector3 pt)
    {
        // On a miss it returns false and pt is Vector3.zero.
        if (!m_oServMapPt.TryGetValue(iMapId, out pt))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Reloads and reparses the JSON on every call. If the file is missing, it logs and returns
    /// without touching m_npc, so a previously parsed object stays in use.
    /// </summary>
    public void  GetMapPointFile()
    {
        string  path = System.String.Format(PathPointFile);
        TextAsset file = CGameWorld.GetResources().GetJsonFile(path); ;
        if (file == null)
        {
            IcLog.LogWarning(string.Format("{0} not found.", path));
            return;
        }
        m_npc = LitJson.JsonMapper.ToObject<NPCVector>(file.text);
    }

    /// <summary>
    /// Scans every point for the map and keeps the last one whose id matches. It returns
    /// Vector3.zero when none does.
    /// </summary>
    public Vector3 GetPointVector(int mapId,int mapPointId)
    {
        List<PointDate> mapPoints = GetMapPoints(mapId);
        Vector3 pointV3 = Vector3.zero;
        foreach(PointDate p in mapPoints )
        {
            if(p.pointId == mapPointId)
            {
                pointV3 = p.pointV3;
            }
        }
        return pointV3;
    }

    /// <summary>
    /// Returns the first matching point. On a miss, point is set to zero and the method returns
    /// false.
    /// </summary>
    public bool TryGetMapPoint(int mapId, int mapPointId, out Vector3 point)
    {
        List<PointDate> mapPoints = GetMapPoints(mapId);
        foreach(PointDate p in mapPoints)
        {
            if(p.pointId == mapPointId)
            {
                point = p.pointV3;
                return true;
            }
        }
        point = Vector3.zero;
        return false;
    }

    /// <summary>
    /// Rereads the point file, then checks each vector entry for a key equal to the map id as a
    /// string; a later entry that has the key overwrites an earlier one. It returns null only when
    /// nothing has been parsed. With no match, pRet is still the fresh empty list, so callers get
    /// an empty list rather than null.
    /// </summary>
    public List<PointDate> GetMapPoints(int mapId)
    {
        GetMapPointFile();
        if(m_npc == null)
        {
            return null;
        }
        List<PointDate> pRet = new List<PointDate>();
        foreach (PDate pd in m_npc.vector)
        {
            if (pd.point.ContainsKey(mapId.ToString()))
            {
                pd.point.TryGetValue(mapId.ToString(), out pRet);
            }
        }
        if (pRet != null)
        {
            return pRet;
        }
        return null;
    }
    //----------------------------------------------
    //【位置】
    //----------------------------------------------
    public bool ScreenToGroundPosition(Vector3 screenPos, out Vector3 groundPos)
    {
        // Casts from the main camera through the screen point with no distance limit, hitting only
        // CUtil.GroundLayer. It fails without a camera or a hit.
        groundPos = Vector3.zero;
        RaycastHit hitInfo;
        if (m_mainCamera != null && Physics.Raycast(m_mainCamera.ScreenPointToRay(screenPos), out hitInfo, float.PositiveInfinity, CUtil.GroundLayer))
        {
            groundPos = hitInfo.point;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Casts straight down from 5 units above the point. If that misses and the raised height is
    /// still below 100, it retries once from height 100. Example: y 2 tries from 7 and then from
    /// 100, while y 150 tries only from 155.
    /// </summary>
    public bool WorldToGroundPosition(Vector3 worldPos, out Vector3 groundPos)
    {
        groundPos = Vector3.zero;
        if (m_mainCamera != null)
        {
            worldPos.y += 5;
            RaycastHit hitInfo;
            if (Physics.Raycast(worldPos, -Vector3.up, out hitInfo, float.PositiveInfinity, CUtil.GroundLayer))
            {
                groundPos = hitInfo.point;
                return true;
            }
            if (worldPos.y < 100)
            {
                worldPos.y = 100;
                if (Physics.Raycast(worldPos, -Vector3.up, out hitInfo, float.PositiveInfinity, CUtil.GroundLayer))
                {
                    groundPos = hitInfo.point;
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Projects both screen points onto the ground and drops the vertical difference before
    /// normalizing. If both points land on the same spot, Unity returns a zero vector, not forward.
    /// </summary>
    public bool ScreenMoveToRoleDir(Vector3 start, Vector3 end, out Vector3 normalizedDir)
    {
        normalizedDir = Vector3.forward;
        Vector3 ptEnd;
        Vector3 ptStart;
        if (!ScreenToGroundPosition(start, out ptStart) || !ScreenToGroundPosition(end, out ptEnd))
        {
            return false;
        }
        Vector3 dtPt = ptEnd - ptStart;
        dtPt.y = 0;
        normalizedDir = dtPt.normalized;
        return true;
    }

    /// <summary>
    /// Uses eMapHeightType.none, so y is always 0.
    /// </summary>
    public Vector3 GetPosition(int serverX, int serverZ)
    {
        return GetPosition(serverX, serverZ, eMapHeightType.none);
    }
    /// <summary>
    /// Converts server grid units to world units at 0.5 per step. Example: (20, 30) becomes (10, 0,
    /// 15). Height is sampled only when a height type is requested and a map is loaded.
    /// </summary>
    public Vector3 GetPosition(int serverX, int serverZ, eMapHeightType eType)
    {
        Vector3 pos = Vector3.zero;
        pos.x = serverX * 0.5f;
        pos.z = serverZ * 0.5f;

        if (eType != eMapHeightType.none && m_currentMap != null)
        {
            pos.y = m_currentMap.GetHeight(pos, eType);
        }

        return pos;
    }
    /// <summary>
    /// Inverse of GetPosition, truncating toward zero. Example: x 10.7 gives 21, and x -0.3 gives 0
    /// because -0.6 truncates to 0.
    /// </summary>
    public void GetServerPosition(Vector3 position, out int serverX, out int serverZ)
    {
        serverX = (int)(position.x / 0.5f);
        serverZ = (int)(position.z / 0.5f);
    }


    //-------------------------------------------------------------------
    //【暂停一段时间，然后恢复】
    //-------------------------------------------------------------------
    public bool isSlowMotion;
    /// <summary>
    /// Starts a slow-motion coroutine; isSlowMotion is true while it runs.
    /// </summary>
    public void SlowMotion(float seconds, float timeScale)
    {
        StartCoroutine(SlowMotionCorout(seconds, timeScale));
    }
   /// <summary>
   /// A scale of 0 is replaced by 0.001 so the division by Time.timeScale below never divides by
   /// zero. WaitForSeconds counts scaled time, so halfTime * timeScale holds the slow rate for half
   /// of seconds in real time, and the loop then ramps back to 1 over the other half using unscaled
   /// deltaTime / timeScale. Example: seconds 2 and scale 0.2 give about 1 real second at 0.2, then
   /// about 1 real second easing up to 1.
   /// </summary>
   IEnumerator SlowMotionCorout(float seconds, float timeScale)
    {
        if (timeScale == 0f)
        {
            timeScale = 0.001f;
        }

        Time.timeScale = timeScale;
        isSlowMotion = true;
        float halfTime = 0.5f * seconds;
        yield return new WaitForSeconds(halfTime * timeScale);
        float acTime = 0f;
        while (acTime < halfTime)
        {
            yield return null;
            acTime += Time.deltaTime / Time.timeScale;
            Time.timeScale = Mathf.Lerp(timeScale, 1f, acTime / halfTime);
        }
        Time.timeScale = 1f;
        isSlowMotion = false;
    }

    //-------------------------------------------------------------------
    //【CameraFocus】//相机一段时间对焦某角色，然后恢复
    //-------------------------------------------------------------------
    public void CameraFocus(IcRole role, float timeScale, float followDist, float moveTime, float delayTime, float returnTime)
    {
        StartCoroutine(CameraFocusCor(role, timeScale, followDist, moveTime, delayTime, returnTime));
    }
    /// <summary>
    /// Stops camera follow and lerps the camera over moveTime real seconds to a point at half the
    /// role's height, pulled back along the camera's forward by followDist. It holds for delayTime
    /// real seconds. Over returnTime it then lerps toward the fight role, whose target is
    /// recomputed each frame with the manager's followDistance, while timeScale ramps back to 1.
    /// Follow, timeScale and isSlowMotion are restored at the end, and a null role or camera
    /// transform exits before anything changes.
    /// </summary>
    IEnumerator CameraFocusCor(IcRole role, float timeScale, float followDist, float moveTime, float delayTime, float returnTime)
    {
        if (role == null)
        {
            yield break;
        }

        IcCameraManager camManager = CGameWorld.GetCameraManager();
        Transform camTrans = camManager.mainCamTrans;
        if (camTrans == null)
        {
            yield break;
        }

        Time.timeScale = timeScale;
        isSlowMotion = true;

        Vector3 oldPt = camTrans.position;
        Vector3 targetPt = role.GetPosition() +
            role.GetHeight() * 0.5f * Vector3.up -
            camTrans.forward * followDist;
        camManager.SetCameraFollow(false);
        float acTime = 0f;
        while (acTime < moveTime)
        {
            yield return null;
            acTime += Time.deltaTime / Time.timeScale;
            camTrans.position = Vector3.Lerp(oldPt, targetPt, acTime / moveTime);
        }
        camTrans.position = targetPt;

        // Multiplying by the current timeScale turns delayTime into real seconds, because
        // WaitForSeconds counts scaled time.
        yield return new WaitForSeconds(delayTime * Time.timeScale);

        acTime = 0f;
        IcRole fightRole = CGameWorld.FightRole();
        oldPt = camTrans.position;
        while (acTime < returnTime)
        {
            yield return null;
            acTime += Time.deltaTime / Time.timeScale;
            fightRole = CGameWorld.FightRole();
            targetPt = fightRole.GetPosition() +
                fightRole.GetHeight() * 0.5f * Vector3.up -
                camTrans.forward * camManager.followDistance;

            float ratio = acTime / returnTime;
            Time.timeScale = Mathf.Lerp(timeScale, 1f, ratio);
            camTrans.position = Vector3.Lerp(oldPt, targetPt, ratio);
        }
        CGameWorld.GetCameraManager().SetCameraFollow(true);

        Time.timeScale = 1f;
        isSlowMotion = false;
    }
    //-------------------------------------------------------------------
    //【读取战斗系统基础参数】//读取战斗系统基础参数
    //-------------------------------------------------------------------
    public void ReadFightBaseInfo(CG_CmdPacket pPacket)
    {
        // Reads three slots. Each slot is an int data id; when the id is positive and the main
        // role has a servant with that id, that servant reads its own fight data from the same
        // packet before the next slot is read.
        for (int i = 0; i < 3; i++)
        {
            int iDataId = pPacket.ReadInt();
            if (iDataId > 0)
            {
                IcRole pTag = CGameWorld.MainRole().GetServantByDataId(iDataId);
                if (pTag != null)
                {
                    pTag.ReadBaseFightData(pPacket);
                }
            }
        }
    }
    //------------------------------------------------------
    //【T 地图星事件列表 】
    //------------------------------------------------------
    private bool InitMapStarEvent()
    {
        // Each star-event row holds id, name, default value, type, two values and a format name,
        // and an id below 1 fails the load. This runs before InitMapList, whose star columns are
        // resolved against this table.
        const string sFileName = "otherdata/map/map_star_event";
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile(sFileName);
        if (pFile == null)
        {
            return false;
        }
        if (!pFile.SkipToKeyWord("yinku"))
        {
            return false;
        }
        int iRowCount = 0;
        if (!pFile.TextGetInt(out iRowCount, IcCSVFile.NEXTLINE))
            return false;

        int iValue = 0;
        stStarEvent pData = null;
        for (int i = 0; i < iRowCount; i++)
        {
            if (!pFile.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (iValue < 1)
            {
                return false;
            }

            pData = new stStarEvent();
            pData.m_iId = iValue;

            if (!pFile.TextGetString(out pData.m_strName, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pFile.TextGetInt(out pData.m_iDefault, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pFile.TextGetInt(out iValue, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pData.m_eType = (eStarEventType)iValue;

            if (!pFile.TextGetInt(out pData.m_iValue1, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pFile.TextGetInt(out pData.m_iValue2, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pFile.TextGetString(out pData.m_strFormatName, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            m_oMapStarEvent.Add(pData.m_iId, pData);
            pFile.NextLine();
        }
        return true;
    }
    //------------------------------------------------------
    //【根据ID，返回地图 星事件 】
    //------------------------------------------------------
    public stStarEvent FindStarEvent(int iId)
    {
        // Returns null for an unknown id. InitMapList treats that as a load failure for any
        // positive star-event id.
        stStarEvent pEvent = null;
        m_oMapStarEvent.TryGetValue(iId, out pEvent);
        return pEvent;
    }
}
