/*
 * Runs the in-battle HUD from one MonoBehaviour: the boss bar split into coloured rows with a
 * trailing damage tween, the servant slot buttons and switching of the controlled fight role, the
 * auto-fight toggle, team member bars, task target, star-event panel, world-boss mini-map,
 * go-to-end button and alarm flash. Awake registers it with IcCommonUIManager, and Start wires the
 * buttons and builds the regulators that later checks depend on. UpdateInfo and InitBossInfo are
 * the public entry points that fill it for a map. Update then polls the game world each frame.
 * Most state lives in fields such as m_selectIndex, m_autoFight, m_bossHpSliderNum and
 * m_currectBossHp, which several methods both read and write.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class IcFightUIMessage : MonoBehaviour
{
    /// <summary>
    /// Size of every per-slot array here, such as the servant widgets and alive flags, and the
    /// upper bound on slot indexes that UpdateFightRoleInfo accepts.
    /// </summary>
    private const int	MAX_ROLE_OBJ_NUM = 6;
    /// <summary>
    /// Full size of the damage effect sprite. OnBossHpCompareUpdate scales only x, so a fill of 0.5
    /// gives a width of 165.
    /// </summary>
    private Vector3     m_BossHpSize = new Vector3(330f, 12f, 1f);
    public GameObject	m_servantParnter;
    public GameObject	m_servantPrefab;
    public GameObject	m_bossHpObj;
    public UISlider		m_bossSlider;
    public UISprite[]	m_sliderSprites;
    /// <summary>
    /// Value of one bar row: attribute 1 of the boss divided by BossRowCount. It stays at -1 when
    /// there are no rows, and that turns off slider updates in ShowBossHpObj.
    /// </summary>
    private float BossRowHpValue { get; set; }
    /// <summary>
    /// Number of stacked rows the boss bar is split into, taken from getHpSliderNum in
    /// InitBossInfo.
    /// </summary>
    private int BossRowCount { get; set; }
    /// <summary>
    /// Sprite names for the bar fill, chosen by SetBossHpColor from the row number.
    /// </summary>
    private const string COLOR_GREEN_HP		 = "icon_019";
    private const string COLOR_PURPLE_HP	 = "icon_020";
    private const string COLOR_RED_HP		 = "icon_017";
    private const string COLOR_ORANGE_HP	 = "icon_021";
    private const string COLOR_BLUE_HP		 = "icon_018";

    private const string COLOR_GREEN_FRAME	 = "icon_014";//血条框
    private const string COLOR_PURPLE_FRAME  = "icon_015";
    private const string COLOR_RED_FRAME	 = "icon_012";
    private const string COLOR_ORANGE_FRAME  = "icon_016";
    private const string COLOR_BLUE_Frame	 = "icon_013";
    private const int FIRST_ROLE_INDEX = 0;
    private const string ICON_AUTO_FIGHT = "icon_fight_auto";
    private const string ICON_CANCEL_FIGHT = "icon_concel_auto";
    private const int TEAM_PLAYER_COUNT = 2;
    private bool m_isFirstRoleDialog = true;

    [SerializeField]
    private GameObject m_NotActivityUI;
    [SerializeField]
    private UISprite m_wMapTouYing;
    [SerializeField]
    private UISprite m_crystalMapTouYing;
    private CBaseMap m_pNowMap;
    [SerializeField]
    private GameObject m_crystalFight;
	
	/// <summary>
	/// Snapshot of scene roles. Both InitBossInfo and SetMiniMap refresh it, and GetRoleBoss
	/// searches whichever list was stored last.
	/// </summary>
	private List<IcRole> m_allRoles = new List<IcRole>();
    /// <summary>
    /// Returns the first non-null role whose extra data has an int "slowMotion" above zero. Returns
    /// null when none qualifies or the list is empty.
    /// </summary>
    private IcRole GetRoleBoss()
    {
        for (int i = 0; i < m_allRoles.Count; ++i)
        {
            var role = m_allRoles[i];

            if (role == null) continue;
            if (role.GetExtraData() == null) continue;

            if (role.GetExtraData().GetInt("slowMotion") > 0)
            {
                return role;
            }
        }
        return null;
    }
	
	/// <summary>
	/// Boss shown in the bar; only InitBossInfo sets it.
	/// </summary>
	CBaseCreature m_bossRole;
    [SerializeField]
    private UISprite m_bossIcon;
    [SerializeField]
    private UILabel m_bossName;
    [SerializeField]
    private UILabel m_bossDesc;
    [SerializeField]
    private UISprite m_bossHpCompare;
    [SerializeField]
    private UISprite m_bossHpCompareEffect;
    [SerializeField]
    private UISprite m_bossHpSliderFrame;

    private string BossIcon
    {
        set
        {
            if (m_bossIcon != null)
            {
                m_bossIcon.spriteName = value;
            }
        }
    }
    private string BossName
    {
        set
        {
            if (m_bossName != null)
            {
                m_bossName.text = value;
            }
        }
    }
    private string BossDesc
    {
        set
        {
            if (m_bossDesc != null)
            {
                m_bossDesc.text = value;
            }
        }
    }
    /// <summary>
    /// Refreshes the bar only when m_unloadUnusedBossHP reports ready, so it does nothing before
    /// Init creates that regulator.
    /// </summary>
    private void ShowBossHpObj()
    {
        if (m_unloadUnusedBossHP == null || !m_unloadUnusedBossHP.IsReady()) return;

        if (m_bossRole == null)
        {
            return;
        }
        // An empty top info, or one that is a single space, shows the name alone. Otherwise name
        // "X" and top info "Y" become "X(Y)".
        if (String.IsNullOrEmpty(m_bossRole.GetTopInfo()) || m_bossRole.GetTopInfo() == " ")
        {
            BossName = m_bossRole.GetName();
        }
        else
        {
            BossName = String.Format("{0}({1})", m_bossRole.GetName(), m_bossRole.GetTopInfo());
        }
        if (m_bossHpObj != null && m_bossSlider != null)
        {
            // Skipped when BossRowHpValue is the -1 from GetBossRowValue or is zero, since it is
            // the divisor below.
            if (BossRowHpValue > (0f) && !Mathf.Approximately(0, BossRowHpValue))
            {
                // Fraction of the current row still filled. Example: row value 200, attribute 14
                // at 450, row number 3 from GetBossCountValue: (450 − 2×200)/200 = 0.25.
                m_bossSlider.sliderValue = (m_bossRole.GetAttr(14) - (GetBossCountValue(m_bossRole) - 1) * BossRowHpValue) / BossRowHpValue;

                // Only a drop below the stored value starts an animation. A rise leaves
                // m_currectBossHp unchanged, so the next animation waits until the value falls
                // below the old mark.
                if (m_bossRole.GetAttr(14) < m_currectBossHp)
                {
                    m_currectBossHp = m_bossRole.GetAttr(14);
                    if (m_bossHpCompare != null && m_bossHpCompareEffect != null)
                    {
                        // Same row as before: one 0.4 s tween moves the trailing sprite from its
                        // current fill to the new slider value, while the effect sprite fades from
                        // 0.5 alpha.
                        if (m_bossHpSliderNum == GetBossCountValue(m_bossRole))
                        {
                            iTween.ValueTo(m_bossHpCompare.gameObject, iTween.Hash("time", 0.4f, "from", m_bossHpCompare.fillAmount, "to", m_bossSlider.sliderValue, "onupdate", "OnBossHpCompareUpdate", "onupdatetarget", gameObject, "easetype", iTween.EaseType.linear));
                            m_bossHpCompareEffect.alpha = 0.5f;
                            var tween = TweenAlpha.Begin(m_bossHpCompare.gameObject, 0.4f, 0.01f);
                            tween.onFinished = OnTweenAlphaFinished;
                        }
                        else
                        {
                            // A row boundary was crossed. The old count and fill are captured
                            // before m_bossHpSliderNum is overwritten, then UpdateServantExp plays
                            // the drop row by row.
                            var oldNum = m_bossHpSliderNum;
                            var newNum = GetBossCountValue(m_bossRole);
                            var oldHp = m_bossHpCompare.fillAmount;
                            var newHp = m_bossSlider.sliderValue;

                            m_bossHpSliderNum = GetBossCountValue(m_bossRole); 
                            
                            StartCoroutine(UpdateServantExp(oldNum, newNum, oldHp, newHp));
                            
                            m_bossHpCompareEffect.alpha = 0.5f;
                            var tween = TweenAlpha.Begin(m_bossHpCompare.gameObject, 0.4f, 0.01f);
                            tween.onFinished = OnTweenAlphaFinished;
                        }
                    }
                    else
                    {
                        // Without the compare sprites no animation runs, but both stored values
                        // still follow the boss.
                        m_bossHpSliderNum = GetBossCountValue(m_bossRole);
                        m_currectBossHp = m_bossRole.GetAttr(14);
                    }
                }
            }
            // Any nonzero attribute 14 recolours the rows. At zero the bar is hidden and, for boss
            // type 2039 only, the resurrection panel is requested.
            if (m_bossRole.GetAttr(14) != 0)
            {
                SetBossHpColor(m_bossRole, GetBossCountValue(m_bossRole));
            }
            else
            {
                NGUITools.SetActive(m_bossHpObj, false);
                //发送复活对话给Gm.
                if (m_bossRole.GetTypeId() == 2039)
                {
                    IcCommonUIManager.Instance.ShowResurrePanel();
                }
            }
        }
    }

    /// <summary>
    /// Row number and attribute-14 value as of the last animated change. ShowBossHpObj compares
    /// against them to detect a drop and a row change.
    /// </summary>
    int m_bossHpSliderNum = 0;
    int m_currectBossHp = 0;
    /// <summary>
    /// Regulators built in Init. Their IsReady gates the boss bar and the world-boss mini-map
    /// refresh.
    /// </summary>
    IcRegulator m_unloadUnusedBossHP = null;
    IcRegulator m_unLoadUnUsedWorldBoss = null;
    /// <summary>
    /// Spreads a 0.4 s drop over several rows, in proportion to the amount lost in each. Example:
    /// rows 3→2, old fill 0.5, new fill 0.75, row value 200. Then allHp = 100 + 50 = 150, so row 3
    /// drains in about 0.267 s and row 2 in about 0.133 s.
    /// </summary>
    private IEnumerator UpdateServantExp(int oldNum, int newNum, float oldSlider, float newSlider)
    {
        float allHp = 0;
        // First pass totals the loss: the remaining part of the old row, each whole middle row,
        // and the emptied top part (1 − newSlider) of the new row.
        for (int i = oldNum; i >= newNum; --i)
        {
            if (i == oldNum)
            {
                allHp += oldSlider * BossRowHpValue;
            }
            else if (i == newNum)
            {
                allHp += (1 - newSlider) * BossRowHpValue;
            }
            else
            {
                allHp += BossRowHpValue;
            }
        }
        float hp = 0;
        // Second pass starts one tween per row and waits for that row's share before the next, so
        // rows drain one after another. Middle rows run from 1 down to 0.01.
        for (int i = oldNum; i >= newNum; --i)
        {
            if (i == oldNum)
            {
                hp = oldSlider * BossRowHpValue;
                iTween.ValueTo(gameObject, iTween.Hash("time", 0.4f * (hp / allHp), "from", oldSlider, "to", 0.01f, "onupdate", "OnBossHpCompareUpdate", "easetype", iTween.EaseType.linear));
                // The effect depth is 8 while upper rows drain and switches to 6 only for the
                // final partial row.
                m_bossHpCompareEffect.depth = 8;
            }
            else if (i == newNum)
            {
                hp = (1 - newSlider) * BossRowHpValue;
                iTween.ValueTo(gameObject, iTween.Hash("time", 0.4f * (hp / allHp), "from", 1.0f, "to", newSlider, "onupdate", "OnBossHpCompareUpdate", "easetype", iTween.EaseType.linear));
                m_bossHpCompareEffect.depth = 6;
            }
            else
            {
                hp = BossRowHpValue ;
                iTween.ValueTo(gameObject, iTween.Hash("time", 0.4f * (hp / allHp), "from", 1.0f, "to", 0.01f, "onupdate", "OnBossHpCompareUpdate", "easetype", iTween.EaseType.linear));
                m_bossHpCompareEffect.depth = 8;
            }
            yield return new WaitForSeconds(0.4f * (hp / allHp));
        }
    }
    /// <summary>
    /// Tween callback for the trailing sprite. Zero is raised to 0.01, and the effect width follows
    /// the value: 0.25 gives 82.5 of the 330 width.
    /// </summary>
    private void OnBossHpCompareUpdate(float val)
    {
        if (m_bossHpCompare != null && m_bossHpCompareEffect != null)
        {
            if (val == 0) val = 0.01f;
            m_bossHpCompare.fillAmount = val;
            m_bossHpCompareEffect.cachedTransform.localScale = new Vector3(m_BossHpSize.x * val, m_BossHpSize.y, m_BossHpSize.z);
        }
    }
    /// <summary>
    /// Hides the effect sprite once its alpha tween ends.
    /// </summary>
    private void OnTweenAlphaFinished(UITweener tween)
    {
        if (m_bossHpCompareEffect != null)
        {
            m_bossHpCompareEffect.alpha = 0;
        }
    }
    #region Boss Hp Color
    /// <summary>
    /// Scratch fields reused by GetBossCountValue on each call.
    /// </summary>
    int val = 0;
    float f1 = 0f;
    /// <summary>
    /// Returns the lowest i in 1..BossRowCount where ceil(i × BossRowHpValue) reaches attribute 14,
    /// which is the row now draining. Example: row value 200 and value 450: 200 and 400 fall short
    /// and 600 reaches it, so the result is 3. Returns 0 when no row reaches it, including when
    /// BossRowCount is 0.
    /// </summary>
    private int GetBossCountValue(CBaseCreature role)
    {
        val = 0;
        f1 = role.GetAttr(14);
        for (int i = 1; i <= BossRowCount; i++)
        {
            if (Mathf.Ceil(i * BossRowHpValue) >= f1)
            {
                val = i;
                return val;
            }
        }
        return val;
    }
    /// <summary>
    /// Per-row value from attribute 1; 1000 over 5 rows gives 200. With no rows it returns -1.
    /// </summary>
    private float GetBossRowValue(CBaseCreature role)
    {
        var maxHp = role.GetAttr(1);
        if (BossRowCount > 0)
        {
            return (float)maxHp / BossRowCount;
        }
        return -1;
    }
    private string BossHpSliderFrame
    {
        set
        {
            if (m_bossHpSliderFrame != null)
            {
                m_bossHpSliderFrame.spriteName = value;
            }
        }
    }
    private bool BossHpSliderFrameEnabe
    {
        set
        {
            if (m_bossHpSliderFrame != null)
            {
                m_bossHpSliderFrame.enabled = value;
            }
        }
    }
    UISprite sprite;
    /// <summary>
    /// Colours each sprite in m_sliderSprites from the row number val plus the sprite's index, and
    /// the frame ends on whatever the last sprite set. From row 2 up the colours cycle by (val + i)
    /// % 5 with the frame hidden: val 3 gives orange for sprite 0 and blue for sprite 1.
    /// </summary>
    private void SetBossHpColor(CBaseCreature role, int val)
    {
        if (m_sliderSprites == null) return;
        for (int i = 0; i < m_sliderSprites.Length; i++)
        {
            sprite = m_sliderSprites[i];
            // On the last row (val 1), sprite 0 hits case 1 and becomes fully transparent, sprite
            // 1 hits case 2 and turns red, and the frame stays visible. With val 0, sprite 0 is
            // purple and sprite 1 transparent.
            if (val < 2)
            {
                BossHpSliderFrameEnabe = true;
				
                switch (i + val)
                {
                    case 1:
                        sprite.color = new Color(1, 1, 1, 0);
                        break;
                    case 2:
                        sprite.alpha = 1;
                        sprite.spriteName = COLOR_RED_HP;
                        BossHpSliderFrame = COLOR_RED_FRAME;
                        break;
                    default:
                        sprite.alpha = 1;
                        sprite.spriteName = COLOR_PURPLE_HP;
                        BossHpSliderFrame = COLOR_PURPLE_FRAME;
                        break;
                }
            }
            else
            {
                sprite.alpha = 1;
                BossHpSliderFrameEnabe = false;
                switch ((val + i) % 5)
                {
                    case 0:
                        sprite.spriteName = COLOR_GREEN_HP;
                        BossHpSliderFrame = COLOR_GREEN_FRAME;
                        break;
                    case 1:
                        sprite.spriteName = COLOR_PURPLE_HP;
                        BossHpSliderFrame = COLOR_PURPLE_FRAME;
                        break;
                    case 2:
                        sprite.spriteName = COLOR_RED_HP;
                        BossHpSliderFrame = COLOR_RED_FRAME;
                        break;
                    case 3:
                        sprite.spriteName = COLOR_ORANGE_HP;
                        BossHpSliderFrame = COLOR_ORANGE_FRAME;
                        break;
                    case 4:
                        sprite.spriteName = COLOR_BLUE_HP;
                        BossHpSliderFrame = COLOR_BLUE_Frame;
                        break;
                    default:
                        sprite.spriteName = COLOR_PURPLE_HP;
                        BossHpSliderFrame = COLOR_PURPLE_FRAME;
                        break;
                }
            }
        }
        // The slider's child label shows the row count, for example "X3".
        UILabel label = m_bossSlider.GetComponentInChildren<UILabel>();
        if (label == null) return;
        label.text = "X" + val.ToString();
    }
    #endregion

    /// <summary>
    /// Appends the fight servants in slots 1 and 2 to m_servantList. The list is not cleared here,
    /// so a second call adds them again.
    /// </summary>
    private void ShowServantRole()
    {
        GameObject servantPartner = Instantiate(m_servantPrefab) as GameObject;
        CUtil.Destroy(servantPartner);
        servantPartner = null;

        for (int i = 1; i < 3; i++)
        {
            var currentRole = CGameWorld.MainRole().GetFightServant(i);
            if (currentRole != null)
            {
                m_servantList.Add(currentRole);
            }
        }
    }
    List<IcRole> m_servantList = new List<IcRole>();
    private string m_timeText = string.Empty;

    [SerializeField]
    private IcFightSkillUI[] m_skillObjs = new IcFightSkillUI[3];
    [SerializeField]
    private IcFightUIServant[] m_fightServantObj = new IcFightUIServant[MAX_ROLE_OBJ_NUM];

	private int			m_index = -1;
	/// <summary>
	/// One flag per slot, cleared the first time UpdateRoleInfo sees that servant dead so the death
	/// is handled once. A later alive frame, or OnEnable, sets it back.
	/// </summary>
	private bool[]      m_servantAlive = new bool[MAX_ROLE_OBJ_NUM];
	[SerializeField] 
    private UILabel 	m_countDownText;
    /// <summary>
    /// Seconds left on an activity map, seeded in SetCurrentMap from the map's limit plus one.
    /// </summary>
    private float		m_countDown;
    private bool        isActivityMap = false;
    [SerializeField]
    private UISprite    m_pugongIcon;

    /// <summary>
    /// Seconds spent before the win flag is set; copied to FightAllTime once the fight is won.
    /// </summary>
    private float		m_allTime;
    /// <summary>
    /// Set once the map reports loaded and InitMiniMap has run; SetMiniMap waits for it.
    /// </summary>
    private bool        m_isEntityLoaded = false;

    private string CountDown
    {
        set
        {
            if (null != m_countDownText)
            {
                m_countDownText.text = value;
            }
        }
    }
    /// <summary>
    /// Runs only on activity maps. Example: a limit of 60 starts at 61, so after the first second
    /// the label shows 60, because the int cast truncates.
    /// </summary>
    void CalCountDown()
    {
        if (!IcCommonUIManager.Instance.IsWin)
        {
            m_allTime += Time.deltaTime;
        }
        else
        {
            IcCommonUIManager.Instance.FightAllTime = (int)m_allTime;
        }

        //displaycontrol the time counter
        m_countDown -= Time.deltaTime;
        if (m_countDown > 0)
        {
            IcCommonUIManager.Instance.CountDown = (int)m_countDown;
			m_timeText = CUtil.GetFromTimeNum((int)m_countDown, false);
        }
        else
        {
            // At or below zero the label holds 00:00, and each such frame on an activity map
            // closes the map window and shows the chest success panel.
            IcCommonUIManager.Instance.RemainCountDown = 0;
			m_timeText = "00:00";
			if (isActivityMap)
            {
				IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
				IcCommonUIManager.Instance.ShowWindow("baoXiangSuccessPanel", EWindowOpenType.EWT_None, false);
			}
        }
        CountDown = m_timeText;
    }

    /// <summary>
    /// Per-frame polling. The mini-map is set up on the first frame the map reports loaded, and the
    /// world-boss mini-map refreshes only when its regulator is ready on a world-boss map.
    /// </summary>
    void Update()
    {
        ShowBossHpObj();
        if (isActivityMap)
        {
            CalCountDown();
        }
        UpdateUseTime();

        var pNowMap = CGameWorld.GetMap();
        if (pNowMap != null && pNowMap.IsLoaded() && !m_isEntityLoaded)
        {
            InitMiniMap();
            m_isEntityLoaded = true;
        }

        UpdateRoleInfo();
        UpdateTaskTarget();
        UpdateTeamPlayerHp();
        UpdateStarEventClick();

        if (m_unLoadUnUsedWorldBoss != null && m_unLoadUnUsedWorldBoss.IsReady() && IsWorldBossMap)
        {
            SetMiniMap();
        }
        UpdateRoleMusic();
    }

    [SerializeField]
    private Transform m_buttonEffect;

    [SerializeField]
    private IcFightUITeamPlayer[] m_teamPlayers = new IcFightUITeamPlayer[TEAM_PLAYER_COUNT];
    /// <summary>
    /// Roles behind the two team widgets. UpdateTeamPlayerHp looks them up by name and keeps each
    /// one once found.
    /// </summary>
    private IcRole[] m_playerRoles = new IcRole[TEAM_PLAYER_COUNT];

    [SerializeField]
    private UILabel m_toSettlementTimeLab;
    [SerializeField]
    private GameObject m_autoFightButton;
    [SerializeField]
    private UISprite m_autoFightIcon;
    private bool m_autoFight = false;
    [SerializeField]
    private GameObject m_worldBossPlayers;
    [SerializeField]
    private GameObject m_dpsChild;
    private GameObject m_dpsUI = null;
    private int m_selectIndex;
    /// <summary>
    /// Guard so ShowToSettlementTime starts its countdown only once.
    /// </summary>
    private bool isExecution = true;
    /// <summary>
    /// True when UpdateTeamPlayer counted at least one member; UpdateTeamPlayerHp does nothing
    /// otherwise.
    /// </summary>
    private bool m_bUpdateTeamPlayer = false;
    private float actTime = 0;
    private int toSettlementTime = 0;
    private int tempTime = -1;
    private bool m_musicLoop = false;
    #region show the game pause

    [SerializeField]
    private GameObject m_gamePause;
    [SerializeField]
    private GameObject m_pauseContinue;
    [SerializeField]
    private GameObject m_pauseReturn;

    #endregion
    /// <summary>
    /// Regulator created with 60.0f in Init; it gates the repeated role dialog audio.
    /// </summary>
    IcRegulator m_roleMusicRegulator = null;


    #region show the chat message
    [SerializeField]
    private IcMessageQueue m_chatQueue;

    #endregion

    #region task information
    [SerializeField]
    private GameObject m_taskObject;
    [SerializeField]
    private GameObject m_finishedTask;
    [SerializeField]
    private IcRichText m_taskTargetName;
    [SerializeField]
    private BoxCollider m_fumoPathFindingCollider;
    IcTask m_pNowTask;
    #endregion

    #region  world boss
    [SerializeField]
    private GameObject m_worldBossMap;

    #endregion

    [SerializeField]
    private Transform m_miniParent;
    [SerializeField]
    private Transform m_dotParent;
     [SerializeField]
    private GameObject m_dpsButton;
    /// <summary>
    /// Layer mask for scene bounds; InitMiniMap ORs in the ground layer.
    /// </summary>
    LayerMask m_mask;
    IcRole m_enemyRole;
    [SerializeField]
    private UIAtlas m_fightUIAtlas;
    [SerializeField]
    private GameObject m_worldBossParent;
    [SerializeField]
    private GameObject m_worldBossMapPrefab;
    [SerializeField]
    private GameObject m_crystalMapPrefab;

    [SerializeField]
    private IcFightSkillHp m_addHpSkill;

    [SerializeField]
    private GameObject m_starEventButton;
    [SerializeField]
    private GameObject m_showStarEvent;
    [SerializeField]
    private GameObject m_noShowStarEvent;
    bool m_bShowStarEvent = false;
    bool m_bEffect = false;
    float m_iWaitStarClick = 0;
    [SerializeField]
    private UILabel m_useTime;
    float m_iTmpTime = 0;
    [SerializeField]
    private UILabel[] m_starEventLable = new UILabel[3];
    [SerializeField]
    private GameObject[] m_starEventObjs = new GameObject[3];

    // goto last event
    IcRole m_fightRole;
    Vector3 m_rolePosition = Vector3.zero;
    [SerializeField]
    private GameObject m_gotoButton;

    [SerializeField]
    private UISprite m_alarmFrame;

    [SerializeField]
    private UIStretch m_alarmStretch;


    private static string FASHI_PUGONG_ICON = "fight_icon_fashi_pugong";
    private static string GONGSHOU_PUGONG_ICON = "fight_icon_gongshou_pugong";
    private static string ZHANSHI_PUGONG_ICON = "fight_icon_zhanshi_pugong";

    /// <summary>
    /// Hands the three skill slots, the attack op and the attack button colour to the IcStickBinder
    /// singleton when it exists.
    /// </summary>
    void InitStickBinder()
    {
        IcStickBinder stickBinder = IcStickBinder.Instance;
        if (stickBinder != null)
        {
            stickBinder.skill0 = this.skill0;
            stickBinder.skill1 = this.skill1;
            stickBinder.skill2 = this.skill2;
            stickBinder.attack = this.attack;
            stickBinder.atkBtnColor = this.atkBtnColor;
        }
    }

    /// <summary>
    /// Registers with IcCommonUIManager before any Start runs, so other code can reach this HUD;
    /// OnDestroy clears the link.
    /// </summary>
    void Awake()
    {
        IcCommonUIManager.Instance.FightUIMessageManage = this;
    }

    public IcFightSkillUI skill0;
    public IcFightSkillUI skill1;
    public IcFightSkillUI skill2;
    public IcAttackOp attack;
    public UIButtonColor atkBtnColor;

	// Use this for initialization
    void Start()
    {
        // Init must come first, because it creates the regulators that ShowBossHpObj and
        // UpdateRoleMusic check and subscribes UpdateRole to onRole.
        Init();
        InitAutoFightButton();
        InitPauseButtons();
        InitStarEventButton();
        InitGoToButton();
        InitStickBinder();

        //如果是新手引导阶段，不自动战斗。
        if(!IcNewGuideManagerUI.Instance.IsInNewGuild)
        {
            CBaseMap pNowMap = CGameWorld.GetMap();
            // A saved auto-fight setting resumes only on client dungeon maps that are neither
            // skill-show nor new-guide maps. InitAutoFight then waits until the servants are
            // loaded.
            if( pNowMap != null && pNowMap.IsClientDungeonMap() && !pNowMap.IsSkillShowMap() && !pNowMap.IsNewGuideMap())
            {
                bool playAutofight = IcSystemConfig.autoFight;
                if( playAutofight )
                {
                    StartCoroutine(InitAutoFight());
                }
            }    
        }
        
    }

    /// <summary>
    /// The highlight moves to slot 0, the index the selection is reset to. All six alive flags are
    /// reset, so the next death is noticed again.
    /// </summary>
    void OnEnable()
    {
        if (m_fightServantObj[0] != null)
        {
            // ClickHeroForSwitch only moves the highlight; the controlled role is not switched
            // here.
            ClickHeroForSwitch(m_fightServantObj[0].gameObject);
        }
        m_selectIndex = 0;
        for (int i = 0; i < MAX_ROLE_OBJ_NUM; i++)
        {
            m_servantAlive[i] = true;
        }
        // Clears the win flag and task map id left over from a previous fight.
        IcCommonUIManager.Instance.IsWin = false;
        IcCommonUIManager.Instance.TaskMapId = 0;
    }

    void Init()
    {
        // The boss bar, world-boss mini-map and role audio each get their own regulator.
        m_unloadUnusedBossHP = new IcRegulator(0.5f);
        m_unLoadUnUsedWorldBoss = new IcRegulator(0.1f);
        m_roleMusicRegulator = new IcRegulator(60.0f);

        //the fight role information
        InitFightServantInfo();

        InitTaskButton();
    }

    /// <summary>
    /// Reads the current map's settings. The countdown label first shows trimName, and on activity
    /// maps CalCountDown overwrites it.
    /// </summary>
    void SetCurrentMap()
    {
        var pNowMap = CGameWorld.GetMap();
        if (pNowMap == null)
        {
            return;
        }
        var setting = pNowMap.m_setting;
        if (setting == null)
        {
            return;
        }

        CountDown = setting.trimName;
        // Random maps are activity maps: the countdown is armed, the normal-map UI is hidden and
        // the item collection is cleared.
        if (pNowMap.IsRandomMap())
        {
            m_countDown = setting.limitTime + 1;
            isActivityMap = true;
            if (m_NotActivityUI != null)
            {
                m_NotActivityUI.SetActive(false);
            }
            CGameWorld.GetItemCollection().Clear();
        }

        if (pNowMap.IsWorldBossMap())
        {
            // Maps 501, 502 and 503 keep the world-boss mini-map hidden. WorldBossMapEnable also
            // sets m_isGuoZhan, which ShowWorldBossDpsUI reads next, so this order matters.
            if (pNowMap.m_iId == 501 || pNowMap.m_iId == 502 || pNowMap.m_iId == 503)
            {
                WorldBossMapEnable = false;
            }
            else
            {
                WorldBossMapEnable = true;
            }
            ShowWorldBossDpsUI();
            IsWorldBossMap = true;
        }
        else
        {
            WorldBossMapEnable = false;
        }

        // Skill-show and first-login maps hide the auto-fight button.
        if (pNowMap.IsSkillShowMap() || pNowMap.IsFirstLoginShowMap())
        {
            if (m_autoFightButton != null)
            {
                m_autoFightButton.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Stores m_pNowMap first, because ShowWorldBossDpsUI and the task, star-event, escort and
    /// crystal setup read it. A null map changes nothing.
    /// </summary>
    public void UpdateInfo(CBaseMap pMap)
    {
        if (pMap == null)
        {
            return;
        }
        m_pNowMap = pMap;
        SetCurrentMap();
        UpdateFightServant(m_pNowMap.IsYuanZhengMap());
        InitTaskInfo();
        InitStarEvent();
        InitEscortGoTo();

        if (pMap.IsHpSkillMap())
        {
            InitAddHpSkill();
        }

        int flvl = CGameWorld.MainRole().GetLevel();
        int fId = CGameWorld.GetMap().m_iId;
        // At level 1 on map 1011 with auto fight off, the auto-fight guide step is set.
        if (flvl == 1 && fId == 1011 && !m_autoFight)
        {
            CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_AutoFight, Guide_State.EGS_None);
        }

        SetCrystalMapInfo();
    }

    /// <summary>
    /// Map 531 adds a copy of the crystal fight UI under this object on each call.
    /// </summary>
    void SetCrystalMapInfo()
    {
        if (m_pNowMap.m_iId == 531)
        {
            if (m_crystalFight != null)
            {
                CUtil.AddChild(gameObject, m_crystalFight);
            }  
        }
    }

    #region switch current fight role

    /// <summary>
    /// Reactivates and revives every slot 0..5 that has a servant; empty slots are left as they
    /// are.
    /// </summary>
    public void OnResurreEvent()
    {
        for (int i = 0; i < 6; i++)
        {
            var dataRole = CGameWorld.MainRole().GetFightServant(i);
            if (dataRole != null && m_fightServantObj[i] != null)
            {
                m_fightServantObj[i].gameObject.SetActive(true);
                m_fightServantObj[i].ResurreEvent(dataRole);
            }
        }
    }


    #endregion
    
    /// <summary>
    /// The setter shows the crystal projection sprite on map 531 and the world-boss one on other
    /// maps. A false value, a missing map or missing sprites leave both sprites unchanged.
    /// </summary>
    private bool IsWorldBossMap
    {
        get
        {
            return m_isWorldBossMap;
        }
        set
        {
            m_isWorldBossMap = value;
            if (m_wMapTouYing == null || m_crystalMapTouYing == null)
            {
                return;
            }

            if (m_isWorldBossMap)
            {
                if (CGameWorld.GetMap() != null)
                {
                    if (CGameWorld.GetMap().m_iId == 531)
                    {
                        m_wMapTouYing.enabled = false;
                        m_crystalMapTouYing.enabled = true;
                    }
                    else
                    {
                        m_wMapTouYing.enabled = true;
                        m_crystalMapTouYing.enabled = false;
                    }
                }  
            }
        }
    }

    private bool m_isWorldBossMap = false;
    #region set and switch the servant


    private void InitBoss(CBaseCreature role)
    {
        BossRowHpValue = GetBossRowValue(role);
    }
    #endregion

    /// <summary>
    /// Picks the boss: the argument, or GetRoleBoss over freshly read scene roles. It fills the
    /// icon and name, then seeds the row count, row value, stored row number and stored attribute
    /// 14, so ShowBossHpObj starts without an animation. With no boss the bar is hidden.
    /// </summary>
    public void InitBossInfo(CBaseCreature boss = null)
    {
        if (m_sliderSprites == null)
        {
            return;
        }
        m_allRoles = CGameWorld.GetRoleManager().GetSceneRole(true);
        m_bossRole = boss == null ? GetRoleBoss() : boss;
        if (m_bossHpObj == null)
        {
            return;
        }
        if (m_bossRole == null)
        {
            m_bossHpObj.SetActive(false);
            return;
        }
        m_bossHpObj.SetActive(true);
        BossIcon = m_bossRole.IconSprite;
        if (String.IsNullOrEmpty(m_bossRole.GetTopInfo()) || m_bossRole.GetTopInfo() == " ")
        {
            BossName = m_bossRole.GetName();
        }
        else
        {
            BossName = String.Format("{0}({1})", m_bossRole.GetName(), m_bossRole.GetTopInfo());
        }

        if (m_bossRole != null)
        {
            // BossRowCount must be set before InitBoss, since GetBossRowValue divides by it, and
            // both must come before GetBossCountValue.
            BossRowCount = m_bossRole.getHpSliderNum();
            InitBoss(m_bossRole);
            m_bossHpSliderNum = GetBossCountValue(m_bossRole);
            m_currectBossHp = m_bossRole.GetAttr(14);
        }
    }
    /// <summary>
    /// Checks once per frame until all fight servants are loaded, then turns auto fight on a single
    /// time.
    /// </summary>
    private IEnumerator InitAutoFight()
    {
        while (true)
        {
            if (!CGameWorld.MainRole().IsAllFightServantsLoaded())
            {
                yield return null;
            }
            else
            {
                SetAutoFight(true);
                break;
            }
        }
    }

    #region fight role select

    bool IsNormalMap
    {
        get
        {
            var pNowMap = CGameWorld.GetMap();
            if (pNowMap != null)
            {
                return pNowMap.IsNormalClientDungeonMap();
            }
            return false;
        }
    }

    bool IsOnlyFightRoleMap
    {
        get
        {
            var pNowMap = CGameWorld.GetMap();
            if (pNowMap != null)
            {
                return pNowMap.IsOnlyFightRoleMap();
            }
            return false;
        }
    }

    /// <summary>
    /// Skipped on activity maps. Selects the slot of the current fight role, or slot 0 when that
    /// role is not among the servants, then refreshes the attack icon, revived slots and team
    /// widgets. Expedition maps also force auto fight on.
    /// </summary>
    public void UpdateFightServant(bool bYuanZheng = false)
    {
        if (isActivityMap)
        {
            return;
        }

        int iIndex = 0;
        if (CGameWorld.MainRole().GetFightServantIndex(CGameWorld.FightRole(), out iIndex))
        {
            UpdateFightRoleInfo(iIndex);
        }
        else
        {
            UpdateFightRoleInfo(0);
        }
        UpdateMainSkillIcon(CurrentRole);
        OnResurreEvent();
        if (bYuanZheng)
        {
            SetAutoFight(true);
        }
        UpdateTeamPlayer();
    }

    /// <summary>
    /// Rejects indexes outside 0..5 or past the servant list. CurrentRole is set here, and
    /// InitCurrentState runs even when UpdateRole returns early because the slot is already
    /// selected.
    /// </summary>
    public void UpdateFightRoleInfo(int iIndex)
    {
        if (iIndex < 0 || iIndex >= MAX_ROLE_OBJ_NUM || iIndex >= CGameWorld.MainRole().m_fightServants.Count)
        {
            return;
        }
        CurrentRole = CGameWorld.MainRole().m_fightServants[iIndex];
        if (m_fightServantObj[iIndex] != null)
        {
            UpdateRole(iIndex, m_fightServantObj[iIndex].gameObject);
            InitCurrentState();
        }
    }

    public IcRole CurrentRole { get; set; }

    #region init the fight role skill and passive skill
    public void InitCurrentState()
    {
        InitSkill();
    }

    /// <summary>
    /// In each of the three skill slots, a found skill is passed with index 0. When FindSkill
    /// fails, the raw active skill id is passed instead so the slot can still show it.
    /// </summary>
    void InitSkill()
    {
        var iSkillIndex = 0;
        CBaseSkill pSkill = null;
        IcFightSkillUI objSkill = null;
        for (int i = 0; i < 3; i++)
        {
            objSkill = m_skillObjs[i];
            if (null == objSkill)
            {
                continue;
            }
            pSkill = CurrentRole.FindSkill(CurrentRole.GetActiveSkill(i));
            iSkillIndex = pSkill != null ? 0 : CurrentRole.GetActiveSkill(i);
            objSkill.UpdateInfo(CurrentRole, pSkill, iSkillIndex);
        }
        UpdateMainSkillIcon(CurrentRole);
    }

    private string PuGongIcon
    {
        set
        {
            if (null != m_pugongIcon)
            {
                m_pugongIcon.spriteName = value;
            }
        }
    }

    /// <summary>
    /// Attribute 26 values 1, 2 and 3 pick the zhanshi, gongshou and fashi basic-attack icons; any
    /// other value keeps the current icon.
    /// </summary>
    private void UpdateMainSkillIcon(IcRole role)
    {
        if (role == null)
        {
            return;
        }
        
        var type = role.GetAttr(26);
        switch (type)
        {
            case 1:
                PuGongIcon = ZHANSHI_PUGONG_ICON;
                break;
            case 2:
                PuGongIcon = GONGSHOU_PUGONG_ICON;
                break;
            case 3:
                PuGongIcon = FASHI_PUGONG_ICON;
                break;
            default:
                break;
        }
    }
    #endregion
    /// <summary>
    /// Hides all six servant widgets until UpdateRoleInfo finds live servants, and subscribes
    /// UpdateRole to onRole; OnDestroy removes it.
    /// </summary>
    private void InitFightServantInfo()
    {
        for (int i = 0; i < MAX_ROLE_OBJ_NUM; i++)
        {
            if (m_fightServantObj[i] != null)
            {
                m_fightServantObj[i].gameObject.SetActive(false);
            }
        }

        IcCommonUIManager.Instance.onRole += UpdateRole;
    }

    void OnDestroy()
    {
        IcCommonUIManager.Instance.onRole -= UpdateRole;
        IcCommonUIManager.Instance.FightUIMessageManage = null;
    }

    /// <summary>
    /// Accepts slots 0..5, switches to that slot, then refreshes every slot widget at once.
    /// </summary>
    public void TriggerServantButton(int selIndex)
    {
        if (selIndex < 0 || selIndex > 5)
        {
            return;
        }

        UpdateRole(selIndex, m_fightServantObj[selIndex].gameObject);
        
        UpdateRoleInfo();
    }

    /// <summary>
    /// Only slots 0..2 can be clicked; other indexes and missing widgets return false.
    /// </summary>
    public bool CanClickServant(int selIndex)
    {
        if (selIndex < 0 || selIndex > 2)
        {
            return false;
        }
        if (null != m_fightServantObj[selIndex])
        {
            return m_fightServantObj[selIndex].CanClick;
        }
        return false;
    }
    void SetFightServantCD(int selIndex)
    {
         if (selIndex < 0 || selIndex > 2)
        {
            return;
        } 
        if (null != m_fightServantObj[selIndex])
        {
            m_fightServantObj[selIndex].IsShowcD();
        }
    }
    /// <summary>
    /// Reparents the highlight effect under the clicked button and places it at the button's
    /// origin.
    /// </summary>
    void ClickHeroForSwitch(GameObject go)
    {
        if (null != m_buttonEffect && null != go)
        {
            m_buttonEffect.gameObject.SetActive(true);
            m_buttonEffect.parent = go.transform;
            m_buttonEffect.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// This api will be invoked by GameWorld to notify that current fight role has changed
    /// Should not call this api directly.
    /// </summary>
    public void ChangeServant(int servantIndex)
    {
        var servant = CGameWorld.MainRole().GetFightServant(servantIndex);
        if (servant != null)
        {
            var oldFightRole = CGameWorld.FightRole();
            // The auto system follows the new servant only if it already held data for the old
            // fight role.
            if (CGameWorld.GetAutoSystem().GetData(oldFightRole) != null)
            {
                CGameWorld.GetAutoSystem().SetCurrentServant(servant);
            }

            IcCommonUIManager.Instance.ChangeHero(CGameWorld.MainRole().GetId(), servant.GetId());
            CGameWorld.SetFightRole(servant, true);
        }
        else
        {
            IcLog.LogError(string.Format("servant not found. servantIndex = {0}", servantIndex));
        }
    }

    /// <summary>
    /// Switches control to the servant in the given slot unless it is already selected.
    /// m_selectIndex changes before the null check, so an empty slot still becomes the selected
    /// index. Online on server maps the change is only sent to the server; otherwise it is applied
    /// locally.
    /// </summary>
    void UpdateRole(int fightServantIndex, GameObject go)
    {
        if (m_selectIndex == fightServantIndex)
        {
            return;
        }
        m_selectIndex = fightServantIndex;
        var curRole = CGameWorld.MainRole().GetFightServant(m_selectIndex);
        if (curRole == null)
        {
            return;
        }
        m_musicLoop = true;
        CurrentRole = curRole;

        InitCurrentState();

        ClickHeroForSwitch(go);

        SetFightServantCD(fightServantIndex);
        if (CGameWorld.IsGameOnline() && CGameWorld.GetMap() != null && !CGameWorld.GetMap().IsClientDungeonMap())
        {
            CGameWorld.GetRoleManager().SendChangeFightServant(CurrentRole.m_iDataId);
        }
        else
        {
            var oldFightRole = CGameWorld.FightRole();
            // Outside only-fight-role maps, the new role stops auto fighting and following, the
            // old role is handed to auto fight, and the party refollows.
            if(!IsOnlyFightRoleMap)
            {
                CurrentRole.SetAutoFight(false);
                CurrentRole.ClearFollowTarget();
            }
            if (m_autoFight)
            {
                CGameWorld.GetAutoSystem().SetCurrentServant(CurrentRole);
            }
            bool bChangeActiveSkillMode = IsOnlyFightRoleMap;
            CGameWorld.SetFightRole(CurrentRole, bChangeActiveSkillMode);
            if(!IsOnlyFightRoleMap)
            {
                oldFightRole.SetAutoFight(true);
                CGameWorld.MainRole().UpdateFollowTarget();
            }
        }

        // set must go to role flag.
        CGameWorld.GetGameHandler().m_bSwitchHeroByUI = true;
    }

    private void SetRoleMusic()
    {
        SetRoleMusic(CurrentRole);
    }

    /// <summary>
    /// Setting MusicLoop also calls MakeRestartReady on the regulator.
    /// </summary>
    public bool MusicLoop
    {
        get { return m_musicLoop; }
        set { m_musicLoop = value; if (m_roleMusicRegulator != null) m_roleMusicRegulator.MakeRestartReady(); }
    }

    /// <summary>
    /// Plays the dialog audio of a servant picked by GetRandomRole. Nothing plays on first-login
    /// show maps, and empty or "0" audio names are skipped.
    /// </summary>
    private void SetRoleMusic(IcRole role)
    {
        var pNowMap = CGameWorld.GetMap();
        if (pNowMap != null && pNowMap.IsFirstLoginShowMap())
        {
            return;
        }

        var music = GetRandomRole();
        if (music != null)
        {
            string audioName = music.GetDialogAudio();
            if (!String.IsNullOrEmpty(audioName) && audioName != "0")
            {
                music.PlayAudio(audioName, 1f, false, eRoleAudio.Talk);
                MusicLoop = true;
            }
        }
    }
    /// <summary>
    /// Called each frame; audio plays only while MusicLoop is set and the regulator reports ready.
    /// </summary>
    private void UpdateRoleMusic()
    {
        if (MusicLoop && m_roleMusicRegulator != null && m_roleMusicRegulator.IsReady())
        {
            SetRoleMusic();
        }
    }

    /// <summary>
    /// Uniform pick among live servants in slots 0..5, since Random.Range with ints excludes the
    /// upper bound. Returns null when no servant is alive.
    /// </summary>
    IcRole GetRandomRole()
    {
        List<IcRole> rolesCount = new List<IcRole>();
        rolesCount.Clear();
        for (int i = 0; i < MAX_ROLE_OBJ_NUM; i++)
        {
            var role = CGameWorld.MainRole().GetFightServant(i);
            if (role != null)
            {
                if (role.IsAlive())
                {
                    rolesCount.Add(role);
                }
            }

        }
        if (rolesCount.Count == 0)
        {
            return null;
        }
        return rolesCount[UnityEngine.Random.Range(0, rolesCount.Count)];
    }
    /// <summary>
    /// Runs every frame over six slots: live servants are shown and refreshed, and widgets of empty
    /// slots are hidden.
    /// </summary>
    void UpdateRoleInfo()
    {
        IcRole role = null;
        var pNowMap = CGameWorld.GetMap();
        if (pNowMap == null)
        {
            return;
        }
        bool bYuanZheng = pNowMap.IsYuanZhengMap();
        for (int i = 0; i < MAX_ROLE_OBJ_NUM; i++)
        {
            role = CGameWorld.MainRole().GetFightServant(i);

            if (role != null)
            {
                if (role.IsAlive())
                {
                    m_servantAlive[i] = true;
                    if (!m_fightServantObj[i].gameObject.activeSelf)
                    {
                        m_fightServantObj[i].gameObject.SetActive(true);
                    }
                    m_fightServantObj[i].UpdateInfo(i, role, false, !bYuanZheng);
                }
                else
                {
                    // Thanks to m_servantAlive, a death is handled once per slot. The widget shows
                    // the dead state, and if there is no auto system or it is empty, control falls
                    // back to slot 0.
                    if (m_servantAlive[i])
                    {
                        m_servantAlive[i] = false;
                        m_fightServantObj[i].UpdateInfo(i, role, true, !bYuanZheng);
                        var pAutoSystem = CGameWorld.GetAutoSystem();
                        if (pAutoSystem == null || pAutoSystem.IsEmpty())
                        {
                            UpdateFightRoleInfo(0);
                        }
                    }
                }
            }
            else
            {
                if (m_fightServantObj[i].gameObject.activeSelf)
                {
                    m_fightServantObj[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// After a win, starts the countdown once: 10 s in slow motion, 6 s otherwise.
    /// </summary>
    private void ShowToSettlementTime()
    {
        if (IcCommonUIManager.Instance.IsWin && isExecution)
        {
            float n = CGameWorld.GetSceneManager().isSlowMotion ? 10 : 6;
            isExecution = false;
            StartCoroutine("DoToSettlementTime", n);
        }
    }

    /// <summary>
    /// Counts actTime up each frame, and toSettlementTime holds the whole seconds left: 6 s after
    /// 2.3 s gives 3. Ends at once when the label is missing.
    /// </summary>
    private IEnumerator DoToSettlementTime(float time)
    {
        if (m_toSettlementTimeLab == null)
        {
            yield break;
        }

        while (actTime < time)
        {
            yield return null;
            actTime += Time.deltaTime;
            toSettlementTime = (int)(time - actTime);
            if (tempTime != toSettlementTime)
            {
                tempTime = toSettlementTime;
            }
        }
    }

    private string AutoFightIcon
    {
        set
        {
            if (m_autoFightIcon != null)
            {
                m_autoFightIcon.spriteName =  value;
            }
        }
    }
    private void InitAutoFightButton()
    {
        if (m_autoFightButton != null)
        {
            UIEventListener.Get(m_autoFightButton).onClick = TriggerAutoFightButton;
        }
    }

    /// <summary>
    /// Uses the click path with a non-null object, so turning off here is also saved to
    /// IcSystemConfig on client dungeon maps.
    /// </summary>
    public void CancleAutoFight()
    {
        if (m_autoFight)
        {
            TriggerAutoFightButton(m_autoFightButton);
        }
    }

    /// <summary>
    /// The first call toggles unless auto fight is already off and off is asked for, and a second
    /// call runs only if the state still differs. So the flag ends equal to bAutoFight.
    /// Passing null leaves the saved setting unchanged.
    /// </summary>
    public void SetAutoFight(bool bAutoFight)
    {        
        // Example: asking for true while already on toggles off and then on again, which reruns
        // the tank switch and the auto-system setup.
        if (bAutoFight || m_autoFight)
        {
            TriggerAutoFightButton(null);
        }
        if (bAutoFight != m_autoFight)
        {
            TriggerAutoFightButton(null);
        }
    }

    /// <summary>
    /// Flips m_autoFight. A non-null go marks a user click, whose result is saved to IcSystemConfig
    /// on client dungeon maps. The final flag decides the app's fight mode.
    /// </summary>
    private void TriggerAutoFightButton(GameObject go)
    {
        m_autoFight = !m_autoFight;
        if (go != null)
        {
            var pNowMap = CGameWorld.GetMap();
            if (pNowMap != null && pNowMap.IsClientDungeonMap())
            {
                IcSystemConfig.autoFight = m_autoFight;
            }
        }

        int fightServantCount = CGameWorld.MainRole().GetFightServantCount();
        if (m_autoFight)
        {
            var oldFightRole = CGameWorld.FightRole();

            //切换到坦克上阵武将
            var tankRole = CGameWorld.MainRole().GetFightPositionServant(eFightPosition.Tank, true);
            // Turning on first tries to make the tank servant the fight role and select its slot.
            // The auto system then gets that role, or the previous fight role when no tank switch
            // happened.
            if (tankRole != null && CGameWorld.TrySetFightRole(tankRole))
            {
                int tankIndex;
                if (CGameWorld.MainRole().GetFightServantIndex(tankRole, out tankIndex))
                {
                    this.TriggerServantButton(tankIndex);
                }
                oldFightRole = tankRole;
            }

            // If the auto system refuses the servant, the flag reverts to false and the fight mode
            // ends as player control.
            if (CGameWorld.GetAutoSystem().SetCurrentServant(oldFightRole))
            {
                AutoFightIcon = ICON_CANCEL_FIGHT;
                if (CGameWorld.GetGuideManager().GuideStep == EGuideStep.EGS_Click_Auto_Fight)
                {
                    if (IcNewGuideManagerUI.Instance != null)
                    {
                        IcNewGuideManagerUI.Instance.HandleGuild();
                    }
                }

                // 设置小队中每个人follow自己。
                CGameWorld.MainRole().UpdateFollowTarget();
            }
            else
            {
                m_autoFight = false;
            }
        }
        else
        {
            AutoFightIcon = ICON_AUTO_FIGHT;
            CGameWorld.GetAutoSystem().SetCurrentServant(null);
        }
        CGameWorld.GetApp().fightMode = m_autoFight ? eFightMode.eFightMode_autoFight : eFightMode.eFightMode_PlayerControl;
    }

    #endregion
    #region goto world boss

    /// <summary>
    /// Adds a DPS panel under the world-boss player area. With m_isGuoZhan it sits 150 to the left
    /// and is hidden on map 531; otherwise it goes to the origin with no change to its active
    /// state.
    /// </summary>
    public void ShowWorldBossDpsUI()
    {
        if (m_worldBossPlayers != null && m_dpsChild != null)
        {
            m_dpsUI = CUtil.AddChild(m_worldBossPlayers, m_dpsChild);
            if (!m_isGuoZhan)
            {
                m_dpsUI.transform.localPosition = new Vector3(0, 0, -10);
            }
            else
            {
                m_dpsUI.transform.localPosition = new Vector3(-150f, 0, -10);
                if (m_pNowMap.m_iId != 531)
                {
                    m_dpsUI.SetActive(true);
                }
                else
                {
                    m_dpsUI.SetActive(false);
                }
            }
        }
    }




    #endregion
    #region team players

    /// <summary>
    /// Hides both team widgets and the add-HP skill.
    /// </summary>
    private void ClearTeamPlayer()
    {
        for (int i = 0; i < TEAM_PLAYER_COUNT; i++)
        {
            if (m_teamPlayers[i] != null)
            {
                m_teamPlayers[i].gameObject.SetActive(false);
            }
        }
        m_addHpSkill.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fills the two widgets from team slots 0..2, skipping empty entries, data id 0 and the fight
    /// role's own name; maps that are not normal team maps leave everything hidden.
    /// m_bUpdateTeamPlayer becomes true when any member counts, even beyond the two widgets.
    /// </summary>
    private void UpdateTeamPlayer()
    {
        ClearTeamPlayer();

        var pNowMap = CGameWorld.GetMap();
        if (!pNowMap.IsNormalTeamMap())
        {
            return;
        }

        int iIndex = 0;
        var pMainRole = CGameWorld.FightRole();
        var uiMgr = CGameWorld.GetUIDataManager();

        for (int i = 0; i < 3; i++)
        {
            var role = uiMgr.m_teamRole[i];
            if (role == null || role.m_iDataId == 0 || String.Compare(role.m_szName,pMainRole.GetName())==0)
            {
                continue;
            }
            if (iIndex < TEAM_PLAYER_COUNT)
            {
                m_teamPlayers[iIndex].gameObject.SetActive(true);
                m_teamPlayers[iIndex].UpdateInfo(role);
            }

            ++iIndex;
        }

        m_bUpdateTeamPlayer = iIndex > 0;
    }

    /// <summary>
    /// Each widget gets attribute 14 over attribute 1 of its role, so 300/1200 gives 0.25. A role
    /// not found by name is looked up again on later frames.
    /// </summary>
    private void UpdateTeamPlayerHp()
    {
        if (!m_bUpdateTeamPlayer)
        {
            return;
        }

        for (int i = 0; i < TEAM_PLAYER_COUNT; i++)
        {
            if (m_playerRoles[i] == null)
            {
                m_playerRoles[i] = CGameWorld.GetRoleManager().GetRoleByName(m_teamPlayers[i].GetPlayerName());
                if (m_playerRoles[i] == null)
                {
                    continue;
                }
            }

            int iCurHp = m_playerRoles[i].GetValidAttr(14);
            m_teamPlayers[i].UpdateHp((float)iCurHp / (float)m_playerRoles[i].GetValidAttr(1));
        }
    }

    #endregion

    #region return to city
    /// <summary>
    /// Shows the pause panel. Time stops except on team dungeon maps and maps of undefined type.
    /// </summary>
    void ReturnToCity()
    {
        if (m_gamePause != null)
        {
            m_gamePause.SetActive(true);
        }

        var pNowMap = CGameWorld.GetMap();
        if(pNowMap != null && pNowMap.GetMapType() != eMapType.eMapType_dungeon_team && pNowMap.GetMapType()!= eMapType.eMapType_undefined)
        {
            Time.timeScale = 0;
        }
    }

    void InitPauseButtons()
    {
        if (m_pauseContinue != null)
        {
            UIEventListener.Get(m_pauseContinue).onClick = TriggerPauseContinueButton;
        }
        if (m_pauseReturn != null)
        {
            UIEventListener.Get(m_pauseReturn).onClick = TriggerPauseReturnButton;
        }
    }

    /// <summary>
    /// Hides the panel and restores normal time.
    /// </summary>
    void TriggerPauseContinueButton(GameObject go)
    {
        if (m_gamePause != null)
        {
            m_gamePause.SetActive(false);
        }
        Time.timeScale = 1;
    }

    /// <summary>
    /// During the new guide, map 2001 leaves at once and other maps ask before quitting the guide.
    /// Outside the guide, map 531 asks first only when a crystal buffer is held.
    /// </summary>
    void TriggerPauseReturnButton(GameObject go)
    {
        if (IcNewGuideManagerUI.Instance.IsInNewGuild)
        {
            if (CGameWorld.GetMap().m_iId == 2001)
            {
                ReturnToCityMap();
                IcNewGuideManagerUI.Instance.DeleteFunctionGuide(true,EFunctionGuideType.EFT_None);
            }
            else
            {
                IcMessageBox.ShowMessage(Language.Get("TextQuitNewGuide"), Language.Get("OK"), Language.Get("Cancel"), SetForceReturnToCity);
            }
        }
        else
        {
            if (CGameWorld.GetMap().m_iId == 531)
            {
                if (CGameWorld.GetUIDataManager().IsHasCrystalBuffer())
                {
                    IcMessageBox.ShowMessage(Language.Get("Text_MapCrystalQuit"), Language.Get("OK"), Language.Get("Cancel"), SetCrystalMapReturnToCity);
                }
                else
                {
                    ReturnToCityMap();
                }
            }
            else
            {
                ReturnToCityMap();
            }
        }
    }

    /// <summary>
    /// Confirm callback: skips the guide, then leaves.
    /// </summary>
    void SetForceReturnToCity(object[] args)
    {
        IcNewGuideManagerUI.Instance.OnTriggerSkipButton(null);
        ReturnToCityMap();
    }

    void SetCrystalMapReturnToCity(object[] args)
    {
        ReturnToCityMap();
    }

    /// <summary>
    /// Restores timeScale to 1, so leaving from the pause panel does not keep time stopped.
    /// Skill-show maps also route the next panel to the attribute panel.
    /// </summary>
    void ReturnToCityMap()
    {
        CGameWorld.GetSceneManager().ReturnToCity();
        Time.timeScale = 1;
        if (CGameWorld.GetMap().IsSkillShowMap())
        {
            IcCommonUIManager.Instance.FightDeadChoose = "attributepanel";
            IcCommonUIManager.Instance.FightDeadChooseEnable = true;
            CGameWorld.GetUIDataManager().SelectCreature = CGameWorld.GetUIDataManager().SelEctSkillCreature;
        }
    }
    #endregion

    /// <summary>
    /// Gets the chat queue.
    /// </summary>
    /// <returns>The chat queue.</returns>
    public IcMessageQueue GetChatQueue()
    {
        return m_chatQueue;
    }

 

    #region task information

    string TaskTargetText
    {
        set
        {
            if (null != m_taskTargetName)
            {
                m_taskTargetName.text = value;
            }
        }
    }

    /// <summary>
    /// Takes the task from slot 2 of m_pNowDoTask on the world map or slot 1 on a task map, and
    /// keeps it only if its map id matches this map. With bXunLu, auto fight is turned off and path
    /// finding starts.
    /// </summary>
    public void InitTaskInfo(bool bXunLu = false)
    {
        if (m_pNowMap == null)
        {
            return;
        }
        m_pNowTask = null;
        if (m_pNowMap.IsWorldMap() || m_pNowMap.IsTaskMap())
        {
            IcTask pTask = null;
            if (m_pNowMap.IsWorldMap())
            {
                pTask = CGameWorld.GetTaskManager().m_pNowDoTask[2];
            }
            else
            {
                pTask = CGameWorld.GetTaskManager().m_pNowDoTask[1];
            }

            if (pTask != null && pTask.m_mapId == m_pNowMap.m_iId)
            {
                m_pNowTask = pTask;
                m_taskObject.SetActive(true);
                if (bXunLu)
                {
                    SetAutoFight(false);
                    OnFuMoPathFinding(null);
                }
            }
        }
    }
    /// <summary>
    /// Called every frame. A finished TuanZhan task retries its award each frame until AwardTask
    /// succeeds, which clears the task and hides the panel.
    /// </summary>
    void UpdateTaskTarget()
    {
        if (m_pNowTask != null)
        {
            if (m_pNowTask.CheckFinished())
            {
                m_finishedTask.SetActive(true);
                m_fumoPathFindingCollider.enabled = false;
                TaskTargetText = string.Empty;
                if (m_pNowTask.GetTaskIndex() == ETaskIndex.TaskTuanZhan)
                {
                    FinishedTuanZhanTask();
                }
            }
            else
            {
                m_finishedTask.SetActive(false);
                m_fumoPathFindingCollider.enabled = true;
                // An unfinished task shows its state text, with the path-finding collider enabled.
                TaskTargetText = string.Format("#u2{0}/u", m_pNowTask.GetTaskState());
            }


        }
    }
    /// <summary>
    /// The finished-button handler is added with +=, while the path-finding handler is assigned.
    /// </summary>
    void InitTaskButton()
    {
        m_taskObject.SetActive(false);
        if (null != m_finishedTask)
        {
            UIEventListener.Get(m_finishedTask).onClick += ClickFinishedTask;
        }
        if (null != m_fumoPathFindingCollider)
        {
            UIEventListener.Get(m_fumoPathFindingCollider.gameObject).onClick = OnFuMoPathFinding;
        }
    }

    /// <summary>
    /// TuanZhan tasks are awarded through FinishedTuanZhanTask; other tasks turn auto fight off and
    /// request the FuMo award.
    /// </summary>
    void ClickFinishedTask(GameObject go)
    {
        if (m_pNowTask != null)
        {
            if (m_pNowTask.GetTaskIndex() == ETaskIndex.TaskTuanZhan)
            {
                FinishedTuanZhanTask();
            }
            else
            {
                SetAutoFight(false);
                CGameWorld.GetTaskManager().AwardFuMoTask(m_pNowTask.m_id);
            }

        }
    }

    void FinishedTuanZhanTask()
    {
        if ((m_pNowTask != null) && CGameWorld.GetTaskManager().AwardTask(m_pNowTask.m_id, 1))
        {
            m_pNowTask = null;
            m_taskObject.SetActive(false);
        }
    }

    /// <summary>
    /// Navigates to the task point; the task's map coordinates are halved before SetTarget, and
    /// dead-choose is disabled first.
    /// </summary>
    void OnFuMoPathFinding(GameObject go)
    {
        if (m_pNowTask == null)
        {
            return;
        }

        IcCommonUIManager.Instance.FightDeadChooseEnable = false;

        IcNavigationSystem.SetTarget(m_pNowTask.m_mapId, m_pNowTask.m_mapX / 2, m_pNowTask.m_mapY / 2);
    }


    #endregion
    /// <summary>
    /// The setter toggles the world-boss mini-map object and copies the value into m_isGuoZhan.
    /// Without the object, m_isGuoZhan keeps its old value.
    /// </summary>
    bool WorldBossMapEnable
    {
        set
        {
            if (m_worldBossMap != null)
            {
                m_worldBossMap.SetActive(value);
                m_isGuoZhan = value;
            }
        }
    }
    private bool m_isGuoZhan = false;
    float m_scaleX = 1, m_scaleY = 1;
    /// <summary>
    /// Scales scene units to the 512-unit mini-map: bounds 170 wide give about 3.01 per unit. Also
    /// wires the DPS and detail buttons.
    /// </summary>
    private void InitMiniMap()
    {
        m_mask |= CUtil.GroundLayer;
        var bound = IcHeightMapUtil.GetSceneBounds(m_mask);
        m_scaleX = 512f / bound.size.x;
        m_scaleY = 512f / bound.size.z;
        
        if (m_dpsButton != null)
        {
            UIEventListener.Get(m_dpsButton).onClick = TriggerDpsButton;
        }

        if (m_worldBossMap != null)
        {
            UIEventListener.Get(m_worldBossMap).onClick = TriggerWorldBossDetail;
        }
    }


    Vector3 m_fightRolePos = Vector3.zero;
    Vector3 m_fightRoleRo = Vector3.zero;
    Vector3 m_enemyPos = Vector3.zero;
    Dictionary<long, UISprite> m_roleSprites = new Dictionary<long, UISprite>();
    const float SCENCE_MAP_WITDH = 170;
    const float SCENCE_MAP_HEIGHT = 170;
    const float MINI_MAP_WITDH = 512;
    const float MINI_MAP_HEIGHT = 512;
    const string PLAYER_ICON_NAME = "bg_003";
    const string ENEMY_ICON_NAME = "icon_028";
    const string FRIEND_ICON_NAME = "icon_029";
    /// <summary>
    /// Centres the map on the fight role by moving the parent by minus its scaled position. Each
    /// role's dot is then placed at its own scaled position at depth -10, rotated by 90 minus the
    /// role's yaw, so a yaw of 30 gives 60.
    /// </summary>
    void SetMiniMap()
    {
        if (!m_isEntityLoaded)
        {
            return;
        }
        if (m_miniParent == null || m_dotParent == null)
        {
            return;
        }

        if (CGameWorld.FightRole() != null && CGameWorld.FightRole().GetGameObject() != null)
        {
            m_fightRolePos = CGameWorld.FightRole().GetLocalPosition();
            m_miniParent.localPosition = new Vector3(-m_fightRolePos.x * m_scaleX, -m_fightRolePos.z * m_scaleY, 0);
            m_allRoles = CGameWorld.GetRoleManager().GetSceneRole(true);
            // Dots of roles no longer in the role manager are hidden, not removed, and show again
            // if the same id returns.
            SetSpriteEnable();
            int iRoleIndex = -1;
            if (m_allRoles != null && m_allRoles.Count > 0)
            {
                for (int i = 0; i < m_allRoles.Count; ++i)
                {
                    var role = m_allRoles[i];
                    ++iRoleIndex;
                    if (role == null)
                    {
                        continue;
                    }

                    // Creates a dot the first time a role id is seen; later frames only move it.
                    SetRoleSprite(iRoleIndex, role);
                    m_fightRolePos = role.GetLocalPosition();
                    m_fightRoleRo.Set(0f, 0f, 90f - role.GetRotation().eulerAngles.y);
                    if (m_roleSprites.ContainsKey(role.GetId()))
                    {
                        m_roleSprites[role.GetId()].cachedTransform.localPosition = new Vector3(m_fightRolePos.x * m_scaleX, m_fightRolePos.z * m_scaleY, -10);
                        m_roleSprites[role.GetId()].cachedTransform.localEulerAngles = m_fightRoleRo;
                    }

                }
            }
        }
    }

    void SetSpriteEnable()
    {
        foreach (var role in m_roleSprites)
        {
            if (CGameWorld.GetRoleManager().GetRole(role.Key) != null)
            {
                role.Value.enabled = true;
            }
            else
            {
                role.Value.enabled = false;
            }
        }
    }

    /// <summary>
    /// The fight role gets the player dot. Off map 531, an equal attribute 24 means friend. On map
    /// 531, the same non-zero guild or an NPC means friend. Anything else is an enemy.
    /// </summary>
    void SetRoleSprite(int index, IcRole role)
    {
        if (role == null)
        {
            return;
        }
        if (m_roleSprites.ContainsKey(role.GetId()))
        {
            return;
        }
        string spriteName = string.Empty;
        if (CGameWorld.GetMap().m_iId != 531)
        {
            if (role.GetId() == CGameWorld.FightRole().GetId())
            {
                spriteName = PLAYER_ICON_NAME;
            }
            else
            {
                if (CGameWorld.FightRole().GetAttr(24) == role.GetAttr(24))
                {
                    spriteName = FRIEND_ICON_NAME;
                }
                else
                {
                    spriteName = ENEMY_ICON_NAME;
                }
            }
        }
        else
        {
            if (role.GetId() == CGameWorld.FightRole().GetId())
            {
                spriteName = PLAYER_ICON_NAME;
            }
            else
            {
                if ((CGameWorld.FightRole().m_iGuildId == role.GetGuildId() && CGameWorld.FightRole().m_iGuildId != 0) || role.GetPlayerType() == ERoleType.EROLE_NPC)
                {
                    spriteName = FRIEND_ICON_NAME;
                }
                else
                {
                    spriteName = ENEMY_ICON_NAME;
                }
            }
        }

        var sprite = CreateSprite(index, spriteName);
        m_roleSprites.Add(role.GetId(), sprite);
    }

    /// <summary>
    /// Adds a sprite under the dot parent, named by index. The player dot is a green 15×15; others
    /// are made pixel-perfect. Returns null without the atlas.
    /// </summary>
    UISprite CreateSprite(int index, string spriteName)
    {
        if (m_fightUIAtlas == null)
        {
            return null;
        }
        var sprite = NGUITools.AddWidget<UISprite>(m_dotParent.gameObject);
        sprite.name = index.ToString();
        sprite.atlas = m_fightUIAtlas;
        sprite.spriteName = spriteName;
        if (spriteName == PLAYER_ICON_NAME)
        {
            sprite.cachedTransform.localScale = new Vector3(15, 15, 1);
            sprite.color = Color.green;
        }
        else
            sprite.MakePixelPerfect();
        return sprite;
    }

    /// <summary>
    /// Starts true, so the first DPS click hides the panel.
    /// </summary>
    bool m_dpsClick = true;
    void TriggerDpsButton(GameObject go)
    {
        m_dpsClick = !m_dpsClick;
        if (m_dpsUI != null)
        {
            m_dpsUI.SetActive(m_dpsClick);
        }
    }

    /// <summary>
    /// Map 531 opens the crystal map detail; other maps open the world-boss map detail.
    /// </summary>
    void TriggerWorldBossDetail(GameObject go)
    {
        if (m_worldBossParent == null || m_worldBossMapPrefab == null)
        {
            return;
        }
        if (CGameWorld.GetMap().m_iId == 531)
        {
            CUtil.AddChild(m_worldBossParent, m_crystalMapPrefab);
        }
        else
        {
            CUtil.AddChild(m_worldBossParent, m_worldBossMapPrefab);
        }

    }

    #region  use add hp skill

    /// <summary>
    /// Shows the add-HP skill and lets it initialise.
    /// </summary>
    void InitAddHpSkill()
    {
        m_addHpSkill.gameObject.SetActive(true);
        m_addHpSkill.InitInfo();
    }

    public void ResetAddHpTime()
    {
        if (null != m_addHpSkill)
        {
            m_addHpSkill.ResetAddHpTime();
        }
    }
    #endregion
    /// <summary>
    /// The panel starts hidden. On star-event maps, the button, use-time label and three state
    /// lines appear, and a saved show setting opens the panel at once.
    /// </summary>
    private void InitStarEvent()
    {
        m_bShowStarEvent = false;
        m_starEventButton.SetActive(false);
        if (m_pNowMap.IsStarEventMap())
        {
            m_useTime.enabled = true;
            m_starEventButton.SetActive(true);
            m_showStarEvent.SetActive(m_bShowStarEvent);
            m_noShowStarEvent.SetActive(!m_bShowStarEvent);
            for (int i = 0; i < 3; ++i)
            {
                m_starEventLable[i].text = m_pNowMap.GetStarEventState(i);
            }
            if (CGameWorld.IsSystemSeting(eSystemSeting.ESystemSeting_ShowStarEvent))
            {
                InitShowStarEvent();
            }
        }
    }

    private void InitStarEventButton()
    {
        if (null != m_starEventButton)
        {
            UIEventListener.Get(m_starEventButton).onClick = ClickStarEvent;
        }
    }

    /// <summary>
    /// Opens without animation: saves the setting and places the three items at x -30 and y 25, 0
    /// and -25.
    /// </summary>
    private void InitShowStarEvent()
    {
        m_bShowStarEvent = true;

        CGameWorld.SetSystemSeting(eSystemSeting.ESystemSeting_ShowStarEvent, m_bShowStarEvent);

        m_showStarEvent.SetActive(m_bShowStarEvent);

        m_noShowStarEvent.SetActive(!m_bShowStarEvent);

        for (int i = 0; i < 3; ++i)
        {
            m_starEventObjs[i].transform.localPosition = new Vector3(-30, 25 - (i * 25), 0);
        }
    }

    /// <summary>
    /// Ignored while the previous slide runs. Showing swaps the panels at once and slides the items
    /// in to x -30 with delays 0, 0.2 and 0.4. Hiding slides them to x 250, starting from the last
    /// item with the same delays, and the panel swap waits for UpdateStarEventClick. The 0.6 s wait
    /// covers the last 0.4 s delay plus the 0.2 s tween.
    /// </summary>
    private void ClickStarEvent(GameObject go)
    {
        if (m_bEffect)
        {
            return;
        }
        m_bShowStarEvent = !m_bShowStarEvent;

        CGameWorld.SetSystemSeting(eSystemSeting.ESystemSeting_ShowStarEvent, m_bShowStarEvent);

        if (m_bShowStarEvent)
        {
            m_showStarEvent.SetActive(m_bShowStarEvent);

            m_noShowStarEvent.SetActive(!m_bShowStarEvent);

            for (int i = 0; i < 3; ++i)
            {
                iTween.MoveTo(m_starEventObjs[i], iTween.Hash("islocal", true, "x", -30, "time", 0.2f, "easetype", iTween.EaseType.easeInOutBack, "delay", 0.2f * i));
            }
        }
        else
        {
            for (int i = 2; i >= 0; --i)
            {
                iTween.MoveTo(m_starEventObjs[i], iTween.Hash("islocal", true, "x", 250, "time", 0.2f, "easetype", iTween.EaseType.easeInQuad, "delay", 0.2f * (3 - i - 1)));
            }
        }
        m_iWaitStarClick = 0.6f;
        m_bEffect = true;
    }

    /// <summary>
    /// When the wait ends, the panels match m_bShowStarEvent and clicks are accepted again.
    /// </summary>
    private void UpdateStarEventClick()
    {
        if (!m_bEffect)
        {
            return;
        }

        m_iWaitStarClick -= Time.deltaTime;
        if (m_iWaitStarClick < 0)
        {
            m_showStarEvent.SetActive(m_bShowStarEvent);
            m_noShowStarEvent.SetActive(!m_bShowStarEvent);
            m_bEffect = false;
        }
    }

    /// <summary>
    /// Sets one state line; indexes outside 0..2 are ignored.
    /// </summary>
    public void UpdateStarEvent(int iIndex, string strName)
    {
        if (iIndex < 0 ||
            iIndex >= 3)
        {
            return;
        }
        m_starEventLable[iIndex].text = strName;
    }

    /// <summary>
    /// Refreshes all three lines from the map, only while the panel is shown on a star-event map.
    /// </summary>
    private void UpdateStarEvent()
    {
        if (!m_bShowStarEvent || !m_pNowMap.IsStarEventMap())
        {
            return;
        }

        for (int i = 0; i < 3; ++i)
        {
            m_starEventLable[i].text = m_pNowMap.GetStarEventState(i);
        }
    }

    /// <summary>
    /// Team and world-boss maps show the fight role's x and z every frame. Other maps refresh the
    /// elapsed fight time once a second, resetting m_iTmpTime to 0 each time.
    /// </summary>
    private void UpdateUseTime()
    {
        if (CGameWorld.GetMap() == null)
        {
            return;
        }
        if (CGameWorld.GetMap().IsTeamMap() || CGameWorld.GetMap().IsWorldBossMap())
        {

            UpdateEditorInfo();
        }
        else
        {
            m_iTmpTime += Time.deltaTime;
            if (m_iTmpTime >= 1f)
            {
                m_iTmpTime = 0;
                m_useTime.text = string.Format(Language.Get("fightUseTime"), CUtil.GetFromTimeNum(CGameWorld.GetMap().FightUseTime, false));
            }
        }
    }
    private void UpdateEditorInfo()
    {
        m_fightRole = CGameWorld.FightRole();
        if (m_fightRole != null && m_fightRole.GetGameObject() != null)
        {
            m_rolePosition = m_fightRole.GetLocalPosition();
            m_useTime.text = string.Format(Language.Get("Text_NowPos"), (int)m_rolePosition.x, (int)m_rolePosition.z);
        }
    }

    //go to
    void InitGoToButton()
    {
        // Stays hidden until InitEscortGoTo decides it applies to this map.
        m_gotoButton.SetActive(false);
        UIEventListener.Get(m_gotoButton).onClick = OnClickGoTo;
    }
    /// <summary>
    /// Escort maps show the button at level 40 or VIP 6. Courage-sea maps show it at 3 or more
    /// stars, which also hides the star-event button.
    /// </summary>
    void InitEscortGoTo()
    {
        if (m_pNowMap == null)
        {
            return;
        }
        if (m_pNowMap.IsEscortMap())
        {
            int onlineTime = CGameWorld.MainRole().GetLevel();
            int vipLv = CGameWorld.MainRole().GetVipLv();
            m_gotoButton.SetActive(onlineTime >= 40 || vipLv >= 6);
        }
        else if (m_pNowMap.IsCourageSeaMap())
        {
            int nStar = CGameWorld.MainRole().GetGuanStar((short)m_pNowMap.m_iId);
            
            if (nStar >= 3)
            {
                m_gotoButton.SetActive(true);
                m_starEventButton.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Rechecks the same thresholds on click and ignores other maps. It then stops monster AI and
    /// servant auto fight, asks the server to kill the map's boss directly and waits for the escort
    /// result.
    /// </summary>
    void OnClickGoTo(GameObject go)
    {
        if (!CGameWorld.CanClick)
        {
            return;
        }
        if (m_pNowMap == null)
        {
            return;
        }
        if (m_pNowMap.IsEscortMap())
        {
            int onlineTime = CGameWorld.MainRole().GetLevel();
            int vipLv = CGameWorld.MainRole().GetVipLv();

            if (onlineTime < 40 && vipLv < 6)
            {
                return;
            }
        }
        else if (m_pNowMap.IsCourageSeaMap())
        {
            int nStar = CGameWorld.MainRole().GetGuanStar((short)m_pNowMap.m_iId);

            if (nStar < 3)
            {
                return;
            }
        }
        else
        {
            return;
        }
        m_pNowMap.m_bShowReconnectWaitingUI = true;
        IcCommonUIManager.Instance.ShowUIText(false);
        m_pNowMap.MakeMonsterAI(false);
        CGameWorld.MainRole().SetFightServantAutoFight(false);
        var boss = m_pNowMap.GetMonsterBoss();
        if (boss != null)
        {
            CGameWorld.GetGameHandler().SendDungeonKillMonsterDirectly(m_pNowMap.m_iId, boss.GetTypeId(), 0, 0, 3);
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeEscort, null);
        }
        else
        {
            IcLog.LogError("Cannot Find Boss , so cannot goto fighting end !");
        }
    }

    #region alarm
    public bool isBlink { get; set; }
    public bool isPause { get; set; }

    /// <summary>
    /// Restarts the one-second flash; stopping it first makes repeated calls begin again from zero.
    /// </summary>
    public void ShowAlarm()
    {
        if (m_alarmFrame != null)
        {
            StopCoroutine("AlarmCoroutine");
            StartCoroutine("AlarmCoroutine");
        }
    }
    public void HideAlarm()
    {
        if (m_alarmFrame != null)
        {
            m_alarmFrame.enabled = false;
        }
        isBlink = false;
        isPause = false;
    }

    /// <summary>
    /// Starts the endless blink when none is running. When one is running and paused by a flash,
    /// force resumes it early.
    /// </summary>
    public void BlinkAlarm(bool force = false)
    {
        if (isBlink)
        {
            if (isPause && force)
            {
                isPause = false;
            }
        }
        else
            StartCoroutine("BlinkCoroutine");
    }

    /// <summary>
    /// Alpha rises from 0 to 0.45 with easeInExpo over 0.2 s, then falls linearly to 0 over 0.8 s.
    /// A running blink is paused while this writes alpha and resumes afterwards; with no blink the
    /// frame is hidden.
    /// </summary>
    IEnumerator AlarmCoroutine()
    {
        float acTime = 0f;
        float duration = 1f;
        float easeIn = 0.2f;
        float fadeOut = 0.8f;
        m_alarmFrame.enabled = true;
        float alpha = 0;

        while (acTime < duration)
        {
            if (isBlink)
            {
                isPause = true;
            }
            if (acTime < easeIn)
            {
                alpha = IcMathUtil.easeInExpo(0, 0.45f, acTime / easeIn);
            }
            else
            {
                alpha = Mathf.Lerp(0.45f, 0, (acTime - easeIn) / fadeOut);
            }
            m_alarmFrame.alpha = alpha;
            acTime += Time.deltaTime;
            yield return null;
        }
        if (isBlink)
        {
            isPause = false;
        }
        else
        {
            m_alarmFrame.enabled = false;
        }
    }

    /// <summary>
    /// Pulses alpha with PingPong(Time.time × 0.6, 0.45): at Time.time 1 that is 0.3, and one full
    /// up-and-down cycle takes 1.5 s. It runs until HideAlarm clears isBlink.
    /// </summary>
    IEnumerator BlinkCoroutine()
    {
        float acTime = 0f;
        float frequency = 0.6f;
        m_alarmFrame.enabled = true;
        float alpha = 0f;
        isBlink = true;

        while (isBlink)
        {
            if (!isPause)
            {
                alpha = Mathf.PingPong(Time.time * frequency, 0.45f);
                m_alarmFrame.alpha = alpha;
                acTime += Time.deltaTime;
            }
            yield return null;
        }
        isPause = false;
    }


    #endregion
}
