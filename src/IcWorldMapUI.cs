/*
 * Runs the world-map window. Start hides the land and map-info views, sets the team text and tip,
 * wires the buttons, replays any pending jump request, asks for guild city info, and registers
 * itself with IcCommonUIManager; OnDestroy removes that registration. Other code reaches it
 * through that manager and forwards server packets and open requests here, which pass to the child
 * views only when those are assigned. A wait flag pairs BeginWait with CloseWait, so the app's
 * world-map wait is only closed when one is open.
 */
using UnityEngine;

public class IcWorldMapUI : MonoBehaviour {

    [SerializeField]
    GameObject m_effectParent;
    [SerializeField]
    GameObject m_effectPrefab;
    [SerializeField]
    GameObject m_checkBox;
    [SerializeField]
    IcRichText m_teamText;
    
    [SerializeField]
    GameObject m_teamButton;

    [SerializeField]
    GameObject m_teamChild;

    [SerializeField]
    GameObject m_zhuHunButton;

    [SerializeField]
    IcMapInfoUI m_mapInfoUI;

    [SerializeField]
    IcworldLandUI m_worldLandUI;

    [SerializeField]
    UILabel m_tip;

    /// <summary>
    /// Set by BeginWait and cleared by CloseWait or the EndWait callback.
    /// </summary>
    bool m_bWaiting = false;

    [SerializeField]
    IcMapSaoDangUI m_saoDangUI;

    [SerializeField]
    IcMapSaoDangJieSuanUI m_saoDangJieSuanUI;

    [SerializeField]
    IcMiJingUI m_mijingUI;

    /// <summary>
    /// Size passed to the guide effect's SetEffect.
    /// </summary>
    int m_width = 170;
    int m_height = 60;
    /// <summary>
    /// Alternates on each checkbox click; starting true means the first click shows all levels.
    /// </summary>
    bool isTrue = true;
    //close button
    void ReturnToCity()
    {
        // Removes the window and the show-panel entry and then closes the map itself.
        IcCommonUIManager.Instance.DeleteWindow(IcUIDefine.WORLD_MAP_PANEL);
		CGameWorld.GetUIDataManager().CloseShowPanel(IcUIDefine.WORLD_MAP_PANEL);
        IcWorldMap.instance.Close();
    }

	// Use this for initialization
    void Start()
    {
		if (m_checkBox != null){
			UIEventListener.Get(m_checkBox).onClick = OnActivate;
		} 
        // Both child views start hidden; OpenLandByLvl turns the land view on when it is needed.
        m_worldLandUI.gameObject.SetActive(false);
        m_mapInfoUI.gameObject.SetActive(false);

        UpdateTeamText();
        InitButtons();

        SetTip();

        InitTrigger();
        CGameWorld.GetGuildDataManage().LookXinYangCityInfo();

        // Other code reaches this window through the manager; it is cleared again in OnDestroy.
        IcCommonUIManager.Instance.WorldMapUIManage = this;
    }

    // destroy
    void OnDestroy()
    {
        IcCommonUIManager.Instance.WorldMapUIManage = null;
    }

    void InitTrigger()
    {
        // Reads the one-time jump request set before the map opened; the request is reset at the
        // end so it runs only once.
        EMaterialDefault emtype = IcCommonUIManager.Instance.gotoTarget;
		switch (emtype) {
		case EMaterialDefault.EMD_MapDIffMode:
			int modifyMode = 1;
			IcworldLandUI modifyLand = WorldLandUI;
			if (modifyLand != null) {
				if(CGameWorld.GetApp().IsGameEditor())
				{
					// Inside the game editor the second argument is false, while a normal run
					// passes true.
					modifyLand.OpenLandByDir (modifyMode, false, 0, 0, 0);
				}
				else{
					modifyLand.OpenLandByDir (modifyMode, true, 0, 0, 0);
				}
			}
			break;
		case EMaterialDefault.EMD_DiffMap:
			int fightMapId = IcCommonUIManager.Instance.FightLandId;
			if (WorldLandUI != null) {
				if(CGameWorld.GetApp().IsGameEditor())
				{
					WorldLandUI.OpenLandByDir (fightMapId, false, 0, 0, 0);
				}
				else{
					// Only this case passes 1 as the last argument outside the editor; the others
					// pass 0.
					WorldLandUI.OpenLandByDir (fightMapId, true, 0, 0, 1);
				}
			}
			break;
		case EMaterialDefault.EMD_MiJingAward:
			if(WorldLandUI != null){
				stMiJingData data = CGameWorld.GetRoleManager().FindMiJing(CGameWorld.GetArenaDataManage().m_iNowMiJingId);
				if(data != null){
					int landid = data.iLandId;
					if(CGameWorld.GetApp().IsGameEditor())
					{
						WorldLandUI.OpenLandByDir (landid, false, 0, 0, 0);
					}
					else{
						WorldLandUI.OpenLandByDir (landid, true, 0, 0, 0);
					}
					// Selects the secret-realm entry after its land is opened, so the land must be
					// opened first.
					WorldLandUI.ClickMiJingIndex(data.iIndex);
				}
			}
			break;
		case EMaterialDefault.EMD_ChapterBox:
			stMapNodeTrace traceData = CGameWorld.MainRole().ChapterBox;
			if( traceData != null){
				WorldLandUI.OpenLandByDir(traceData.id, true, 0, 0, 0);
			}
			break;
		default:
			break;
		}
        // Cleared in every case, including the default, so a later opening of the map does not
        // repeat the jump.
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
    }

    public void SetGuideEffect()
    {
        if (m_effectPrefab == null || m_effectParent == null)
        {
            return;
        }

        // Each call adds a new copy of the effect at (253, 287, 0) with size 170 by 60.
        GameObject effectGo = CUtil.AddChild(m_effectParent, m_effectPrefab);
        effectGo.transform.localPosition = new Vector3(253, 287, 0);
        IcSelectedIdentificationUI selecteScript = effectGo.GetComponent<IcSelectedIdentificationUI>();
        selecteScript.SetEffect(m_width, m_height, 2);
    }

    //init button
    void InitButtons()
	{
        if (m_teamButton != null)
        {
            UIEventListener.Get(m_teamButton).onClick = TriggerTeamButton;
        }

        if (m_zhuHunButton != null)
        {
            UIEventListener.Get(m_zhuHunButton).onClick = TriggerZhuHunButton;
        }
    }


	void OnActivate(GameObject go)
	{
        if (isTrue)
        {
            IcWorldMap.instance.ShowAllLevel(true);
        }
        else
        {
            IcWorldMap.instance.ShowAllLevel(false);
        }
        // Flips after each click, so successive clicks alternate between showing and hiding all
        // levels.
        isTrue = !isTrue;
    }

    string TeamText
    {
        set
        {
            if (m_teamText != null)
            {
                m_teamText.text = value;
            }
        }
    }

    //update team update
    void UpdateTeamText()
    {
        // Unity's integer Range excludes the upper bound, so the shown number falls between 1 and
        // 15.
        int num = Random.Range(1, 16);

        TeamText = string.Format(Language.Get("FormatWaitTeamNum"), num);
    }

    //init team button
    void InitTeamButton()
    {
        if (m_teamButton != null)
        {
            UIEventListener.Get(m_teamButton).onClick = TriggerTeamButton;
        }
    }

    //trigger team button
    void TriggerTeamButton(GameObject go)
    {
		if (m_teamChild != null) {
			// Each click adds another copy of the team child under this window.
			GameObject child = CUtil.AddChild(gameObject, m_teamChild);
		}
    }

    //init zhuhun button
    void InitZhuHunButton()
    {
        if (m_zhuHunButton != null)
        {
            UIEventListener.Get(m_zhuHunButton).onClick = TriggerZhuHunButton;
        }
    }

    void TriggerZhuHunButton(GameObject go)
    {
        // Drops the world map from the show-panel list, closes the map, and then opens the role
        // panel.
        CGameWorld.GetUIDataManager().DeleteShowPanel(IcUIDefine.WORLD_MAP_PANEL);
        IcWorldMap.instance.Close();
        IcCommonUIManager.Instance.ShowWindow(IcUIDefine.ROLEPANEL, EWindowOpenType.EWT_None);
    }


    public IcMapInfoUI MapInfoUI
    {
        get
        {
            return m_mapInfoUI;
        }
    }

    #region update Friend

    public void FriendZhuZhanReturn(CG_CmdPacket pPacket)
    {
        if (null != m_mapInfoUI)
        {
            m_mapInfoUI.FriendZhuZhanReturn(pPacket);
        }
    }

    #endregion

    public IcworldLandUI WorldLandUI
    {
        get
        {
            return m_worldLandUI;
        }
    }

    public void OpenLandByLvl(int landId, int mode = 0, int lvl = -1)
    {
        if (m_worldLandUI != null)
        {
			// Turns the land view on before opening the land, since Start left it hidden.
			m_worldLandUI.gameObject.SetActive(true);

            m_worldLandUI.OpenLandByLvl(landId, mode, lvl);
        }
    }

    /// <summary>
    /// dir open
    /// </summary>
    public void OpenLandByDir(int landId, int mode = 0, int gp = 0)
    {
    }

    public void UpdateFromServer()
    {
        if (WorldLandUI != null)
        {
            WorldLandUI.UpdateFromServer();
        }
    }

    string Tip
    {
        set {
            if (m_tip != null)
            {
                m_tip.text = value;
            }
        }
    }

    void SetTip()
    {
        Tip = Language.Get("TextOpenMapInfo");
    }

    public void BeginWait()
    {
        m_bWaiting = true;
        // EndWait is handed to WaitStart as its callback.
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeWorldMap,EndWait);
    }

    public void CloseWait()
    {
        // Closes the app's wait only if this window opened one, so a repeated or stray call does
        // nothing to the app.
        if(m_bWaiting){
            CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeWorldMap);
        }
        m_bWaiting = false;
    }

    public void EndWait()
    {
        // 扫荡不好结算
        m_bWaiting = false;
        // Clears the flag before the message so a later CloseWait does not close the wait again.
        IcMessageQueue.PushMessage(Language.Get("TextSaoDangFail"));
    }

    public void ReadQuickFight(CG_CmdPacket pPacket)
    {
        if (m_saoDangUI != null)
        {
            m_saoDangUI.ReadQuickFight(pPacket);
        }
    }

    public void ReadMiJingSaoDang(int mijingId)
    {
        if (m_saoDangJieSuanUI != null)
        {
            m_saoDangJieSuanUI.gameObject.SetActive(true);

            m_saoDangJieSuanUI.SetMiJingSaoDangInfo(mijingId);
        }
    }

    public void SetFightMiJing( int iFightIdx )
    {
        if (m_mijingUI != null)
        {
            m_mijingUI.SetFightMijing(iFightIdx);
        }
    }


    public void UpdateMapInfoUI()
    {
        if (null != m_mapInfoUI)
        {
            m_mapInfoUI.UpdateInfo();
        }
    }

    public void SetXinYangCity()
    {
        // Looks up one fixed land id; if no land is found, nothing happens.
        IcWorldLand land = IcWorldMap.instance.SearchLand(33);
        if(land != null)
        {
            land.SetXinYangInfo();
        }
    }
}
