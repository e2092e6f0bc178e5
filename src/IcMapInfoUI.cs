/*
 * Shows one map's detail panel: its name, description, recommended power, stamina cost, runs left,
 * earned stars and star conditions, with buttons to fight, sweep or close. SetMapInfo stores the
 * map id and opens the panel. Every refresh path rereads that id's setting from the scene manager,
 * so SetMapInfo must come first. The fight button closes the world map only when the switch to the
 * map server returns true. The sweep button opens the sweep panel for the same setting.
 */
using UnityEngine;

public class IcMapInfoUI : MonoBehaviour
{
    #region 成员变量
    #region 序列化成员变量
    [SerializeField]
    private UILabel m_mapName;
    [SerializeField]
    private UILabel m_mapDesc;
    [SerializeField]
    private UILabel m_recomFight;
    [SerializeField]
    private UILabel m_tiLi;
    [SerializeField]
    private UILabel m_limitNum;
    [SerializeField]
    private UISprite[] m_stars = new UISprite[CMapDefine.MAX_MAP_STAR];
    [SerializeField]
    private UILabel[] m_starEvents = new UILabel[CMapDefine.MAX_STAR_EVENT];
    [SerializeField]
    private GameObject m_fightButton;
    [SerializeField]
    private GameObject m_saoDangButton;
    [SerializeField]
    private GameObject m_closeButton;
    [SerializeField]
    private IcMapSaoDangUI m_saoDangUI;
    #endregion

    /// <summary>
    /// Shared by every refresh and button handler; it stays 0 until SetMapInfo is called.
    /// </summary>
    private int m_mapId = 0;
    #endregion

    /// <summary>
    /// Handlers are wired in Start, and any button left unassigned in the inspector is skipped.
    /// </summary>
    void Start()
    {
        if (m_fightButton != null)
        {
            UIEventListener.Get(m_fightButton).onClick = OnTriggerFight;
        }
        if (m_saoDangButton != null)
        {
            UIEventListener.Get(m_saoDangButton).onClick = OnTriggerSaoDang;
        }
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnTriggerClose;
        }
    }

    #region 公共功能方法
    public void SetMapInfo(int mapId)
    {
        m_mapId = mapId;
        // The panel is shown before the refresh. If no setting exists for the id, UpdateInfo
        // returns early, so the panel opens with the labels of the previously shown map.
        gameObject.SetActive(true);
        UpdateInfo();
    }

    public void UpdateInfo()
    {
        IcMapSetting setting = CGameWorld.GetSceneManager().GetMapSetting(m_mapId);
        if (setting == null)
        {
            return;
        }

        SetText(m_mapName, setting.name);
        SetText(m_mapDesc, setting.mapDesc);
        SetText(m_recomFight, setting.recomFight.ToString());
        SetText(m_tiLi, setting.exhaustion.ToString());

        IcPlayer role = CGameWorld.MainRole();
        if (setting.limitNum > 0)
        {
            // Runs left are clamped at zero. With a limit of 5 and 7 runs used, it shows "0/5". A
            // limit of 0 or less blanks the label.
            int left = Mathf.Max(0, setting.limitNum - role.GetGuanNum((short)m_mapId));
            SetText(m_limitNum, string.Format("{0}/{1}", left, setting.limitNum));
        }
        else
        {
            SetText(m_limitNum, string.Empty);
        }

        int iStar = role.GetGuanStar((short)m_mapId);
        for (int i = 0; i < m_stars.Length; i++)
        {
            if (m_stars[i] != null)
            {
                // The first iStar sprites are lit. With 2 stars and 3 sprites, slots 0 and 1 get
                // SCORE_MAKE and slot 2 gets SCORE_LOSE.
                m_stars[i].spriteName = (i < iStar) ? IcWorldLevel.SCORE_MAKE : IcWorldLevel.SCORE_LOSE;
            }
        }

        for (int i = 0; i < m_starEvents.Length; i++)
        {
            // Slots past the end of the setting's star-event array, and null entries, get empty
            // text. This lets the label count differ from the event count.
            stStarEvent pEvent = (i < setting.m_pStarEvent.Length) ? setting.m_pStarEvent[i] : null;
            SetText(m_starEvents[i], pEvent != null ? pEvent.GetName(setting) : string.Empty);
        }
    }

    /// <summary>
    /// After a sweep the runs left and the stamina change.
    /// </summary>
    public void UpdateCurrentMapInfo()
    {
        UpdateInfo();
    }

    /// <summary>
    /// A friend's assist state changed (the packet has been read up to here).
    /// </summary>
    public void FriendZhuZhanReturn(CG_CmdPacket pPacket)
    {
        // Nothing more is read from the packet; the whole panel is refreshed.
        UpdateInfo();
    }
    #endregion

    /// <summary>
    /// Labels not assigned in the inspector are skipped, so every caller can pass them without
    /// checks.
    /// </summary>
    private void SetText(UILabel label, string text)
    {
        if (label != null)
        {
            label.text = text;
        }
    }

    private void OnTriggerFight(GameObject go)
    {
        IcMapSetting setting = CGameWorld.GetSceneManager().GetMapSetting(m_mapId);
        if (setting == null)
        {
            return;
        }

        // The dungeon id is stored before the map switch is attempted, and it stays set even when
        // the switch returns false.
        IcCommonUIManager.Instance.DungeonId = setting.dungeonId;
        if (CGameWorld.GetSceneManager().ChangeToMapServer(m_mapId))
        {
            gameObject.SetActive(false);
            IcCommonUIManager.Instance.DeleteWindow(IcUIDefine.WORLD_MAP_PANEL);
            CGameWorld.GetUIDataManager().CloseShowPanel(IcUIDefine.WORLD_MAP_PANEL);
            IcWorldMap.instance.Close();
        }
    }

    private void OnTriggerSaoDang(GameObject go)
    {
        IcMapSetting setting = CGameWorld.GetSceneManager().GetMapSetting(m_mapId);
        // The sweep panel opens only when it is assigned and the world map's sweep check accepts
        // this setting.
        if (m_saoDangUI == null || !IcWorldMap.instance.CheckSaoDangDungeon(setting))
        {
            return;
        }

        m_saoDangUI.gameObject.SetActive(true);
        m_saoDangUI.SetMapSetting(setting);
    }

    private void OnTriggerClose(GameObject go)
    {
        gameObject.SetActive(false);
    }
}
