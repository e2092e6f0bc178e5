using UnityEngine;

/// <summary>
/// One stage button of a land page (IcworldLandUI) or of the courage-sea map (IcCourageSeaPanel):
/// its number, name, stars, lock and selection marks. A click opens the stage's info panel on the
/// world map, or the courage-sea stage through its panel.
/// </summary>
public class IcWorldLevelUI : MonoBehaviour
{
    #region 成员变量
    #region 序列化成员变量
    [SerializeField]
    private UILabel m_index;
    [SerializeField]
    private UILabel m_name;
    [SerializeField]
    private UISprite[] m_stars = new UISprite[CMapDefine.MAX_MAP_STAR];
    [SerializeField]
    private GameObject m_lockIcon;
    [SerializeField]
    private GameObject m_selLeftBg;
    [SerializeField]
    private GameObject m_selRightBg;
    #endregion

    private int m_mapId = 0;
    // 勇气之海关卡, null for a world-map stage
    private stCourageInfo m_courageInfo = null;
    #endregion

    #region Get/Set方法
    public bool SelLeftBgEnable
    {
        set
        {
            if (m_selLeftBg != null)
            {
                m_selLeftBg.SetActive(value);
            }
        }
    }

    public bool SelRightBgEnable
    {
        set
        {
            if (m_selRightBg != null)
            {
                m_selRightBg.SetActive(value);
            }
        }
    }

    private bool Locked
    {
        set
        {
            if (m_lockIcon != null)
            {
                m_lockIcon.SetActive(value);
            }
        }
    }
    #endregion

    void Start()
    {
        UIEventListener.Get(gameObject).onClick = OnClickLevel;
    }

    #region 公共功能方法
    /// <summary>
    /// Shows a world-map stage: its 1-based number on the land, its short name and its stars.
    /// </summary>
    public void UpdateInfo(int mapId, int index)
    {
        m_mapId = mapId;
        m_courageInfo = null;
        Locked = false;

        if (m_index != null)
        {
            m_index.text = index.ToString();
        }

        IcMapSetting setting = CGameWorld.GetSceneManager().GetMapSetting(mapId);
        if (m_name != null && setting != null)
        {
            m_name.text = setting.trimName;
        }

        SetStar(CGameWorld.MainRole().GetGuanStar((short)mapId));
    }

    public void SetLockIcon()
    {
        Locked = true;
    }

    /// <summary>
    /// Shows a courage-sea stage; the current stage is marked selected and later stages locked.
    /// </summary>
    public void UpdateCourageInfo(stCourageInfo info, int iNowGuan, bool bLock)
    {
        if (info == null)
        {
            return;
        }

        m_courageInfo = info;
        m_mapId = info.m_iMapId;
        Locked = bLock;

        if (m_index != null)
        {
            m_index.text = info.m_iId.ToString();
        }

        IcMapSetting setting = CGameWorld.GetSceneManager().GetMapSetting(info.m_iMapId);
        if (m_name != null && setting != null)
        {
            m_name.text = setting.trimName;
        }

        bool current = (info.m_iId - 1 == iNowGuan);
        SelLeftBgEnable = current;
        SelRightBgEnable = current;
        SetStar(0);
    }
    #endregion

    // Stars 0..3: the first star sprites are filled (IcWorldLevel.SCORE_MAKE), the rest empty.
    private void SetStar(int iStar)
    {
        for (int i = 0; i < m_stars.Length; i++)
        {
            if (m_stars[i] != null)
            {
                m_stars[i].spriteName = (i < iStar) ? IcWorldLevel.SCORE_MAKE : IcWorldLevel.SCORE_LOSE;
            }
        }
    }

    private void OnClickLevel(GameObject go)
    {
        if (m_courageInfo != null)
        {
            IcCourageSeaPanel courage = IcCommonUIManager.Instance.CourageSea;
            if (courage != null)
            {
                courage.ClickSelect(m_courageInfo);
            }
            return;
        }

        IcWorldMapUI mapUI = IcCommonUIManager.Instance.WorldMapUIManage;
        if (mapUI != null && mapUI.MapInfoUI != null && m_mapId > 0)
        {
            IcCommonUIManager.Instance.PlaySingleSound(IcAudioData.Query("ClickButton"), 1, false, eAudioType.SoundUI);
            mapUI.MapInfoUI.SetMapInfo(m_mapId);
        }
    }
}
