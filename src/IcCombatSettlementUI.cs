/*
 * Drives the end-of-combat settlement panel as a timed chain of animations. An outside caller
 * starts it through CalResult, which shows win or loss, stars and clearance time. After a short
 * delay it tweens in the gold panel, and that tween's completion branches: ordinary maps get
 * servant experience, courage-sea maps get map experience. Both branches count gold up and lead to
 * UpdateCard, which reveals four reward cards and then enables clicking. Update runs a per-second
 * countdown that clicks a random card when it runs out. Server replies for the chosen card arrive
 * in RecvDungeonCard or ReadCourageCardEnd, which fill the cards and lead on to ReturnToCity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IcCombatSettlementUI : MonoBehaviour
{
    /// <summary>
    /// Sizes shared by the star list, the card arrays and the servant slot array; the loops below
    /// index these arrays up to these counts, so the inspector arrays need at least this many
    /// entries.
    /// </summary>
    private const int MAX_STAR_COUNT        = 3;
    private const int CARD_NUM              = 4;
    private const int MAX_SERVANT_NUM       = 3;

    [SerializeField]
    private UISprite    m_result            = null;                       // 解题结果
    [SerializeField]
    private UILabel     m_clearanceTime   = null;                       // 通关时间
    [SerializeField]
    private UILabel     m_gold            = null;                       // 获得铜币
    [SerializeField]
    private UILabel     m_exp             = null;                       // 获得经验
    [SerializeField]
    private UnityEngine.GameObject m_goBack;
    /// <summary>
    /// Sprite names put onto the result sprite and the star sprites; as public fields they can be
    /// changed per prefab in the inspector.
    /// </summary>
    public string COMBAT_WIN = "combat_icon_win";
    public string COMBaT_LOSE = "combat_icon_lose";
    public string SCORE_MAKE = "combat_icon_win_star";
    public string SCORE_LOSE = "combat_icon_lose_star";
    [SerializeField]
    private UnityEngine.GameObject m_goldObj = null;
    [SerializeField]
    private UnityEngine.GameObject m_expObj = null;
    [SerializeField]
    private UnityEngine.GameObject m_moneyDropEffect = null;
    [SerializeField]
    private UnityEngine.GameObject m_effectRole = null;
    [SerializeField]
    private GameObject[] m_servantRole = new GameObject[MAX_SERVANT_NUM];
    /// <summary>
    /// Base step in seconds for pacing: the gap between servant and card reveals and the length of
    /// their scale-in tweens.
    /// </summary>
    [SerializeField]
    private float m_lTime = 0.05f;
    [SerializeField]
    private GameObject[] m_cardObjs = new GameObject[CARD_NUM];

    /// <summary>
    /// Loaded from the current map setting in CalResult.
    /// </summary>
    private int m_limitTime             = 0;                                        // 限定时间            
    private int m_starNum               = 0;                                        // 星星对应的个数
    /// <summary>
    /// Set in CalResult for courage-sea maps and only ever set, not cleared. It selects the
    /// experience branch in OnCompleteGold, the card preview in UpdateCard, the auto-pick rule in
    /// CalCountDown and the return target in ReturnToCity.
    /// </summary>
    private bool m_bCourageMap          = false;
    private bool IsWin                      = false;

    [SerializeField]
    private GameObject m_starParent = null;
    [SerializeField]
    private GameObject m_starPrefab = null;
    [SerializeField]
    private List<UISprite> m_starSet = new List<UISprite>(MAX_STAR_COUNT);  // UI上面的三个星星，来显示获得的分数

    /// <summary>
    /// Card components cached in Awake by slot; a slot stays null when its card object is missing,
    /// which is why each use checks it.
    /// </summary>
    private IcCombatSettlementCardUI[] settlementCardUIs = new IcCombatSettlementCardUI[CARD_NUM];


    private string Gold
    {
        set
        {
            if (null != m_gold)
            {
                m_gold.text = value;
            }
        }
    }

    private string Exp
    {
        set
        {
            if (null != m_exp)
            {
                m_exp.text = value;
            }
        }

    }

    /// <summary>
    /// Applies the same sprite change and pop-in tween that CalResult performs directly.
    /// </summary>
    private string Result
    {
        set
        {
            if (null != m_result)
            {
                m_result.spriteName = value;
                iTween.ScaleFrom(m_result.gameObject, iTween.Hash("scale", new Vector3(404, 108, 1), "time", 0.1f, "easetype", iTween.EaseType.easeInCubic));
            }
        }
    }
    
    private string ClearanceTime
    {
        set
        {
            if (null != m_clearanceTime)
            {
                m_clearanceTime.text = value;
            }
        }
    }

    /// <summary>
    /// Stores the current role-AI update flag in the UI data manager and switches role AI off while
    /// the panel is open; ReturnToCity turns it back on. The back button is hidden here and shown
    /// again only by ReadCourageCardEnd.
    /// </summary>
    void Start()
    {
        CGameWorld.GetUIDataManager().IsOpenUpdateUI = CGameWorld.GetApp().m_updateRoleAI;
        CGameWorld.GetApp().m_updateRoleAI = false;
        if (null != m_goBack)
        {
            UIEventListener.Get(m_goBack).onClick = ReturnToCity;
            m_goBack.SetActive(false);
        }
    }

    /// <summary>
    /// Runs before Start, so the card component cache and the manager's reference to this panel
    /// exist before any outside call arrives; OnDestroy clears that reference again.
    /// </summary>
    void Awake()
    {
        for (int i = 0; i < CARD_NUM; i++)
        {
            if (m_cardObjs[i] != null)
            {
                settlementCardUIs[i] = m_cardObjs[i].GetComponent<IcCombatSettlementCardUI>();                
            }
        }
        IcCommonUIManager.Instance.CombatSettlementManage = this;
    }

    void OnDestroy()
    {
        IcCommonUIManager.Instance.CombatSettlementManage = null;
    }

    /// <summary>
    /// Waits 0.4 seconds after CalResult so the result and star animations are under way before the
    /// gold panel pops in.
    /// </summary>
    private IEnumerator InitData()
    {
        yield return new WaitForSeconds(0.4f);
        UpdateRoleGold();
    }

    /// <summary>
    /// Closes the escort wait indicator and pops in the gold panel; its tween completion calls
    /// OnCompleteGold on this object, which continues the chain.
    /// </summary>
    private void UpdateRoleGold()
    {
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeEscort);
        if (m_goldObj != null)
        {
            m_goldObj.SetActive(true);
            iTween.ScaleFrom(m_goldObj, iTween.Hash("scale", new Vector3(2, 2, 1), "time", 
                m_lTime, "easetype", iTween.EaseType.easeInCubic, "oncomplete", "OnCompleteGold", "oncompletetarget", gameObject));
        }
    }

    private bool MoneyDropEffect
    {
        set
        {
            if (null != m_moneyDropEffect)
            {
                m_moneyDropEffect.SetActive(value);
            }
        }
    }

    /// <summary>
    /// Called on every update of the gold value tween with the interpolated amount; the fraction is
    /// truncated for display, so 12.8 shows as 12.
    /// </summary>
    private void OnUpdateGold(float val)
    {
        Gold = ((int)val).ToString();
        MoneyDropEffect = true;
    }

    private void OnUpdateExp(float val)
    {
        Exp = ((int)val).ToString();
        MoneyDropEffect = true;
    }

    private void OnCompleteGold()
    {
        if (m_bCourageMap)
        {
            StartCoroutine(UpdateCourageExp());
        }
        else
        {
            StartCoroutine(UpdateRoleExp());
        }
    }

    private IEnumerator UpdateRoleExp()
    {
        // Counts fighting servants with a formation index of zero or more; only the first count
        // slots are animated below.
        int count = 0;
        for (int i = 0; i < MAX_SERVANT_NUM; i++)
        {
            IcRole role = CGameWorld.MainRole().GetFightServant(i);
            if (role != null && role.m_iZhenIndex >= 0)
            {
                count++;
            }
        }

        // Pre-fight snapshot: its gold is subtracted from the current gold, and each servant's old
        // level and experience seed its bar.
        stOldFightData pOldData = IcCommonUIManager.Instance.GetOldFightData();

        for (int i = 0; i < MAX_SERVANT_NUM && i < count; i++)
        {
            IcRole role = CGameWorld.MainRole().GetFightServant(i);
            if (role != null && null != m_servantRole[i])
            {
                // Each servant waits one step before popping in, so the slots appear m_lTime
                // apart.
                yield return new WaitForSeconds(m_lTime);
                m_servantRole[i].SetActive(true);
                // The servant object is passed as the completion parameter so OmCompleteEffectRole
                // knows where to attach the effect.
                iTween.ScaleFrom(m_servantRole[i], iTween.Hash("scale", new Vector3(2, 2, 1), "time", m_lTime, "oncomplete",
                    "OmCompleteEffectRole", "oncompletetarget", gameObject, "oncompleteparams", m_servantRole[i], "easetype", iTween.EaseType.easeInCubic));
                IcCombatSettlementServantUI servantUI = m_servantRole[i].GetComponent<IcCombatSettlementServantUI>();
                if (null != servantUI)
                {
                    // The last argument is (count - i) * m_lTime, so later slots get shorter
                    // values: with count 3 and a step of 0.05 these are 0.15, 0.10 and 0.05 for
                    // slots 0, 1 and 2.
                    servantUI.InitExp(i, pOldData.m_oRoles[i].Lvl, 
                        pOldData.m_oRoles[i].Exp, (count - i)*m_lTime,false);
                }
            }
        }
        yield return new WaitForSeconds(m_lTime);
        // Gold gained is the current saved gold minus the pre-fight gold, raised to at least 1, so
        // a gain of 0 or a loss still displays 1.
        int awardGold = CGameWorld.MainRole().GetSaveAttr((byte)EPlayerIntType.EPT_Gold) - pOldData.m_iOldGold;//金币大于0
        if (awardGold < 1)
        {
            awardGold = 1;
        }
        // Counts the gold label from 0 to the award over one second through OnUpdateGold; its
        // completion moves on to UpdateCard.
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", awardGold, "time", 1f, "onupdate", "OnUpdateGold", "oncomplete", "UpdateCard"));
    }

    /// <summary>
    /// Courage-sea path. It pops in the experience panel, whose completion starts MoveExpValue, and
    /// counts gold at the same time. This gold tween has no completion, so UpdateCard is reached
    /// from the experience count instead.
    /// </summary>
    private IEnumerator UpdateCourageExp()
    {
        if (m_expObj != null)
        {
            m_expObj.SetActive(true);  
            iTween.ScaleFrom(m_expObj, iTween.Hash("scale", new Vector3(2, 2, 1), "time", 
                m_lTime, "easetype", iTween.EaseType.easeInCubic, "oncomplete", "MoveExpValue", "oncompletetarget", gameObject));
        }
        yield return new WaitForSeconds(m_lTime);
        stOldFightData pOldData = IcCommonUIManager.Instance.GetOldFightData();
        int awardGold = CGameWorld.MainRole().GetSaveAttr((byte)EPlayerIntType.EPT_Gold) - pOldData.m_iOldGold;//金币大于0
        if (awardGold < 1)
        {
            awardGold = 1;
        }
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", awardGold, "time", 1f, "onupdate", "OnUpdateGold"));
    }

    /// <summary>
    /// The experience shown is the map's award setting rather than a difference; it counts from 0
    /// to that value in one second and then moves on to UpdateCard.
    /// </summary>
    private void MoveExpValue()
    {
        stOldFightData pOldData = IcCommonUIManager.Instance.GetOldFightData();
        int addExp = CGameWorld.GetSceneManager().GetCurrentMap().m_setting.m_awardExp;
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", addExp, "time", 
            1f, "onupdate", "OnUpdateExp", "oncomplete", "UpdateCard"));      
    }
    
    /// <summary>
    /// Parents a copy of the role effect under the servant object passed by the tween, offset down
    /// and toward the camera and scaled up.
    /// </summary>
    void OmCompleteEffectRole(object obj)
    {
        if (m_effectRole != null)
        {
            GameObject go = obj as GameObject;
            GameObject effectObj = CUtil.AddChild(go, m_effectRole) as GameObject;
            effectObj.transform.localPosition = new Vector3(0, -50, -200);
            effectObj.transform.localScale = new Vector3(100, 100, 1f);
        }        
    }
    
    /// <summary>
    /// Reveals the card objects one step apart while the money-drop effect is switched off after
    /// one second. Courage maps then preview and shuffle the cards. Clicking is enabled only after
    /// one more second, so no card can be picked during the animations.
    /// </summary>
    private IEnumerator UpdateCard()
    {
        StartCoroutine(UpdateMondeyDrop());
        for (int i = 0; i < CARD_NUM; i++)
        {
            yield return new WaitForSeconds(m_lTime);
            if (m_cardObjs[i] != null)
            {
                m_cardObjs[i].SetActive(true);
                iTween.ScaleFrom(m_cardObjs[i], iTween.Hash("scale", new Vector3(1.2f, 1.2f, 1), "time", m_lTime, "easetype", iTween.EaseType.easeInCubic));
            }
        }

        // For a level-1 role on the opening map, this sets the EGT_FanPai guide to EGS_None.
        int iLvl = CGameWorld.MainRole().GetLevel();
        int iMapId = CGameWorld.GetMap().m_iId;
        if (iLvl == 1 && iMapId == (int)eRideWarConstant.BeginMap)
        {
            CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_FanPai, Guide_State.EGS_None);
        }

        if (m_bCourageMap)
        {
            yield return new WaitForSeconds(m_lTime);
            IcPlayer pMainRole = CGameWorld.MainRole();
            if (!pMainRole.IsInitCourageSeaOk())
            {
                yield return null;
            }
            // Each card shows the item the role holds for that courage slot face up, with -1
            // passed where ShowFront otherwise receives the selected index.
            for (int i = 0; i < CARD_NUM; i++)
            {
                IcCombatSettlementCardUI card = settlementCardUIs[i];
                if (null != card)
                {                    
                    card.UpdateItem(pMainRole.m_pCourageCard[i].m_iItemId, pMainRole.m_pCourageCard[i].m_iItemNum);
                    card.ShowFront(-1);                    
                }
            }         
            
            // The cards stay face up for two seconds before flipping back.
            yield return new WaitForSeconds(2.0f);
            
            for (int i = 0; i < CARD_NUM; i++)
            {
                IcCombatSettlementCardUI card = settlementCardUIs[i];                
                if (null != card)
                {
                    card.ShowBack();
                }
            }

            // The saved x positions let the second move restore the layout: all cards slide to
            // local x 0 in 0.5 seconds and then spread back out over one second.
            yield return new WaitForSeconds(0.5f);
            float[] oldX = new float[CARD_NUM];
            for (int i = 0; i < CARD_NUM; i++)
            {
                if (m_cardObjs[i] != null)
                {
                    oldX[i] = m_cardObjs[i].transform.localPosition.x;
                    iTween.MoveTo(m_cardObjs[i], iTween.Hash("x", 0, "isLocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInCubic));
                }
            }

            yield return new WaitForSeconds(0.5f);
            for (int i = 0; i < CARD_NUM; i++)
            {
                iTween.MoveTo(m_cardObjs[i], iTween.Hash("x", oldX[i], "isLocal", true, "time", 1f, "easetype", iTween.EaseType.easeOutCubic));
            }
        }

        // The cards become clickable one second after the last animation step.
        yield return new WaitForSeconds(1);
        for (int i = 0; i < CARD_NUM; i++)
        {
            if (null != settlementCardUIs[i])
            {
                settlementCardUIs[i].m_bCanClick = true;
            }            
        }
    }

    /// <summary>
    /// Turns off the money-drop effect that OnUpdateGold and OnUpdateExp keep enabling, one second
    /// after UpdateCard starts.
    /// </summary>
    private IEnumerator UpdateMondeyDrop()
    {
        yield return new WaitForSeconds(1);
        MoneyDropEffect = false;
    }

    // 总共用时以及获得的星星个数
    public void CalResult(int time, int starNum)
    {
        // Entry point, called with the remaining time and the star count. The current map decides
        // the limit time and the courage flag before the result is shown.
        CBaseMap pMap = CGameWorld.GetSceneManager().GetCurrentMap();
        if (pMap != null)
        {
            IcMapSetting setting = pMap.m_setting;
            if (setting != null)
            {
                m_limitTime = setting.limitTime;
            }
            if (pMap.IsCourageSeaMap())
            {
                m_bCourageMap = true;
            }
        }

        int fightUseTime = m_limitTime - time;

        string win_res = string.Empty;
        // Win or loss comes from the shared UI manager, not from the arguments. On a win the
        // clearance label shows the map's fight time; on a loss it is emptied.
        if (IcCommonUIManager.Instance.IsWin)
        {
            ClearanceTime = string.Format(Language.Get("FormatSumTime"), CUtil.GetFromTimeNum(pMap.FightUseTime, false));             
            win_res = COMBAT_WIN;
            IsWin = true;
        }
        else
        {
            win_res = COMBaT_LOSE;
            IsWin = false;
            ClearanceTime = string.Empty;
        }

        m_starNum = starNum;

        // ScaleFrom starts the sprite at the given scale and tweens it back to its current scale
        // in 0.1 seconds.
        if (null != m_result)
        {
            m_result.spriteName = win_res;
            iTween.ScaleFrom(m_result.gameObject, iTween.Hash("scale", new Vector3(404, 108, 1), "time", 0.1f, "easetype", iTween.EaseType.easeInCubic));
        }

        // PlaySound reads IsWin, so it must come after the branch above.
        PlaySound();
        SetScore(m_starNum);        
        StartCoroutine("SetStarEffect");

        // The experience panel stays hidden until UpdateCourageExp shows it; InitData then starts
        // the gold step after 0.4 seconds.
        m_expObj.SetActive(false);
        StartCoroutine(InitData());    
    }

    void PlaySound()
    {
        if (IsWin)
        {
            IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("FinishTask"), 1.0f);
        }
        else
        {
            IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("losetask"), 1.0f);
        }
    }

    // 设置星星个数
    public void SetScore(int score)
    {
        // Scores outside 0 to 3 leave the stars untouched. For a score of 2, stars 0 and 1 get the
        // lit sprite and star 2 the grey one.
        if (score < 0 || score > MAX_STAR_COUNT)
        {
            return;
        }

        // 全部图片亮起来
        for (int i = 0; i < score; ++i)
        {
            m_starSet[i].spriteName = SCORE_MAKE;
        }
        // 把其他的图片设置为灰色的
        for (int i = score; i < MAX_STAR_COUNT; ++i)
        {
            m_starSet[i].spriteName = SCORE_LOSE;
        }
    }

    // 星星效果色
    private IEnumerator SetStarEffect()
    {
        // Animates all three stars whatever the score, 0.3 seconds apart. Each gets a sound, a
        // scale tween whose start enables the sprite through OnStart, and a copy of the star
        // prefab at that star's position.
        for (int i = 0; i < MAX_STAR_COUNT; ++i)
        {
            yield return new WaitForSeconds(0.3f);
            IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("star"), 1.0f);
            iTween.ScaleFrom(m_starSet[i].gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "time", 0.1f, 
                "easetype", iTween.EaseType.easeInCubic, "onstart", "OnStart", "onstarttarget", this.gameObject, "onstartparams", m_starSet[i]));
            if (null != m_starParent && null != m_starPrefab)
            {
                GameObject go = CUtil.AddChild(m_starParent, m_starPrefab) as GameObject;
                go.transform.localPosition = m_starSet[i].cachedTransform.localPosition;
            }
        }
    }

    private void OnStart(UISprite sp)
    {
        sp.enabled = true;
    }

    /// <summary>
    /// Seconds gathered toward the next countdown tick.
    /// </summary>
    private float iOldTime = 0.0f;
    /// <summary>
    /// Seconds left before a card is picked automatically; as a public field its starting value can
    /// be set in the inspector.
    /// </summary>
    public int m_calCount = 30;
    /// <summary>
    /// update
    /// </summary>
    void Update()
    {
        // Subtracting 1 instead of zeroing keeps the overshoot, so 1.02 leaves 0.02 and ticks stay
        // one second apart on average. The count keeps falling below zero, and CalCountDown
        // handles that.
        iOldTime += Time.deltaTime;
        if (iOldTime >= 1)
        {
            iOldTime -= 1;
            m_calCount--;
            CalCountDown();
        }
    }

    [SerializeField]
    private UILabel m_tip = null;
    private string m_tipText;
    private bool m_bRandCard;
    private string Tip 
    {
        set
        {
            if (m_tip != null)
            {
                m_tip.text = value;
            }
        }
    }
    /// <summary>
    /// Does nothing while there is no map or the map type is none. While the count is above zero,
    /// the tip shows the text with the count, such as text(12). Once it reaches zero, the tip shows
    /// the bare text and a random card is clicked, only once because of m_bRandCard.
    /// </summary>
    void CalCountDown()
    {       
        if (CGameWorld.GetMap() == null)
            return;
        if (CGameWorld.GetMap().GetMapType() == eMapType.eMapType_None)
            return;

        m_tipText = Language.Get("SETTLEMENT_SELECT_CARD_AWARD");
        if (m_calCount > 0)
        {
            Tip = string.Format("{0}({1})", m_tipText, m_calCount);
        }
        else if (!m_bRandCard)
        {
            Tip = m_tipText;
            m_bRandCard = true;
            // On a courage map where the role's card index is already above 0, no automatic pick
            // is made.
            if (m_bCourageMap && CGameWorld.MainRole().m_iNowCourageCardIndex > 0)
            {
                return;
            }
            // With integer bounds the upper bound is excluded, so the value is 0 to 3.
            int random = UnityEngine.Random.Range(0, CARD_NUM);
            if (random < 0 || random >= CARD_NUM)
                return;
            if (null != m_cardObjs[random])
            {
                IcCombatSettlementCardUI card = settlementCardUIs[random];
                if (null != card)
                {
                    card.OnClick();
                }
            }
        }
    }

    /// <summary>
    /// Slot the player picked, set by the card code through SetSelectedIndex; -1 means none yet.
    /// Both server replies read it.
    /// </summary>
    public int m_selectIndex = -1;
    public void SetSelectedIndex(int index)
    {
        m_selectIndex = index;
    }

    public void SetSelectedCard()
    {
        StartCoroutine(ShowFront());
    }

    /// <summary>
    /// Half a second after the reply, every card reveals its face with the selected index passed
    /// in; 2.5 seconds later the panel returns to the city.
    /// </summary>
    private IEnumerator ShowFront()
    {
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < CARD_NUM; i++)
        {
            if (null != settlementCardUIs[i])
            {
                settlementCardUIs[i].ShowFront(m_selectIndex);
            }
        }

        yield return new WaitForSeconds(2.5f);
        ReturnToCity();
    }

    public void SetCardEffect()
    {
        if (null != settlementCardUIs[m_selectIndex])
        {
            settlementCardUIs[m_selectIndex].SetClickEffect();
        }
    }

    /// <summary>
    /// Server reply for an ordinary card pick. The wait indicator is closed first, so it closes
    /// even when the packet is null. A failure code sends the player back to the city.
    /// </summary>
    public void RecvDungeonCard(CG_CmdPacket pPacket)
    {
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGetCard);
        if (pPacket == null)
        {
            return;
        }
        EToClientMsg res = (EToClientMsg)pPacket.ReadSByte();
        if (res == EToClientMsg.eCC_ErrorNone)
        {
            if (m_selectIndex < 0 || m_selectIndex >= CARD_NUM)
            {
                return;
            }
            // Card data is applied only when the reply's map id matches the current map; otherwise
            // the effect and reveal still run with the cards unchanged.
            int recvMapId = pPacket.ReadShort();
            CBaseMap curMap = CGameWorld.GetSceneManager().GetCurrentMap();            
            if (curMap != null && curMap.m_iId == recvMapId)
            {
                int selectCardIndex = pPacket.ReadSByte();
                if (selectCardIndex < 0)
                {
                    return;
                }
                // Maps each server slot to a UI slot: the server's chosen slot goes to the
                // player's pick, and the rest fill the other UI slots in order. With server slot 2
                // and pick 0 this gives 0→1, 1→2, 2→0, 3→3.
                Dictionary<int, int> inMap = new Dictionary<int, int>();
                inMap.Add(selectCardIndex, m_selectIndex);
                int index = 0;
                for (int i = 0; i < CARD_NUM; ++i)
                {
                    if (i == selectCardIndex)
                    {
                        continue;
                    }
                    if (index == m_selectIndex)
                    {
                        index++;
                    }
                    if (index > -1 && index < CARD_NUM)
                    {
                        inMap.Add(i, index);
                        index++;
                    }
                }
                // The packet carries four item id and count pairs in server slot order, and each
                // pair lands on the UI card that inMap assigns to that slot.
                for (int i = 0; i < CARD_NUM; i++)
                {
                    int itemId = pPacket.ReadShort();
                    int num = pPacket.ReadShort();
                    int value = inMap[i];
                    IcCombatSettlementCardUI card = settlementCardUIs[value];
                    if (null != card)
                    {
                        card.UpdateItem(itemId, num);
                    }
                }
            }

            SetCardEffect();

            SetSelectedCard();
        }
        else
        {
            ReturnToCity();
        }
    }

    // 设置退出
    private void ReturnToCity(GameObject go = null)
    {
        // Restores the role AI that Start turned off, sets where the UI goes next for challenge
        // sub-map types and courage maps, and then leaves the scene. The optional GameObject
        // parameter lets this serve as the back button's click handler, and Invoke calls it by
        // name.
        CGameWorld.GetApp().m_updateRoleAI = true;
        if (CGameWorld.IsGameOnline())
        {
            if (IcCommonUIManager.Instance.MapSubType == eMapTypeSub.eMapTypeSub_TiaoZhan_Demon ||
                IcCommonUIManager.Instance.MapSubType == eMapTypeSub.eMapTypeSub_TiaoZhan_Hero)
            {
                IcCommonUIManager.Instance.FightDeadChoose = "activitypanel";
                IcCommonUIManager.Instance.FightDeadChooseEnable = true;
            }
        }

        if (m_bCourageMap)
        {
            IcCommonUIManager.Instance.FightDeadChoose = "activitypanel";
            IcCommonUIManager.Instance.FightDeadChooseEnable = true;
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_CourageSea;
        }
        CGameWorld.GetSceneManager().ReturnToCity();
    }

    // 冒险岛卡牌
    public void ReadCourageCardEnd(CG_CmdPacket pPacket)
    {
        // Server reply for a courage-sea card pick. It closes the wait indicator and shows the
        // back button before reading anything, so the player has a way out even after an empty or
        // failed reply.
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGetCard);
        m_goBack.SetActive(true);
        if (pPacket == null)
        {
            return;
        }
        EToClientMsg res = (EToClientMsg)pPacket.ReadSByte();
        if (res == EToClientMsg.eCC_ErrorNone)
        {
            if (m_selectIndex < 0 || m_selectIndex >= CARD_NUM)
            {
                return;
            }
            // The new courage card index is stored on the main role; CalCountDown checks it to
            // skip auto-picking.
            int nowIndex = pPacket.ReadSByte();
            CGameWorld.MainRole().m_iNowCourageCardIndex = nowIndex;
            int itemId = pPacket.ReadShort();
            int num = pPacket.ReadShort();
            SetCardEffect();
            IcCombatSettlementCardUI card = settlementCardUIs[m_selectIndex];
            if (null != card)
            {
                card.UpdateItem(itemId, num);
            }

            // Other cards that are still face down are given their buy info.
            for (int i = 0; i < CARD_NUM; i++)
            {
                if (i != m_selectIndex)
                {
                    if (null != settlementCardUIs[i] && settlementCardUIs[i].m_bIsBack)
                    {
                        settlementCardUIs[i].SetBuyInfo();
                    }
                }
            }

            // Once the index reaches 4 (CARD_NUM), the panel returns to the city after three
            // seconds.
            if (nowIndex >= CARD_NUM)
            {
                Invoke("ReturnToCity", 3);
            }
        }
        else
        {
            Language.ShowToClientMsg(res);
            ReturnToCity();
        }
    }
}
