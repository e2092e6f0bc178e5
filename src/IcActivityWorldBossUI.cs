/*
 * Shows three world-boss entries, each with a name, icon, level requirement, time and award
 * labels, and a challenge button. Start binds the button clicks, then loads each boss's map
 * setting from the scene manager into fSetting, sSetting or tSetting and fills that boss's labels
 * through null-safe setters. A challenge click reads the same cached setting and checks the
 * current clock against a window taken from it. Inside the window it runs that boss's Lua script;
 * outside it, it queues a not-started message. The three boss sections are parallel copies that
 * differ only in their fields, map id, script path and message key.
 */
using System;
using UnityEngine;

/// <summary>
///  功能描述:世界boss
/// </summary>
public class IcActivityWorldBossUI : MonoBehaviour 
{
    /// <summary>
    /// 一世魔tupuid
    /// </summary>
    private int m_firstMapId;

    /// <summary>
    /// 二世魔tupuid
    /// </summary>
    private int m_secondMapId;

    /// <summary>
    /// 三世魔tupuid
    /// </summary>
    private int m_thirdMapId;


    #region FirstBoss
    [SerializeField]
    private GameObject m_fShuoMingButton;//说明按钮

    [SerializeField]
    private GameObject m_fTiaoZhanButton;//挑战按钮

    [SerializeField]
    private UILabel m_fName;//fname

    [SerializeField]
    private UISprite m_fIcon;//icon

    [SerializeField]
    private UILabel m_fLvl;//requirelvl

    [SerializeField]
    private UILabel m_fTime;

    [SerializeField]
    private UILabel m_faward;

    /// <summary>
    /// Map setting for the first boss, loaded by SetFirstBossInfo. It stays null when the scene
    /// manager has no setting for m_firstMapId, and then the challenge button does nothing.
    /// </summary>
    private IcMapSetting fSetting;
    #endregion

    #region SecondBoss
    [SerializeField]
    private GameObject m_sShuoMingButton;//说明按钮

    [SerializeField]
    private GameObject m_sTiaoZhanButton;//挑战按钮

    [SerializeField]
    private UILabel m_sName;//fname

    [SerializeField]
    private UISprite m_sIcon;//icon

    [SerializeField]
    private UILabel m_sLvl;//requirelvl

    [SerializeField]
    private UILabel m_sTime;

    [SerializeField]
    private UILabel m_saward;

    private IcMapSetting sSetting;
    #endregion

    #region ThirdBoss
    [SerializeField]
    private GameObject m_tShuoMingButton;//说明按钮

    [SerializeField]
    private GameObject m_tTiaoZhanButton;//挑战按钮

    [SerializeField]
    private UILabel m_tName;//fname

    [SerializeField]
    private UISprite m_tIcon;//icon

    [SerializeField]
    private UILabel m_tLvl;//requirelvl

    [SerializeField]
    private UILabel m_tTime;

    [SerializeField]
    private UILabel m_taward;

    private IcMapSetting tSetting;
    #endregion

    /// <summary>
    /// Button binding and map loading are independent here; the handlers only act once the matching
    /// setting field is non-null.
    /// </summary>
    void Start()
    {
        InitFirstBossButtons();
        InitSecondBossButtons();
        InitThirdBossButtons();
        InitMaps();
    }

    private void InitMaps()
    {
        // Fixed map ids for the three bosses. Each Set...BossInfo call reads its id, so the ids
        // must be assigned before those calls.
        m_firstMapId = 501;
        m_secondMapId = 502;
        m_thirdMapId = 503;
        SetFirstBossInfo();
        SetSecondBossInfo();
        SetThirdBossInfo();
    }


    #region FirstWorldBoss
    private void InitFirstBossButtons()
    {
        // Each button is optional; an unassigned one is simply left without a click handler.
        if (m_fShuoMingButton != null)
        {
            UIEventListener.Get(m_fShuoMingButton).onClick = TriggerFirstBossShuoMingButton;
        }

        if (m_fTiaoZhanButton != null)
        {
            UIEventListener.Get(m_fTiaoZhanButton).onClick = TriggerFirstBossTiaoZhanButton;
        }
    }

    private void TriggerFirstBossShuoMingButton(GameObject go)
    {
    }

    private void TriggerFirstBossTiaoZhanButton(GameObject go)
    {
        // Null when the map setting lookup failed, in which case the click is silently ignored.
        if (fSetting != null)
        {
            // The first two entries of m_awardItemId are passed as the start and end of the open
            // window in HHMM form, so the array must hold at least two values. For example, 1200
            // and 1330 allow starting from 12:00 through 13:30.
            if (isInLimitTime(fSetting.m_awardItemId[0], fSetting.m_awardItemId[1]))
            {
                // Inside the window the boss's Lua script takes over; outside it only a toast
                // message is queued.
                IcLuaEngine.ExecLuaFile("otherdata/lua/ui/worldboss/boss01");
            }
            else
            {
                IcMessageQueue.PushMessage(Language.Get("Activity_Boss01_Not_Start"));
            }
        }
        
    }


    /// <summary>
    /// Write-only setters like this one let the fill code skip null checks: an unassigned label
    /// just drops the value.
    /// </summary>
    private string FName
    {
        set
        {
            if (m_fName != null)
            {
                m_fName.text = value;
            }
        }
    }

    private string FIcon
    {
        set
        {
            if (m_fIcon != null)
            {
                m_fIcon.spriteName = value;
            }
        }
    }

    private string FLvl
    {
        set
        {
            if (m_fLvl != null)
            {
                m_fLvl.text = value;
            }
        }
    }

    private string FTime
    {
        set
        {
            if (m_fTime != null)
            {
                m_fTime.text = value;
            }
        }
    }

    private string FAward
    {
        set
        {
            if (m_faward != null)
            {
                m_faward.text = value;
            }
        }
    }

    private void SetFirstBossInfo()
    {
        // Caches the setting so the challenge handler can later read its time window without
        // another lookup.
        fSetting = CGameWorld.GetSceneManager().GetMapSetting(m_firstMapId);
        if (fSetting != null)
        {
            // recomFight is used as a creature template id, and that template supplies the
            // displayed name and icon.
            IcRoleInfo rInfo = CGameWorld.GetRoleManager().FindCreatureTP(fSetting.recomFight);
            if (rInfo != null)
            {
                FName = rInfo.GetName();
                // The sprite name is the show-data id as text, e.g. id 1234 gives sprite "1234".
                // If the template is missing, the name and icon keep whatever they showed before.
                FIcon = rInfo.GetRoleShowData().id.ToString();
            }

            // An entry level of 0 or below means no requirement. For example, intoLvl 30 gives the
            // formatted level text, while 0 gives the all-levels text.
            if (fSetting.intoLvl > 0)
            {
                FLvl = string.Format(Language.Get("Activity_Boss_Role_Lvl"), fSetting.intoLvl);
            }
            else//不限等级
            {
                FLvl = Language.Get("Activity_Boss_All_Lvl");
            }

            string[] desc = fSetting.SplitDesc;

            // The description is used only when it splits into exactly three parts: part 0 is the
            // time text and part 1 the award text. Any other count leaves both labels unchanged.
            if (desc.Length == 3)
            {
                FTime = desc[0];
                FAward = desc[1];
            }
        }
    }
    #endregion

    #region SecondWorldBoss
    private void InitSecondBossButtons()
    {
        if (m_sShuoMingButton != null)
        {
            UIEventListener.Get(m_sShuoMingButton).onClick = TriggerSecondBossShuoMingButton;
        }

        if (m_sTiaoZhanButton != null)
        {
            UIEventListener.Get(m_sTiaoZhanButton).onClick = TriggerSecondBossTiaoZhanButton;
        }
    }

    private void TriggerSecondBossShuoMingButton(GameObject go)
    {
    }

    private void TriggerSecondBossTiaoZhanButton(GameObject go)
    {
        // Same flow as the first boss, using sSetting, the boss02 script and the boss02 message
        // key.
        if (sSetting != null)
        {
            if (isInLimitTime(sSetting.m_awardItemId[0], sSetting.m_awardItemId[1]))
            {
                IcLuaEngine.ExecLuaFile("otherdata/lua/ui/worldboss/boss02");
            }
            else
            {
                IcMessageQueue.PushMessage(Language.Get("Activity_Boss02_Not_Start"));
            }
        }
        
    }


    private string SName
    {
        set
        {
            if (m_sName != null)
            {
                m_sName.text = value;
            }
        }
    }

    private string SIcon
    {
        set
        {
            if (m_sIcon != null)
            {
                m_sIcon.spriteName = value;
            }
        }
    }

    private string SLvl
    {
        set
        {
            if (m_sLvl != null)
            {
                m_sLvl.text = value;
            }
        }
    }

    private string STime
    {
        set
        {
            if (m_sTime != null)
            {
                m_sTime.text = value;
            }
        }
    }

    private string SAward
    {
        set
        {
            if (m_saward != null)
            {
                m_saward.text = value;
            }
        }
    }

    private void SetSecondBossInfo()
    {
        // Same fill as SetFirstBossInfo, but for m_secondMapId and the second boss's labels.
        sSetting = CGameWorld.GetSceneManager().GetMapSetting(m_secondMapId);
        if (sSetting != null)
        {
            IcRoleInfo rInfo = CGameWorld.GetRoleManager().FindCreatureTP(sSetting.recomFight);
            if (rInfo != null)
            {
                SName = rInfo.GetName();
                SIcon = rInfo.GetRoleShowData().id.ToString();
            }

            if (sSetting.intoLvl > 0)
            {
                SLvl = string.Format(Language.Get("Activity_Boss_Role_Lvl"), sSetting.intoLvl);
            }
            else//不限等级
            {
                SLvl = Language.Get("Activity_Boss_All_Lvl");
            }

            string[] desc = sSetting.SplitDesc;

            if (desc.Length == 3)
            {
                STime = desc[0];
                SAward = desc[1];
            }
        }
    }
    #endregion

    #region ThirdWorldBoss
    private void InitThirdBossButtons()
    {
        if (m_tShuoMingButton != null)
        {
            UIEventListener.Get(m_tShuoMingButton).onClick = TriggerThirdBossShuoMingButton;
        }

        if (m_tTiaoZhanButton != null)
        {
            UIEventListener.Get(m_tTiaoZhanButton).onClick = TriggerThirdBossTiaoZhanButton;
        }
    }

    private void TriggerThirdBossShuoMingButton(GameObject go)
    {
    }

    private void TriggerThirdBossTiaoZhanButton(GameObject go)
    {
        // Same flow as the first boss, using tSetting, the boss03 script and the boss03 message
        // key.
        if (tSetting != null)
        {
            if (isInLimitTime(tSetting.m_awardItemId[0], tSetting.m_awardItemId[1]))
            {
                IcLuaEngine.ExecLuaFile("otherdata/lua/ui/worldboss/boss03");
            }
            else
            {
                IcMessageQueue.PushMessage(Language.Get("Activity_Boss03_Not_Start"));
            }
        }
        
    }


    private string TName
    {
        set
        {
            if (m_tName != null)
            {
                m_tName.text = value;
            }
        }
    }

    private string TIcon
    {
        set
        {
            if (m_tIcon != null)
            {
                m_tIcon.spriteName = value;
            }
        }
    }

    private string TLvl
    {
        set
        {
            if (m_tLvl != null)
            {
                m_tLvl.text = value;
            }
        }
    }

    private string TTime
    {
        set
        {
            if (m_tTime != null)
            {
                m_tTime.text = value;
            }
        }
    }

    private string TAward
    {
        set
        {
            if (m_taward != null)
            {
                m_taward.text = value;
            }
        }
    }

    private void SetThirdBossInfo()
    {
        // Same fill as SetFirstBossInfo, but for m_thirdMapId and the third boss's labels.
        tSetting = CGameWorld.GetSceneManager().GetMapSetting(m_thirdMapId);
        if (tSetting != null)
        {
            IcRoleInfo rInfo = CGameWorld.GetRoleManager().FindCreatureTP(tSetting.recomFight);
            if (rInfo != null)
            {
                TName = rInfo.GetName();
                TIcon = rInfo.GetRoleShowData().id.ToString();
            }

            if (tSetting.intoLvl > 0)
            {
                TLvl = string.Format(Language.Get("Activity_Boss_Role_Lvl"), tSetting.intoLvl);
            }
            else//不限等级
            {
                TLvl = Language.Get("Activity_Boss_All_Lvl");
            }

            string[] desc = tSetting.SplitDesc;

            if (desc.Length == 3)
            {
                TTime = desc[0];
                TAward = desc[1];
            }
        }
    }
    #endregion

    /// <summary>
    /// Compares local wall-clock time, as an HHMM integer, against inclusive bounds. The bounds
    /// must be in the same form and start must not exceed end, since a plain range test cannot
    /// match a window that crosses midnight.
    /// </summary>
    private bool isInLimitTime(int startTime, int endTime)
    {
        int iHour = DateTime.Now.Hour;
        int iMinite = DateTime.Now.Minute;
        // Hour and minute pack into one comparable number, e.g. 9:05 becomes 905 and 21:40 becomes
        // 2140.
        int time = iHour * 100 + iMinite;

        if (time >= startTime && time <= endTime)
        {
            return true;
        }

        return false;
    }
}
