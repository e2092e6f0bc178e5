/*
 * Runs the activity panel: a row of five category tabs, each with its own page of activity
 * entries, plus the daily counters, level-limit labels and hint sprites shown for those entries.
 * On Start it registers itself as IcCommonUIManager.Instance.ActivityManage and subscribes
 * OnObjDelegate to onRole, and OnDestroy undoes both. InitTrigger then preselects a tab, and
 * sometimes an entry, from the shared gotoTarget. Entry clicks go through OnObjDelegate, which
 * checks level, opening state, counts and time windows before it opens a child panel, changes map
 * or sends a request. The child UI components it keeps are what later server callbacks such as
 * ReadQiYuan and AddRoleToFightList forward to, and Update refreshes the hint sprites whenever
 * m_tipRegulator reports ready.
 */
using UnityEngine;
using System;

public class IcActivityPanelManager : MonoBehaviour
{
	/// <summary>
	/// Starts an activity-type wait through the app and passes EndWait as its callback. When the
	/// app calls it back, the panel closes through ClosePanel.
	/// </summary>
	public void BeginWait()
	{
		CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeActivity,EndWait);
	}
	/// <summary>
	/// Ends the wait that BeginWait started. ReceTiaoZhan and CompoundPanel call this once their
	/// results have been handled.
	/// </summary>
	public void CloseWait()
	{
		CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeActivity);
	}
	void EndWait()
	{
		ClosePanel();
	}
	/// <summary>
	/// Closes the panel under the "activitypanel" key. RunToNpc also calls this before it starts
	/// navigation.
	/// </summary>
	void ClosePanel()
	{
		CGameWorld.GetUIDataManager().CloseGuideTipPanel("activitypanel");
	}
	DateTime m_servertime;
	/// <summary>
	/// Each of these holds the component of the last sub-panel of its kind that OnObjDelegate
	/// opened, and stays null until one opens. The forwarding methods near the end check for null
	/// before use. m_shiLianUI is set by both entry 7 and entry 8, so it refers to whichever of
	/// them opened last.
	/// </summary>
	IcActivityYuanZhengUI m_yuanZhengUI;
	IcActivityHeroUI m_shiLianUI;
	IcActivityQiYuanUI m_qiYuanUI;
	IcCourageSeaPanel m_courageSeaUI;
	
	public void TriggerActivityTiaoZhan(GameObject go)
	{
	}
	
	/// <summary>
	/// Reads nothing from the packet. It only ends the activity wait.
	/// </summary>
	public void ReceTiaoZhan(CG_CmdPacket pPacket)
	{
		CloseWait();
	}
	/// <summary>
	/// The GetComponentInChildren overload used here finds only active components, so a hidden
	/// TiaoZhan sub-panel is not updated.
	/// </summary>
	public void UpdateLueDuoList()
	{
		IcActivityTiaoZhanUI ui = base.GetComponentInChildren<IcActivityTiaoZhanUI>();
		if(ui != null)
		{
			ui.UpdateLueDuoList();
		}
	}
	/// <summary>
	/// SetTipN runs once here so the hints show straight away, and m_tipRegulator is created last.
	/// Update checks it for null, so no periodic refresh happens before Start has finished.
	/// </summary>
	void Start()
	{
		// SetTip writes this label only when the count is positive, so this zero-count text is
		// what stays on screen otherwise.
		HuSongTip = string.Format(Language.Get("FormatDaySurplus"), 0);
		CheckOpenYongQiZhiHai();
		IcCommonUIManager.Instance.ActivityManage = this;
		InitButtons();
		InitTrigger();
		SetTip();
		
		SetTipN();
		// OnDestroy must keep removing this handler. Otherwise the onRole delegate would go on
		// holding this destroyed panel.
		IcCommonUIManager.Instance.onRole += OnObjDelegate;
		m_tipRegulator = new IcRegulator(1f);
	}
	
	/// <summary>
	/// Shows or hides the courage tab button depending on whether that operation activity's UI is
	/// open. The null check uses the literal 4, which is the same slot as ACTIVITY_COURAGE_READ.
	/// </summary>
	void CheckOpenYongQiZhiHai()
	{
		if(IcOpActivityManager.IsOpenUI(EActivityUIType.EYongQiZhiHai))
		{
			if(m_selButtons[4]!=null)
			{
				m_selButtons[ACTIVITY_COURAGE_READ].SetActive(true);
			}
		}
		else
		{
			if(m_selButtons[4]!=null)
			{
				m_selButtons[ACTIVITY_COURAGE_READ].SetActive(false);
			}
		}
	}
	
	void OnDestroy()
	{
		IcCommonUIManager.Instance.onRole -= OnObjDelegate;
		IcCommonUIManager.Instance.ActivityManage = null;
	}
	/// <summary>
	/// Turns the jump target left in gotoTarget into a tab selection. Where a prefab or trigger is
	/// available, it also opens the entry through OnObjDelegate, so the same gates apply as for a
	/// real click. Any unlisted target selects the first tab.
	/// </summary>
	void InitTrigger()
	{
		// Only the YuanZhengAward and LueDuoAward OK/FAIL cases set this to false. They leave
		// gotoTarget set after this method returns, while every other case resets it to EMD_None.
		bool bClear = true;
		switch(IcCommonUIManager.Instance.gotoTarget)
		{
		case EMaterialDefault.EMD_ActivityHuSong:
			OnTriggerMenuActivity(m_selButtons[ACTIVITY_BUJI_HUODONG],ACTIVITY_BUJI_HUODONG);
			break;	
		case EMaterialDefault.EMD_Task:
			OnTriggerMenuActivity(m_selButtons[ACTIVITY_FUMO_ZHENGTU],ACTIVITY_FUMO_ZHENGTU);
			if(m_fumoPrefab != null)
			{
				OnObjDelegate(FUMO_ACTIVITY_NUM,m_fumoPrefab);
			}
			break;	
		case EMaterialDefault.EMD_ActivityTiaoZhan:
			OnTriggerMenuActivity(m_selButtons[ACTIVITY_BUJI_HUODONG],ACTIVITY_BUJI_HUODONG);
			if(m_lueduoPrefab != null)
			{
				OnObjDelegate(TIAOZHAN_ACTIVITY_NUM,m_lueduoPrefab);
			}
			break;	
		case EMaterialDefault.EMD_JinjiChang:
			OnTriggerMenuActivity(m_selButtons[ACTIVITY_JINJI_TUANZHAN],ACTIVITY_JINJI_TUANZHAN);
			if(m_jinJiChangPrefab != null)
			{
				OnObjDelegate(JINGJI_ACTIVITY_NUM,m_jinJiChangPrefab);
			}
			break;
		case EMaterialDefault.EMD_ActivityShiLian:
			OnTriggerMenuActivity(m_selButtons[ACTIVITY_FUMO_ZHENGTU],ACTIVITY_FUMO_ZHENGTU);
			if(m_shiLianPrefab != null)
			{
				OnObjDelegate(SHILIAN_ACTIVITY_NUM,m_shiLianPrefab);
			}
			break;
		case EMaterialDefault.EMD_Team:
			OnTriggerMenuActivity(m_selButtons[ACTIVITY_JINJI_TUANZHAN],ACTIVITY_JINJI_TUANZHAN);
			if(m_teamPrefab != null)
			{
				OnObjDelegate(TEAM_ACTIVITY_NUM,m_teamPrefab);
			}
			break;
		case EMaterialDefault.EMD_WorldBoss:
			OnTriggerMenuActivity(m_selButtons[ACTIVITY_JINJI_TUANZHAN],ACTIVITY_JINJI_TUANZHAN);
			break;
		case EMaterialDefault.EMD_YuanZhengAward:
			OnTriggerMenuActivity(m_selButtons[ACTIVITY_FUMO_ZHENGTU],ACTIVITY_FUMO_ZHENGTU);
			if(m_yuanZhengPrefab != null)
			{
				OnObjDelegate(YONGCHUANGLIANYU_ACTIVITY_NUM,m_yuanZhengPrefab);
			}
			bClear = false;
			break;
		case EMaterialDefault.EMD_LueDuoAward_OK:
		case EMaterialDefault.EMD_LueDuoAward_FAIL:
			OnTriggerMenuActivity(m_selButtons[ACTIVITY_BUJI_HUODONG],ACTIVITY_BUJI_HUODONG);
			if(m_lueduoPrefab != null)
			{
				OnObjDelegate(TIAOZHAN_ACTIVITY_NUM,m_lueduoPrefab);
			}
			bClear = false;
			break;
		case EMaterialDefault.EMD_HeroShiLian:
			OnTriggerMenuActivity(m_selButtons[ACTIVITY_HERO_SHILIAN],ACTIVITY_HERO_SHILIAN);
			break;
		case EMaterialDefault.EMD_YongChuangLianYu:
			OnTriggerMenuActivity(m_selButtons[ACTIVITY_FUMO_ZHENGTU],ACTIVITY_FUMO_ZHENGTU);
			if(m_yuanZhengPrefab != null)
			{
				OnObjDelegate(YONGCHUANGLIANYU_ACTIVITY_NUM,m_yuanZhengPrefab);
			}
			break;
		case EMaterialDefault.EMD_ShouHuNvShen:
			OnTriggerMenuActivity(m_selButtons[ACTIVITY_FUMO_ZHENGTU],ACTIVITY_FUMO_ZHENGTU);
			if(m_shouhuNvshenPrefab != null)
			{
				OnObjDelegate(SHOUHU_NVSHEN,m_shouhuNvshenPrefab);
			}
			break;
		case EMaterialDefault.EMD_HeroQiYuan:
			OnTriggerMenuActivity(m_selButtons[ACTIVITY_HERO_SHILIAN],ACTIVITY_HERO_SHILIAN);
			if(m_qiYuanPrefab != null)
			{
				OnObjDelegate(HEROQIYUAN_ACTIVITY_NUM,m_qiYuanPrefab);
			}
			break;
		case EMaterialDefault.EMD_Challenge:
			OnTriggerMenuActivity(m_selButtons[ACTIVITY_HERO_SHILIAN],ACTIVITY_HERO_SHILIAN);
			// Entry prefabs in this case and the two courage cases come from the
			// IcTriggerButtonEvent on the tab's entry object. If that component is missing, only
			// the tab switches.
			IcTriggerButtonEvent trigger = m_shiLianActivitys[(int)EHeroShiLianType.ETChallenge].GetComponent<IcTriggerButtonEvent>();
			if(null != trigger)
			{
				OnObjDelegate(SHISILIANMENG_ACTIVITY_NUM,trigger.GetPrefab());
			}
			break;
		case EMaterialDefault.EMD_CourageSea:
			OnTriggerMenuActivity(m_selButtons[ACTIVITY_COURAGE_READ],ACTIVITY_COURAGE_READ);
			IcTriggerButtonEvent trigger0 = m_courageReadActivitys[(int)EHeroShiLianType0.ETCourageSea].GetComponent<IcTriggerButtonEvent>();
			if(null != trigger0)
			{
				OnObjDelegate(COURAGE_SEA_ACTIVITY_NUM,trigger0.GetPrefab());
			}
			break;
		case EMaterialDefault.EMD_ArenaTower:
			OnTriggerMenuActivity(m_selButtons[ACTIVITY_COURAGE_READ],ACTIVITY_COURAGE_READ);
			IcTriggerButtonEvent trigger1 = m_courageReadActivitys[(int)EHeroShiLianType0.ETArenaTower].GetComponent<IcTriggerButtonEvent>();
			if(null != trigger1)
			{
				OnObjDelegate(ARENA_TOWER_ACTIVITY_NUM,trigger1.GetPrefab());
			}
			break;
		default:
			OnTriggerMenuActivity(m_selButtons[ACTIVITY_BUJI_HUODONG],ACTIVITY_BUJI_HUODONG);
			break;
		}
		if(bClear)
		{
			IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
		}
	}
	/// <summary>
	/// Listeners are wired only when the serialized array has exactly ACTIVITY_MAX_NUM (5) slots.
	/// Because the return comes first, a wrong length leaves the close button unwired as well. Each
	/// tab listener carries its loop index, which OnTriggerMenuActivity receives as iIndex, while
	/// the close button carries -1.
	/// </summary>
	void InitButtons()
	{
		if(m_selButtons.Length != ACTIVITY_MAX_NUM)
			return;
		for(int i = 0; i < ACTIVITY_MAX_NUM; ++i)
		{
			if(m_selButtons[i] != null)
				UIEventListener.Get(m_selButtons[i],i).onClickIndex = OnTriggerMenuActivity;
		}
		if(m_closeButton != null)
			UIEventListener.Get(m_closeButton,-1).onClick = OnTriggerCloseButton;
	}
	/// <summary>
	/// Moves the highlight sprite and effect under the clicked tab button and shows only that tab's
	/// page. m_selIndex starts at -1, so the first call always goes through, and clicking the
	/// current tab again does nothing. If either highlight sprite is missing, the method returns
	/// before m_selIndex changes.
	/// </summary>
	void OnTriggerMenuActivity(GameObject go,int iIndex)
	{
		if(iIndex < 0 || iIndex >= ACTIVITY_MAX_NUM)
			return;
		if(m_selBg == null || m_selEffect == null)
			return;
		if(iIndex == m_selIndex)
			return;
		
			m_selIndex = iIndex;
		// Reparenting makes the highlight follow the button. The local offsets and scale that
		// follow are relative to that button.
		m_selBg.cachedTransform.parent = go.transform;
		m_selBg.cachedTransform.localPosition = new Vector3(1,-42,0);
		m_selBg.cachedTransform.localScale = new Vector3(100,32,1);
		
		m_selEffect.cachedTransform.parent = go.transform;
		m_selEffect.cachedTransform.localPosition = new Vector3(0.5f,3,0);
		// If a page slot is null the method returns at that point, so pages after it keep their
		// previous active state.
		for(int i = 0; i < ACTIVITY_MAX_NUM; ++i)
		{
			if(m_selPanels[i] == null)
				return;
			if(i == m_selIndex)
			{
				if(!m_selPanels[i].activeSelf)
					m_selPanels[i].SetActive(true);
			}
			else
			{
				if(m_selPanels[i].activeSelf)
					m_selPanels[i].SetActive(false);
			}
		}
	}
	/// <summary>
	/// Removes the window from the common UI manager, then closes the show panel under the same
	/// key.
	/// </summary>
	void OnTriggerCloseButton(GameObject go)
	{
		IcCommonUIManager.Instance.DeleteWindow("activitypanel");
		CGameWorld.GetUIDataManager().CloseShowPanel("activitypanel");
	}
	/// <summary>
	/// Routes an entry index (0 to 19) to its action. Nothing runs while CGameWorld.CanClick is
	/// false. Most cases compare the role level with a limit, taken either from the role manager or
	/// from a literal. A role below the limit gets a message that includes the limit, and the case
	/// returns before anything opens. Index 19 and any other unlisted index fall to the default
	/// case, which just instantiates obj.
	/// </summary>
	void OnObjDelegate(int index,GameObject obj)
	{
		if(!CGameWorld.CanClick)
		{
			return;
		}
		if(index < 0 || index >= All_ACTIVITY_NUM)
			return;
		
		int levelLimit = 0;
		switch(index)
		{
		case TILI_ACTIVITY_NUM:
			TakeTiLi();
			break;	
		case TIAOZHAN_ACTIVITY_NUM:
			{
				levelLimit = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_ActivityTiaoZhan);
				if(CGameWorld.MainRole().GetLevel() < levelLimit)
				{
					IcMessageQueue.PushMessage(string.Format(Language.Get("Open_TiaoZhan_Level"),levelLimit));
					return;
				}
				AddNewChild(obj);
			}
			break;
		case HUSONG_ACTIVITY_NUM:
			
			
			{
				int level=CGameWorld.MainRole().GetLevel();
				levelLimit = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_ActivityHuSong);
				if(level < levelLimit)
				{
					IcMessageQueue.PushMessage(string.Format(Language.Get("Open_HuSong_Level"),levelLimit));
					return;
				}
				
				// When no free escort runs are left, a paid run is offered unless today's
				// purchases have reached the VIP maximum. The confirm callback CheckBuyHuSong
				// charges and then travels. With free runs left, the role travels at once.
				int huSongDoNum = CGameWorld.MainRole().GetDoEven(9, 1);
				if(huSongDoNum <= 0)
				{
					int maxUseNum = CGameWorld.MainRole().GetMaxUseNumByVipLvl(EUseNumType.HuSong);
					int nUseNum = CGameWorld.MainRole().GetUseNumByDay(EUseNumType.HuSong);
					if(nUseNum >= maxUseNum)
					{
						Language.ShowToClientMsg(EToClientMsg.Msg_Err_NoHuSong);
						return;
					}
					// The price is looked up from the number of uses already made today.
					// CheckBuyHuSong repeats the same lookup when the player confirms.
					int needMoney = CGameWorld.GetItemManager().GetUseNeedVipMoney(EUseNumType.HuSong,nUseNum);
					string strContent = string.Format(Language.Get("UseMoney_BuyHuSong"),needMoney);
					IcMessageBox.ShowMessage(strContent,CheckBuyHuSong);
					return;
				}
					SendGoToHuSong();
			}
			break;
		case JINGJI_ACTIVITY_NUM:
			levelLimit = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_JinjiChang);
			if(CGameWorld.MainRole().GetLevel() < levelLimit)
			{
				IcMessageQueue.PushMessage(string.Format(Language.Get("Open_JinJiChang_Level"),levelLimit));
				return;
			}
			AddNewChild(obj);
			break;	
		case FUMO_ACTIVITY_NUM:
			
			levelLimit = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_Task);
			if(CGameWorld.MainRole().GetLevel() < levelLimit)
			{
				IcMessageQueue.PushMessage(string.Format(Language.Get("Open_Task_Level"),levelLimit));
				return;
			}
			
			// With a current FuMo task (id above 0), a finished task is awarded and an unfinished
			// one is added. If either call returns false, the panel stays closed. With no current
			// task, the daily count must be positive.
			IcTask fumotask = CGameWorld.GetTaskManager().m_nowTasks[(int)ETaskType.ETT_FuMo];
			if(fumotask.m_id > 0)
			{
				// 可以立即完成
				if(fumotask.CheckFinished())
				{
					if(!CGameWorld.GetTaskManager().AwardFuMoTask(fumotask.m_id))
					{
						return;
					}
				}
				else if(!CGameWorld.GetTaskManager().AddFuMoTask(fumotask.m_id))
				{
					return;
				}
			}
			else
			{
				int doNum =  CGameWorld.MainRole().GetDoEven(8,3);
				if(doNum <= 0)
				{
					Language.ShowToClientMsg(EToClientMsg.Msg_Err_DayNoNum);
					return;
				}
			}
			AddNewChild(obj);
			break;
		case SHILIAN_ACTIVITY_NUM:
			levelLimit = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_ActivityShiLian);
			if(CGameWorld.MainRole().GetLevel() < levelLimit)
			{
				IcMessageQueue.PushMessage(string.Format(Language.Get("Open_ShiLian_Level"),levelLimit));
				return;
			}
			AddNewChild(obj);
			break;
		case BAOXIANG_ACTIVITY_NUM:
			
			levelLimit = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_ActivityBaoBox);
			int baoXiangLevel = CGameWorld.MainRole().GetLevel();
			if(baoXiangLevel < levelLimit)
			{
				IcMessageQueue.PushMessage(string.Format(Language.Get("Open_BaoXiang_Level"),levelLimit));
				return;
			}
			int baoXiangDoNum =  CGameWorld.MainRole().GetDoEven(9,8);
			if(baoXiangDoNum <= 0)
			{
				IcMessageQueue.PushMessage(Language.Get("TextDayNoBaoXiang"));
				return;
			}
			// Picks the map by level. At level 45 this gives EMT_Normal3, at 35 EMT_Normal2, and
			// below 30 EMT_Normal0. When offline, EMT_Normal0 is loaded whatever the level.
			int mapId = (int)EMapType.EMT_Normal0;			
			if(baoXiangLevel >= 40)
			{
				mapId = (int)EMapType.EMT_Normal3;
			}
			else if(baoXiangLevel >= 30)
			{
				mapId = (int)EMapType.EMT_Normal2;
			}
			else
			{
				mapId = (int)EMapType.EMT_Normal0;
			}
			if(CGameWorld.IsGameOnline())
			{
				CGameWorld.GetSceneManager().ChangeToMapServer(mapId);	
			}
			else
			{
				CGameWorld.GetSceneManager().ChangeToMap((int)EMapType.EMT_Normal0, false, false);
			}
			break;
		case WUGONGMAINYI_ACTVITY_NUM:
			levelLimit = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_HeroShiLian);
			if(CGameWorld.MainRole().GetLevel() < levelLimit)
			{
				IcMessageQueue.PushMessage(string.Format(Language.Get("Open_TieXue_Level"),levelLimit));
				return;
			}
			int doTieXueNum = CGameWorld.MainRole().GetDoEven(8,4);
			if(doTieXueNum <= 0)
			{
				IcMessageQueue.PushMessage(Language.Get("EToClientMsg_35"));
				return;
			}
			// AddNewChild returns null when the parent or the prefab is missing. In that case
			// m_shiLianUI keeps whatever it held before.
			GameObject tieXue = AddNewChild(obj);
			if(null != tieXue)
			{
				m_shiLianUI = tieXue.GetComponent<IcActivityHeroUI>();
				if(m_shiLianUI != null)
				{
					m_shiLianUI.SetBaseInfo((int)EHeroShiLianType.ETTieXueKuBaZhan);
				}
			}
			break;
		case MOFAMIANYI_ACTIVITY_NUM:
			levelLimit = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_HeroShiLian);
			if(CGameWorld.MainRole().GetLevel() < levelLimit)
			{
				IcMessageQueue.PushMessage(string.Format(Language.Get("Open_LieShou_Level"),levelLimit));
				return;
			}
			int lieShouDoNum =  CGameWorld.MainRole().GetDoEven(8,5);
			if(lieShouDoNum <= 0)
			{
				IcMessageQueue.PushMessage(Language.Get("EToClientMsg_35"));
				return;
			}
			// This entry is parented under m_mogongParent rather than m_activityParent.
			GameObject pLieShou = AddMoGongChild(obj);
			if(null != pLieShou)
			{
				m_shiLianUI = pLieShou.GetComponent<IcActivityHeroUI>();
				if(m_shiLianUI != null)
				{
					m_shiLianUI.SetBaseInfo((int)EHeroShiLianType.ETHuangBaoLieMingHun);
				}
			}
			break;
		case HEROQIYUAN_ACTIVITY_NUM:
			levelLimit = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_HeroQiYuan);
			if(CGameWorld.MainRole().GetLevel() < levelLimit)
			{
				IcMessageQueue.PushMessage(string.Format(Language.Get("Open_HeroQiYuan_Level"),levelLimit));
				return;
			}
			
			// The component is kept so that UpdateSelectQiYuan and ReadQiYuan can forward to it.
			m_qiYuanUI = AddNewChild(obj).GetComponent<IcActivityQiYuanUI>();
			break;
		case SHISILIANMENG_ACTIVITY_NUM:
			// Four checks run in order: at least 3 servants, the challenge UI being open, the
			// level limit, and IsChallengeTime. Only the first one that fails shows its message.
			if(CGameWorld.MainRole().GetServantCount() < 3)
			{
				IcMessageQueue.PushMessage(string.Format(Language.Get("FormatChallengeNeed"),3));
				return;
			}
			if(!IcOpActivityManager.IsOpenUI(EActivityUIType.EChallenge))
			{
				IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
				return;
			}
			levelLimit = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_Challenge);
			if(CGameWorld.MainRole().GetLevel() < levelLimit)
			{
				IcMessageQueue.PushMessage(string.Format(Language.Get("Open_Challenge_Level"),levelLimit));
				return;
			}
			if(!IsChallengeTime())
			{
				IcMessageQueue.PushMessage(Language.Get("TextNoChallengeTime"));
				return;
			}
			AddNewChild(obj);
			break;
		case YONGCHUANGLIANYU_ACTIVITY_NUM:
			if(!IcOpActivityManager.IsOpenUI(EActivityUIType.EYongChuangLianYu))
			{
				IcMessageQueue.PushMessage(Language.Get("Msg_GongNengWeiKaiFang"));
				return;
			}
				levelLimit = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_YongChuangLianYu);
				if(CGameWorld.MainRole().GetLevel() < levelLimit)
				{
					IcMessageQueue.PushMessage(string.Format(Language.Get("Open_YuanZheng_Level"),levelLimit));
					return;
				}
			
			m_yuanZhengUI = AddNewChild(obj).GetComponent<IcActivityYuanZhengUI>();
			break;
		case TEAM_ACTIVITY_NUM:
			levelLimit = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_Team);
			if(CGameWorld.MainRole().GetLevel() < levelLimit)
			{
				IcMessageQueue.PushMessage(string.Format(Language.Get("Open_Team_Level"),levelLimit));
				return;
			}
			AddNewChild(obj);
			break;
		case WORLDBOSS01_ACTIVITY_NUM:
			if(!IcOpActivityManager.IsOpenUI(EActivityUIType.EWorldBoss))
			{
				IcMessageQueue.PushMessage(Language.Get("Msg_GongNengWeiKaiFang"));
				return;
			}
			// Both world-boss entries use a fixed limit of 30, the same value SetTip shows.
			// IntoTuanZhan then checks the scheduled time window.
			levelLimit = 30;
			if(CGameWorld.MainRole().GetLevel() < levelLimit)
			{
				IcMessageQueue.PushMessage(string.Format(Language.Get("Open_WorldBoss_Level"),levelLimit));
				return;
			}
			IntoTuanZhan((int)ETuanZhanId.ETZ_WorldBoss);
			break;
		case WORLDBOSS02_ACTIVITY_NUM:
			levelLimit = 30;
			if(CGameWorld.MainRole().GetLevel() < levelLimit)
			{
				IcMessageQueue.PushMessage(string.Format(Language.Get("Open_GuoZhan_Level"),levelLimit));
				return;
			}
			IntoTuanZhan((int)ETuanZhanId.ETZ_JueRenZhiGuoZhan);
			break;
		case SHOUHU_NVSHEN:
			levelLimit = 35;
			if(CGameWorld.MainRole().GetLevel() < levelLimit)
			{
				IcMessageQueue.PushMessage(string.Format(Language.Get("Open_ShouHuNvShen_Level"),levelLimit));
				return;
			}
			TriggerShouHuNvShen();
			break;
		case COURAGE_SEA_ACTIVITY_NUM:
			levelLimit = 30;
			if(CGameWorld.MainRole().GetLevel() < levelLimit)
			{
				IcMessageQueue.PushMessage(string.Format(Language.Get("Open_CourageSea_Level"),levelLimit));
				return;
			}
			m_courageSeaUI = AddNewChild(obj).GetComponent<IcCourageSeaPanel>();
			break;
		case ARENA_TOWER_ACTIVITY_NUM:
			levelLimit = 50;
			if(CGameWorld.MainRole().GetLevel() < levelLimit)
			{
				IcMessageQueue.PushMessage(string.Format(Language.Get("Open_ArenaTower_Level"),levelLimit));
				return;
			}
			IcArenaTower.Instance.OpenArenaTower();
			break;
		case ZHANZHENG_ACTIVITY_NUM:
			levelLimit = CGameWorld.GetUIDataManager().GetTuanZhanLvl((int)ETuanZhanId.ETZ_ZhanZheng);
			if(CGameWorld.MainRole().GetLevel() < levelLimit)
			{
				IcMessageQueue.PushMessage(string.Format(Language.Get("Open_ZhanZheng_Level"),levelLimit));
				return;
			}
			// Instead of adding a child, this case removes the activity window and shows the
			// crystalContention window.
			IcCommonUIManager.Instance.DeleteWindow("activitypanel");
			IcCommonUIManager.Instance.ShowWindow("crystalContention",EWindowOpenType.EWT_None,false);
			break;
		default:	
			AddNewChild(obj);
			break;
		}
	}
	/// <summary>
	/// Instantiates the prefab under m_activityParent and records it as m_pNowParent, the last
	/// opened child, which GetChallengeUI reads. If either object is missing, it returns null and
	/// leaves m_pNowParent unchanged.
	/// </summary>
	GameObject AddNewChild(GameObject obj)
	{
		if(m_activityParent == null || obj == null)
			return null;
		m_pNowParent = CUtil.AddChild(m_activityParent,obj);
		return m_pNowParent;
	}
	/// <summary>
	/// Works like AddNewChild, but the new child goes under m_mogongParent.
	/// </summary>
	GameObject AddMoGongChild(GameObject obj)
	{
		if(m_activityParent == null || obj == null)
			return null;
		m_pNowParent = CUtil.AddChild(m_mogongParent,obj);
		return m_pNowParent;
	}
	
	/// <summary>
	/// Sends slot 0 between 12:00 and 14:00 and slot 1 between 18:00 and 20:00, both inclusive on
	/// the server clock. At 13:10, for example, the packed value 1310 falls in the first window, so
	/// slot 0 is sent. Outside both windows a message is shown, and leftTime is not used.
	/// </summary>
	void TakeTiLi()
	{
		int leftTime = 0;
		if(IsInLimitTime(1200,1400,out leftTime))
		{
			CGameWorld.GetRoleManager().SendGetFreeTiLi(0);
			return;
		}
		if(IsInLimitTime(1800,2000,out leftTime))
		{
			CGameWorld.GetRoleManager().SendGetFreeTiLi(1);
			return;
		}
		IcMessageQueue.PushMessage(Language.Get("TextNoGetTiLiTime"));
	}
	/// <summary>
	/// Returns true between 11:30 and 14:00 or between 20:30 and 23:00, inclusive, on the server
	/// clock. At 22:45 (2245) the second window matches; at 14:15 (1415) neither does.
	/// </summary>
	public static bool IsChallengeTime()
	{
		int leftTime = 0;
		if(IsInLimitTime(1130,1400,out leftTime))
		{
			return true;
		}
		if(IsInLimitTime(2030,2300,out leftTime))
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// Looks up the schedule for the given id, and does nothing if none is found. Inside the window
	/// it navigates through RunToNpc and sets BActivityWorldBoss, which happens for both ids that
	/// reach this method. Outside the window it shows the time left until the next start.
	/// </summary>
	void IntoTuanZhan(int iId)
	{
		stTuanZhanInfo pInfo = CGameWorld.GetSceneManager().FindTuanZhanInfo(iId);
		if(pInfo != null)
		{
			int leftTime = 0;
			if(IsInLimitTime(pInfo.iBeginTime,pInfo.iEndTime,out leftTime))
			{
				RunToNpc();
				CGameWorld.GetUIDataManager().BActivityWorldBoss = true;
			}
			else
			{
				IcMessageQueue.PushMessage(string.Format(Language.Get("TextLeftTime"),CUtil.GetChineseTime(leftTime,false)));
			}
		}
	}
	/// <summary>
	/// Times are packed as hour*100+minute on the server clock, so 13:05 is 1305. Both ends are
	/// inclusive, so a 1400 end still matches for all of 14:00. On a miss, leftTime is the seconds
	/// until the next start (tomorrow's once the window has passed), and 0 when the call returns true.
	/// </summary>
	static bool IsInLimitTime(int startTime,int endTime,out int leftTime)
	{
		leftTime = 0;
		DateTime now = CGameWorld.GetApp().GetServerTime();
		int hour = now.Hour;
		int munite = now.Minute;
		int value = hour*100 + munite;
		if(value >= startTime && value <= endTime)
		{
			return true;
		}
		if(value < startTime)
		{
			// For a start that is still ahead today: at 10:30 (1030) with start 1200, the result
			// is (12-10)*3600 + (0-30)*60 = 5400 seconds. The negative minute term borrows from
			// the hour term.
			leftTime = (startTime/100 - (value)/100)*3600 + (startTime%100 - value%100)*60;
		}
		else if(value > endTime)
		{
			// Adding 2400 counts up to tomorrow's start. At 21:30 (2130) with window 1200-1400,
			// the result is (36-21)*3600 + (0-30)*60 = 52200 seconds, which is 14.5 hours.
			leftTime =  ((startTime+2400)/100 - (value)/100)*3600 + ((startTime+2400)%100 - value%100)*60;
		}
		return false;
	}
	/// <summary>
	/// If the stored worldBoss info is missing or belongs to another boss, a request is sent and
	/// nothing is shown yet. Otherwise the panel opens and the stored info is cleared, so the next
	/// press sends the request again.
	/// </summary>
	void TriggerShouHuNvShen()
	{
		if(!IcOpActivityManager.IsOpenUI(EActivityUIType.EShouHuNvSheng))
		{
			IcMessageQueue.PushMessage(Language.Get("Msg_GongNengWeiKaiFang"));
			return;
		}
		CBigBossBaseInfo pInfo = IcCommonUIManager.Instance.worldBoss;
		if(pInfo == null || pInfo.m_iId != (int)EBigBossType.ETBBT_ShouHuNvShen)
		{
			CGameWorld.GetTeamManager().SendAddBigBoss((int)EBigBossType.ETBBT_ShouHuNvShen,0);
			return;
		}
		ShowNvShenPanel(pInfo);
		IcCommonUIManager.Instance.worldBoss = null;
	}
	
	/// <summary>
	/// Public so it can be called with info obtained elsewhere. It instantiates directly under
	/// m_activityParent without going through AddNewChild, so m_pNowParent is not changed.
	/// </summary>
	public void ShowNvShenPanel(CBigBossBaseInfo pInfo)
	{
		if(pInfo == null)
			return;
		if(m_shouhuNvshenPrefab != null)
		{
			GameObject pSelect = CUtil.AddChild(m_activityParent,m_shouhuNvshenPrefab);
			IcTeamSelectedUI pSelectUI = pSelect.GetComponent<IcTeamSelectedUI>();
			if(pSelectUI != null)
				pSelectUI.InitDate(true,pInfo,true);
		}
	}
	
	
	/// <summary>
	/// Returns false with num 0 for a null setting or once the used count has reached a positive
	/// limit. Otherwise it returns true with num = limit minus used; with limit 5 and 2 used, for
	/// example, that is true and 3. A limit of 0 or below skips the first check, so num can then
	/// come out zero or negative.
	/// </summary>
	bool IsHasUsedUPTime(IcMapSetting mapsetting,out int num)
	{
		num = 0;
		if(mapsetting == null)
			return false;

		if(mapsetting.limitNum > 0 && CGameWorld.MainRole().GetGuanNum((short)mapsetting.id) >= mapsetting.limitNum)
		{
			num = 0;
			return false;
		}		
		
		num = mapsetting.limitNum - CGameWorld.MainRole().GetGuanNum((short)mapsetting.id);
	
		return true;
	}
	/// <summary>
	/// These setter-only properties write to their labels only when the label is assigned. An
	/// unassigned label in the inspector is simply skipped.
	/// </summary>
	string ShiLianTip
	{
		set {
			if(m_shiLianTip != null)
			{
				m_shiLianTip.text = value;
			}
		}
	}
	string HuSongTip
	{
		set {
			if(m_huSongTip != null)
			{
				m_huSongTip.text = value;
			}
		}
	}
	string BaoXiangTip
	{
		set {
			if(m_baoXiangTip != null)
			{
				m_baoXiangTip.text = value;
			}
		}
	}
	/// <summary>
	/// Fills the counter and level-limit labels, and any null label is skipped. Start calls it, and
	/// it is public so it can be called again to refresh.
	/// </summary>
	public void SetTip()
	{
		int num = CGameWorld.MainRole().GetDoEven(8,6);
		if(num > 0)
		{
			ShiLianTip = string.Format(Language.Get("FormatDayResetMap"),num);
		}
		else
		{
			ShiLianTip = Language.Get("TextDayDoResetMap");
		}
		// Unlike the other counters, this label is left alone when the count is 0. It then keeps
		// the zero-count text set in Start.
		num = CGameWorld.MainRole().GetDoEven(9,1);
		if(num > 0)
		{
			HuSongTip = string.Format(Language.Get("FormatDaySurplus"),num);
		}
		num = CGameWorld.MainRole().GetDoEven(9,8);
		if(num > 0)
		{
			BaoXiangTip = string.Format(Language.Get("FormatDaySurplus"),num);
		}
		else
		{
			BaoXiangTip = Language.Get("TextDayNoBaoXiang");
		}
		num = CGameWorld.MainRole().GetDoEven(8,3);
		if(m_activityConditions[FUMO_ACTIVITY_NUM] != null)
		{
			if(num > 0)
			{
				m_activityConditions[FUMO_ACTIVITY_NUM].text = string.Format(Language.Get("FormatDaySurplus"),num);
			}
			else
			{
				m_activityConditions[FUMO_ACTIVITY_NUM].text = Language.Get("EToClientMsg_35");
			}
		}
		
		
		num =  CGameWorld.MainRole().GetDoEven(9,3);
		if(m_activityConditions[SHOUHU_NVSHEN] != null)
		{
			if(num > 0)
			{
				m_activityConditions[SHOUHU_NVSHEN].text = string.Format(Language.Get("FormatDaySurplus"),num);
			}
			else
			{
				m_activityConditions[SHOUHU_NVSHEN].text = Language.Get("EToClientMsg_35");
			}
		}
		int iCompoundNum = CGameWorld.MainRole().GetSaveAttr(12);
		// Takes the tens digit of saved attribute 12 away from 3. With 1234, for example, 34/10
		// gives 3 and num becomes 0, so the "no uses left" message is shown.
		num = (3-iCompoundNum%100/10);
		if(m_activityConditions[9] != null)
		{
			if(num > 0)
			{
				m_activityConditions[9].text = string.Format(Language.Get("FormatDaySurplus"),num);
			}
			else
			{
				m_activityConditions[9].text = Language.GetToClientMsg(EToClientMsg.Msg_Err_DayNoNum);
			}
		}
		
		num =  CGameWorld.MainRole().GetDoEven(8,4);
		if(m_activityConditions[WUGONGMAINYI_ACTVITY_NUM] != null)
		{
			System.DateTime now = CGameWorld.GetApp().GetServerTime();
			// DayOfWeek counts Sunday as 0 through Saturday as 6. This entry shows its counter on
			// Sunday, Monday, Wednesday and Friday, and the open-date text on every other day.
			int week = Convert.ToInt32(now.DayOfWeek);
			if(week != 0 && week != 1 && week != 3 && week != 5)
			{
				m_activityConditions[WUGONGMAINYI_ACTVITY_NUM].text = Language.Get("Open_Date_Zhan");
			}
			else
			{
				if(num > 0)
				{
					m_activityConditions[WUGONGMAINYI_ACTVITY_NUM].text = string.Format(Language.Get("FormatDaySurplus"),num);
				}
				else
				{
					m_activityConditions[WUGONGMAINYI_ACTVITY_NUM].text = Language.Get("EToClientMsg_35");
				}
			}

		}
		
		num =  CGameWorld.MainRole().GetDoEven(8,5);
		if(m_activityConditions[MOFAMIANYI_ACTIVITY_NUM] != null)
		{
			System.DateTime now = CGameWorld.GetApp().GetServerTime();
			int week = Convert.ToInt32(now.DayOfWeek);
			// This entry shows its counter on Sunday, Tuesday, Thursday and Saturday. The open
			// days overlap with the entry above only on Sunday.
			if(week != 0 && week != 2 && week != 4 && week != 6)
			{
				m_activityConditions[MOFAMIANYI_ACTIVITY_NUM].text = Language.Get("Open_Date_Gong");
			}
			else
			{
				if(num > 0)
				{
					m_activityConditions[MOFAMIANYI_ACTIVITY_NUM].text = string.Format(Language.Get("FormatDaySurplus"),num);
				}
				else
				{
					m_activityConditions[MOFAMIANYI_ACTIVITY_NUM].text = Language.Get("EToClientMsg_35");
				}
			}
		}
		
		SetWorldBossCondition();
		// Some limits are read from the role manager and others are literals. Those literals need
		// to stay in step with the limits OnObjDelegate checks.
		if(m_activityLimitLvls[TIAOZHAN_ACTIVITY_NUM] != null)
		{
			m_activityLimitLvls[TIAOZHAN_ACTIVITY_NUM].text = string.Format(Language.Get("FormatLvlOpen"),CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_ActivityTiaoZhan));
		}
		
		
		if(m_activityLimitLvls[BAOXIANG_ACTIVITY_NUM] != null)
		{
			m_activityLimitLvls[BAOXIANG_ACTIVITY_NUM].text = string.Format(Language.Get("FormatLvlOpen"),CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_ActivityBaoBox));
		}
		if(m_activityLimitLvls[4] != null)
		{
			m_activityLimitLvls[4].text = string.Format(Language.Get("FormatLvlOpen"),CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_Task));
		}
		if(m_activityLimitLvls[5] != null)
		{
			m_activityLimitLvls[5].text = string.Format(Language.Get("FormatLvlOpen"),CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_ActivityShiLian));
		}
		if(m_activityLimitLvls[7] != null)
		{
			m_activityLimitLvls[7].text = string.Format(Language.Get("FormatLvlOpen"),CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_HeroShiLian));
		}
		if(m_activityLimitLvls[8] != null)
		{
			m_activityLimitLvls[8].text = string.Format(Language.Get("FormatLvlOpen"),CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_HeroShiLian));
		}
		if(m_activityLimitLvls[9] != null)
		{
			m_activityLimitLvls[9].text = string.Format(Language.Get("FormatLvlOpen"),CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_HeroQiYuan));
		}
		
		if(m_activityLimitLvls[SHISILIANMENG_ACTIVITY_NUM] != null)
		{
			m_activityLimitLvls[SHISILIANMENG_ACTIVITY_NUM].text = string.Format(Language.Get("FormatLvlOpen"),CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_HeroShiLian));
		}
		if(m_activityLimitLvls[SHISILIANMENG_ACTIVITY_NUM] != null)
		{
			m_activityLimitLvls[SHISILIANMENG_ACTIVITY_NUM].text = string.Format(Language.Get("FormatLvlOpen"),CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_Challenge));
		}
		if(m_activityLimitLvls[YONGCHUANGLIANYU_ACTIVITY_NUM] != null)
		{
			m_activityLimitLvls[YONGCHUANGLIANYU_ACTIVITY_NUM].text = string.Format(Language.Get("FormatLvlOpen"),CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_YongChuangLianYu));
		}
		if(m_activityLimitLvls[WORLDBOSS01_ACTIVITY_NUM] != null)
		{
			m_activityLimitLvls[WORLDBOSS01_ACTIVITY_NUM].text = string.Format(Language.Get("FormatLvlOpen"),30);
		}		
		if(m_activityLimitLvls[WORLDBOSS02_ACTIVITY_NUM] != null)
		{
			m_activityLimitLvls[WORLDBOSS02_ACTIVITY_NUM].text = string.Format(Language.Get("FormatLvlOpen"),30);
		}
		if(m_activityLimitLvls[SHOUHU_NVSHEN] != null)
		{
			m_activityLimitLvls[SHOUHU_NVSHEN].text = string.Format(Language.Get("FormatLvlOpen"),35);
		}
		if(m_activityLimitLvls[HUSONG_ACTIVITY_NUM] != null)
		{
			m_activityLimitLvls[HUSONG_ACTIVITY_NUM].text = string.Format(Language.Get("FormatLvlOpen"),15);
		}
		if(m_activityLimitLvls[TEAM_ACTIVITY_NUM] != null)
		{
			m_activityLimitLvls[TEAM_ACTIVITY_NUM].text = string.Format(Language.Get("FormatLvlOpen"),30);
		}
		if(m_activityLimitLvls[JINGJI_ACTIVITY_NUM] != null)
		{
			m_activityLimitLvls[JINGJI_ACTIVITY_NUM].text = string.Format(Language.Get("FormatLvlOpen"),16);
		}
		
		if(m_activityLimitLvls[COURAGE_SEA_ACTIVITY_NUM] != null)
		{
			m_activityLimitLvls[COURAGE_SEA_ACTIVITY_NUM].text = string.Format(Language.Get("FormatLvlOpen"),30);
		}
		if(m_activityLimitLvls[ARENA_TOWER_ACTIVITY_NUM] != null)
		{
			m_activityLimitLvls[ARENA_TOWER_ACTIVITY_NUM].text = string.Format(Language.Get("FormatLvlOpen"),50);
		}
		if(m_activityLimitLvls[ZHANZHENG_ACTIVITY_NUM] != null)
		{
			m_activityLimitLvls[ZHANZHENG_ACTIVITY_NUM].text = string.Format(Language.Get("FormatLvlOpen"),40);
		}
	}
	/// <summary>
	/// Splits the packed hhmm times and pads the minutes to two digits. A begin time of 905, for
	/// example, is shown as 9 and "05", and an end time of 1930 as 19 and "30".
	/// </summary>
	void SetWorldBossCondition()
	{
		stTuanZhanInfo pTime = CGameWorld.GetSceneManager().FindTuanZhanInfo((int)ETuanZhanId.ETZ_WorldBoss);
		if(pTime != null)
		{
			if(m_activityConditions[WORLDBOSS01_ACTIVITY_NUM] != null)
			{
				m_activityConditions[WORLDBOSS01_ACTIVITY_NUM].text = string.Format(Language.Get("FormatDayOpen"),pTime.iBeginTime/100,string.Format("{0:D2}",pTime.iBeginTime%100),pTime.iEndTime/100,string.Format("{0:D2}",pTime.iEndTime%100));
			}
		}
		pTime = CGameWorld.GetSceneManager().FindTuanZhanInfo((int)ETuanZhanId.ETZ_JueRenZhiGuoZhan);
		if(pTime != null)
		{
			if(m_activityConditions[WORLDBOSS02_ACTIVITY_NUM] != null)
			{
				m_activityConditions[WORLDBOSS02_ACTIVITY_NUM].text = string.Format(Language.Get("FormatDayOpen"),pTime.iBeginTime/100,string.Format("{0:D2}",pTime.iBeginTime%100),pTime.iEndTime/100,string.Format("{0:D2}",pTime.iEndTime%100));
			}
		}
	}
	/// <summary>
	/// Refreshes the rune info on an active TiaoZhan child, then ends the activity wait.
	/// </summary>
	public void CompoundPanel()
	{
		IcActivityTiaoZhanUI ui = base.GetComponentInChildren<IcActivityTiaoZhanUI>();
		if(ui != null)
		{
			ui.UpdateFuWenInfo();
		}
		CloseWait();
	}
	/// <summary>
	/// Adds an effect instance to buji entry slot 0, 2 or 3 for indices 0, 3 and 4, using m_width
	/// by m_height. Indices 0 and 3 pass a third argument of 2, and index 4 passes 3. Any other
	/// index does nothing, and every call adds a new instance.
	/// </summary>
	public void SetEffect(int index)
	{
		if(m_effectPrefab == null)
			return;
		
		switch(index)
		{
			case TILI_ACTIVITY_NUM:
				if(m_buJiActivitys[0] != null)
				{
					GameObject pEffect = CUtil.AddChild(m_buJiActivitys[0],m_effectPrefab);
					IcSelectedIdentificationUI pSelect = pEffect.GetComponent<IcSelectedIdentificationUI>();
					pSelect.SetEffect(m_width,m_height,2);
				}
				break;	
			case JINGJI_ACTIVITY_NUM:
				if(m_buJiActivitys[2] != null)
				{
					GameObject pEffect = CUtil.AddChild(m_buJiActivitys[2],m_effectPrefab);
					IcSelectedIdentificationUI pSelect = pEffect.GetComponent<IcSelectedIdentificationUI>();
					pSelect.SetEffect(m_width,m_height,2);
				}
				break;
			case FUMO_ACTIVITY_NUM:
				if(m_buJiActivitys[3] != null)
				{
					GameObject pEffect = CUtil.AddChild(m_buJiActivitys[3],m_effectPrefab);
					IcSelectedIdentificationUI pSelect = pEffect.GetComponent<IcSelectedIdentificationUI>();
					pSelect.SetEffect(m_width,m_height,3);
				}
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// Forwards to an active IcTrialMain somewhere under this panel, if there is one.
	/// </summary>
	public void QuickShiLian(int low)
	{
		IcTrialMain pTrial = base.GetComponentInChildren<IcTrialMain>();
		if(pTrial != null)
		{
			pTrial.SetQuickShiLianEffect(low);
		}
	}
	/// <summary>
	/// Closes the panel and sets BActivityTuanZhan before looking up NPC 2028. If the lookup fails,
	/// the panel is still closed and the flag stays set, but no navigation target is given.
	/// </summary>
	void RunToNpc()
	{
		ClosePanel();
		CGameWorld.GetUIDataManager().BActivityTuanZhan = true;
		NpcPosInfoData npcs = CGameWorld.GetRoleManager().GetTaskNpcPos();
		if(npcs != null)
		{
			NPCPOSINFO pos;
			int jiluoNpcId = 2028;
			if(npcs.Get( jiluoNpcId,out pos))
			{
				IcNavigationSystem.SetTarget(pos);
			}
		}
	}
	IcRegulator m_tipRegulator;
	/// <summary>
	/// Once the regulator exists, the hint sprites are refreshed each time it reports ready.
	/// </summary>
	void Update()
	{
		if(m_tipRegulator!=null && m_tipRegulator.IsReady())
		{
			SetTipN();
		}
	}
	void SetTipN()
	{
		SetBuJiTip();
		SetFumoTip();
		SetHeroTip();
		SetJinjiTip();
	}
	/// <summary>
	/// The per-entry sprites are updated only when the category sprite is assigned.
	/// </summary>
	void SetBuJiTip()
	{
		if(m_activityClassifyTips[ACTIVITY_BUJI_HUODONG] != null)
		{
			m_activityClassifyTips[ACTIVITY_BUJI_HUODONG].enabled = CGameWorld.GetUIDataManager().IsContainBuJiTip();
			if(m_activityTips[TILI_ACTIVITY_NUM] != null)
			{
				m_activityTips[TILI_ACTIVITY_NUM].enabled = CGameWorld.GetUIDataManager().IsContainBuChongTiLi();
			}
			if(m_activityTips[TIAOZHAN_ACTIVITY_NUM] != null)
			{
				m_activityTips[TIAOZHAN_ACTIVITY_NUM].enabled = CGameWorld.GetUIDataManager().IsContainCanHeCheng();
			}
		}
	}
	
	void SetFumoTip()
	{
	}
	
	/// <summary>
	/// The category sprite and the QiYuan entry sprite both follow the same IsContainQiYuanTip
	/// result.
	/// </summary>
	void SetHeroTip()
	{
		if(m_activityClassifyTips[ACTIVITY_HERO_SHILIAN] != null)
		{
			m_activityClassifyTips[ACTIVITY_HERO_SHILIAN].enabled = CGameWorld.GetUIDataManager().IsContainQiYuanTip();
			if(m_activityTips[HEROQIYUAN_ACTIVITY_NUM] != null)
			{
				m_activityTips[HEROQIYUAN_ACTIVITY_NUM].enabled = CGameWorld.GetUIDataManager().IsContainQiYuanTip();
			}
			if(m_activityTips[SHISILIANMENG_ACTIVITY_NUM] != null)
			{
				m_activityTips[SHISILIANMENG_ACTIVITY_NUM].enabled = CGameWorld.GetUIDataManager().IsContainChallengeTip();
			}
		}
	}
	
	void SetJinjiTip()
	{
		if(m_activityClassifyTips[ACTIVITY_JINJI_TUANZHAN] != null)
		{
			bool bTuanZhan = CGameWorld.GetUIDataManager().IsContainJinjiTip();
			m_activityClassifyTips[ACTIVITY_JINJI_TUANZHAN].enabled = bTuanZhan;
			if(m_activityTips[WORLDBOSS01_ACTIVITY_NUM] != null)
			{
				m_activityTips[WORLDBOSS01_ACTIVITY_NUM].enabled = CGameWorld.GetUIDataManager().IsContainTuanZhan((int)ETuanZhanId.ETZ_WorldBoss);
			}
			if(m_activityTips[WORLDBOSS02_ACTIVITY_NUM] != null)
			{
				m_activityTips[WORLDBOSS02_ACTIVITY_NUM].enabled = CGameWorld.GetUIDataManager().IsContainTuanZhan((int)ETuanZhanId.ETZ_JueRenZhiGuoZhan);
			}
			if(m_activityTips[JINGJI_ACTIVITY_NUM] != null)
			{
				m_activityTips[JINGJI_ACTIVITY_NUM].enabled = CGameWorld.GetUIDataManager().IsContainJingjiChangTip();
			}
		}
	}
	
	public void UpdateYuanZhengInfo()
	{
		if(null != m_yuanZhengUI)
		{
			m_yuanZhengUI.UpdateLvlInfo();
		}
	}
	
	/// <summary>
	/// Sends the role to the last opened sub-panel that matches the selection type. Types not
	/// listed here are ignored, as are sub-panels that have not been opened.
	/// </summary>
	public void AddRoleToFightList(IcRole pRole,ESelectMecenaryType iType)
	{
		if(iType == ESelectMecenaryType.Type_YuanZheng)
		{
			if(null != m_yuanZhengUI)
			{
				m_yuanZhengUI.AddRoleToFightList(pRole);
			}
		}
		else if(iType == ESelectMecenaryType.Type_ShiLian)
		{
			if(null != m_shiLianUI)
			{
				m_shiLianUI.AddRoleToFightList(pRole);
			}
		}
		else if(iType == ESelectMecenaryType.Type_CourageSea)
        {
            if(null != m_courageSeaUI)
            {
                m_courageSeaUI.GetCourateSeaMecenaryOk(pRole);
            }
        }
	}
	
	public void ShowYuanZhengSelect()
	{
		if(null != m_yuanZhengUI)
		{
			m_yuanZhengUI.ShowYuanZhengSelect();
		}
	}
	
	public void UpdateSelectQiYuan()
	{
		if(null != m_qiYuanUI)
		{
			m_qiYuanUI.UpdateSelectedRole();
		}
	}
	
	/// <summary>
	/// The reads must follow the packet layout: a status byte first, then the type and used-count
	/// bytes, all signed. On a non-success status the message is shown and the rest of the packet
	/// is not read.
	/// </summary>
	public void ReadQiYuan(CG_CmdPacket pPacket)
	{
		EToClientMsg eType = (EToClientMsg)pPacket.ReadSByte();
		if(eType != EToClientMsg.Msg_Succes)
        {
            Language.ShowToClientMsg(eType);
            return;
        }
		int iType = pPacket.ReadSByte();
		int iUsed = pPacket.ReadSByte();
		if(null != m_qiYuanUI)
		{
			m_qiYuanUI.QiYuanReturn(iType,iUsed);
		}
	}
	/// <summary>
	/// Called when the player confirms the purchase message box, and it ignores ps. The cost is
	/// recomputed from today's use count. If TryUseVipMoney returns false, a gem error is shown and
	/// no travel happens.
	/// </summary>
	void CheckBuyHuSong(params object[] ps)
	{
		int nUseNum = CGameWorld.MainRole().GetUseNumByDay(EUseNumType.HuSong);
		int needMoney = CGameWorld.GetItemManager().GetUseNeedVipMoney(EUseNumType.HuSong,nUseNum);
		if(false == CGameWorld.MainRole().TryUseVipMoney(needMoney))
		{
			Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gem);
			return;
		}
		
		SendGoToHuSong();
	}
	/// <summary>
	/// Chooses the escort map by level: level 40 and above gives EMT_HuSong3, 30 to 39 gives
	/// EMT_HuSong2, and below 30 gives EMT_HuSong0. When online, the old fight data is saved before
	/// the server map change. When offline, the chosen map is loaded locally.
	/// </summary>
	void SendGoToHuSong()
	{
		int level=CGameWorld.MainRole().GetLevel();
		int mapId = (int)EMapType.EMT_HuSong0;
		if(level >= 40)
		{
			mapId = (int)EMapType.EMT_HuSong3;
		}
		else if(level >= 30)
		{
			mapId = (int)EMapType.EMT_HuSong2;
		}
		else
		{
			mapId = (int)EMapType.EMT_HuSong0;
		}
		if(CGameWorld.IsGameOnline())
		{
			IcCommonUIManager.Instance.SaveOldFightData(false);
			CGameWorld.GetSceneManager().ChangeToMapServer(mapId);	
		}
		else
		{
			CGameWorld.GetSceneManager().ChangeToMap(mapId, false, false);
		}
	}
	IcChallengePanel m_pChallenge;
	/// <summary>
	/// Fetches the component from m_pNowParent once and then reuses it. A destroyed component
	/// compares equal to null under Unity's equality, which causes a fresh fetch.
	/// </summary>
	public IcChallengePanel GetChallengeUI()
	{
		if(null == m_pNowParent)
		{
			return null;
		}
		if(null == m_pChallenge)
		{
			m_pChallenge = m_pNowParent.GetComponent<IcChallengePanel>();
		}
		return m_pChallenge;
	}
	
	public void CloseChallenge()
	{
		if(null != GetChallengeUI())
		{
			GetChallengeUI().ClosePanel();
		}
	}
	
	/// <summary>
	/// Tab indices. They index m_selButtons, m_selPanels and m_activityClassifyTips, all of which
	/// must have ACTIVITY_MAX_NUM (5) slots.
	/// </summary>
	private const int ACTIVITY_BUJI_HUODONG = 0;
    private const int ACTIVITY_FUMO_ZHENGTU = 1;
    private const int ACTIVITY_HERO_SHILIAN = 2;
    private const int ACTIVITY_JINJI_TUANZHAN = 3;
    private const int ACTIVITY_COURAGE_READ = 4;//勇气栏

    private const int ACTIVITY_MAX_NUM = 5;

    /// <summary>
    /// Entry indices. OnObjDelegate receives them, and they index m_activityLimitLvls,
    /// m_activityConditions and m_activityTips, which have All_ACTIVITY_NUM (20) slots.
    /// </summary>
    private const int TILI_ACTIVITY_NUM = 0;
    private const int TIAOZHAN_ACTIVITY_NUM = 1;
    private const int HUSONG_ACTIVITY_NUM = 2;
    private const int JINGJI_ACTIVITY_NUM = 3;
    private const int FUMO_ACTIVITY_NUM = 4;
    private const int SHILIAN_ACTIVITY_NUM = 5;
    private const int BAOXIANG_ACTIVITY_NUM = 6;

    private const int WUGONGMAINYI_ACTVITY_NUM = 7;
    private const int MOFAMIANYI_ACTIVITY_NUM = 8;
    private const int HEROQIYUAN_ACTIVITY_NUM = 9;
    private const int SHISILIANMENG_ACTIVITY_NUM = 10;
    private const int YONGCHUANGLIANYU_ACTIVITY_NUM = 11;

    private const int TEAM_ACTIVITY_NUM = 12;
    private const int WORLDBOSS01_ACTIVITY_NUM = 13;
    private const int WORLDBOSS02_ACTIVITY_NUM = 14;
    private const int SHOUHU_NVSHEN = 15;
    private const int COURAGE_SEA_ACTIVITY_NUM = 16;
    private const int ARENA_TOWER_ACTIVITY_NUM = 17;
    private const int ZHANZHENG_ACTIVITY_NUM = 18;
    private const int All_ACTIVITY_NUM = 20;
    /// <summary>
    /// Lengths of the per-tab entry-object arrays. InitTrigger and SetEffect index into these
    /// arrays.
    /// </summary>
    private const int BUJI_ACTIVITY_COUNT = 4;
    private const int FUMO_ACTIVITY_COUNT = 3;
    private const int SHILIAN_ACTIVITY_COUNT = 4;
    private const int TUANZHAN_ACTIVITY_COUNT = 4;
    private const int COURATE_ACTIVITY_COUNT = 4;
    [SerializeField]
    GameObject m_fumoPrefab;
    [SerializeField]
    GameObject m_jinJiChangPrefab;
    [SerializeField]
    GameObject m_shiLianPrefab;
    [SerializeField]
    GameObject m_teamPrefab;
    [SerializeField]
    GameObject m_yuanZhengPrefab;
    [SerializeField]
    GameObject m_lueduoPrefab;
    [SerializeField]
    GameObject m_shouhuNvshenPrefab;
    [SerializeField]
    GameObject m_qiYuanPrefab;
    /// <summary>
    /// Serialized arrays take their length from the inspector rather than from these initializers.
    /// InitButtons wires nothing unless this one has exactly 5 slots.
    /// </summary>
    [SerializeField]
    GameObject[]        m_selButtons = new GameObject[ACTIVITY_MAX_NUM];
    [SerializeField]
    GameObject[]        m_selPanels = new GameObject[ACTIVITY_MAX_NUM];
    [SerializeField]
    UISprite              m_selBg;
    [SerializeField]
    UISprite              m_selEffect;
    [SerializeField]
    GameObject          m_closeButton;
    [SerializeField]
    GameObject          m_activityParent;
    [SerializeField]
    GameObject          m_mogongParent;
    /// <summary>
    /// The last child created by AddNewChild or AddMoGongChild. It is not serialized.
    /// </summary>
    GameObject          m_pNowParent;
    [SerializeField]
    UILabel[]			m_activityLimitLvls = new UILabel[All_ACTIVITY_NUM];
    [SerializeField]
    UILabel[]			m_activityConditions = new UILabel[All_ACTIVITY_NUM];
    /// <summary>
    /// Set to -1 so that the first OnTriggerMenuActivity call never matches it.
    /// </summary>
    int                   m_selIndex = -1;
    [SerializeField]
    UILabel     m_shiLianTip;
    [SerializeField]
    UILabel     m_huSongTip;
    [SerializeField]
    UILabel     m_baoXiangTip;
    [SerializeField]
    GameObject[]			m_buJiActivitys = new GameObject[BUJI_ACTIVITY_COUNT];
    [SerializeField]
    GameObject[]			m_fuMoActivitys = new GameObject[FUMO_ACTIVITY_COUNT];
    [SerializeField]
    GameObject[]			m_shiLianActivitys = new GameObject[SHILIAN_ACTIVITY_COUNT];
    [SerializeField]
    GameObject[]			m_tuanZhanActivitys = new GameObject[TUANZHAN_ACTIVITY_COUNT];
    [SerializeField]
    GameObject[]			m_courageReadActivitys = new GameObject[COURATE_ACTIVITY_COUNT];

    /// <summary>
    /// The effect size that SetEffect passes to every highlight instance it creates.
    /// </summary>
    int m_width = 418;
    int m_height = 228;
    [SerializeField]
    GameObject  m_effectPrefab;
    [SerializeField]
    UISprite[]          m_activityClassifyTips = new UISprite[ACTIVITY_MAX_NUM];
    [SerializeField]
    UISprite[]          m_activityTips = new UISprite[All_ACTIVITY_NUM];
}
