/*
 * Death panel that offers resurrection in place or back to city, plus shortcuts that go back to
 * city and then name a window to open. Start copies the app's role AI flag into the UI data
 * manager and switches role AI updating off. Every resurrect path switches it back on before
 * calling OnResurrect on the fighting role. The back-to-city click then routes by map type:
 * special maps set or show a follow-up window, while ordinary maps return to city. Resurrecting in
 * place closes this panel and restores the map window.
 */
using UnityEngine;

public class IcResurrePanel : MonoBehaviour {
	// 回城复活按钮
	[SerializeField]
	private GameObject m_backToCityButton = null;
	
	// 原地复活按钮
	[SerializeField]
	private GameObject m_bakcToLocalButton = null;
	
	[SerializeField]
	private GameObject m_zhuZhaoButton = null;
	
	[SerializeField]
	private GameObject m_roleButton = null;
	
	[SerializeField]
	private GameObject m_prepareButton = null;
	
	// Use this for initialization
	void Start() {
		// The old flag is saved before it is cleared; reversing these two lines would always store
		// false.
		CGameWorld.GetUIDataManager().IsOpenUpdateUI = CGameWorld.GetApp().m_updateRoleAI;
		CGameWorld.GetApp().m_updateRoleAI = false;
		// 回城复活按钮
		if (m_backToCityButton == null || m_bakcToLocalButton == null) return;
		
		UIEventListener.Get(m_backToCityButton).onClick = BackToCity;
		
		// 原地复活按钮
		UIEventListener.Get(m_bakcToLocalButton).onClick = BackToLocal;
		
		// The strength buttons are wired only when both resurrect buttons exist, because Start
		// returns before this line otherwise.
		InitStrengthButtons();
	}
	
	// 回城
	private void BackToCity() {
		// Plain variant used by the strength buttons. It skips the map-type routing and returns to
		// city whenever a map is loaded.
		CGameWorld.GetApp().m_updateRoleAI = true;
		CGameWorld.FightRole().OnResurrect((int)(EResurrectionMode.EResurrectionMode_BackToCity));
		if (CGameWorld.GetMap() != null)
		{
			CGameWorld.GetSceneManager().ReturnToCity();
		}
	}
	
	// 回城
	private void BackToCity(GameObject go) {
		CGameWorld.GetApp().m_updateRoleAI = true;
		// Resurrection is requested before any routing. With no map loaded, nothing further
		// happens and this method closes nothing.
		CGameWorld.FightRole().OnResurrect((int)(EResurrectionMode.EResurrectionMode_BackToCity));
		if (CGameWorld.GetMap() != null){
			if (CGameWorld.GetMap().IsArenaMap()) {
				IcCommonUIManager.Instance.FightDeadChoose = "activitypanel";
				IcCommonUIManager.Instance.FightDeadChooseEnable = true;
				
				// Arena maps route to the activity panel, and map 2032 gets its own target instead
				// of the arena one.
				if (CGameWorld.GetMap().m_iId == 2032) {
					IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_LueDuoAward_FAIL;
				} else {
					IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_JinjiChang;
				}
			}else if (CGameWorld.GetMap().IsGuildLuanZhanMap()) {
				IcCommonUIManager.Instance.FightDeadChoose = "myguildpanel";
				IcCommonUIManager.Instance.FightDeadChooseEnable = true;
				IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_Guild_LuanZhan;
			}else if (CGameWorld.GetMap().IsYuanZhengMap()) {
				// Only this branch shows a window and deletes this panel itself. The other
				// special-map branches only record FightDeadChoose, FightDeadChooseEnable and
				// gotoTarget.
				IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_YuanZhengAward;
				IcCommonUIManager.Instance.ShowWindow("activitypanel");
				IcCommonUIManager.Instance.DeleteWindow("resurrectpanel");
			}else if (CGameWorld.GetMap().IsLouMap()) {
				//活动-->修炼洞穴
				IcCommonUIManager.Instance.FightDeadChoose = "activitypanel";
				IcCommonUIManager.Instance.FightDeadChooseEnable = true;
				IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ActivityShiLian;
			}else if (CGameWorld.GetMap().IsShiLianMap()) {
				//活动-->英雄试练场
				IcCommonUIManager.Instance.FightDeadChoose = "activitypanel";
				IcCommonUIManager.Instance.FightDeadChooseEnable = true;
				IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_HeroShiLian;
			}else if (CGameWorld.GetMap().IsGuildMap()) {
				//公会副本
				IcCommonUIManager.Instance.FightDeadChoose = "myguildpanel";
				IcCommonUIManager.Instance.FightDeadChooseEnable = true;
				IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_GuildFuBen;
			}else if(CGameWorld.GetMap().IsCourageSeaMap())//活动-->勇者之海
			{		
				IcCommonUIManager.Instance.FightDeadChoose = "activitypanel";
				IcCommonUIManager.Instance.FightDeadChooseEnable = true;
				IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_CourageSea;
				
			}else if(CGameWorld.GetMap().IsArenaTowerMap())
			{
				IcCommonUIManager.Instance.FightDeadChoose = "activitypanel";
				IcCommonUIManager.Instance.FightDeadChooseEnable = true;
				IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ArenaTower;
			}else {
				// Any other map returns straight to city.
				CGameWorld.GetSceneManager().ReturnToCity();
			}
		}
	}
	
	// 就地复活
	private void BackToLocal(GameObject go) {
		CGameWorld.GetApp().m_updateRoleAI = true;
		// Resurrects in the local mode, then ClosePanel restores the map window.
		CGameWorld.FightRole().OnResurrect((int)(EResurrectionMode.EResurrectionMode_Local));
		
		ClosePanel();
	}
	
	private void ClosePanel() {
		// The panel is deleted first. Then the map window of the current type is shown again, and
		// the fight message manager, if present, gets the resurrection event.
		IcCommonUIManager.Instance.DeleteWindow("resurrectpanel");

		// 显示地图面板
		IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
		
		if (IcCommonUIManager.Instance.FightUIMessageManage != null) {
			IcCommonUIManager.Instance.FightUIMessageManage.OnResurreEvent();
		}
	}
	
	/// <summary>
	/// 初始化按钮
	/// </summary>
	private void InitStrengthButtons() {
		// 招募按钮
		if (m_zhuZhaoButton != null) {
			UIEventListener.Get(m_zhuZhaoButton).onClick = TriggerZhuZhaoButton;
		}
		
		// 角色按钮
		if (m_roleButton != null) {
			UIEventListener.Get(m_roleButton).onClick = TriggerRoleButton;
		}
		
		// 准备按钮
		if (m_prepareButton != null) {
			UIEventListener.Get(m_prepareButton).onClick = TriggerPrepareButton;
		}
	}
	
	/// <summary>
	/// 招募按钮点击调用
	/// </summary>
	/// <param name="go"></param>
	private void TriggerZhuZhaoButton(GameObject go) {
		// 显示主界面
		BackToCity();
		
		// 跳转到卡牌
		IcCommonUIManager.Instance.FightDeadChoose = "makenewpanel";
		// The target window is recorded after BackToCity has already started the return to city.
		IcCommonUIManager.Instance.FightDeadChooseEnable = true;
	}
	
	/// <summary>
	/// 触发角色按钮点击回调
	/// </summary>
	/// <param name="go"></param>
	private void TriggerRoleButton(GameObject go) {
		// 显示主界面
		BackToCity();
		
		// 跳转到角色属性界面
		IcCommonUIManager.Instance.FightDeadChoose = "attributepanel";
		// Same pattern as the m_zhuZhaoButton handler, this time naming the attribute panel.
		IcCommonUIManager.Instance.FightDeadChooseEnable = true;
	}
	
	/// <summary>
	/// 触发准备按钮点击回调
	/// </summary>
	/// <param name="go"></param>
	private void TriggerPrepareButton(GameObject go) {
		// 显示主界面
		BackToCity();
		
		// 跳转到福利大厅
		IcCommonUIManager.Instance.FightDeadChoose = "lotterypanel";
		// Same pattern again, naming the lottery panel.
		IcCommonUIManager.Instance.FightDeadChooseEnable = true;
	}
}
