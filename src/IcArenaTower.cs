/*
 * Runs the arena tower: a single live instance loads a separate map with its own camera, swaps it
 * in for the world view, and trades tower packets with the server. The open reply sets the current
 * floor and up to three upcoming roles, then shows either the assist prompt or the tower panel. A
 * challenge reply builds the opponent roster, turns the player's chosen servants into the fight
 * list and changes scene; LoadOpponent then places the opponents. Death checks or the countdown
 * end the fight once and send the result. The result comes back as two replies in either order,
 * each setting a flag; the award panel opens when the second one arrives, or on a win.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcArenaTower : MonoBehaviour
{
	/// <summary>
	/// Floor bound used by the assist reply and by the award panel's range check.
	/// </summary>
	public const int		MAX_ARENA_TOWER_COUNT = 50;
	public const int		MAX_ARENA_TOWER_SERVANT_NUM = 10;
	public const int		MAX_ARENA_TOWER_LOOK_NUM = 3;
	/// <summary>
	/// IcArenaTowerMain compares the main role's saved EPA_NaiLi attribute against this before
	/// letting a challenge start.
	/// </summary>
	public const int		NEED_NAILI_BY_CHALLENGE_ARENA_TOWER = 2;

	public const int		NEED_LEVEL_BY_ARENA_TOWER = 50;
	public const int		NEED_LEVEL_BY_SERVANT_ARENA_TOWER = 40;

	/// <summary>
	/// Number of optional item slots read from the award reply after its two fixed entries.
	/// </summary>
	public const int		MAX_ARENA_TOWER_AWARD_ITEM_NUM = 4;
	public const int		LOSE_TIME = 300; //战斗时间(s）
	/// <summary>
	/// Replaced in Awake, so the most recently woken component is the one Instance returns.
	/// </summary>
	private static IcArenaTower		mInstance;
	
	public GameObject		mapRoot			= null;		//layer
	public Camera			m_Camera		= null;
	
	#region ArenaTower Data
	/// <summary>
	/// Set by the open, challenge and fight-end replies; the open reply lowers it by one on its
	/// non-zero-flag branch.
	/// </summary>
	public int								m_iNowCeng;						//当前自己所在的层数
	/// <summary>
	/// Set only through ClearNowChallengeRole; when it is not null, onTarRoleLoaded places each
	/// upcoming role one floor lower.
	/// </summary>
	public IcRole							m_pNowChallengeRole	= null;		//当前正在挑战的
	public IcRole							m_pTarLeader;					//当前挑战对手的领队
	public IcRole							m_pMyLeader;					//我的领队
	
	private int								m_iMyServantCount	= 0;		//服务器应该传这个参数 - -
	private int								m_iTarServantCount	= 0;		//服务器应该传这个参数 - -
	private bool							m_bBattleEnded		= false;
	private bool							m_bChallengeMapRet	= false;
	private bool							m_bChallengeLoginRet= false;

	/// <summary>
	/// Up to three upcoming roles in floor order; slot 0 is what GetNowChallengeRole returns.
	/// </summary>
	public IcRole[]							m_pNextRoles		= new IcRole[3];
	/// <summary>
	/// Indexed by packet order, so a slot stays null where the id was below 1 or no role was
	/// created.
	/// </summary>
	private IcRole[]						m_pTarServants		= new IcRole[MAX_ARENA_TOWER_SERVANT_NUM];	//挑战的对手
	/// <summary>
	/// Filled through SetMyServant; read both when the fight list is built and when the fight-end
	/// packet is written.
	/// </summary>
	private IcRole[]						m_pMyServants		= new IcRole[MAX_ARENA_TOWER_SERVANT_NUM];	//我的服务器信息
	/// <summary>
	/// Rebuilt by each award reply and cleared when a fight-end packet is sent.
	/// </summary>
	public List<stItemInfo>					m_pAwardList		= new List<stItemInfo>();
	#endregion
	
	//Functions
	public static IcArenaTower Instance
	{
		get
		{
			return mInstance;
		}
	}
	
	/// <summary>
	/// Destroys any earlier instance so only one tower controller stays alive.
	/// </summary>
	void Awake()
	{
		if (null != mInstance)
		{
			CUtil.Destroy (mInstance);
		}
		mInstance = this;
	}

	public bool 		isOpen	
	{
		get
		{
			return gameObject.activeSelf;
		}
	}
	public CAddonMap 	map	{ get; private set; }
	
	/// <summary>
	/// Calls UnLoad first so a repeated Load does not leave a second map behind. It leaves the
	/// object active, so isOpen reads true until Close or UnLoad.
	/// </summary>
	public void Load()
	{
		UnLoad ();
		
		if (mapRoot != null)
		{
			gameObject.SetActive(true); // must be active
			map = new CAddonMap(mapRoot, m_Camera, "arena_2", IcConfig.PathArenaTower);
			map.Load();
		}
	}
	
	/// <summary>
	/// The object is deactivated only when a map existed; the camera is turned off whenever it is
	/// assigned.
	/// </summary>
	public void UnLoad()
	{
		if (null != map)
		{
			CUtil.Destroy(map.gameObject);
			map = null;
			gameObject.SetActive(false);
		}
		if(null != m_Camera)
		{
			m_Camera.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Does nothing while the object is already active. Otherwise it hides the main camera,
	/// disables the joystick, and routes gesture raycasts through the tower camera with a mask of
	/// every layer outside CUtil.WorldMapLayer.
	/// </summary>
	public void Open()
	{
		if (!isOpen)
		{
			gameObject.SetActive(true);
			CGameWorld.GetCameraManager().mainCamera.enabled = false;
			if(map.IsLoaded())
			{
				map.ConfigureMapSettings(false);
			}
			IcJoystick.instance.enable = false;

			CGameWorld.GetGestureHandler().ConfigRayCaster(m_Camera, ~CUtil.WorldMapLayer);
			AudioClip bg = IcAudioSystem.Instance.m_worldMapClip;
			IcAudioSystem.Instance.PlayBGMusic(bg);
			
			// A floor below 1 means there is no one left to face, so the player's fight role is
			// set as the main figure and no challenge role is kept.
			if(m_iNowCeng < 1)
			{
				ClearNowChallengeRole();
				CStairsCen.Instance.SetMainMonstor(CGameWorld.FightRole());
			}
			else
			{
				bool bFight = false;
				if(m_pNowChallengeRole != null)
				{
					bFight = true;
				}
				CStairsCen.Instance.SetMainNpc(CGameWorld.FightRole(), m_iNowCeng, bFight);
			}
		}
	}
	/// <summary>
	/// Reverses what Open changed, then restores the current world map's scene music when that map
	/// has a setting.
	/// </summary>
	public void Close()
	{
		// The guards come with the open reply, also when its Open() was skipped (the tower still
		// active from its load), so they go whether or not the tower shows.
		ClearAllMonsters();
		if (isOpen)
		{
			CGameWorld.GetCameraManager().mainCamera.enabled = true;
			gameObject.SetActive(false);

			map.RestoreMapSettings(false);
			IcJoystick.instance.enable = true;
			CGameWorld.GetGestureHandler().RestoreRayCaster();
			
			CBaseMap map1 = CGameWorld.GetMap();
			if(map1 != null)
			{
				IcMapSetting setting = map1.m_setting;
				if(setting != null)
				{
					IcAudioSystem.Instance.PlayBGMusic(setting.sceneMusic);
				}
			}
		}
	}
	
	/// <summary>
	/// Request layout is a short command followed by a byte subcommand. The wait starts only if
	/// Send succeeds, and the matching reply closes it.
	/// </summary>
	public void OpenArenaTower()
	{
		//打开竞技塔
		CNet net = CGameWorld.GetApp().LoginNet;
		if (net != null)
		{
			CG_CmdPacket packet = net.BeginWrite();
			if (packet != null)
			{
				packet.WriteShort((short)EClientMapCmd.EMC_ArenaTower);
				packet.WriteByte((sbyte)EArenaTower.ECS_ArenaTower_Open);
				if (net.Send(packet))
				{
					CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeArena);
				}
			}
		}
	}
	
	/// <summary>
	/// Reply layout is a signed-byte flag, a signed-byte floor and, only on the non-zero branch,
	/// the upcoming roles.
	/// </summary>
	public void OpenArenaTowerRet(CG_CmdPacket pPacket)
	{
		CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeArena);
		sbyte iIsVip = pPacket.ReadSByte();
		m_iNowCeng = (int)pPacket.ReadSByte();
		
		// Flag 0 asks whether to use the assist, showing the floor as received.
		if(iIsVip == 0)
		{
			IcMessageBox.ShowMessage(string.Format(Language.Get ("Msg_AskIsLiJiZhuShou"), m_iNowCeng), OpenZhuShouServant);
		}
		else
		{
			// The received floor is lowered by one before roles are read. For example, 5 is stored
			// as 4, and IcArenaTowerMain then labels it 5 again.
			m_iNowCeng--;
			ReadNextRoles(pPacket);
			IcCommonUIManager.Instance.OpenArenaTowerUI("arenaTowerPanel");
		}
	}
	
	/// <summary>
	/// Reads a count byte, then one short id for each of the first three entries. Fight info
	/// follows only ids above 0, and slots at or beyond the count keep what they held.
	/// </summary>
	private void ReadNextRoles(CG_CmdPacket pPacket)
	{
		int num  = (int)pPacket.ReadSByte();
		for(int i=0;i<3;i++)
		{
			if(i < num)
			{
				short iMonsterId = pPacket.ReadShort();
				if(iMonsterId > 0)
				{
					IcRole pRole = CGameWorld.GetRoleManager().CreateRole(iMonsterId, 0, false, true, false);
					if (null != pRole) 
					{
						pRole.IsLoadRide = false;
						pRole.ReadDbFightInfo(pPacket);
						// Places the role on the stairs once its model has loaded.
						pRole.OnRoleLoaded += onTarRoleLoaded;
						CGameWorld.GetRoleManager().AddRole (pRole);
						m_pNextRoles[i] = pRole;
					}
					else
					{
						// A role that could not be created still has its fight info read, into a
						// bare role, so the following slots stay in step.
						pRole = new IcRole();
						pRole.InitContainer(false);
						pRole.ReadDbFightInfo(pPacket);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Destroys each held upcoming role through the role manager and empties its slot.
	/// </summary>
	private void ClearAllMonsters()
	{
		for(int i=0;i<3;i++)
		{
			if(m_pNextRoles[i] != null)
			{
				CGameWorld.GetRoleManager().DestroyRole(m_pNextRoles[i].GetId());
				m_pNextRoles[i] = null;
			}
		}
	}
	/// <summary>
	/// Called with no argument it clears the challenge role; with a role it sets it.
	/// </summary>
	public void ClearNowChallengeRole(IcRole pRole = null)
	{
		m_pNowChallengeRole = pRole;
	}
	/// <summary>
	/// Returns the first upcoming role, not m_pNowChallengeRole.
	/// </summary>
	public IcRole GetNowChallengeRole()
	{
		return m_pNextRoles[0];
	}

	/// <summary>
	/// Places a loaded role on floor m_iNowCeng minus its slot index, one lower again when a
	/// challenge role is set. For example, with floor 4 and slot 1, that is floor 3, or 2 during a
	/// challenge.
	/// </summary>
	void onTarRoleLoaded(IcRole pRole)
	{
		if (null == pRole) 
		{
			return;
		}
		
		for(int i=0; i<3; i++)
		{
			if (pRole == m_pNextRoles[i]) 
			{
				CStairsCen.Instance.SetMonstorNpc(pRole, (m_pNowChallengeRole!=null?(m_iNowCeng-i-1):(m_iNowCeng-i)));
				break;
			}
		}
	}
	
	/// <summary>
	/// Uses the same floor formula as onTarRoleLoaded, with the one-floor shift chosen by bFightEnd
	/// instead.
	/// </summary>
	public void SetAllMonstor(bool bFightEnd)
	{
		IcRole pRole = null;
		for(int i=0;i<3;i++)
		{
			pRole = m_pNextRoles[i];
			if(pRole != null)
			{
				CStairsCen.Instance.SetMonstorNpc(pRole, (bFightEnd?(m_iNowCeng-i-1):(m_iNowCeng-i)));
			}
		}
	}
	
	//执行出征
	private void OpenZhuShouServant(object[] arg)
	{
		IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ArenaTowerZhuShou;
		IcCommonUIManager.Instance.DeleteWindow("activitypanel");
		IcCommonUIManager.Instance.ShowWindow("arenaTowerPanel");
	}
	
	/// <summary>
	/// Always writes exactly ten ints: missing entries are sent as 0 and entries past ten are
	/// dropped.
	/// </summary>
	public void SendZhuShouArenaTower(List<int> pList)
	{
		//请求主手出征
		CNet net = CGameWorld.GetApp().LoginNet;
		if (net != null)
		{
			CG_CmdPacket packet = net.BeginWrite();
			if (packet != null)
			{
				packet.WriteShort((short)EClientMapCmd.EMC_ArenaTower);
				packet.WriteByte((sbyte)EArenaTower.ECS_ArenaTower_ZhuShou);
				for(int i=0;i<MAX_ARENA_TOWER_SERVANT_NUM;i++)
				{
					if(i < pList.Count)
					{
						packet.WriteInt(pList[i]);
					}
					else
					{
						packet.WriteInt(0);
					}
				}
				if (net.Send(packet))
				{
					CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeArena);
				}
			}
		}
	}
	
	/// <summary>
	/// Compares the returned floor with the stored one without updating it. For example, with 4
	/// stored, a reply of 10 reports 4 and 10, a reply of 50 or more gives the sorry message, and a
	/// reply of 4 reports success.
	/// </summary>
	public void ZhuShouArenaTowerRet(CG_CmdPacket pPacket)
	{
		CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeArena);
		int iNowCeng = (int)pPacket.ReadSByte();
		if(m_iNowCeng != iNowCeng)
		{
			if(iNowCeng < MAX_ARENA_TOWER_COUNT)
			{
				IcMessageQueue.PushMessage(string.Format(Language.Get ("Msg_ZhuShouCeng"), m_iNowCeng, iNowCeng));
			}
			else
			{
				IcMessageQueue.PushMessage(string.Format(Language.Get ("Msg_SorryZhuShouCeng"), m_iNowCeng));
			}
		}
		else
		{
			IcMessageQueue.PushMessage(string.Format(Language.Get ("Msg_ZhuShouSucces"), iNowCeng));
		}
		IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ArenaTower;
		IcCommonUIManager.Instance.DeleteWindow("arenaTowerPanel");
		IcCommonUIManager.Instance.ShowWindow("activitypanel");
	}
	
	/// <summary>
	/// Layout is the command short, the subcommand byte, the floor as a byte, then ten servant ints
	/// padded with 0.
	/// </summary>
	public void SendChallengeArenaTower(int iCeng, List<int> pList)
	{
		//挑战的时候发送服务器
		CNet net = CGameWorld.GetApp().LoginNet;
		if (net != null)
		{
			CG_CmdPacket packet = net.BeginWrite();
			if (packet != null)
			{
				packet.WriteShort((short)EClientMapCmd.EMC_ArenaTower);
				packet.WriteByte((sbyte)EArenaTower.ECS_ArenaTower_Challenge);
				packet.WriteByte((sbyte)iCeng);
				for(int i=0;i<MAX_ARENA_TOWER_SERVANT_NUM;i++)
				{
					int k = 0;
					if(i < pList.Count)
					{
						k = pList[i];
					}
					packet.WriteInt(k);
				}
				if (net.Send(packet))
				{
					CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeArena);
				}
			}
		}
	}
	
	/// <summary>
	/// A non-success status shows its message and returns before any roster state changes.
	/// </summary>
	public void ChallengeArenaTowerRet(CG_CmdPacket pPacket)
	{
		CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeArena);
		EToClientMsg code = (EToClientMsg)pPacket.ReadSByte();
		if(code != EToClientMsg.Msg_Succes)
		{
			Language.ShowToClientMsg(code);
			return;
		}
		
		m_iTarServantCount = 0;								//个数
		m_iNowCeng = (int)pPacket.ReadSByte();				//当前自己所在的层数
		m_pTarLeader = null;
		// All ten slots are cleared and their ids read in order. Fight info follows each id of 1 or
		// more; one that produces no role is read into a bare role.
		for(int i=0;i<MAX_ARENA_TOWER_SERVANT_NUM;i++)
		{
			m_pTarServants[i] = null;
			short iMonsterId = pPacket.ReadShort();
			if(iMonsterId < 1)
			{
				continue;
			}
			IcRole pRole = CGameWorld.GetRoleManager().CreateArenaOpponent((int)iMonsterId);
			if (pRole != null) 
			{
				pRole.ReadDbFightInfo(pPacket);
				// Tagged as an opponent here; LoadOpponent re-tags it as a copy when it is placed.
				pRole.SetAttr((int)EPA.EPA_ARENA_ROLE_ROLE_TYPE, (int)EArenaRoleTypeFlag.EART_Opponent);
				m_pTarServants[i] = pRole;
				m_iTarServantCount++;
				if(m_pTarLeader == null)
				{
					// The first opponent created in slot order becomes the leader.
					m_pTarLeader = pRole;
				}
			}
			else
			{
				pRole = new IcRole();
				pRole.InitContainer(false);
				pRole.ReadDbFightInfo(pPacket);
			}
		}
		// The panel closes and the player's fight list is built before the scene change.
		IcArenaTowerPanel.Instance.OnClose();
		InitMyFightServantList();
		CGameWorld.GetSceneManager().ChangeToArenaTower();
	}
	
	/// <summary>
	/// Closes any pending wait and asks the player; confirming only pushes a notice.
	/// </summary>
	public void NoticeUpdateArenaTower()
	{
		//通知这序数据
		CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeArena);
		IcMessageBox.ShowMessage(Language.Get("Msg_AskIsShuaXinJingJiTa"), ClickUpdateArenaTower);
	}
	private void ClickUpdateArenaTower(object[] arg)
	{
		IcMessageQueue.PushMessage(Language.Get("Msg_ShuaXingJingJiTa"));
	}
	/// <summary>
	/// Out-of-range indexes are ignored; passing null empties the slot.
	/// </summary>
	public void SetMyServant(int iIndex, IcRole pRole)
	{
		if(iIndex < 0 || iIndex >= MAX_ARENA_TOWER_SERVANT_NUM)
		{
			return;
		}
		m_pMyServants[iIndex] = pRole;
	}
	
	
	//执行检查
	public void InitMyFightServantList()
	{
		m_pMyLeader = null;
		m_iMyServantCount = 0;
		CGameWorld.MainRole().ClearFightServant();
		for (int index = 0; index < MAX_ARENA_TOWER_SERVANT_NUM; ++index) 
		{
			if ( m_pMyServants[index] != null)
			{
				CGameWorld.MainRole().AddServantToFightList (m_pMyServants[index]);
				m_iMyServantCount ++;
				if(m_pMyLeader == null)
				{
					m_pMyLeader = m_pMyServants[index];
				}
			}
		}
	}

	/// <summary>
	/// i counts only placed opponents, so empty slots leave no gap in the formation. The roster
	/// count picks the odd or even layout.
	/// </summary>
	public void LoadOpponent(Vector3 bornpoint, Quaternion rotation, System.Action<IcRole> action) {
		int i = 0;
		bool bOdd = ((m_iTarServantCount % 2) == 0 ? false : true);
		for (int index = 0; index < MAX_ARENA_TOWER_SERVANT_NUM; ++index) 
		{
			IcRole opponent = m_pTarServants[index];
			if ( opponent!= null)
			{
				opponent.m_initPosition = GetRolePosition(bornpoint, false, i, bOdd);
				opponent.m_initRotation = rotation;
				opponent.SetAttr((int)EPA.EPA_ARENA_ROLE_ROLE_TYPE, (int)EArenaRoleTypeFlag.EART_Copy); // hide hp, mp
				CGameWorld.GetRoleManager().AddRole(opponent);
				if (action != null) {
					action(opponent);	
				}
				i++;
			}
		}
		// Re-arming this flag lets OnBattleRoleDead end the new fight.
		m_bBattleEnded = false;
	}
	
	public Vector3 GetRolePosition(Vector3 bornPoint, bool bMy, int iIndex, bool bOdd)
	{
		if(iIndex < 1 && bOdd)
		{
			return bornPoint;
		}
		Vector3 startPoint = (bMy ? new Vector3 (bornPoint.x + 7.0f, bornPoint.y, bornPoint.z - 3.0f) : new Vector3(bornPoint.x - 7.0f, bornPoint.y, bornPoint.z + 3.0f));
		Vector3 endPoint = (bMy ? new Vector3 (bornPoint.x - 3.0f, bornPoint.y, bornPoint.z + 7.0f) : new Vector3(bornPoint.x + 3.0f, bornPoint.y, bornPoint.z - 7.0f));
		float fFact = ((bOdd ? ((iIndex%2==0) ? (5.0f+iIndex/2) : (5.0f-(iIndex+1)/2)) : ((iIndex%2==0) ? 4.5f-iIndex/2 : (4.5f+(iIndex+1)/2)))/10.0f);
		return startPoint + (endPoint - startPoint)*fFact;
	}
	
	//启动倒计时
	public void StartCountdown() 
	{
		IcArenaFightUI ArenaFightUI = IcCommonUIManager.Instance.ArenaFightUI;
		if (null != ArenaFightUI) 
		{
			ArenaFightUI.SetFigntRole();
			ArenaFightUI.StartCountdown(LOSE_TIME, SetAutoFight, TimeOut);
		}
	}
	
	/// <summary>
	/// Applies the same auto-fight setting to the main role's fight servants and to every opponent.
	/// </summary>
	private void SetAutoFight(bool enable)
	{
		CGameWorld.MainRole().SetFightServantAutoFight(enable);
		for (int index = 0; index < MAX_ARENA_TOWER_SERVANT_NUM; ++index) 
		{
			IcRole opponent = m_pTarServants[index];
			if ( opponent!= null)
			{
				opponent.SetAutoFight(enable);
			}
		}
	}
	
	//出战角色死亡
	public void OnBattleRoleDead()
	{
		if (m_bBattleEnded)
		{
			return;
		}
		
		if (!CGameWorld.MainRole().IsHaveFightServantAlive())
		{
			SetFightingEnd(false);
		}
		else if (!IsHaveOpponentAlive())
		{
			SetFightingEnd(true);
		}
	}
	
	private bool IsHaveOpponentAlive()
	{
		for (int index = 0; index < MAX_ARENA_TOWER_SERVANT_NUM; ++index) 
		{
			IcRole opponent = m_pTarServants[index];
			if (null != opponent && opponent.IsAlive())
			{
				return true;
			}
		}
		return false;
	}
	
	void TimeOut() 
	{
		SetFightingEnd(false);
	}
	
	/// <summary>
	/// Auto fight and the countdown stop before the result is sent, and the flag is set last.
	/// </summary>
	public void SetFightingEnd(bool bWin)
	{
		SetAutoFight(false);
		if (IcCommonUIManager.Instance.ArenaFightUI != null) 
		{
			IcCommonUIManager.Instance.ArenaFightUI.StopCorout();
		}
		SendArenaTowerFightEnd(bWin);
		if (CGameWorld.IsGameOnline() && CGameWorld.GetMap() != null)
		{
			CGameWorld.GetMap().m_bShowReconnectWaitingUI = true;	//tmp record for reconnect
		}
		m_bBattleEnded = true;
	}
	
	/// <summary>
	/// Unlike the other requests, this one goes on the map connection. Layout is the command, the
	/// subcommand, a win byte, the floor, then ten servant data ids with 0 for empty slots.
	/// </summary>
	public void SendArenaTowerFightEnd(bool bWin)
	{
		CNet net = CGameWorld.GetApp().MapNet;
		if (net != null)
		{
			CG_CmdPacket packet = net.BeginWrite();
			if (packet != null)
			{
				packet.WriteShort((short)EClientMapCmd.EMC_ArenaTower);
				packet.WriteByte((sbyte)EArenaTower.ECS_ArenaTower_FightWin);
				packet.WriteByte((sbyte)(bWin? 1:0));
				packet.WriteByte((sbyte)m_iNowCeng);
				for(int i=0;i<MAX_ARENA_TOWER_SERVANT_NUM;i++)
				{
					int k = 0;
					if(m_pMyServants[i] != null)
					{
						k = m_pMyServants[i].m_iDataId;
					}
					packet.WriteInt(k);
				}
				
				if (net.Send(packet))
				{
					// Both reply flags and the award list are reset only on a successful send,
					// ready for the two replies.
					m_bChallengeLoginRet= false;
					m_bChallengeMapRet	= false;
					m_pAwardList.Clear();
					CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeArena);
				}
			}
		}
	}
	
	/// <summary>
	/// A non-zero first byte is read as a flag, not as a count. It is followed by two ints stored
	/// as item ids 1 and 16, then four short ids, each carrying an int amount only when it is above
	/// 0.
	/// </summary>
	public void ChallengeAwardTowerAward(CG_CmdPacket pPacket)
	{
		m_bChallengeMapRet = true;
		m_pAwardList.Clear();
		
		int iNum = (int)pPacket.ReadSByte();
		if(iNum != 0)
		{
			stItemInfo pInfo = new stItemInfo();
			pInfo.m_iItemId 	= 1;
			pInfo.m_iItemNum	= pPacket.ReadInt();
			m_pAwardList.Add(pInfo);
			
			pInfo = new stItemInfo();
			pInfo.m_iItemId 	= 16;
			pInfo.m_iItemNum	= pPacket.ReadInt();
			m_pAwardList.Add(pInfo);
			
			for(int i=0;i<MAX_ARENA_TOWER_AWARD_ITEM_NUM;i++)
			{
				int id = pPacket.ReadShort();
				if(id > 0)
				{
					pInfo = new stItemInfo();
					pInfo.m_iItemId = id;
					pInfo.m_iItemNum = pPacket.ReadInt();
					m_pAwardList.Add(pInfo);
				}
			}
		}
		if(m_bChallengeLoginRet)
		{
			OpenAwardUI();
		}
	}
	/// <summary>
	/// A loss closes the wait, clears the challenge role, hides the map window and shows the
	/// resurrect panel. A win waits for the award reply unless it has already arrived.
	/// </summary>
	public void ChallengeArenaTowerEndRet(CG_CmdPacket pPacket)
	{
		m_bChallengeLoginRet = true;
		bool bWin = (0 != pPacket.ReadSByte());
		m_iNowCeng = (int)pPacket.ReadSByte();
		if(!bWin)
		{
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeArena);
			ClearNowChallengeRole();
		}
		if(bWin)
		{
			if(m_bChallengeMapRet)
			{
				//竞技场打开
				OpenAwardUI();
			}
		}
		else
		{
			//竞技场打开失败对话框
			IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
			IcCommonUIManager.Instance.ShowWindow("resurrectpanel");
		}
	}
	/// <summary>
	/// Closes the pending wait, hides the map window and shows the success panel.
	/// </summary>
	private void OpenAwardUI()
	{
		CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeArena);
		IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ArenaTower;
		IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
		IcCommonUIManager.Instance.ShowWindow("fightSuccessPanel");
	}
}
