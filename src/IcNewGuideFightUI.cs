/*
 * Runs the fight tutorial on the guide map in two sequences. The first highlights the joystick,
 * the main attack and the skill buttons through SetGuide. SetGuide acts only when the step id
 * equals currentGuideIndex, so steps must come in order, and each accepted step puts a new
 * highlight effect under its target and moves the index on. The second sequence places a world
 * marker through SetNexeWaveInfo, and Update checks the player's distance to it each time the
 * regulator is ready. On arrival the marker count decides which buttons appear and which guide
 * type is set, and from the fourth arrival on it plays a sound and ends the function guide.
 */
using UnityEngine;

/// <summary>
/// 新手引导
/// </summary>
public class IcNewGuideFightUI : MonoBehaviour
{
    const int NORMAL_ATT = 1;
    const int NORAML_ATT_PRESS = 2;
    const int SKILL_ATT = 3;
    const int FINGER_MOVE_NEW = 4;
    /// <summary>
    /// These values match the step ids passed to SetGuide and the values currentGuideIndex takes.
    /// EGS_None (3) is reached once the skill step has been shown.
    /// </summary>
    private enum GuideStep
    {
        EGS_JoyStick=0,
        EGS_MainButton=1,
        EGS_SkillButton=2,
        EGS_None=3,
    }

    private Vector3 m_joystickSize;

    [SerializeField]
    private GameObject m_mainAttack;
    private Vector3 m_mainSize;

    [SerializeField]
    private GameObject m_skillButton;
    private Vector3 m_skillSize;

    /// <summary>
    /// 特效预制件
    /// </summary>
    [SerializeField]
    private GameObject m_effectPrefab;
    private GameObject m_guideEffect;

    /// <summary>
    /// The only step id SetGuide will accept next. It goes up by one for each highlight it shows.
    /// </summary>
    private int currentGuideIndex;
    
    private long m_effectId;
    [SerializeField]
    private GameObject m_taskInfo;
    [SerializeField]
    private GameObject m_normalAttButton;

    [SerializeField]
    private GameObject[] m_skillAttButtons = new GameObject[3];
    [SerializeField]
    private Vector3 m_fourWavePos = Vector3.zero;

    private int m_excelEffectId = 3200;

    private IcFunctionGuideUI m_guideUi;
    private Vector3 m_vPos = Vector3.zero;

    private IcRegulator m_regulator;
    private IcRole m_fightRole;
    /// <summary>
    /// Set on reaching the current marker, and it stops Update from checking again. SetNexeWaveInfo
    /// clears it.
    /// </summary>
    private bool bReachTrigger;
    /// <summary>
    /// Number of markers placed since InitGuideMap. It selects what happens when the player reaches
    /// the current one.
    /// </summary>
    private int m_counter;
    void Start()
    {
        // Registers this instance with the common UI manager, and OnDestroy clears it.
        IcCommonUIManager.Instance.GetNewGuideFightUI = this;
        currentGuideIndex = 0;
        IcJoystick.instance.AddJoystickData();
        
        InitButtons();
        m_joystickSize = IcJoystick.instance.background.cachedTransform.localScale;
        bReachTrigger = false;
        m_vPos = Vector3.zero;
        m_regulator = new IcRegulator(0.2f);
    }

    public void InitGuide()
    {
        SetGuide(0);
    }

    /// <summary>
    /// 初始化按钮
    /// </summary>
    void InitButtons()
    {
        if (m_mainAttack != null)
        {
            UIEventListener.Get(m_mainAttack).onClick = TriggerMainAttackButton;
            m_mainSize = m_mainAttack.GetComponent<BoxCollider>().size;
            // Records the button and its collider size with the UI data manager for the guide
            // highlights.
            CGameWorld.GetUIDataManager().AddGuideData(m_mainAttack, m_mainSize, 1,1);
        }
        if (m_skillButton != null)
        {
            UIEventListener.Get(m_skillButton).onClick = TriggerSkillButton;
            m_skillSize = m_skillButton.GetComponent<BoxCollider>().size;
            CGameWorld.GetUIDataManager().AddGuideData(m_skillButton, m_skillSize, 2,1);
        }
    }

    void TriggerMainAttackButton(GameObject go)
    {
        // Asks for step 2, which is accepted only after steps 0 and 1 have been shown.
        SetGuide(2);
    }

    /// <summary>
    /// 触发技能按钮
    /// </summary>
    /// <param name="go"></param>
    void TriggerSkillButton(GameObject go)
    {
        SetGuide(3);
    }

    /// <summary>
    /// 是否是引导地图
    /// </summary>
    public bool IsGuideMap
    {
        get
        {
            // Gives false until the app has finished init, before GetMap is ever called.
            if (!CGameWorld.GetApp().init)
            {
                return false;
            }
            return (CGameWorld.GetMap().m_iId == (int)(IcEnumDefine.MapID.GuideMap));
        }
    }
    
    public void SetJoyStickGuide(GameObject go, int iStepId)
    {
        // Ignores both arguments and always asks for step 1.
        SetGuide(1);
    }

    public void SetGuide(int iStepId)
    {
        // Asking for EGS_None once the index has reached it only removes the remaining highlight.
        // This check comes before the guide map check, so it works on any map.
        if (iStepId == (int)GuideStep.EGS_None)
        {
            if (currentGuideIndex == (int)GuideStep.EGS_None)
            {
                if (m_guideEffect != null)
                {
                    m_guideEffect.SetActive(false);
                    CUtil.Destroy(m_guideEffect);
                }
                return;
            }
        }
        if (!IsGuideMap)
        {
            return;
        }
        // Turned off for any request on the guide map, including one that the index check below
        // turns down.
        IcNewGuideManagerUI.Instance.PathfingingColliderEnable = false;

        if (iStepId != currentGuideIndex)
        {
            return;
        }

        if (m_guideEffect != null)
        {
            m_guideEffect.SetActive(false);
            CUtil.Destroy(m_guideEffect);
        }

        // If the manager has no data for this step, the old highlight is still removed but the
        // index stays, so the same step can be tried again.
        GuideFightData pData = CGameWorld.GetUIDataManager().GetGuideData(iStepId);
        if (pData != null)
        {
            currentGuideIndex++;
            m_guideEffect = CUtil.AddChild(pData.go, m_effectPrefab);
            if (iStepId == (int)GuideStep.EGS_JoyStick)
            {
                // Only the joystick highlight gets a fixed local offset under its target.
                m_guideEffect.transform.localPosition = new Vector3(144f, 123f, 0f);
            }
            IcSelectedIdentificationUI selectEffect = m_guideEffect.GetComponent<IcSelectedIdentificationUI>();
            // The size is cut down to whole units, and the finger id comes from the step's data.
            selectEffect.SetEffect((int)pData.size.x, (int)pData.size.y, pData.fingerId);
        }
    } 

    /// <summary>
    /// Takes the target and size directly instead of looking them up, always passes finger id 1,
    /// and leaves the pathfinding collider alone. The index moves on only when go is not null.
    /// </summary>
    public void SetGuide(GameObject go, Vector3 size,int iStepId)
    {
        if (!IsGuideMap)
        {
            return;
        }
        if (iStepId != currentGuideIndex)
        {
            return;
        }
        if(m_guideEffect != null)
        {
            CUtil.Destroy(m_guideEffect);
        }
        if (go != null)
        {
            m_guideEffect = CUtil.AddChild(go, m_effectPrefab);
            // The selection component is read from the new effect.
            IcSelectedIdentificationUI selectEffect = m_guideEffect.GetComponent<IcSelectedIdentificationUI>();
            selectEffect.SetEffect((int)size.x, (int)size.y,1);
            currentGuideIndex++;
        }
    }

    void OnDestroy()
    {
        if(m_guideEffect != null)
        {
            m_guideEffect.SetActive(false);
            CUtil.Destroy(m_guideEffect);
        }
        IcCommonUIManager.Instance.GetNewGuideFightUI = null;
    }

    public void InitGuideMap()
    {
        CBaseMap pMap = CGameWorld.GetMap();
        if (pMap == null)
        {
            return;
        }
        if (!IsGuideMap)
        {
            return;
        }

        // Hides the attack and skill buttons and the task info, and resets the marker count before
        // placing the first marker.
        ClearButton();
        HideTaskInfo();
        m_counter = 0;
        SetNexeWaveInfo(ENewGuideType.EGT_FingerMoveFirst);
    }

    /// <summary>
    /// 隐藏任务信息
    /// </summary>
    void HideTaskInfo()
    {
        if (m_taskInfo != null)
        {
            m_taskInfo.SetActive(false);
        }
    }

    /// <summary>
    /// 清空按钮
    /// </summary>
    void ClearButton()
    {
        if(m_normalAttButton != null)
        {
            m_normalAttButton.SetActive(false);
        }
        for (int i = 0; i < 3; i++)
        {
            if(m_skillAttButtons[i] != null)
            {
                m_skillAttButtons[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// 设置下一波的位置
    /// </summary>
    /// <param name="type"></param>
    public void SetNexeWaveInfo(ENewGuideType type = ENewGuideType.EGT_FingerMove)
    {
        // EGT_FingerMoveNew uses the inspector position. For other types the map's next wave
        // position is used, and when that call succeeds the guide starts at once. When it fails,
        // whatever position it wrote out is still used unless it is Vector3.zero.
        bReachTrigger = false;
        CBaseMap pMap = CGameWorld.GetMap();

        if (type == ENewGuideType.EGT_FingerMoveNew)
        {
            m_vPos = m_fourWavePos;
        }
        else if(pMap.GetNextWavePositon(out m_vPos))
        {

            SetNextGuide(type);

            return;
        }

        // Vector3.zero means "no marker", both here and in Update.
        if (m_vPos == Vector3.zero)
        {
            return;
        }
        SetNextGuide(type);
    }

    /// <summary>
    /// 设置下一个
    /// </summary>
    /// <param name="type"></param>
    private void SetNextGuide(ENewGuideType type)
    {
        // One count for each marker placed, which Update reads on arrival.
        m_counter++;
        if(m_guideUi == null)
        {
            // Fetched from the joystick object once and initialized only the first time.
            m_guideUi = IcJoystick.instance.gameObject.GetComponent<IcFunctionGuideUI>();
            if(m_guideUi != null)
            {
                m_guideUi.Init();
            }
        }
        // The effect is placed at the full 3D position. Y is zeroed only afterwards, so the
        // arrival check in Update compares positions on the ground plane.
        m_effectId = CGameWorld.GetEffectManager().AddEffectPosition(m_excelEffectId, m_vPos);
        //玩家走到指定的位置后触发
        m_vPos = new Vector3(m_vPos.x, 0, m_vPos.z);

        CGameWorld.GetUIDataManager().SetNewGuide(type);
    }

    void Update()
    {
        if (bReachTrigger)
        {
            return;
        }
        // The distance check runs only when the regulator reports ready, not every frame.
        if (m_regulator != null && m_regulator.IsReady())
        {
            if(m_vPos == Vector3.zero)
            {
                return;
            }
            m_fightRole = CGameWorld.FightRole();
            if (m_fightRole == null)
                return;

            Vector3 pPosition = m_fightRole.GetPosition();
            pPosition = new Vector3(pPosition.x, 0, pPosition.z);

            // The squared distance is compared against 3.8, about 1.95 units. A player 1.5 away in
            // x and 1.2 away in z gives 2.25 + 1.44 = 3.69, which counts as arrived.
            float dis = Vector3.SqrMagnitude(m_vPos - pPosition);
            if (dis <= 3.8f)
            {
                bReachTrigger = true;
                CGameWorld.GetEffectManager().RemoveEffect(m_effectId);
                // Marker 1 shows the normal attack button, marker 2 moves to the press guide, and
                // marker 3 shows the skill buttons. Any other count ends the function guide.
                if (m_counter == 1)
                {
                    if (m_normalAttButton != null)
                    {
                        m_normalAttButton.SetActive(true);
                    }
                    CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_NormalAtt);
                }
                else if (m_counter == 2)
                {
                    CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_NormalAttPress);
                }
                else if (m_counter == 3)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        if (m_skillAttButtons[i] != null)
                        {
                            m_skillAttButtons[i].SetActive(true);
                        }
                    }
                    CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_SkillAtt);
                }
                else
                {
                    string sCity = @"newguide/4011";
                    if (!string.IsNullOrEmpty(sCity) && (sCity != "0"))
                    {
                        IcCommonUIManager.Instance.PlaySound(sCity, 1.0f, false, eAudioType.SoundUI);
                    }
                    IcNewGuideManagerUI.Instance.DeleteFunctionGuide();
                }
            }
        }
    }

    /// <summary>
    /// Ends the current marker at once with the same sound and guide removal as the last branch of
    /// Update. It does nothing once the marker has been reached.
    /// </summary>
    public void SetLastEffect()
    {
        if(bReachTrigger)
        {
            return;
        }
        bReachTrigger = true;
        CGameWorld.GetEffectManager().RemoveEffect(m_effectId);
        
        string sCity = @"newguide/4011";
        if (!string.IsNullOrEmpty(sCity) && (sCity != "0"))
        {
            IcCommonUIManager.Instance.PlaySound(sCity, 1.0f, false, eAudioType.SoundUI);
        }
        IcNewGuideManagerUI.Instance.DeleteFunctionGuide();
    }
}

/// <summary>
/// One highlight target. SetGuide reads go as the parent for the effect, size for its dimensions,
/// and fingerId.
/// </summary>
public class GuideFightData
{
    public GameObject go;
    public Vector3 size;
    public int stepId;
    public int fingerId;
}
