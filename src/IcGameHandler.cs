/*
 * Connects the network layer, the game world and the chat box. Update drains a queue of timed
 * events each frame and shows or hides the reconnect wait window. Other methods parse the three
 * login role slots, build login, chat, pickup, script and dungeon-clear packets, and react to
 * client-script commands from the server. An area attack runs as a chain: ClientRunScript plays
 * the wind-up and queues an accumulation event, which starts the attack and queues a damage event,
 * which runs a local Lua script or asks the server. Relogin paths end in ClearAll, which resets
 * world data through ClearData.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
public class IcGameHandler : MonoBehaviour
{
    public const int WIN_ACCEPTTASK = 1;

    [HideInInspector]
    public bool m_bSwitchHeroByUI = false;
    [HideInInspector]
    public bool m_bSwitchHeroByDead = false;
    [HideInInspector]
    public bool m_bAttackButtonPressed = false;

    [HideInInspector]
    public int m_roleId = 0;
    [HideInInspector]
    public string m_roleName = "";

    //离线静态世界调试模拟数据
    [HideInInspector]
    public int[] m_offlineTestServants = new int[]{ 1003, 1002 };
    [HideInInspector]
    public bool m_bReplaceServant = true;

    [HideInInspector]
    public int m_showSkillRoleType = 1001;

    /// <summary>
    /// Coroutine that resends the dungeon-clear request every ten seconds. It is held so that a
    /// newer request or StopSendDungeonClear can stop the running one, and it is null when no
    /// resend loop is active.
    /// </summary>
    private IcCoroutine m_sendDungeonClearHandler = null;
    /// <summary>
    /// Pending timed events, appended by the AddDelay methods and by HandleDelayEvent itself;
    /// LoopDelayEvent removes each entry on the first frame its delay has elapsed.
    /// </summary>
    private List<IcDelayEvent> m_oDelayEvent = new List<IcDelayEvent>();
    /// <summary>
    /// Exactly three login role slots, indexed by the server's slot byte. ReadAllRoleInfo rebuilds
    /// the whole array, while AddPlayerRole and DeletePlayerRole replace one slot through
    /// RefreshRoleInfo.
    /// </summary>
    private IcLoginRoleInfo[] m_oRoleInfo = new IcLoginRoleInfo[3];
    /// <summary>
    /// Time.time of the last world-channel message sent by SendChat, used by CheckChat for the
    /// five-second cooldown. Because it starts at zero, it blocks world chat only while Time.time
    /// is below five.
    /// </summary>
    private float m_iWorldChannelSayTime;
    
    /// <summary>
    /// Has no setup work and always reports success.
    /// </summary>
    public bool Init()
    {
        return true;
    }

    /// <summary>
    /// Queues a generic event stamped with the current Time.time, so the delay counts from this
    /// call. The meaning of iValue, iExtraValue and szValue depends on eType, as read back in
    /// HandleDelayEvent. For the accumulation events, iValue is a role id, iExtraValue an animator
    /// state and szValue a radius in text.
    /// </summary>
    public void AddDelayEvent(eDelayEventType eType, float iDelayTime, 
        long iValue, long iExtraValue, string szValue, Vector3 position)
    {
        IcDelayEvent data = new IcDelayEvent();
        data.eEventType = eType;
        data.iStartTime = Time.time;
        data.iDelayTime = iDelayTime;

        data.iValue = iValue;
        data.iExtraValue = iExtraValue;
        data.strValue = szValue;
        data.position = position;

        m_oDelayEvent.Add(data);
    }

    /// <summary>
    /// Queues a callback that runs only if the role with id iId still exists when the delay ends,
    /// and a null callback queues nothing. HandleDelayEvent acts only on eVerfiyRoleAlive; a due
    /// event with any other function type is removed without calling the delegate.
    /// </summary>
    public void AddDelayFunc(eDelayFuncType eType,float iDelayTime, 
        IcDelayEvent.DelayFunc delayFunc, long iId, Vector3 position)
    {
        if (delayFunc == null) return;
        IcDelayEvent data = new IcDelayEvent();
        data.eEventType = eDelayEventType.eDelayEventCallFunc;
        data.iStartTime = Time.time;
        data.iDelayTime = iDelayTime;

        data.iExtraValue = iId;
        data.position = position;
        data.eFuncType = eType;
        data.delayFunc += delayFunc;
        m_oDelayEvent.Add(data);
    }
    /// <summary>
    /// Queues a skill cast that is replayed through UseSkillImmediateClient after the delay. Caster
    /// and target are stored by id and looked up again when the event is due, so either may be gone
    /// by then.
    /// </summary>
    public void AddDelaySkill(float iDelayTime, long casterRoleId, long targetRoleId,
        CBaseSkill skill)
    {
        IcDelayEvent delayEvent = new IcDelayEvent();
        delayEvent.eEventType = eDelayEventType.eDelaySkill_NoCasterAction;
        delayEvent.iStartTime = Time.time;
        delayEvent.iDelayTime = iDelayTime;
        delayEvent.iValue = casterRoleId;
        delayEvent.iExtraValue = targetRoleId;
        delayEvent.skill = skill;
        m_oDelayEvent.Add(delayEvent);
    }

    /// <summary>
    /// Walks the list backwards so that RemoveAt only shifts entries already visited. An event
    /// queued while another is being handled is appended past the starting index, so it waits until
    /// the next frame, even with a zero delay.
    /// </summary>
    private void LoopDelayEvent()
    {
        for (int i = m_oDelayEvent.Count - 1; i >= 0; i--)
        {
            IcDelayEvent oEvent = m_oDelayEvent[i];
            if (HandleDelayEvent(oEvent))
            {
                m_oDelayEvent.RemoveAt(i);
            }
        }
    }

    private bool HandleDelayEvent(IcDelayEvent data)
    {
        // An event that is not yet due stays in the list. Example: an event started at 10.0 with a
        // delay of 1.5 has only 1.2 elapsed at 11.2, so false is returned; from 11.5 on it runs.
        // Once due, the method returns true whatever the case did, so the event is removed even if
        // its role was missing.
        if (Time.time - data.iStartTime < data.iDelayTime) return false;
        switch (data.eEventType)
        {
            case eDelayEventType.eDelayEventScript:
                {
                    // The global script role points at the event's role only for the Lua call and
                    // is then restored, so the caller's script role is unchanged afterwards.
                    IcRole handle = CGameWorld.g_ScriptRole;

                    long roleId = data.iValue;
                    CGameWorld.g_ScriptRole = (CGameWorld.GetRoleManager().GetRole(roleId));
                    IcLuaEngine.ExecLuaFile(data.strValue);

                    CGameWorld.g_ScriptRole = handle;
                }
                break;
            case eDelayEventType.eDelayEventCreateRole:
                {
                    // iValue carries the role type id and position the spawn point; the role is
                    // created with no rotation.
                    int typeId = (int)data.iValue;
                    long ownerId = data.iExtraValue;
                    CGameWorld.GetRoleManager().CreateRole(typeId, data.position, Quaternion.identity);
                }
                break;
            case eDelayEventType.eDelayEventCallFunc:
                {
                    // iExtraValue holds the id given to AddDelayFunc. When that role no longer
                    // exists, the callback is skipped and the event is still dropped.
                    if (data.eFuncType == eDelayFuncType.eVerfiyRoleAlive)
                    {
                        long roleId = data.iExtraValue;
                        IcRole role = CGameWorld.GetRoleManager().GetRole(roleId);
                        if (role != null)
                        {
                            data.CallDelayFunc();
                        }
                    }
                }
                break;
            case eDelayEventType.eDelayAccumulation:
                {
                    long roleId = data.iValue;
                    // iExtraValue holds the attack state that ClientRunScript cast to a number.
                    eAnimatorState eState = (eAnimatorState)data.iExtraValue;

                    IcRole role = CGameWorld.GetRoleManager().GetRole(roleId);
                    // A dead or missing caster ends the chain here, and no damage event is queued.
                    if (role != null && role.IsAlive())
                    {
                        IcStateParam oParam = new IcStateParam();
                        oParam.mMoveToTarget = true;
                        oParam.mTargetPosition = data.position;

                        // The attack moves toward the area centre. AI is held for the state's
                        // animation time, and the damage event is queued after that state's hit
                        // delay, carrying forward the same ids, radius text and position.
                        role.ChangeStateAsync(eState, oParam);

                        float realAnimCostTime = role.GetSkillCostTime(eState);
                        role.StopAI(realAnimCostTime);
                        float damageDelayTime = role.GetHitDelayTime(eState);
                        AddDelayEvent(eDelayEventType.eDelayAccumulationDamage, damageDelayTime, 
                            data.iValue, data.iExtraValue, data.strValue, data.position);
                    }
                }
                break;
            //远古遗迹聚集了范围内的角色
            case eDelayEventType.eDelayAccumulationDamage:
                {
                    long roleId = data.iValue;
                    // strValue holds the radius that ClientRunScript wrote with float.ToString,
                    // parsed back here.
                    float damageRange = CUtil.ParseFloat(data.strValue);
                    IcRole role = CGameWorld.GetRoleManager().GetRole(roleId);
                    if (role != null && role.IsAlive() && CGameWorld.FightRole().IsAlive())
                    {
                        // Squared distances avoid a square root. Example: with radius 3 and the
                        // fight role 2.5 units from the centre, 6.25 is compared against 9, which
                        // is a hit; at 3.5 units, 12.25 exceeds 9 and nothing happens.
                        float sqrValue = (CGameWorld.FightRole().GetPosition() - data.position).sqrMagnitude;
                        if (sqrValue <= damageRange * damageRange)
                        {
                            //离线游戏数据
                            if (CGameWorld.IsGameOnline()==false ||
                                (CGameWorld.GetMap() != null && 
                                 CGameWorld.GetMap().IsClientDungeonMap()))
                            {
                                // Offline play and client-run dungeon maps resolve the hit
                                // locally, through the caster type's accumulation script with the
                                // caster as script role; otherwise the server is sent the caster
                                // id and decides who is damaged.
                                IcRole iHandle = CGameWorld.g_ScriptRole;
                                CGameWorld.g_ScriptRole = (role);

                                // Example: a caster of type 2005 runs
                                // otherdata/lua/role/2005/accumulation.
                                string script = string.Format("otherdata/lua/role/{0}/accumulation", role.GetTypeId());
                                IcLuaEngine.ExecLuaFile(script);

                                CGameWorld.g_ScriptRole = iHandle;
                            }
                            else
                            {
                                //服务器脚本运行，让服务器判定收到伤害的角色
                                ServerRunScript(
                                    (int)ServerRunScriptType.ERST_AttackRole,
                                    0, (int)role.m_iId);
                            }
                        }
                    }
                }
                break;
            case eDelayEventType.eDelaySkill_NoCasterAction:
                {
                    // Both roles are looked up again by id because either may have been removed
                    // since AddDelaySkill.
                    IcRole caster = CGameWorld.GetRoleManager().GetRole(data.iValue);
                    IcRole targetRole = CGameWorld.GetRoleManager().GetRole(data.iExtraValue);
                    if(data.skill!=null && 
                        caster!=null && 
                        targetRole!=null)
                    {
						//相连分身技能，每次释放技能都需要更换分身, 对自己释放技能时，分身不存在
						if(data.skill.IsOtherEven(SkillEvent.ESkill_Amend_Lianjie))
						{
							// The break leaves the switch, so a linked-clone skill is cast even
							// when the caster or target is dead. The method then returns true like
							// every other case.
							caster.UseSkillImmediateClient(data.skill, targetRole);
							break;
						}
                        //延迟技能不会放在尸体上
                        if (caster.IsAlive()==true && targetRole.IsAlive()==true)
                        {
                            // All other delayed skills need both caster and target alive.
                            caster.UseSkillImmediateClient(data.skill, targetRole);
                        }
                    }
                }
                break;
        }
        return true;
    }
    public void Update()
    {
        // Due events run before the reconnect window check on every frame.
        LoopDelayEvent();
        HandleReconnectWaitingUI();
    }
    //用来解析玩家角色
    public bool ReadAllRoleInfo(CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;
        // A null packet returns before this point and keeps the old slots; any other call replaces
        // all three.
        m_oRoleInfo = null;
        m_oRoleInfo = new IcLoginRoleInfo[3];
        // Each of the three slots starts with an int id, and only a positive id is followed by the
        // role body. m_roleId ends up as the last positive id in slot order. For example, ids 0,
        // 57, 0 leave m_roleId at 57, and slots 0 and 2 hold records carrying only id 0.
        for (int i = 0; i < 3; i++)
        {
            int dataId = pPacket.ReadInt();
            IcLoginRoleInfo data = new IcLoginRoleInfo();
            
            data.m_iDataId = dataId;
            if (dataId > 0)
            {
                m_roleId = dataId;
                data.ReadInfo(pPacket);
            }
            m_oRoleInfo[i] = data;
        }
        return true;
    }
    public bool AddPlayerRole(CG_CmdPacket pPacket, out byte index)
    {
        // index is set before the null check because an out parameter must be assigned on every
        // path. The packet holds the slot byte, the role id, then the role body; a slot that is
        // out of range is still read but not stored.
        index = 0;
        if (pPacket == null) return false;
        IcLoginRoleInfo data = new IcLoginRoleInfo();
        index = pPacket.ReadByte();
        int dataId = pPacket.ReadInt();
        data.m_iDataId = dataId;
        data.ReadInfo(pPacket);
        RefreshRoleInfo(index, data);
        return true;
    }

    public bool DeletePlayerRole(CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;
        // The slot is overwritten with a freshly constructed record, and no role body is read from
        // the packet.
        byte index = pPacket.ReadByte();
        IcLoginRoleInfo data = new IcLoginRoleInfo();
        RefreshRoleInfo(index, data);
        return true;
    }
	
    private void RefreshRoleInfo(int index, IcLoginRoleInfo info)
    {
        // index comes from a byte, so only values of three or more are rejected here, and such
        // updates are ignored silently.
        if (index < 0 || index >= m_oRoleInfo.Length) return;
        m_oRoleInfo[index] = info;
    }
    /// <summary>
    /// Copies the three slots into the given list in slot order. It returns true when any slot has
    /// a nonzero id.
    /// </summary>
    public bool GetLoginRoleInfo(List<IcLoginRoleInfo> listInfo)
    {
        if (listInfo == null)
            listInfo = new List<IcLoginRoleInfo>();
        listInfo.Clear();
        foreach (IcLoginRoleInfo data in m_oRoleInfo)
        {
            listInfo.Add(data);
        }
        foreach (IcLoginRoleInfo data in listInfo)
        {
            if (data.m_iDataId != 0)
            {
                return true;
            }
        }
        return false;
    }

    public bool SelectRole(int index)
    { 
        //选择下标为index的角色进入。
        CNet net = CGameWorld.GetApp().LoginNet;
        // The slot index is cached on the app before the packet is sent. The method reports true
        // even when no packet could be built.
        if (net != null)
        {
            CG_CmdPacket pPack = net.BeginWrite();
            if (pPack != null)
            {
                CGameWorld.GetApp().m_cachedSelectedRoleIndex = index;
                pPack.WriteShort((short)NetCmd.MSG_ASK_LOGIN);
                pPack.WriteByte((sbyte)C2RLoginAccount.CHECK_SELECT_USER);
                pPack.WriteByte((sbyte)index);
                net.Send(pPack);
            }
        }
        return true;
    }
    //创建新角色
    public bool CreateRole(string strRoleName, sbyte typeIndex, int uiPos)
    {
        // Checks run in this order: class index 0 to 9, name length 4 to 12 as counted in the
        // server encoding, the forbidden-name lists, then square brackets. Each failure shows the
        // localized text keyed LoginInError_ plus the numeric result code and returns false
        // without sending anything.
        if (typeIndex < 0 || typeIndex > 9)
        {
            IcMessageQueue.PushMessage(Language.Get(string.Format("LoginInError_{0}", (sbyte)RegRoleResult.REG_ROLE_ERROR_TYPE_INVALID)));
            return false;
        }
        int wordCount = CUtil.GetServerEncodingLength(strRoleName);
        if ( wordCount < 4 || wordCount >12 )
        {
            IcMessageQueue.PushMessage(Language.Get(string.Format("LoginInError_{0}", (sbyte)RegRoleResult.REG_ROLE_ERROR_NAME_TOO_SHORT)));
            return false;
        }
        if (!CForbidName.CheckForbidName(strRoleName) || !CForbidName.CheckNameOk(strRoleName))
        {
            IcMessageQueue.PushMessage(Language.Get(string.Format("LoginInError_{0}", (sbyte)RegRoleResult.REG_ROLE_ERROR_NAME_INVALID)));
            return false;
        }
        if (strRoleName.Contains("[")||strRoleName.Contains("]"))
        {
            IcMessageQueue.PushMessage(Language.Get(string.Format("LoginInError_{0}", (sbyte)RegRoleResult.REG_ROLE_ERROR_NAME_INVALID)));
            return false;
        }
        CNet net = CGameWorld.GetApp().LoginNet;
        if( net != null )
        {
            CG_CmdPacket pPack = net.BeginWrite();
            if( pPack != null )
            {
                // The register-user packet holds the login command, REG_USER, the class index, the
                // name, a constant 1, skill type 0 and the UI position byte. The create wait
                // window opens only when Send reports success, but the method returns true once
                // validation has passed.
                pPack.WriteShort( (short)NetCmd.MSG_ASK_LOGIN ); 
                pPack.WriteByte( (sbyte)C2RLoginAccount.REG_USER );
                pPack.WriteByte(typeIndex);
                pPack.WriteString( strRoleName );
                pPack.WriteByte((byte)(1));
                pPack.WriteByte((sbyte)(0));//技能类型
                pPack.WriteByte((sbyte)uiPos);
                if (net.Send(pPack))
                {
					//开启创建的等待界面。
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeCreate, null);
                }
            }
        }
        return true;
    }
    //登陆服退出
    public bool QuitLoginServer()
    {
        // Tells the login server the client is leaving; it returns true whether or not a packet
        // was sent.
        CNet net = CGameWorld.GetApp().LoginNet;
        if (net != null)
        {
            CG_CmdPacket pPack = net.BeginWrite();
            if (pPack != null)
            {
                pPack.WriteShort((short)NetCmd.MSG_ASK_LOGIN);
                pPack.WriteByte((sbyte)C2RLoginAccount.QUIT_LOGIN_SERVER);
                net.Send(pPack);
            }
        }
        return true;
    }
	
    //选中的物件事件。
    private bool HandleSelection(GameObject go)
    {
        // Maps a clicked GameObject to its owning role through the IcEntity component and makes
        // that role the main role's target. It returns false when the object has no entity or the
        // owner is not a role.
        if (go != null)
        {
            IcEntity entity = go.GetComponent<IcEntity>();
            if (entity != null)
            {
                var obj = entity.GetOwner() as IcRole;
                if(obj!=null)
                {
                    CGameWorld.MainRole().SetTargetRole( obj );
                    return true;
                }
            }
        }
        return false;
    }
    public void InitOfflineGameData()
    {
        //离线游戏仍然调用有root角色创建侍从的流程
        if (CGameWorld.MainRole().GetBornServant() == null)
        {
            // Runs only when no born servant exists yet, so a second call does not create another
            // set of servants.
            IcRole servant = CGameWorld.MainRole().InitBornServant();
            CGameWorld.MainRole().InitOtherFightServantForOfflineTest();
        }
    }
    public void ConnectLoginAgain()
    {
        // 地下城 城镇内重新连接登录服务器
        CNet net = CGameWorld.GetApp().LoginNet;
        // Serves as the callback of the reconnect wait window, and does nothing unless the login
        // connection is marked disconnected.
        if (net == null) return;
        if (!net.m_bDisconnectLogin) return;

        // In a client dungeon or the main city, the cached login address is reconnected and the
        // method returns. With no map loaded it returns at once. Only a loaded map of any other
        // kind falls through to ClearAll(true), which sends the player back to account input.
        CBaseMap loadMap = CGameWorld.GetMap();
        if (loadMap != null)
        {
            if (loadMap.IsClientDungeonMap() ||
                loadMap.IsMainCityMap())
            {
                float reconnectBegin = Time.realtimeSinceStartup;
                if (net.Connect(CGameWorld.GetApp().m_cachedLoginIP, CGameWorld.GetApp().m_cachedLoginPort))
                {
                }
                return;
            }
        }
        else return;// 只有在客户端副本，城镇重连时，主动连接网络服务器并自动登录，不影响手动登录。 

        ClearAll(true);
    }
    //重连的时候关闭掉
    private void HandleReconnectWaitingUI()
    {
        // Called every frame from Update, and both connections must exist. The window closes once
        // neither connection is marked disconnected. It opens with ConnectLoginAgain as its
        // callback when either is disconnected, but only in the main city or in a client dungeon
        // whose map enables the reconnect window.
        CNet loginNet = CGameWorld.GetApp().LoginNet;
        CNet mapNet = CGameWorld.GetApp().MapNet;
        if (loginNet == null || mapNet == null) return;
        
        //隐藏
        if (loginNet.m_bDisconnectLogin == false && mapNet.m_bDisconnectLogin == false)
        {
            if (CGameWorld.GetApp().IsWaitUIOpen())
            {
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeAgainLogin);
            }
        }
        //显示
        else if (loginNet.m_bDisconnectLogin == true || mapNet.m_bDisconnectLogin == true)
        {
            CBaseMap currentMap = CGameWorld.GetMap();
            if (currentMap != null)
            {
                //城镇内开启弹出断线后，重连登录界面
                if (currentMap.IsMainCityMap() || (currentMap.IsClientDungeonMap()
                    && currentMap.m_bShowReconnectWaitingUI) )
                {
                    // The open check keeps the window from being restarted every frame while the
                    // connection stays down.
                    if (CGameWorld.GetApp().IsWaitUIOpen() == false)
                    {
                        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeAgainLogin, ConnectLoginAgain);
                    }
                }
            }
        }
    }
    //作用于底层是因为底层会在重新登录的时候发送MSG_ASK_CONNECT包
    public void LoginAgain()
    {
        // The login-again request is written on the map connection before ClearAll(true) closes
        // both connections.
        CNet mapNet = CGameWorld.GetApp().MapNet;
        if (mapNet != null)
        {
            CG_CmdPacket pPack = mapNet.BeginWrite();
            if (pPack != null)
            {
                pPack.WriteShort((short)NetCmd.MSG_REQ_CLIENT_ORDER);
                pPack.WriteByte((sbyte)C2SOrder.CMD_C2S_LOGIN_AGAIN);
                mapNet.Send(pPack);
            }
        }
        ClearAll(true);
    }
    //用于重新选择角色登录，这个是作用于逻辑层的。
    public void LoginSelectAgain()
    {
        // Unlike LoginAgain, this path leaves the connections open: ClearAll(false) resets only
        // world data and the background, and the next status is set to role selection after the
        // clearing.
        CNet mapNet = CGameWorld.GetApp().MapNet;
        if (mapNet != null)
        {
            CG_CmdPacket pPack = mapNet.BeginWrite();
            if (pPack != null)
            {
                pPack.WriteShort((short)NetCmd.MSG_REQ_CLIENT_ORDER);
                pPack.WriteByte((sbyte)C2SOrder.CMD_C2S_LOGIN_SELECT);
                mapNet.Send(pPack);
            }
        }
        ClearAll(false);
        CGameWorld.GetApp().NextGameStatus = EGameStatusType.EGameStatusSelectRole;
    }

    //本方法对connectLoginSever和connectMapSever中的各种属性及内容进行了清除
    //bRelogin代表是否从相同的账户重登
    public void ClearAll(bool bReLogin)
    {
        // With bReLogin, both connections are closed and the app returns to account input with the
        // reconnect and login-complete flags cleared. In both cases the background is reset and
        // ClearData wipes the world.
        if(bReLogin)
        { 
			//connectLoginSever和connectMapSever里的部分数据需要清除
			DisconnectLogin();
			DisconnectMap();
            
            CGameWorld.GetApp().NextGameStatus = EGameStatusType.EGameStatusAccountInput;
            CGameWorld.GetApp().m_bReconnect = false;
            CGameWorld.GetApp().LoginAllOk = false;
        }
        IcCommonUIManager.Instance.SetGameBackground(0.0f, false);
        ClearData();
    }
    //Disconnect connectLogin connectMapSever客户端断开主动关闭，将所有属性设为默认，将所有列表设为空
    public void DisconnectLogin()
    {
        CGameWorld.GetApp().LoginNet.OnClose(false);
    }
    public void DisconnectMap()
    {
        CGameWorld.GetApp().MapNet.OnClose(false);
    }
    //清除除自身之外（主角）的所有角色属性，删除所有列表中的所有物件，（重置自身角色创建侍从列表，冲创建主角属性）
    //删除所有列表，摧毁所有UI
    public void ClearData()
    {
        //重新创建owner的角色属性。
        if (!CGameWorld.GetApp().InitMainRole(CGameWorld.MainRole().m_iId))
        {
            CGameWorld.MainRole().ClearAll();//删除所有列表中的信息，重置付信息，仍然保留gameobject
        }

        //直接调用客户端地图切换流程
        CGameWorld.GetSceneManager().ClearMap();

        //刷新社交数据
        CGameWorld.GetSocialityData().ClearAllData();

        //刷新成就数据
        CGameWorld.GetChengJiuData().ClearAllData();

		//清除角色列表。    
        CGameWorld.GetRoleManager().ClearAllRole();
        
        //清除消息列表
        CGameWorld.GetMailDataManage().ClearAll();

        //对计数器进行覆盖清零。
        CGameWorld.GetApp().ClearData();

        //删除gizmos中的物件。
        CGameWorld.GetDebugGizmos().ClearAll();

        CGameWorld.GetTeamManager().DeleteTeam();
    }
    public void FetchDropItem(CIsObject item)
    {
        // Offline games pick up nothing through the network. Online, a client dungeon map sends a
        // fight-order pick packet and any other map sends a run-script pick packet; both carry the
        // item id narrowed to int.
        if (item == null) return;
        //游戏的在线脚本和离线脚本不同
        if (CGameWorld.IsGameOnline()==false)
        {
            //离线游戏不需要交互
        }
        else
        {
            if (CGameWorld.GetMap()!=null && CGameWorld.GetMap().IsClientDungeonMap())
            {
                CNet net = CGameWorld.GetApp().MapNet;
                if (net != null)
                {
                    CG_CmdPacket pPack = net.BeginWrite();
                    if (pPack != null)
                    {
                        pPack.WriteShort((short)NetCmd.MSG_FIGHT_ORDER);
                        pPack.WriteByte((sbyte)C2SFightOrder.C2S_DUNGEON_PICK_ITEM);
                        pPack.WriteInt((int)item.m_oId);
                        net.Send(pPack);
                    }
                }
            }
            else
            {
                CNet net = CGameWorld.GetApp().MapNet;
                if (net != null)
                {
                    CG_CmdPacket pPack = net.BeginWrite();
                    if (pPack != null)
                    {
                        pPack.WriteShort((short)NetCmd.MSG_ASK_RUN_SCRIPT);
                        pPack.WriteByte((sbyte)RunScriptCommand.RSC_PickItem);
                        pPack.WriteInt((int)item.m_oId);
                        net.Send(pPack);
                    }
                }
            }
        }
    }

    public bool ServerRunScript(int iType, int iScriptId, int npcId)
    {
        // The packet holds the task-script command and the type byte, then fields that depend on
        // the type. Script-over adds the script id and the current map id as shorts, with map 0
        // when none is loaded. NPC talk adds the NPC id and, when nonzero, the script id. Send-cmd
        // adds the script id, and attack-role adds the role id. An unlisted type is sent with the
        // header only. Returns false when no packet could be started.
        CNet net = CGameWorld.GetApp().MapNet;
        if (net == null) return false;
        CG_CmdPacket pPack = net.BeginWrite();
        if (pPack == null) return false;
        pPack.WriteShort((short)NetCmd.MSG_ASK_RUN_TASK_SCRIPT);
        pPack.WriteByte((byte)(iType));
        switch ((ServerRunScriptType)iType)
        {
            //某个脚本运行完成
            case ServerRunScriptType.ERST_Client_ScriptOver:
                {
                    pPack.WriteShort((short)(iScriptId));
                    int mapId = 0;
                    if (CGameWorld.GetMap() != null)
                    {
                        mapId = CGameWorld.GetMap().m_iId;
                    }
                    pPack.WriteShort((short)mapId);
                }
                break;
            //玩家和NPC对话
            case ServerRunScriptType.ERST_Client_ScriptNPC:
                {
                    pPack.WriteInt(npcId);
                    // Id 1 skips the existence check. Any other NPC id must resolve to a role;
                    // otherwise false is returned and the packet is not sent.
                    if (npcId != 1)
                    {//判断一下这个角色是不是有效的。
                        if (CGameWorld.GetRoleManager().GetRole(npcId) == null) return false;
                    }
                    if (iScriptId != 0)
                    {
                        pPack.WriteShort((short)(iScriptId));
                    }
                }
                break;
            //操作服务镜像
            case ServerRunScriptType.ERST_Client_ScriptSendCmd:
                {
                    pPack.WriteShort((short)(iScriptId));
                }
                break;
            //受到伤害的角色
            case ServerRunScriptType.ERST_AttackRole:
                {
                    pPack.WriteInt(npcId);
                }
                break;
        }
        net.Send(pPack);
        return true;
    }
    //服务器下发的脚本运行在客户端，通常是播放ui和特效的脚本
	//在上一层也有调用Al_ClientScript，在AI中，执行某一个脚本。
    public void ClientRunScript(CG_CmdPacket pPacket)
    {
        if (pPacket == null) return;
        // The first byte selects the command, and each case then reads its own fields in the order
        // the server writes them.
        int scriptType = (int)pPacket.ReadSByte();
        switch ((EClientScriptCmd)scriptType)
        {
            case EClientScriptCmd.ECMD_SCRIPT:
            case EClientScriptCmd.ECMD_SCRIPT_NEXT:
                {
                    // Both script commands carry two shorts, and only the first picks the Lua file
                    // under otherdata/lua/client.
                    int iFileId = pPacket.ReadShort();
                    int iNextFileId = pPacket.ReadShort();
                    IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/client/{0}", iFileId));
                }
                break;
            //分段伤害
            case EClientScriptCmd.ECMD_SCRIPT_ACCUMULATION:
                {
                    //伤害来源
                    int roleId = pPacket.ReadInt();
                    //代表动作类型0是起手，其他是攻击动作
                    int animType1 = (int)pPacket.ReadSByte();
                    int animType2 = (int)pPacket.ReadSByte();
                    //特效
                    int effectId = pPacket.ReadShort();
                    //位置坐标
                    int srvX = pPacket.ReadShort();
                    int srvY = pPacket.ReadShort();
                    //范围半径，单位厘米
                    int radiusCMeter = (int)pPacket.ReadShort();
                    //起手动作持续的毫秒时间
                    int delayMs = pPacket.ReadInt();
                    // All fields are read before the role lookup, and an unknown role ends
                    // handling with no effect and no event.
                    IcRole role = CGameWorld.GetRoleManager().GetRole(roleId);
                    if (role == null) return;
                    
                    // Example: a radius of 250 cm gives 2.5 units and a decal 5 units across, and
                    // delayMs 1500 gives a 1.5-second wind-up before the accumulation event fires.
                    float radius = radiusCMeter / 100.0f;
                    float range = radius * 2;
                    //转换成秒
                    float fDelayTime = delayMs / 1000.0f;

					//播放特效，需要角色位置、范围（半径）、作用时间3个信息
					//获取服务器上的位置坐标信息
                    Vector3 position = CGameWorld.GetSceneManager().GetPosition(srvX, srvY, eMapHeightType.raycast);
					//根据从服务器返回的的信息，在position的位置播放特效，特效延时fDelayTime延时
					//根据范围和持续时间来循环播放一个索敌被命中模型
                    CGameWorld.GetEffectManager().AddEffectDecal(effectId, position, true, 360*3, range, range, fDelayTime);

                    eAnimatorState startState = (eAnimatorState)animType1;
                    eAnimatorState attackState = (eAnimatorState)animType2;
                    // none and global are not playable states. If either the wind-up or the attack
                    // state is one of them, the decal still plays but no animation or damage chain
                    // starts.
                    if (startState != eAnimatorState.none && startState != eAnimatorState.global &&
                        attackState != eAnimatorState.none && attackState != eAnimatorState.global)
                    {
                        role.ChangeStateAsync(startState, null);
                        // The radius travels as text in the string slot and the attack state as a
                        // number; HandleDelayEvent reads both back.
                        AddDelayEvent(eDelayEventType.eDelayAccumulation, fDelayTime, roleId, (int)attackState, radius.ToString(), position);
                    }
                }
                break;
            case EClientScriptCmd.ECMD_SCRIPT_UI:
                {
                    // Level award reply. On success, a short award id marks the item as received,
                    // the level-award wait window closes, and the three rewards from the award
                    // table play. On failure, only the localized error is shown.
                    EToClientMsg result = (EToClientMsg)pPacket.ReadByte();
                    //成功
                    if (result == EToClientMsg.ETCM_NO_ERROR)
                    {
                        short receiveId = pPacket.ReadShort();
                        //更新管理器
                        IcCommonUIManager.Instance.LiBaoManage.UpdateAwardItem(receiveId);
                        
                        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLevelAward);
                        //刷新逻辑
                        stLevelAward data = CGameWorld.GetItemManager().GetLvlAward(receiveId);
                        if (data != null)
                        {
                            //飘字UI
                            IcGetAward getAward = IcGetAward.CreateInstance();
                            if (getAward != null)
                            {
                                for (int itemIndex = 0; itemIndex < 3; itemIndex++)
                                {
                                    getAward.SetAward(itemIndex, data.m_iAwardType[itemIndex], data.m_iAwardValue[itemIndex]);
                                }
                                getAward.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);
                            }
                        }
                    }
                    else
                    {
                        Language.ShowToClientMsg(result);
                    }
                }
                break;
            case EClientScriptCmd.ECMD_SCRIPT_SEND_NOTICE:
                {
                    //刷新界面
                    EToClientMsg eResult = (EToClientMsg)pPacket.ReadByte();
                    if (eResult == EToClientMsg.ETCM_NO_ERROR)
                    {
                        // The daily award id arrives as a byte and is 1-based: id 3 updates
                        // manager entry 2 but looks up day award 3.
                        int receiveId = pPacket.ReadByte();
                        //更新管理器
                        IcCommonUIManager.Instance.LiBaoManage.UpdateMeiRiItem(receiveId - 1);
                        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDailyAward);

                        //刷新逻辑
                        stDayAward data = CGameWorld.GetItemManager().GetDayAward(receiveId);
                        if (data != null)
                        {
                            //飘字UI
                            IcGetAward getAward = IcGetAward.CreateInstance();
                            if (getAward != null)
                            {
                                for (int itemIndex = 0; itemIndex < 3; itemIndex++)
                                {
                                    getAward.SetAward(itemIndex, data.m_iAwardType[itemIndex], data.m_iAwardValue[itemIndex]);
                                }
                                getAward.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);
                            }
                        }
                    }
                    else
                    {
                        Language.ShowToClientMsg(eResult);
                    }
                }
                break;
            case EClientScriptCmd.ECMD_SCRIPT_CHARGE:
                {
                    EToClientMsg result = (EToClientMsg)pPacket.ReadByte();
                    if (result == EToClientMsg.ETCM_NO_ERROR)
                    {
                        // VIP reward packages carry four reward entries, while level and daily
                        // awards carry three.
                        int awardVipLevel = pPacket.ReadByte();
                        //更新管理器
                        IcCommonUIManager.Instance.ChargeManage.UpdateVipItem(awardVipLevel);

                        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeVipLiBao);
                        //刷新逻辑
                        stVipLvlPkg data = CGameWorld.GetItemManager().GetVipLvlPkg(awardVipLevel);
                        if (data != null)
                        {
                            //飘字UI
                            IcGetAward getAward = IcGetAward.CreateInstance();
                            if (getAward != null)
                            {
                                for (int itemIndex = 0; itemIndex < 4; itemIndex++)
                                {
                                    getAward.SetAward(itemIndex, data.m_iItemType[itemIndex], data.m_iItemValue[itemIndex]);
                                }
                                getAward.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);
                            }
                        }
                    }
                    else
                    {
                        Language.ShowToClientMsg(result);
                    }
                }
                break;
            default:
                {
                    // Unknown commands are only logged, and any bytes after the type are left
                    // unread.
                    IcLog.LogError(string.Format("unhandled r2c_runscript command = {0}", scriptType), null);
                }
                break;
        }
    }

    /// <summary>
    /// With a positive star value, the clear request is resent in a loop. Each new call stops the
    /// loop started by the previous one, so only the latest arguments are repeated. A star value of
    /// zero or less is sent once, with no loop and no wait window.
    /// </summary>
    public void SendDungeonKillMonster(int dungeonId, int typeId, int serverX, int serverZ, sbyte iStar)
    {
        //发送至1情况下（全部死亡）时，等待10秒发送结算请求
        if(iStar>0)
        {
            //消息来自多个地方，后面的消息应覆盖前面的逇
            if(m_sendDungeonClearHandler!=null)
            {
                m_sendDungeonClearHandler.Stop();
            }
            m_sendDungeonClearHandler = new IcCoroutine(LoopSendDungeonClear(dungeonId, typeId, serverX, serverZ, iStar), true);
        }
        else
        {
            SendDungeonKillMonsterDirectly(dungeonId, typeId, serverX, serverZ, iStar);
        }
    }

    /// <summary>
    /// Stops and forgets the resend loop, then closes its wait window. With no loop running, only
    /// the window is closed.
    /// </summary>
    public void StopSendDungeonClear()
    {
        if (m_sendDungeonClearHandler != null)
        {
            m_sendDungeonClearHandler.Stop();
            m_sendDungeonClearHandler = null;
        }
        CloseSendDungeonKillMonsterWait();
	}
	
    IEnumerator LoopSendDungeonClear(int dungeonId, int typeId, int serverX, int serverZ, sbyte iStar)
    {
        while(true)
        {
            // Checked on every pass: once the map is gone or differs from the dungeon, the loop
            // stops itself through StopSendDungeonClear and exits.
            if(CGameWorld.GetMap()==null ||
               CGameWorld.GetMap().m_iId!=dungeonId)
            {
                StopSendDungeonClear();
                break;
            }
            //播放剧情结束后，发送结算信息
            if (CGameWorld.GetApp().IsDrama() == false)
            {
                // Outside a drama scene, the request is sent, the wait window opens, and the next
                // try comes ten seconds later. During a drama, the loop waits one frame and checks
                // again. The loop ends only on a map change or an external stop.
                SendDungeonKillMonsterDirectly(dungeonId, typeId, serverX, serverZ, iStar);
                BeginSendDungeonKillMonsterWait();
                yield return new WaitForSeconds(10.0f);
            }
            else
            {
                yield return null;
            }
        }
    }

    public void SendDungeonKillMonsterDirectly(int dungeonId, int typeId, int serverX, int serverZ, sbyte iStar)
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket pPack = net.BeginWrite();
            if (pPack != null)
            {
                // The packet holds the fight command, the clear-monster order, the dungeon id as a
                // short, the star byte, the monster type as a short, and the server X and Z as
                // shorts; the ints are narrowed to 16 bits.
                pPack.WriteShort((short)NetCmd.MSG_FIGHT_ORDER);
                pPack.WriteByte((sbyte)C2SFightOrder.C2S_DUNGEON_CLEAR_MONSTER);
                pPack.WriteShort((short)dungeonId);
                pPack.WriteByte(iStar);
                pPack.WriteShort((short)typeId);
                pPack.WriteShort((short)serverX);
                pPack.WriteShort((short)serverZ);
                net.Send(pPack);
            }
        }
    }

    private void BeginSendDungeonKillMonsterWait()
    {
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeSendDungeonKillMonster, null);
    }

    private void CloseSendDungeonKillMonsterWait()
    {
        //符石用到了11秒的阻塞，这里要先关闭
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeSendDungeonKillMonster);
    }

    public bool CheckChat(sbyte channel, string msg, string targetName, out string strMsg)
    {
        // Checks run in this order: level 18 unless in the editor or with GM power, the
        // five-second world cooldown, word filtering into strMsg, local command handling, online
        // state, and the whisper target. strMsg starts empty, so a false result before the filter
        // step leaves it empty; after that step it holds the filtered text.
        strMsg = string.Empty;
        //判断等级
        int mainLevel = CGameWorld.MainRole().GetLevel();
        if (!CGameWorld.GetApp().IsGameEditor() && mainLevel < 18 && CGameWorld.GetApp().GMPower < 1)//device
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("RoleMinLevelForChat"), 18));
            return false;
        }
        //判断CD
        if (channel == (sbyte)EMChatChannel.C_Channel_World)
        {
            // Example: with the last world message at 100.0 and the time now 102.3, 2.3 seconds
            // have elapsed, and CeilToInt(2.7) reports 3 seconds remaining.
            float leftTime = Time.time - m_iWorldChannelSayTime;
            if (leftTime<5.0f)
            {
                int leftCD_Second = Mathf.CeilToInt(5.0f-leftTime);
                IcMessageQueue.PushMessage(string.Format(Language.Get("WorldChannel_CD_Remain"), leftCD_Second));
                return false;
            }
        }
        
        //替换敏感词, 用于玩家输出替换
        strMsg = CForbidChat.CheckForbidChat(msg);
        // ParseText returns true for empty text and for commands that finish their handling
        // locally, and in those cases nothing is sent. Plain text and commands that are not marked
        // handled continue.
        if(ParseText(strMsg))
        {
            return false;
        }
        
		//如果当前网络不可用，置否
        if (!CGameWorld.IsGameOnline()) return false;
        
        if (string.IsNullOrEmpty(targetName) == true && channel == (sbyte)EMChatChannel.C_Channel_Whisper)
        {
            IcMessageQueue.PushMessage(Language.Get("Text_SiLiaoDuiXiang"));
            return false;
        }
        return true;
    }
    public void SendChat(sbyte channel, string msg, string targetName = "")
    {
        // Slash-prefixed text is forced to the system channel and sent without a suffix. Other
        // text gets |Y or |N from the VipVisible preference, which defaults to 1 and so to |Y.
        if (msg.StartsWith("/"))
        {
           channel = (sbyte)EMChatChannel.C_Channel_System;
        }
        else
        {
            int value = PlayerPrefs.GetInt("VipVisible", 1);
            if (value == 1)
            {
                msg += "|Y";
            }
            else
            {
                msg += "|N";
            }
        }

        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket pPack = net.BeginWrite();
            if (pPack != null)
            {
                pPack.WriteShort((short)NetCmd.MSG_REQ_CHAT);
                IcSendInfoData sendChatData = CGameWorld.GetUIManager().GetSendChatData();
                // Pending data in the send-chat store takes precedence over the per-channel
                // writers; an unlisted channel writes only the command short.
                if (sendChatData.HaveData() == true)
                {
                    sendChatData.WriteInfo(pPack, channel);
                }
                else
                {
                    IcChatUIData chatUIData = CGameWorld.GetUIManager().GetChatUIData();
                    switch ((EMChatChannel)channel)
                    {
                        //发送世界聊天
                        case EMChatChannel.C_Channel_World:
                            chatUIData.SendWorldChat(pPack, msg);
                            break;
                        //发送私聊
                        case EMChatChannel.C_Channel_Whisper:
                            chatUIData.SendPrivateChat(pPack, msg, targetName);
                            break;
                        //发送公会聊天
                        case EMChatChannel.C_Channel_Guild:
                            chatUIData.SendGuildChat(pPack, msg);
                            break;
                        //发送队伍聊天
                        case EMChatChannel.C_Channel_Team:
                            chatUIData.SendTeamChat(pPack, msg);
                            break;
                        //发送系统聊天
                        case EMChatChannel.C_Channel_System:
                            chatUIData.SendSystemChat(pPack, msg);
                            break;
                        default:
                            break;
                    }
                }
                net.Send(pPack);
                // The world cooldown is stamped only when a packet was built and sent on the world
                // channel. Slash commands never reach this point on that channel, because of the
                // switch above.
                if (channel == (sbyte)EMChatChannel.C_Channel_World)
                {
                    m_iWorldChannelSayTime = Time.time;
                }
            }
        }
    }

    public bool ParseText(string text)
    {
        // Empty text counts as handled so that it is not sent, and text without a leading slash is
        // ordinary chat. For commands, the slash is removed and the rest is split on spaces with
        // empty parts dropped, so /goto  10 20 becomes goto, 10, 20. A lone slash yields no
        // keywords and counts as handled.
        if (string.IsNullOrEmpty(text))
        {
            return true;
        }
        
        if (!text.StartsWith("/"))
        {
            return false;
        }

        text = text.Substring(1);

        string[] keywords = text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

        if (keywords == null || keywords.Length < 1)
        {
            return true;
        }
        return ExecClientCommand(keywords);
    }

    //客户端命令
    bool ExecClientCommand(string[] keywords)
    {
        // Keyword matching is case-insensitive. Only commands that reach a return true are treated
        // as handled. Every other path, including many commands that act but do not return, ends
        // in return false, so the text goes on through CheckChat. The background reset runs before
        // any keyword is checked.
        if (keywords == null || keywords.Length < 1)
        {
            return true;
        }

        IcCommonUIManager.Instance.SetGameBackground(0.0f, false);
        string builtinCommand = "goto";
        if (string.Compare(keywords[0], builtinCommand, true) == 0)
        {
            // Offline, goto with X and Z server coordinates teleports the fight role to the ground
            // point there, and with fewer arguments it still counts as handled. Online, only the
            // bare word is handled, moving the role to its last server-known position; goto with
            // arguments falls through unhandled.
            if (!CGameWorld.IsGameOnline())
            {
                if (keywords.Length >= 3)
                {
                    int srvX = CUtil.ParseInt( keywords[1] );
                    int srvY = CUtil.ParseInt( keywords[2] );
                    Vector3 position = CGameWorld.GetSceneManager().GetPosition(srvX, srvY, eMapHeightType.raycast);
                    CGameWorld.FightRole().TelePort(position);
                }
                return true;
            }
            else
            {
                if (keywords.Length == 1)
                {
                    //自主角服务器位置寻路
                    int srvX = CGameWorld.FightRole().m_serverPositionX;
                    int srvY = CGameWorld.FightRole().m_serverPositionZ;
                    Vector3 position = CGameWorld.GetSceneManager().GetPosition(srvX, srvY, eMapHeightType.raycast);
                    CGameWorld.FightRole().TelePort(position);
                    return true;
                }
            }
        }

        //离线游戏的指令
        if (!(CGameWorld.IsGameOnline()))
        {
            // teleport exists only offline and takes world X and Z rather than server coordinates.
            // The move happens only when a ground position is found.
            builtinCommand = "teleport";
            if (string.Compare(keywords[0], builtinCommand, true) == 0)
            {
                if (keywords.Length >= 3)
                {
                    Vector3 v = Vector3.zero;
                    v.x = CUtil.ParseFloat(keywords[1]);
                    v.z = CUtil.ParseFloat(keywords[2]);
                    Vector3 v2;
                    if (CGameWorld.GetSceneManager().WorldToGroundPosition(v, out v2))
                    {
                        CGameWorld.FightRole().TelePort(v2);
                    }
                }
                return true;
            }
        }

        builtinCommand = "log";
        if (string.Compare(keywords[0], builtinCommand, true) == 0)
        {
            CGameWorld.MainRole().LogServants();
            return true;
        }

        builtinCommand = "login";
        if (string.Compare(keywords[0], builtinCommand, true) == 0)
        {
            // login and loginSelect run the two relogin paths above and count as handled.
            LoginAgain();
            return true;
        }
        builtinCommand = "loginSelect";
        if (string.Compare(keywords[0], builtinCommand, true) == 0)
        {
            LoginSelectAgain();
            return true;
        }
        builtinCommand = "leave";
        if (string.Compare(keywords[0], builtinCommand, true) == 0)
        {
            // leave always requests map 101.
            CGameWorld.GetSceneManager().ChangeToMapServer(101);
            return true;
        }
        builtinCommand = "changescene";
        if (string.Compare(keywords[0], builtinCommand, true) == 0)
        {
            // changescene needs a map id, X and Z. With fewer arguments it counts as handled
            // without changing the scene.
            if (keywords.Length >= 4)
            {
                int mapId = CUtil.ParseInt(keywords[1]);
                int mapPosX = CUtil.ParseInt(keywords[2]);
                int mapPosZ = CUtil.ParseInt(keywords[3]);
                CGameWorld.GetSceneManager().ChangeToMapServer(mapId, mapPosX, mapPosZ);
            }
            return true;
        }


        builtinCommand = "skill";
        // skill plays the given effect id at the fight role's position when the id is positive. It
        // has no return, so later checks still run.
        if (string.Compare(keywords[0], builtinCommand, true) == 0 && keywords.Length >= 2)
        {
            int effectId = CUtil.ParseInt(keywords[1]);
            if (effectId > 0)
            {   
                Vector3 position = CGameWorld.FightRole().GetPosition();
                CGameWorld.GetEffectManager().AddEffectPosition(effectId, position);
            }
        }

        //test, 英雄助阵
        builtinCommand = "courage";
        if (string.Compare(keywords[0], builtinCommand, true) == 0)
        {
            IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
            IcCommonUIManager.Instance.ShowWindow("couragePanel", EWindowOpenType.EWT_None, false);
        }


        builtinCommand = "into";
        if (string.Compare(keywords[0], builtinCommand, true) == 0)
        {
            // into defaults to map 1005. Offline it loads the map directly; online it asks the
            // server to change maps.
            int mapId = 1005;
            if (keywords.Length >= 2)
            {
                mapId = CUtil.ParseInt(keywords[1]);
            }
            //GM指令后面不用再进行作弊探测
            if (!CGameWorld.IsGameOnline())
            {
                CGameWorld.GetSceneManager().ChangeToMap(mapId, false, false);
            }
            else
            {
                CGameWorld.GetSceneManager().ChangeToMapServer(mapId);
            }
            return true;
        }

        builtinCommand = "intotuanzhan";
        if (string.Compare(keywords[0], builtinCommand, true) == 0)
        {
            int missionId = 100; //任意取的。目的是确认使用是新手引导
            if (keywords.Length >= 2)
            {
                missionId = CUtil.ParseInt(keywords[1]);
            }
            
            CGameWorld.GetSceneManager().IntoTuanZhan(missionId);
            return true;
        }

        builtinCommand = "cmd";
        // cmd runs the stored command for the given id, then removes the chat window and restores
        // the map-type window.
        if (string.Compare(keywords[0], builtinCommand, true) == 0 && keywords.Length >= 2)
        {
            int iWinId = CUtil.ParseInt(keywords[1]);            
            IcCmdParser.instance.Excecute(IcCmdDatabase.instance.QueryCmd(iWinId));
            //和指令重复
            IcCommonUIManager.Instance.DeleteWindow("citychat");

            //跳转指令后，将Npc头像的ui缩放都显示出来了。。
            IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);

        }

        builtinCommand = "checkbox";
        if (string.Compare(keywords[0], builtinCommand, true) == 0)
        {
            CGameWorld.MainRole().CleckChapterBox();
        }

        builtinCommand = "qiyuan";
        if (string.Compare(keywords[0], builtinCommand, true) == 0 && keywords.Length > 1)
        {
            // Any third keyword turns on the attack flag, whatever its value.
            bool bIfAttack = false;
            if (keywords.Length > 2)
            {
                bIfAttack = true;
            }
            CGameWorld.MainRole().SendQiYuan(CUtil.ParseInt(keywords[1]), bIfAttack);
        }

        builtinCommand = "showtask";
        if (string.Compare(keywords[0], builtinCommand, true) == 0)
        {
            IcCommonUIManager.Instance.DeleteWindow("citychat");
            IcCommonUIManager.Instance.g_goToUiRole = CGameWorld.MainRole().GetZhenServant(1);
            IcCommonUIManager.Instance.ConnectBackPack();
        }

        else if (string.Compare(keywords[0], "cell", true) == 0)
        {
            // These two are chained as else branches of showtask, so they are tested only when the
            // word is not showtask; each pushes ten numbered test lines.
            for (int i = 0; i < 10; ++i)
            {
                IcChatUIData.PushMessage(string.Format(Language.Get("FormatTest"), i + 1), Language.Get("Hero_System"));
            }
        }
        else if (string.Compare(keywords[0], "cellmsg", true) == 0)
        {
            for (int i = 0; i < 10; ++i)
            {
                IcMessageQueue.PushMessage(string.Format(Language.Get("FormatTest"), i + 1));
            }
        }
        builtinCommand = "addhelp";
        // addhelp looks up the servant by type id and passes its data id with the given byte;
        // deletehelp takes only the byte.
        if (string.Compare(keywords[0], builtinCommand, true) == 0 && keywords.Length >= 3)
        {
            IcRole role = CGameWorld.MainRole().FindServantByTypeId(CUtil.ParseInt(keywords[1]));
            if (role != null)
            {
                CGameWorld.MainRole().GiveServantJiang(role.m_iDataId, (sbyte)CUtil.ParseInt(keywords[2]), true);
            }
        }
        builtinCommand = "deletehelp";
        if (string.Compare(keywords[0], builtinCommand, true) == 0 && keywords.Length >= 2)
        {
            CGameWorld.MainRole().GetServantJiang((sbyte)CUtil.ParseInt(keywords[1]), true);
        }
        builtinCommand = "showmail";
        if (string.Compare(keywords[0], builtinCommand, true) == 0)
        {
            if (IcCommonUIManager.Instance.CityHandUIManage != null)
            {
                IcCommonUIManager.Instance.CityHandUIManage.ShowMailButton(true);
            }
        }
        builtinCommand = "notshowmail";
        if (string.Compare(keywords[0], builtinCommand, true) == 0)
        {
            if (IcCommonUIManager.Instance.CityHandUIManage != null)
            {
                IcCommonUIManager.Instance.CityHandUIManage.ShowMailButton(false);
            }
        }
        //为了测试方便
        builtinCommand = "upmail";
        if (string.Compare(keywords[0], builtinCommand, true) == 0)
        {
            CGameWorld.GetMailDataManage().SendCheckHaveMail();
        }
        builtinCommand = "resetconfig";
        if (string.Compare(keywords[0], builtinCommand, true) == 0)
        {
            // Clears every saved preference, including VipVisible and Version, so SendChat falls
            // back to |Y.
            PlayerPrefs.DeleteAll();
        }
        builtinCommand = "setversion";
        // Only the first ten characters are compared, which is the whole of setversion, so any
        // word starting with setversion matches. Exactly one value must follow it.
        if (string.Compare(keywords[0], 0, builtinCommand, 0, 10, true) == 0 && keywords.Length == 2)
        {
            PlayerPrefs.SetString("Version", keywords[1]);
        }

        builtinCommand = "dantiao";
        if (string.Compare(keywords[0], builtinCommand, true) == 0)
        {
            IcCommonUIManager.Instance.DeleteWindow("citychat");
            IcCommonUIManager.Instance.ShowWindow("activitypanel", EWindowOpenType.EWT_None, false);
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_Challenge;
        }
        builtinCommand = "dantiaoauto";
        if (string.Compare(keywords[0], builtinCommand, true) == 0)
        {
            CGameWorld.GetChallengeManage().EndAutoSelect();
        }
        builtinCommand = "message";
        if (string.Compare(keywords[0], builtinCommand, true) == 0)
        {
            // One word shows a plain box. Two words show an OK/Cancel box whose callbacks receive
            // the array 0, 1, 2.
            if ( keywords.Length == 1)
            {
                IcMessageBox.ShowMessage(Language.Get("TextTest"));
            }
            else if (keywords.Length == 2)
            {
                IcMessageBox.ShowMessage(Language.Get("TextTest"), Language.Get("OK"), Language.Get("Cancel"),
                                   new IcMessageBox.Callback(ClickOk), new IcMessageBox.Callback(ClickQuit), new object[] { 0, 1, 2 });
            }
        }
        builtinCommand = "testtxt";
        if (string.Compare(keywords[0], builtinCommand, true) == 0)
        {
            for (int i = 0; i < 10; ++i)
            {
                IcChatUIData.PushMessage(Language.Get("TextTest"), string.Empty);
            }
        }
        //删除第一个角色
        builtinCommand = "deleterole";
        if (string.Compare(keywords[0], builtinCommand, true) == 0)
        {
            // Always deletes the role in slot 0.
            IcRoleSelected.DeleteRole((sbyte)0);
        }
        //单卡副本扫荡 用SaoDangDungeon id;
        builtinCommand = "saodang";
        if (string.Compare(keywords[0], builtinCommand, true) == 0 && keywords.Length >= 2)
        {
            int id = CUtil.ParseInt(keywords[1]);
            // saodang defaults to one sweep when no count is given.
            int count = 1;
            if (keywords.Length > 2)
            {
                count = CUtil.ParseInt(keywords[2]);
            }
            IcWorldMap.instance.SendSaoDangDungeon(id, count);
        }
        //副本奖励
        builtinCommand = "getmapbox";
        if (string.Compare(keywords[0], builtinCommand, true) == 0 && keywords.Length >= 3)
        {
            short chapterId = (short)CUtil.ParseInt(keywords[1]);
            sbyte boxid = (sbyte)CUtil.ParseInt(keywords[2]);
            IcWorldMap.instance.SendGetChapterAward(chapterId, boxid);
        }
        builtinCommand = "showwait";
        if (string.Compare(keywords[0], builtinCommand, true) == 0 && keywords.Length >= 2)
        {
            // The number is cast directly to a wait type.
            EWaitType eType = (EWaitType)CUtil.ParseInt(keywords[1]);
            CGameWorld.GetApp().WaitStart(eType, null);
        }

        //测试pvp 1000001
        builtinCommand = "pvp";
        if (string.Compare(keywords[0], builtinCommand, true) == 0 && keywords.Length >= 3)
        {
            // pvp fills an arena record with only the data id and rank.
            stArenaData data = new stArenaData();
            data.m_iDataId = CUtil.ParseInt(keywords[1]);
            data.m_iRank = CUtil.ParseInt(keywords[2]);
            CGameWorld.GetArenaDataManage().SendFightPlayerByRank(data);
        }
        // Reached by every command without its own return, which are therefore reported as not
        // handled.
        return false;
    }

    void ClickOk(object[] args)
    {
        IcLog.Log(Language.Get("OK"), null);
        // Logs OK, then each element of the array given to ShowMessage.
        for (int i = 0; i < args.Length; i++)
        {
            IcLog.Log(args[i], null);
        }
    }

    void ClickQuit(object[] args)
    {
        IcLog.Log(Language.Get("Cancel"), null);
    }
}
