/*
 * Runs the main-city HUD. It defines a small struct of role stats that starts every field at a
 * sentinel value. The MonoBehaviour registers itself with IcCommonUIManager in Start and wires the
 * dynamic buttons, which start hidden. Each frame it adds up time, and about once a second it asks
 * for a mail check, pops the next new-equipment prompt, shows the chapter-box button and refreshes
 * the next-level line. Whenever the grade-guide regulator reports ready, it handles a pending
 * level-up and re-evaluates every tip badge against global game-world state.
 */
using System;

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public struct CityUIRoleInfo
{
    public int level;
    public int currentTili;
    public int currentNaili;
    public int vipLevel;
    public int zhanli;
    public int exp;
    
    /// <summary>
    /// Every field takes initValue, so CityUIRoleInfo(-1) marks all stats as unset. A bare new
    /// CityUIRoleInfo() does not pick this constructor, because struct parameterless construction
    /// gives all-zero fields.
    /// </summary>
    public CityUIRoleInfo( int initValue = -1 )
    {
        level = initValue;
        currentTili = initValue;
        currentNaili = initValue;
        vipLevel = initValue;
        zhanli = initValue;
        exp = initValue;
    }


}



public class IcCityHandleUI : MonoBehaviour
{
    #region 动态按钮

    /// <summary>
    /// The *_DYNAMIC_BUTTON constants are indices into m_dynamicButtons. The team value is also
    /// passed to IcTeamInviteUI.HandleDynamicEvent to say which button opened the invite panel.
    /// </summary>
    private const int FRIEND_DYNAMIC_BUTTON = 0;

    private const int TEAM_DYNAMIC_BUTTON = 1;

    private const int MAIL_DYNAMIC_BUTTON = 2;

    private const int BOX_DYNAMIC_BUTTON = 3;

    private const int CITY_DYNAMIC_BUTTON = 4;

    /// <summary>
    /// Indexed by the *_DYNAMIC_BUTTON constants. InitDynamicButtons wires slots 0 to 3 and skips
    /// any slot left null in the Inspector.
    /// </summary>
    [SerializeField]
    private GameObject[] m_dynamicButtons = new GameObject[4];

    #endregion

    #region 日常任务

    /// <summary>
    /// Used both as Update's polling interval and as the period of the m_unloadUnusedGuild
    /// regulator.
    /// </summary>
    private const float m_gradeGuildTime = 1f;                           //引导间隔时间

    /// <summary>
    /// Accumulates Time.deltaTime and resets to 0 once it passes m_gradeGuildTime. At 60 fps (about
    /// 0.0167 s per frame), the periodic block runs roughly every 61 frames.
    /// </summary>
    private float m_iTime = 0f; 


    [SerializeField]
    private GameObject m_dialyObj;
    /// <summary>
    /// Filled or cleared by GetDailyTask, then read by SetDailyTask, TriggerDailyTask and GoToNPC,
    /// which all return or do nothing while it is null.
    /// </summary>
    private IcTask m_dailyTask = null;

    [SerializeField]
    private IcRichText m_dialyName;

    [SerializeField]
    private GameObject m_dailyTaskBg;

    [SerializeField]
    private UISprite m_dailyTaskIcon;

    /// <summary>
    /// Toggled by TriggerDailyButton. True selects the default sprite and positions, false the
    /// selected ones.
    /// </summary>
    private bool ClickDailyButton = true;

    #endregion

    #region 好友邀请

    /// <summary>
    /// Written only by IsHasTeam, and only when a team-invite object exists. If it does not, the
    /// previous value stays in place. TriggerTeamButton reads it.
    /// </summary>
    IcInvitData data;

    [SerializeField]
    private GameObject m_invitPanel;
    [SerializeField]
    private GameObject m_friendButton;

    /// <summary>
    /// Created in Start with a 5-second period. SetHuoYueTip uses it to limit how often
    /// achievements are checked and when the badge may be switched off.
    /// </summary>
    private IcRegulator m_chengjiuReg;

    #endregion

    #region tips
    [SerializeField]
    private UISprite m_chengJiuTip;             //成就提示图标

    [SerializeField]
    private UISprite m_roleTip;            //角色升星提示图标

    [SerializeField]
    private UISprite m_strengthTip;        //角色强化提示图标

    [SerializeField]
    private UISprite m_equipStrengthTip; // 装备强化

    [SerializeField]
    private UISprite m_shengwuStrengthTip; // 生物强化

    [SerializeField]
    private UISprite m_backTip;            //碎片可合成提示

    [SerializeField]
    private UISprite m_operateTip;         //运营系统提示

    /// <summary>
    /// Filled lazily by the ShrinkMenu property.
    /// </summary>
    private IcDynamicMenu m_shrinkMenu;
    [SerializeField]
    private UISprite m_junXianTip;         //官职升级新获技能提示

    [SerializeField]
    private UISprite m_huoyueTip; //活跃领取未完成

    [SerializeField]
    private UISprite m_fuLiTip; //福利~月卡

    [SerializeField]
    private UISprite m_activityTip; // 活动

    [SerializeField]
    private UISprite m_chouJiangTip; // 抽奖

    [SerializeField]
    private UISprite m_socialityTip;       // 好友

    [SerializeField]
    private UISprite m_onlineTip; // 在线礼包

    [SerializeField]
    private UISprite m_heroGetTip;

    [SerializeField]
    private UISprite m_opActivityTip; // 运营活动tip

    [SerializeField]
    private UISprite m_qiRiActivityTip; // 七日活动tip

    [SerializeField]
    private UISprite m_guildTip; // 公会tip

    [SerializeField]
    private UISprite m_jinJiTip; // 竞技tip
    #endregion

    #region 等级礼包

    [SerializeField]
    private IcGradeGuildUI m_guildUI = null;

    /// <summary>
    /// Created in InitGradeGuild. It stays null until Start runs, which is why Update checks it for
    /// null before calling IsReady.
    /// </summary>
    private IcRegulator m_unloadUnusedGuild;

    #endregion
    #region 可穿戴引导

    [SerializeField]
    private GameObject m_newItemObj;

    [SerializeField]
    private GameObject m_templateSlot;

    [SerializeField]
    private GameObject m_newItem;

    [SerializeField]
    private UILabel m_lableName;

    /// <summary>
    /// The equipment object currently offered in the new-item prompt. It is paired with m_newRole,
    /// and both are set and cleared together.
    /// </summary>
    private CIsObject m_newObject = null;
    private IcRole m_newRole = null;


    #endregion

    /// <summary>
    /// Shows the next grade-guide milestone above the role's level. CardinalLineTips hides it once
    /// the last milestone is reached.
    /// </summary>
    [SerializeField]
    private UILabel cardinalLine;


    #region Unity Main

    /// <summary>
    /// The Init calls must come before registration so the manager never reaches a half-wired HUD.
    /// Unity calls OnEnable before Start, so the first OnEnable runs while m_chengjiuReg and
    /// m_unloadUnusedGuild are still null.
    /// </summary>
    private void Start()
    {
        InitDailyButton();
        InitDynamicButtons();
        InitGradeGuild();
        InitNewItemObj();

        m_chengjiuReg = new IcRegulator( 5f );

        IcCommonUIManager.Instance.CityHandUIManage = this;
    }

    private void OnDestroy()
    {
        // Clears the manager's reference so it does not keep pointing at a destroyed component.
        IcCommonUIManager.Instance.CityHandUIManage = null;
    }

    private void OnEnable()
    {
        // Runs on every activation, including the first one, which happens before Start.
        OnCityHandleEnable();
    }

    private void Update()
    {
        m_iTime += Time.deltaTime;
        if(m_iTime > m_gradeGuildTime)
        {
            m_iTime = 0f;
            // These four steps run together about once per m_gradeGuildTime. UpdateCheckNewItem
            // and UpdateChapterBox are the only callers shown that surface new prompts.
            CGameWorld.GetMailDataManage().SendCheckHaveMail();
            UpdateCheckNewItem();
            UpdateChapterBox();

            CardinalLineTips();
        }

        // SetGradeGuild and SetGameTip run on every frame in which the regulator reports ready,
        // not on the m_iTime schedule.
        if ( m_unloadUnusedGuild != null && m_unloadUnusedGuild.IsReady() )
        {
            SetGradeGuild();
            SetGameTip();
        }
    }

    /// <summary>
    /// Public so other code can refresh the HUD without toggling the GameObject. It hides the
    /// daily-task object, asks for a mail check, re-evaluates the friend and team buttons and
    /// refreshes all tips.
    /// </summary>
    public void OnCityHandleEnable()
    {
        InitDailyTask();
        CGameWorld.GetMailDataManage().SendCheckHaveMail();
        UpdateDynamicButton();
        SetGameTip();
    }


    #endregion

    #region 动态按钮

    /// <summary>
    /// Each non-null slot gets its click handler and is hidden. Later logic decides visibility: the
    /// friend and team buttons through UpdateDynamicButton, mail through ShowMailButton, and the
    /// box through UpdateChapterBox.
    /// </summary>
    private void InitDynamicButtons()
    {
        if (m_dynamicButtons[FRIEND_DYNAMIC_BUTTON] != null)
        {
            UIEventListener.Get(m_dynamicButtons[FRIEND_DYNAMIC_BUTTON]).onClick = TriggerFriendButton;
            m_dynamicButtons[FRIEND_DYNAMIC_BUTTON].SetActive(false);
        }

        if (m_dynamicButtons[TEAM_DYNAMIC_BUTTON] != null)
        {
            UIEventListener.Get(m_dynamicButtons[TEAM_DYNAMIC_BUTTON]).onClick = TriggerTeamButton;
            m_dynamicButtons[TEAM_DYNAMIC_BUTTON].SetActive(false);
        }

        if (m_dynamicButtons[MAIL_DYNAMIC_BUTTON] != null)
        {
            UIEventListener.Get(m_dynamicButtons[MAIL_DYNAMIC_BUTTON]).onClick = TriggerMailEvent;
            m_dynamicButtons[MAIL_DYNAMIC_BUTTON].SetActive(false);
        }

        if (m_dynamicButtons[BOX_DYNAMIC_BUTTON] != null)
        {
            UIEventListener.Get(m_dynamicButtons[BOX_DYNAMIC_BUTTON]).onClick = TriggerBoxEvent;
            m_dynamicButtons[BOX_DYNAMIC_BUTTON].SetActive(false);
        }
    }

    /// <summary>
    /// Only the friend and team buttons are evaluated here. Mail and the chapter box are driven by
    /// their own calls.
    /// </summary>
    private void UpdateDynamicButton()
    {
        UpdateFriendButton();
        UpdateTeamButton();
    }
    #region 好友请求

    private bool IsHasFriend()
    {
        // Uses the same message type, 5, that TriggerFriendButton passes to GetFriendTopMsg, so
        // the button is visible exactly when a click can find a message.
        return CGameWorld.GetSocialityData().IsFriendMsgByType(5);
    }

    #endregion
    #region 组队邀请
    private bool IsHasTeam()
    {
        // As a side effect, this caches the invite in data for TriggerTeamButton. The check and
        // the click therefore depend on the same stored value.
        IcTeamInvit invit = CGameWorld.GetTeamInvit();
        if (invit != null)
        {
            data = invit.GetInvitData();
            if (null != data)
                return true;
        }
        return false;
    }

    #endregion

    public void UpdateFriendButton()
    {
        // A null slot is skipped entirely, so a missing button never throws here.
        if (m_dynamicButtons[FRIEND_DYNAMIC_BUTTON] != null)
        {
            if (IsHasFriend())
            {
                m_dynamicButtons[FRIEND_DYNAMIC_BUTTON].SetActive(true);
            }
            else
            {
                m_dynamicButtons[FRIEND_DYNAMIC_BUTTON].SetActive(false);
            }
        }
    }

    public void UpdateTeamButton()
    {
        if (m_dynamicButtons[TEAM_DYNAMIC_BUTTON] != null)
        {
            if (IsHasTeam())
            {
                m_dynamicButtons[TEAM_DYNAMIC_BUTTON].SetActive(true);
            }
            else
            {
                m_dynamicButtons[TEAM_DYNAMIC_BUTTON].SetActive(false);
            }
        }
    }

    #endregion

    #region 日常任务

    /// <summary>
    /// Write-only helper that tolerates an unassigned m_dialyObj.
    /// </summary>
    private bool DialyObjEnable
    {
        set
        {
            if(m_dialyObj != null)
            {
                m_dialyObj.SetActive(value);
            }
        }
    }

    public void InitDailyTask()
    {
        // Only hides the daily-task object. It does not fetch or clear m_dailyTask.
        DialyObjEnable = false;
    }

    private bool GetDailyTask ()
    {
        // Reads slot 1 of the task manager's current-task array. On success it caches the task;
        // otherwise it resets the cache to null, so a stale task is never kept.
        IcTask task = CGameWorld.GetTaskManager().m_pNowDoTask[1];
        if (task != null)
        {
            m_dailyTask = task;
            return true;
        }
        m_dailyTask = null;
        return false;
    }

    private string DialyName 
    {
        get 
        {
            if (m_dialyName != null)
            {
                return m_dialyName.text;
            }
            return string.Empty;
        }
        set 
        {
            if (m_dialyName != null)
            {
                m_dialyName.text = value;
            }
        }
    }

    private void SetDailyTask()
    {
        if (m_dailyTask != null)
        {
            // Wraps the task name in the IcRichText format string. Nothing is written when no task
            // is cached.
            DialyName = string.Format("#u02{0}/u", m_dailyTask.m_name);
        }
    }

    private Vector3 DailyTaskBgPosition
    {
        set 
        {
            if(null != m_dailyTaskBg)
            {
                // Starts a 0.2-second tween toward the new position instead of snapping, and does
                // nothing when the background is unassigned.
                TweenPosition.Begin(m_dailyTaskBg, 0.2f, value);
            }
        }
    }

    private Vector3 DailyTaskIconPos
    {
        set
        {
            if (null != m_dailyTaskIcon)
            {
                TweenPosition.Begin(m_dailyTaskIcon.gameObject, 0.2f, value);
            }
        }
    }

    #region 每日任务按钮

    /// <summary>
    /// Only wires the click. The icon's initial sprite and position come from the scene, matching
    /// ClickDailyButton starting as true.
    /// </summary>
    private void InitDailyButton()
    {
        if (m_dailyTaskIcon != null)
        {
            UIEventListener.Get(m_dailyTaskIcon.gameObject).onClick = TriggerDailyButton;
        }
    }

    private void TriggerDailyButton(GameObject go)
    {
        // Worked example: from true, the first click flips to false, sets the select sprite and
        // tweens the background to x=-270 and the icon to x=0. The second click restores the
        // default sprite with x=0 and x=-35. The y values never change.
        ClickDailyButton = !ClickDailyButton;

        if (ClickDailyButton)
        {
            m_dailyTaskIcon.spriteName = "city_icon_mission_default";
            DailyTaskBgPosition = new Vector3(0f, 46f, 0f);
            DailyTaskIconPos = new Vector3(-35f, -28f, 0f);
        }
        else
        {
            m_dailyTaskIcon.spriteName = "city_icon_mission_select";
            DailyTaskBgPosition = new Vector3(-270f, 46f, 0f);
            DailyTaskIconPos = new Vector3(0f, -28f, 0f);
        }

    }

    /// <summary>
    /// A finished daily task claims its reward; an unfinished one is sent to the task manager to be
    /// accepted. Both calls use the cached task's id.
    /// </summary>
    private void TriggerDailyTask()
    {
        if (m_dailyTask == null)
        {
            return;
        }
        if (m_dailyTask.CheckFinished())
        {
            CGameWorld.GetTaskManager().AwardFuMoTask(m_dailyTask.m_id);
        }
        else
        {
            CGameWorld.GetTaskManager().AddFuMoTask(m_dailyTask.m_id);          //接日常任务
        }
    }

    /// <summary>
    /// Changes to the task's map only when the given text contains the cached task's name. Empty
    /// text or no cached task does nothing.
    /// </summary>
    private void GoToNPC(string str)
    {
        if (!string.IsNullOrEmpty(str))
        {
            if (m_dailyTask == null)
            {
                return;
            }

            if (str.Contains(m_dailyTask.m_name))
            {
                CGameWorld.GetSceneManager().ChangeToMapServer(m_dailyTask.m_mapId);
            }
        }
    }

    #endregion

    #endregion

    #region 邮件

    private void TriggerMailEvent(GameObject go)
    {
        // Delegates entirely to the mail data manager; the button's own visibility is changed only
        // through ShowMailButton.
        CGameWorld.GetMailDataManage().ShowMail();
    }

    /// <summary>
    /// Public setter for the mail button's visibility. It ignores an unassigned slot.
    /// </summary>
    public void ShowMailButton(bool isShow)
    {
        if (m_dynamicButtons[MAIL_DYNAMIC_BUTTON] != null)
        {
            m_dynamicButtons[MAIL_DYNAMIC_BUTTON].SetActive(isShow);
        }
    }

    #endregion

    // 从战斗场景回来，大厅触发事件
    public void HandleEventFromFightScence()
    {
        // FightDeadChoose holds the window name to open after a fight. It is cleared at the end
        // even when the map is not the loaded main city, so each choice is acted on at most once.
        // "worldmapui" opens the world map and sets gotoTarget to EMD_DiffMap unless it is already
        // EMD_MiJingAward. Any other name hides the current map-type window and shows the named
        // window.
        if (!string.IsNullOrEmpty(IcCommonUIManager.Instance.FightDeadChoose))
        {
            if (CGameWorld.GetMap().IsMainCityMap() && CGameWorld.GetMap().IsLoaded())
            {
                if (IcCommonUIManager.Instance.FightDeadChoose == "worldmapui")
                {
                    IcCommonUIManager.Instance.TaskMapId = 0;
                    IcCommonUIManager.Instance.OpenWorldMap(IcCommonUIManager.Instance.FightDeadChoose);
                    if (IcCommonUIManager.Instance.gotoTarget != EMaterialDefault.EMD_MiJingAward)
                    {
                        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_DiffMap;
                    }
                }
                else
                {
                    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                    IcCommonUIManager.Instance.ShowWindow(IcCommonUIManager.Instance.FightDeadChoose
                        , EWindowOpenType.EWT_None, false);
                }
            }
            IcCommonUIManager.Instance.FightDeadChoose = string.Empty;
        }
    }

    #region 组队邀请

    /// <summary>
    /// Relies on data cached by the last IsHasTeam call. The panel is activated before its
    /// IcTeamInviteUI is fetched and is told that the team button opened it.
    /// </summary>
    private void TriggerTeamButton(GameObject go)
    {
        if (data != null)
        {
            m_invitPanel.SetActive(true);
            IcTeamInviteUI uI = m_invitPanel.GetComponent<IcTeamInviteUI>();
            if (uI != null )
            {
                uI.HandleDynamicEvent(TEAM_DYNAMIC_BUTTON, data, null);
            }
        }
    }
    #endregion

    #region 好友请求
    private void InitFriendButtons()
    {
        if (m_friendButton != null)
        {
            UIEventListener.Get(m_friendButton).onClick = TriggerFriendButton;
        }
    }

    /// <summary>
    /// Takes the top type-5 friend message, which the existing note calls the highest-level one. It
    /// passes it with null invite data and the friend index, mirroring TriggerTeamButton's argument
    /// pattern.
    /// </summary>
    private void TriggerFriendButton(GameObject go)
    {
        strFriendMsg msg = CGameWorld.GetSocialityData().GetFriendTopMsg(5); //找出等级最高的数据
        if (msg != null)
        {
            m_invitPanel.SetActive(true);
            IcTeamInviteUI uI = m_invitPanel.GetComponent<IcTeamInviteUI>();
            if (uI != null)
            {
                uI.HandleDynamicEvent(FRIEND_DYNAMIC_BUTTON, null, msg);
            }
        }
    }

    private void ShowFriendButton()
    {
    }
    #endregion

    #region 提示系统

    /// <summary>
    /// Returns early without a main role, because most of the setters below dereference MainRole
    /// without checking. SetHuoYueTip(false) means the achievement part is only checked when
    /// m_chengjiuReg is ready.
    /// </summary>
    private void SetGameTip()
    {
        if (CGameWorld.MainRole() == null)
        {
            return;
        }
        SetRoleTip();
        SetStrengthTip();
        SetBackTip();
        SetOperateTip();
        SetJunXianTip();
        SetHuoYueTip(false);
        SetActivityTip();
        SetChouJiangTip();
        SetOnlineTip();
        SetHeroGetTip();
        SetFuLiTip();
        SetOpActivityTip();
        SetQiRiTip();
        SetGuildTip();
        SetJinjiTip();
        SetSocialityTip();
    }

    private bool ChengJiuTip
    {
        set
        {
            if(m_chengJiuTip != null)
            {
                m_chengJiuTip.enabled = value;
            }
        }
    }

    /// <summary>
    /// Mirrors the achievement-finished flag onto the achievement badge.
    /// </summary>
    private void SetChengJiuTip()
    {
        if (CGameWorld.GetChengJiuData().IsHasFinishedChengJiu())
        {
            ChengJiuTip = true;
        }
        else
        {
            ChengJiuTip = false;
        }
    }

    private bool RoleTip
    {
        set
        {
            if (m_roleTip != null)
            {
                m_roleTip.enabled = value;
            }
        }
    }

    /// <summary>
    /// The role badge lights when any lineup servant can gain a star, advance or set a skill
    /// (IsCanShengXing) or can use zhuhun (IsCanZhuHun).
    /// </summary>
    private void SetRoleTip()
    {
        if (IsCanShengXing() || IsCanZhuHun())
        {
            RoleTip = true;
        }
        else
        {
            RoleTip = false;
        }
    }

    /// <summary>
    /// Collects lineup slots 0 to 2 and skips empty ones. For each servant it returns true at once
    /// on star-up. Otherwise, unless the servant's type id is already in m_ListclickSkill, it
    /// returns true if the servant can advance or can set a skill, checked against the matching
    /// servant found by type id.
    /// </summary>
    private bool IsCanShengXing()
    {
        bool result = false;
        List<IcRole> lsts = new List<IcRole>();
        for (int i = 0; i < 3; i++)
        {
            IcRole tmp = CGameWorld.MainRole().GetZhenServant(i);
            if (tmp != null)
            {
                lsts.Add(tmp);
            }
        }
        for (int i = 0; i < lsts.Count; i++)
        {
            if (lsts[i].IsCanLvlUpStar())
            {
                return true;
            }

            if ( !CGameWorld.m_ListclickSkill.Contains(lsts[i].GetTypeId()) )
            {
                CBaseCreature servant_tmp = CGameWorld.MainRole().FindServantByTypeId(lsts[i].GetTypeId());

                if ( lsts[i].IsCanAdvance() || lsts[i].IcRoleSetSkill(servant_tmp) )
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true on the first lineup servant in slots 0 to 2 that reports IsCanZhuHun; empty
    /// slots are skipped.
    /// </summary>
    private bool IsCanZhuHun()
    {
        for (int i = 0; i < 3; i++)
        {
            IcRole tmp = CGameWorld.MainRole().GetZhenServant(i);
            if (tmp != null)
            {
                if (tmp.IsCanZhuHun())
                {
                    return true;
                }
            } 
        }
        return false;
    }

    private bool StrengthTip
    {
        set
        {
            if (m_strengthTip != null)
            {
                m_strengthTip.enabled = value;
            }
        }
    }

    private bool EquipStrengthTip
    {
        set
        {
            if (m_equipStrengthTip != null)
            {
                m_equipStrengthTip.enabled = value;
            }
        }
    }

    private bool ShengwuStrengthTip
    {
        set
        {
            if (m_shengwuStrengthTip != null)
            {
                m_shengwuStrengthTip.enabled = value;
            }
        }
    }

    /// <summary>
    /// The role and equipment strengthen badges both receive the same result. The creature badge is
    /// not touched here.
    /// </summary>
    public void SetStrengthTip()
    {
        bool tmpbool = IsCanStrength();
        StrengthTip = tmpbool;
        EquipStrengthTip = tmpbool;
    }

    private bool IsCanStrength()
    {
        for (int i = 0; i < 3; i++)
        {
            IcRole tmp = CGameWorld.MainRole().GetZhenServant(i);
            if (tmp != null)
            {
                if (tmp.IsCanStrength())
                {
                    return true;
                }
            }
        }
        return false;
    }

    private bool BackTip
    {
        set
        {
            if(m_backTip != null)
            {
                m_backTip.enabled = value;
            }
        }
    }

    public void SetBackTip()
    {
        BackTip = CGameWorld.GetDebrisManage().IsHasDebrisHeCheng();
    }

    private bool OperateTip
    {
        set
        {
            if(m_operateTip != null)
            {
                m_operateTip.enabled = value;
            }
                
        }
    }

    /// <summary>
    /// Only turns the badge on when the shrink menu exists and IsClick is set and at least one
    /// listed condition holds. When the menu is clicked but no condition holds, the badge keeps its
    /// previous state. When the menu is missing or not clicked, it is turned off.
    /// </summary>
    public void SetOperateTip()
    {
        if (ShrinkMenu != null && ShrinkMenu.IsClick)
        {
            if (IcCommonUIManager.Instance.IsCanSkill()
                || IcCommonUIManager.Instance.IsCanAdvance()
                || IcCommonUIManager.Instance.StrengthTip
                || CGameWorld.GetDebrisManage().IsHasDebrisHeCheng()
                || CGameWorld.GetUIDataManager().IsContainActivityTip()
                || CGameWorld.GetUIDataManager().IsContainChouJiangTip())
            {
                OperateTip = true;
            }
        }
        else
        {
            OperateTip = false;
        }
    }

    /// <summary>
    /// Lazy lookup of the first IcDynamicMenu on this object or its active children. While none is
    /// found, the field stays null and the search repeats on every access.
    /// </summary>
    private IcDynamicMenu ShrinkMenu
    {
        get
        {
            if (m_shrinkMenu == null)
            {
                m_shrinkMenu = GetComponentInChildren<IcDynamicMenu>();
            }
            return m_shrinkMenu;
        }
    }

    private bool JunXianTip
    {
        set 
        {
            if ( m_junXianTip != null )
            {
                m_junXianTip.enabled = value;
            }
        }
    }

    private void SetJunXianTip()
    {
        // Lights the badge while the role manager reports a newly unlocked official-rank skill.
        JunXianTip = CGameWorld.GetRoleManager().IsContainNewJunXianSkill();
    }

    private bool HuoYueTip
    {
        set
        {
            if (m_huoyueTip != null)
            {
                m_huoyueTip.enabled = value;
            }
        }
    }

    /// <summary>
    /// The activity, level and daily flags are read on every call. The achievement flag is read
    /// only when forced or when the 5-second regulator is ready. The badge can switch off only when
    /// the regulator is ready. For example, a forced call with nothing pending leaves a lit badge
    /// lit until the next ready tick.
    /// </summary>
    public void SetHuoYueTip( bool force = false )
    {
        bool hasHuoYue = CGameWorld.GetHuoYueData().IsHasNoTakeHuoYue();
        bool hasLevelTip = CGameWorld.MainRole().IsContainLevelTip();
        bool hasDailyTip = CGameWorld.MainRole().IsContainDailyTip();
        bool hasChengJiu = false;

        bool chengjiuReady = m_chengjiuReg != null && m_chengjiuReg.IsReady();

        if ( force || chengjiuReady )
        {
            hasChengJiu = CGameWorld.GetChengJiuData().IsHasFinishedChengJiu();
        }
        

        if ( hasHuoYue || hasLevelTip || hasDailyTip || hasChengJiu )
        {
            HuoYueTip = true;
        }
        else
            if ( chengjiuReady )
            {
                HuoYueTip = false;
            }
    }

    private bool FuLiTip
    {
        set
        {
            if (m_fuLiTip != null)
            {
                m_fuLiTip.enabled = value;
            }
        }
    }

    private void SetFuLiTip()
    {
        // Both checks must pass: the role holds a monthly VIP card and its award can be claimed.
        bool tmp = CGameWorld.MainRole().IsVIPMonth() && CGameWorld.MainRole().CanGetMonthCardAward();
        FuLiTip = tmp;
    }

    private bool ActivityTip
    {
        set
        {
            if (m_activityTip != null)
            {
                m_activityTip.enabled = value;
            }
        }
    }

    private void SetActivityTip()
    {
        ActivityTip = CGameWorld.GetUIDataManager().IsContainActivityTip();
    }

    private bool ChouJiangTip
    {
        set
        {
            if (m_chouJiangTip != null)
            {
                m_chouJiangTip.enabled = value;
            }
        }
    }

    private void SetChouJiangTip()
    {
        ChouJiangTip = CGameWorld.GetUIDataManager().IsContainChouJiangTip();
    }

    private bool SocialityTip
    {
        set
        {
            if (m_socialityTip != null)
            {
                m_socialityTip.enabled = value;
            }
        }
    }

    private void SetSocialityTip()
    {
        SocialityTip = CGameWorld.GetSocialityData().hasOperate();
    }

    private bool OnlineTip
    {
        set
        {
            if (m_onlineTip != null)
            {
                m_onlineTip.enabled = value;
            }
        }
    }

    private void SetOnlineTip()
    {
        // Needs the online-gift activity to be running and a gift to be available.
        OnlineTip = IcOpActivityData.HasActivity(eOperatingActivity.OnlineGift) && IcOpActivityData.HasOnlineGift();
    }

    private bool HeroGetTip
    {
        set
        {
            if (m_heroGetTip != null)
            {
                m_heroGetTip.enabled = value;
            }
        }
    }

    private void SetHeroGetTip()
    {
        HeroGetTip = CGameWorld.MainRole().IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_0_Can);
    }

    private bool OpActivityTip
    {
        set
        {
            if (m_opActivityTip != null)
            {
                m_opActivityTip.enabled = value;
            }
        }
    }

    private void SetOpActivityTip()
    {
        // Lit if any one of five running activities has something to claim. The online-gift term
        // repeats the condition used by SetOnlineTip.
        OpActivityTip = (IcOpActivityData.HasActivity(eOperatingActivity.OnlineGift) && IcOpActivityData.HasOnlineGift())
            || (IcOpActivityData.HasActivity(eOperatingActivity.FortuneWheel) && CGameWorld.MainRole().GetFreeFortuneWheelChance() > 0)
            || (IcOpActivityData.HasActivity(eOperatingActivity.DailyCharge) && CGameWorld.MainRole().HasDailyChargeAward())
            || (IcOpActivityData.HasActivity(eOperatingActivity.GrowthPlan) && CGameWorld.MainRole().HasGrowthPlanAward())
            || (IcOpActivityData.HasActivity(eOperatingActivity.HeroHuoYue) && CGameWorld.GetHuoYueData().IsHaveHeroHuoYueAward());
    }

    private bool QiRiActivityTip
    {
        set
        {
            if (m_qiRiActivityTip != null)
            {
                m_qiRiActivityTip.enabled = value;
            }
        }
    }

    private void SetQiRiTip()
    {
        QiRiActivityTip = CGameWorld.MainRole().IsHave7DayActivity();
    }

    private bool GuildTip
    {
        set
        {
            if (m_guildTip != null)
            {
                m_guildTip.enabled = value;
            }
        }
    }

    private void SetGuildTip()
    {
        // A guild id below 1 is treated as not being in a guild, and the badge then follows only
        // the first-time flag. Members get the badge when any request, dungeon, mercenary,
        // donation, melee, member or city-capture flag is set.
        if (CGameWorld.MainRole().m_iGuildId < 1)
        {
            if (CGameWorld.GetUIDataManager().BGuildFirstTime)
            {
                GuildTip = true;
            }
            else
            {
                GuildTip = false;
            }
        }
        else
        {
            GuildTip = CGameWorld.GetUIDataManager().IsHasGuildRequestMsg
                || CGameWorld.GetGuildDataManage().IsContainGuildFuBenActivity()
                || CGameWorld.GetGuildDataManage().IsGuildYongBingTip()
                || CGameWorld.GetGuildDataManage().IsGuildJuanXianTip()
                || CGameWorld.GetGuildDataManage().IsGuildLuanZhanTip()
                || CGameWorld.GetGuildDataManage().IsGuildChengYuanTip()
                || CGameWorld.GetGuildDataManage().IsGuildDuoChengTip();
                
        }
    }

    private bool JinjiTip
    {
        set
        {
            if (m_jinJiTip != null)
            {
                m_jinJiTip.enabled = value;
            }
        }
    }

    private void SetJinjiTip()
    {
        // Mirrors the arena tip flag from the UI data manager.
        JinjiTip = CGameWorld.GetUIDataManager().IsContainJingjiChangTip();
    }
    #endregion

    #region 等级礼包

    private void InitGradeGuild()
    {
        // Shares m_gradeGuildTime with the Update polling timer.
        m_unloadUnusedGuild = new IcRegulator(m_gradeGuildTime);
    }

    /// <summary>
    /// The BLvlUp flag is cleared before any other check, so each level-up is handled at most once.
    /// If a later check returns early, CurrentLvl is left unchanged. Example: with CurrentLvl 10
    /// and RoleLvl 13, the loop tries levels 13, 12 and 11 and keeps the first one that has a grade
    /// guide. CurrentLvl then becomes 13 even when no guide was found.
    /// </summary>
    private void SetGradeGuild()
    {
        IcUIDataManager uiData = CGameWorld.GetUIDataManager();
        if (uiData == null)
        {
            return;
        }
        if (uiData.BLvlUp)
        {
            uiData.BLvlUp = false;
            if (!CGameWorld.GetApp().init)
            {
                //防止第一次登陆联网请求赠送经验消息返回时等级引导
                return;
            }
            if (CGameWorld.GetMap() == null)
            {
                return;
            }
            if (!CGameWorld.GetMap().IsMainCityMap())
            {
                return;
            }
            int lvl = CGameWorld.GetUIDataManager().RoleLvl;
            if (lvl <= uiData.CurrentLvl)
            {
                return;
            }
            // The add-button effect is skipped while a new-player guide is running.
            if (!IcNewGuideManagerUI.Instance.IsInNewGuild && GetComponentInChildren<IcDynamicMenu>() != null)
            {
                GetComponentInChildren<IcDynamicMenu>().SetAddButtonEffect(lvl);
            }

            IcGradeGuild icGrade = null;
            for (int i = lvl; i >= uiData.CurrentLvl + 1; i--)
            {
                icGrade = CGameWorld.GetRoleManager().GetGuildByLvl(i);
                if (icGrade != null)
                {
                    break;
                }
            }

            // With a button guide for the new level, the effect is delayed through the coroutine.
            // Without one, the grade-guide panel opens directly. Both paths set
            // FightDeadChooseEnable.
            if (!IcNewGuideManagerUI.Instance.IsInNewGuild && icGrade != null)
            {
                IcButtonGuide buttonGuide = CGameWorld.GetRoleManager().GetButtonGuideBaseLvl(lvl);
                if (buttonGuide != null)
                {
                    StartCoroutine(ShowEffectButton(icGrade));
                }
                else if (m_guildUI != null)
                {
                    IcCommonUIManager.Instance.FightDeadChooseEnable = true;
                    m_guildUI.gameObject.SetActive(true);
                    m_guildUI.IntoNewPanel(icGrade);
                }
            }
            uiData.CurrentLvl = lvl;
        }
    }

    /// <summary>
    /// Waits 1.5 seconds, then hands the guide's panel to the UI data manager and sets
    /// FightDeadChooseEnable.
    /// </summary>
    private IEnumerator ShowEffectButton(IcGradeGuild pGuide)
    {
        yield return new WaitForSeconds(1.5f);
        CGameWorld.GetUIDataManager().HandleGradeGuide(null, pGuide.iPanel);
        IcCommonUIManager.Instance.FightDeadChooseEnable = true;
    }
    #endregion

    #region 可穿戴装备引导

    /// <summary>
    /// Requires m_newItemObj to be assigned; it is used without a null check here and in
    /// UpdateCheckNewItem.
    /// </summary>
    private void InitNewItemObj()
    {
        UIEventListener.Get(m_newItemObj).onClick = ClickUseNewItem;      
        m_newItemObj.SetActive(false);
    }

    /// <summary>
    /// While the prompt is shown, it only checks whether the item is still in the backpack and
    /// hides the prompt if not. Otherwise it pops the first queued item and looks for the first
    /// lineup servant that can use it. If no servant fits, it calls itself again for the next item,
    /// and the recursion stops when the queue is empty. Example: with a queue of [A, B] where A
    /// fits nobody, A is dropped for good and B is tried.
    /// </summary>
    public void UpdateCheckNewItem()
    {
        if (m_newItemObj.activeSelf)
        {
            if (null != m_newItemObj && CGameWorld.MainRole().GetBackPack().QueryItemId((int)m_newObject.m_oId) == null)
            {
                m_newItemObj.SetActive(false);
                m_newObject = null;
                m_newRole = null;
            }
            return;
        }

        if (IcCommonUIManager.Instance.m_newItemList.Count < 1)
        {
            return;
        }
        m_newObject = IcCommonUIManager.Instance.m_newItemList[0];
        IcCommonUIManager.Instance.m_newItemList.RemoveAt(0);
        m_newRole = null;
        CIsItem tmpitem = m_newObject.QueryItem();
        for (int i = 0; i < 3; ++i)
        {
            IcRole role = CGameWorld.MainRole().GetZhenServant(i);
            if (role == null)
            {
                continue;
            }
            // Accepts the servant when the servant's metier can use the item and Compare against
            // the item already equipped in that part returns a negative value.
            if (tmpitem.CanUseByMetier(role) && IcHeroEquipManage.Compare(m_newObject, role.GetEquipBox().FindPetItemByPort(tmpitem.m_ePart)) < 0)
                {
                m_newRole = role;
                break;
            }  
        }

        if (null != m_newObject && null != m_newRole)
        {
            // Removes the previous preview before a fresh slot is instantiated from the template,
            // so only one item is ever displayed.
            CUtil.DeleteAllChildren(m_newItem);            
            IcSlot tmpslot = CUtil.AddChild(m_newItem, m_templateSlot).GetComponent<IcSlot>();

            if (null != tmpslot)
            {
                tmpslot.ServedObj = m_newObject;
                // The preview slot is display-only and cannot be interacted with.
                tmpslot.IsEnable = false;
            }
            m_lableName.text = m_newObject.QualityName;
            m_newItemObj.SetActive(true);
        }
        else
        {
            UpdateCheckNewItem();
        }
    }

    //发现一个新装备
    private void ClickUseNewItem(GameObject go)
    {
        if(m_newObject == null || m_newRole == null)
        {
            return;
        }
        //点击音效
        IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("mapnode"), 1f, false, eAudioType.SoundUI);

        if (CGameWorld.MainRole().GetBackPack().QueryItemId((int)m_newObject.m_oId) != null)
        {
            CGameWorld.MainRole().GivePetItemNum = 0;
            if (m_newRole.GivePetItem(m_newObject, true))
            {
                m_newRole.GivePetItem(m_newObject, false);
                List<string> llists1 = new List<string>();
                string strtmp1 = string.Format("{0}: +{1}", CRoleDefine.GetRoleAttrString(m_newObject.QueryItem().m_iRoleAttr1), m_newObject.QueryData().GetAttr(2));
                llists1.Add(IcColorDB.GetColorFormatStr(Color.green, strtmp1));
                if (IcCommonUIManager.Instance.TextEffectUIManage != null)
                {
                    IcCommonUIManager.Instance.TextEffectUIManage.SetEffect(llists1, -1);
                }
            }
        }

        m_newItemObj.SetActive(false);
        m_newObject = null;
        m_newRole = null;
    }
    #endregion
    #region 新章节宝箱开启引导

    /// <summary>
    /// Only ever shows the box button when the role has a chapter box; hiding is left to
    /// TriggerBoxEvent. The slot is dereferenced without a null check, unlike InitDynamicButtons.
    /// </summary>
    private void UpdateChapterBox()
    {
        if (CGameWorld.MainRole().ChapterBox == null)
        {
            return;
        }

        if (m_dynamicButtons[BOX_DYNAMIC_BUTTON].activeSelf)
        {
            return;
        }

        m_dynamicButtons[BOX_DYNAMIC_BUTTON].SetActive(true);
    }

    private void TriggerBoxEvent(GameObject go)
    {
        // Hides the button before checking the box, so a click always dismisses it. The world map
        // opens with gotoTarget set to the chapter box only when a box exists.
        m_dynamicButtons[BOX_DYNAMIC_BUTTON].SetActive(false);
        stMapNodeTrace tmp = CGameWorld.MainRole().ChapterBox;
        if (tmp == null)
        {
            return;
        }

        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ChapterBox;
        IcCommonUIManager.Instance.OpenWorldMap("worldmapui");
    }
    #endregion

    /// <summary>
    /// Uses the first entry, in list order, whose iLvl is above the role's level. Example: with
    /// levels [10, 20, 30] and role level 15, index 0 fails, 15 is below the last (30), and index 1
    /// fills the text with 20. At level 30 or higher, the label is hidden on the first pass, and
    /// nothing here shows it again.
    /// </summary>
    private void CardinalLineTips()
    {
        List<IcGradeGuild> tmp = CGameWorld.GetRoleManager().m_oAllGradeGuild;
        int value = CGameWorld.MainRole().GetLevel();
        for (int i = 0; i < tmp.Count; i++)
        {
            if (value < tmp[i].iLvl)
            {
                cardinalLine.text = string.Format(Language.Get("CardinalLine"), tmp[i].iLvl, tmp[i].iName);
                break;
            }
            else
            {
                if (value >= tmp[tmp.Count - 1].iLvl)
                {
                    NGUITools.SetActive(cardinalLine.gameObject, false);
                    break;
                }
            }
               
        }
    }
}
