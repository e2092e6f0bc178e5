/*
 * Drives the sweep dialog for one map. It shows the player's stamina against a cap of 100, the
 * stamina cost of the 1, 5 and 10 run buttons, and labels tied to VIP levels. On hard maps it
 * greys out buttons whose run count would pass the map's limit. SetMapSetting stores the map
 * setting that the cost labels, button states and sweep request read. A button click records its
 * run count, and after the world map's check the sweep request is sent. The server reply arrives
 * through ReadQuickFight, which hands the packet on to the result panel.
 */
using UnityEngine;

public class IcMapSaoDangUI : MonoBehaviour {

    #region 成员变量

    #region 序列化成员变量
    [SerializeField]
    private UIAtlas m_mapUIAtlas;

    /// <summary>
    /// Created in Start; Update refreshes the display only when it reports ready.
    /// </summary>
    private IcRegulator m_regulator;
    [SerializeField]
    private GameObject m_closeButton;

    [SerializeField]
    private GameObject m_saoDangOneButton;

    [SerializeField]
    private GameObject m_saoDangFiveButton;

    [SerializeField]
    private GameObject m_saoDangTenButton;

    [SerializeField]
    private GameObject m_addTiLiButton;

    private IcMapSetting m_mapSetting;

    [SerializeField]
    private UILabel m_allTili;

    [SerializeField]
    private UISlider m_tiliSlider;

    [SerializeField]
    private UISprite m_vip3;
    [SerializeField]
    private UILabel m_vip3Lab;
    [SerializeField]
    private UISprite m_vip5;
    [SerializeField]
    private UILabel m_vip5Lab;
    [SerializeField]
    private UILabel m_vip3Tip;

    /// <summary>
    /// Cost labels for the three buttons, in the order of m_saoDangTimes.
    /// </summary>
    [SerializeField]
    private UILabel[] m_xiaoHaoLabs = new UILabel[3];

    [SerializeField]
    private IcMapSaoDangJieSuanUI m_saoDangJieSuanUI;

    [SerializeField]
    private GameObject[] m_saoDangButtons = new GameObject[3];
    [SerializeField]
    private BoxCollider[] m_saoDangColliders = new BoxCollider[3];
    /// <summary>
    /// Run counts matched by index to m_saoDangButtons and m_saoDangColliders.
    /// </summary>
    private int[] m_saoDangTimes = { 1, 5, 10 };

    [SerializeField]
    private IcMapInfoUI m_mapInfoUI;


    [SerializeField]
    private GameObject m_guildTip;
    #endregion

    #region 非序列化成员变量
    /// <summary>
    /// Run count of the last clicked sweep button, read by OnTriggerEvent.
    /// </summary>
    private int m_iNum = 1;
    #endregion
    #endregion

	#region 私有函数
	void CacheAtlas()
	{
        if (m_mapUIAtlas != null)
        {
            CGameWorld.GetUIDataManager().SetAtlas(m_mapUIAtlas);
        }
	}
    #endregion
    #region 生命周期函数

	void Start()
	{
        InitButtons();
        m_regulator = new IcRegulator(1);
	}

    private void InitButtons()
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnTriggerCloseButton;
        }
        if (m_saoDangOneButton != null)
        {
            UIEventListener.Get(m_saoDangOneButton).onClick = OnTriggerSaoDangOneButton;
        }
        if (m_saoDangFiveButton != null)
        {
            UIEventListener.Get(m_saoDangFiveButton).onClick = OnTriggerSaoDangFiveButton;
        }
        if (m_saoDangTenButton != null)
        {
            UIEventListener.Get(m_saoDangTenButton).onClick = OnTriggerSaoDangTenButton;
        }
        if (m_addTiLiButton != null)
        {
			UIEventListener.Get(m_addTiLiButton).onClick = TriggerAddTiLiButton;
        }
    }
    #endregion

    #region Unity回调函数


	void TriggerAddTiLiButton(GameObject go)
	{
		if(IcCommonUIManager.Instance.TextEffectUIManage != null)
		{
			IcCommonUIManager.Instance.TextEffectUIManage.SetAddStuff(EGemBuyType.Tili);
		}
	}

    void OnTriggerCloseButton(GameObject go)
    {
        this.gameObject.SetActive(false);
    }

    void OnTriggerSaoDangOneButton(GameObject go)
    {
        m_iNum = 1;
        OnTriggerEvent();
    }

    void OnTriggerSaoDangFiveButton(GameObject go)
    {
        m_iNum = 5;
        OnTriggerEvent();
    }

    void OnTriggerSaoDangTenButton(GameObject go)
    {
        m_iNum = 10;
        OnTriggerEvent();
    }

    private void OnTriggerEvent()
    {
        // Clicks are ignored while the game world disallows them.
        if (!CGameWorld.CanClick)
        {
            return;
        }
        if (m_iNum != 1 && m_iNum != 5 && m_iNum != 10)
        {
            return;
        }
        // The world map checks the sweep before the request is sent. Clearing the secret realm id
        // makes the result panel's close handler look up id 0.
        if (IcWorldMap.instance.CheckSaoDangDungeon(m_mapSetting, m_iNum))
        {
            IcWorldMap.instance.SendSaoDangDungeon(m_mapSetting.id, m_iNum);
            CGameWorld.GetArenaDataManage().m_iNowMiJingId = 0;
        }
    }
    #endregion

    #region public方法
    /// <summary>
    /// The setting is stored before the helpers below run, because SetXiaoHaoTip and SetModeEffect
    /// read it.
    /// </summary>
    public void SetMapSetting(IcMapSetting setting)
    {
        CacheAtlas();
        m_mapSetting = setting;
        SetVip();
        SetTiLi();
        SetXiaoHaoTip();
        SetModeEffect();
    }

    private string TiLiRate
    {
        set
        {
            if (m_allTili != null)
            {
                m_allTili.text = value;
            }
        }
    }

    private float TiLiSlider
    {
        set
        {
            if (m_tiliSlider != null)
            {
                m_tiliSlider.sliderValue = value;
            }
        }
    }

    public void SetTiLi()
    {
        int allTilli = CGameWorld.MainRole().GetSaveAttr((int)stPtyBaseInfo.RA_Tili);
        // Stamina is shown against a fixed 100: 45 gives a slider value of 0.45 and the text
        // 45/100.
        TiLiSlider = allTilli / 100f;
        TiLiRate = string.Format("{0}/{1}", allTilli, 100);
    }

    private void SetVip()
    {
        if (m_vip3 == null || m_vip3Lab == null || m_vip5 == null || m_vip5Lab == null || m_vip3Tip == null)
        {
            return;
        }
        int vipLvl = CGameWorld.MainRole().GetVipLv();
        // Below VIP 3 the sprite shows and the label hides; from 3 on it is the reverse. The VIP 5
        // pair follows the same rule at level 5.
        bool bShow = vipLvl < 3 ? false : true;
        m_vip3.enabled = !bShow;
        m_vip3Lab.enabled = bShow;

        bShow = vipLvl < 5 ? false : true;
        m_vip5.enabled = !bShow;
        m_vip5Lab.enabled = bShow;

    }

    private void SetXiaoHaoTip()
    {
        if (m_mapSetting == null)
        {
            return;
        }
        eDungeonDifficulty mode = m_mapSetting.dungeonDifficulty;
        // Costs scale with the run counts. Simple maps charge 5 per run (5, 25, 50) and other
        // difficulties 10 per run (10, 50, 100).
        if (mode == eDungeonDifficulty.simple)
        {
            for (int i = 0; i < 3; i++)
            {
                if (m_xiaoHaoLabs[i] != null)
                {
                    if (i == 0)
                    {
                        m_xiaoHaoLabs[i].text = string.Format(Language.Get("Map_XiaoHao_TiLi"), 5);
                    }
                    else
                    {
                        m_xiaoHaoLabs[i].text = string.Format(Language.Get("Map_XiaoHao_TiLi"), 25 * i);
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < 3; i++)
            {
                if (m_xiaoHaoLabs[i] != null)
                {
                    if (i == 0)
                    {
                        m_xiaoHaoLabs[i].text = string.Format(Language.Get("Map_XiaoHao_TiLi"), 10);
                    }
                    else
                    {
                        m_xiaoHaoLabs[i].text = string.Format(Language.Get("Map_XiaoHao_TiLi"), 50 * i);
                    }
                }
			}
        }
    }

    /// <summary>
    /// One packet serves both steps: the status byte is read first, and the rest is parsed by the
    /// result panel only on success. The map info is refreshed whatever the outcome.
    /// </summary>
    public void ReadQuickFight(CG_CmdPacket pPacket)
    {
        if (m_saoDangJieSuanUI != null)
        {
            if (ReadQuickFightSuccess(pPacket))
            {
                m_saoDangJieSuanUI.gameObject.SetActive(true);
                this.gameObject.SetActive(false);
                m_saoDangJieSuanUI.SetSaoDangInfo(pPacket);
            }
        }
        if (m_mapInfoUI != null)
        {
            m_mapInfoUI.UpdateCurrentMapInfo();
        }
    }

    private bool ReadQuickFightSuccess(CG_CmdPacket pPacket)
    {
        // Consumes the leading status byte, so the packet is positioned at the reward data when
        // true is returned.
        EToClientMsg cm = (EToClientMsg)pPacket.ReadSByte();
        if (cm == EToClientMsg.Msg_Succeed)
        {
            return true;
        }
        switch (cm)
        {
            case EToClientMsg.Msg_Err_FullBag:
            case EToClientMsg.Msg_Err_FullHeroList:
                // The full bag or full hero list tip appears only when the tip object is assigned.
                // All other errors get the generic client message.
                if (m_guildTip != null && IcCommonUIManager.Instance.TextEffectUIManage != null)
				{

						IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(Language.GetToClientMsg(cm), "worldmapui", EMaterialDefault.EMD_Back);

				}

                break;
            default:
                Language.ShowToClientMsg(cm);
                break;
        }
        return false;
    }
    #endregion


	/// <summary>
	/// While the dialog is active, this repeats the stamina refresh of SetTiLi and re-evaluates the
	/// button states each time the regulator is ready.
	/// </summary>
	void Update()
	{
		if(m_regulator != null && m_regulator.IsReady())
		{
			int allTilli = CGameWorld.MainRole().GetSaveAttr((int)stPtyBaseInfo.RA_Tili);
			TiLiSlider = allTilli / 100f;
			TiLiRate = string.Format("{0}/{1}", allTilli, 100);
			
			SetModeEffect();
		}
	}

	private void SetModeEffect()
	{
		if(m_mapSetting == null)
		{
			return;
		}
		// On hard maps a button is disabled when the cleared count plus its run count exceeds the
		// limit. E.g. with limit 10 and 6 cleared, only the 1 run button stays active (6 + 5 = 11
		// > 10).
		if(m_mapSetting.dungeonDifficulty == eDungeonDifficulty.hard)
		{
			int finNum = CGameWorld.MainRole().GetGuanNum((short)(m_mapSetting.id));
			for(int i = 0; i < 3; ++i)
			{
				// A missing button or collider stops the loop, leaving the later buttons
				// unchanged.
				if(m_saoDangButtons[i] == null || m_saoDangColliders[i] == null)
				{
					return;
				}
				if(finNum + m_saoDangTimes[i] > m_mapSetting.limitNum)
				{
					CGameWorld.GetUIDataManager().SetSpritesAtlas(m_saoDangButtons[i], true);
					m_saoDangColliders[i].enabled = false;
				}
				else
				{
					CGameWorld.GetUIDataManager().SetSpritesAtlas(m_saoDangButtons[i], false);
					m_saoDangColliders[i].enabled = true;
				}
			}
		}
		else
		{
			// Other difficulties re-enable the buttons with no limit check.
			for(int i = 0; i < 3; ++i)
			{
				if(m_saoDangButtons[i] == null || m_saoDangColliders[i] == null)
				{
					return;
				}
				CGameWorld.GetUIDataManager().SetSpritesAtlas(m_saoDangButtons[i], false);
				m_saoDangColliders[i].enabled = true;
			}
		}
	}
}
