/*
 * Shows one aide entry (name, description and up to five stars) and, when its button is clicked,
 * checks the main role's level against two requirements before closing the "aidepanel" window and
 * sending the player to the entry's feature. SetInfo must run before a click can do anything,
 * since the click handler returns at once while no entry is stored. The entry id is cast to
 * EHuoYueType, which picks both the button guide whose unlock level is checked and the branch that
 * opens a window, sets gotoTarget or starts a city guide. Ids outside the handled cases only
 * restore the map window.
 */
using UnityEngine;

public class IcAideItemUI : MonoBehaviour 
{
    /// <summary>
    /// Number of star sprites an item can show; SetInfo loops exactly this many times, so
    /// m_itemStars needs at least this many slots.
    /// </summary>
    private const int MAX_STAR_NUM = 5;

    [SerializeField]
    GameObject m_button;
    [SerializeField]
    private UILabel m_itemName;
    [SerializeField]
    private UILabel m_itemDesc;


    /// <summary>
    /// Entry from the last SetInfo call; TriggerButtonEvent reads its open level and id.
    /// </summary>
    private stAideInfo m_aideInfo;

    [SerializeField]
    UISprite[] m_itemStars = new UISprite[MAX_STAR_NUM];


	void Start () 
    {
        InitButtons();
	}

    /// <summary>
    /// 初始化按键
    /// </summary>
    void InitButtons()
    {
        if(m_button != null)
        {
            // Assigning with = replaces any click handler already on this listener instead of
            // adding a second one.
            UIEventListener.Get(m_button).onClick = TriggerButtonEvent;
        }
    }

    /// <summary>
    /// Write-only; a missing label is skipped, so a prefab without a name label still accepts
    /// SetInfo.
    /// </summary>
    string ItemName
    {
        set
        {
            if(m_itemName != null)
            {
                m_itemName.text = value;
            }
        }
    }

    string ItemDesc
    {
        set
        {
            if(m_itemDesc != null)
            {
                m_itemDesc.text = value;
            }
        }
    }

    /// <summary>
    /// Stores the entry for the click handler, fills both labels and enables the first m_iStar
    /// stars while disabling the rest.
    /// </summary>
    public void SetInfo(stAideInfo info)
    {
        m_aideInfo = info;

        ItemName = info.m_strName;
        ItemDesc = info.m_strInfo;

        //设置星星个数
        int iStarNum = info.m_iStar;
        for (int i = 0; i < MAX_STAR_NUM; i++)
        {
            if(m_itemStars[i] != null)
            {
                // Example: m_iStar 3 enables indexes 0, 1 and 2 and disables 3 and 4; zero or less
                // hides every star, and more than five shows all five.
                m_itemStars[i].enabled = i < iStarNum;
            }
        }

    }

    /// <summary>
    /// 按键响应
    /// </summary>
    /// <param name="go"></param>
    void TriggerButtonEvent(GameObject go)
    {
        // A click before SetInfo does nothing.
        if(m_aideInfo == null)
        {
            return;
        }

        int iLevel = m_aideInfo.m_iOpenLvl;
        // First gate, the entry's own open level: with m_iOpenLvl 20 and role level 15 the message
        // is formatted with 20 and nothing opens.
        if (iLevel > CGameWorld.MainRole().GetLevel())
        {
            string strOpenConditionError = string.Format(Language.Get("FormatAideNeed"), iLevel);
            IcMessageQueue.PushMessage(strOpenConditionError);
            return;
        }

        // The entry id is used directly as an EHuoYueType value, so ids in the data must match
        // that enum.
        EHuoYueType iType = (EHuoYueType)m_aideInfo.m_iId;
        EButtonGuide iBtnGuideId = GetButtonGUide(iType);
        // Second gate, the unlock level of the button that hosts the feature; it runs after the
        // first, so the message shows whichever level fails first.
        int iBtnLvl = CGameWorld.GetRoleManager().GetButtonLvlBaseGuideId((int)iBtnGuideId);

        if (iBtnLvl > CGameWorld.MainRole().GetLevel())
        {
            string strOpenConditionError = string.Format(Language.Get("FormatAideNeed"), iBtnLvl);
            IcMessageQueue.PushMessage(strOpenConditionError);
            return;
        }

        // The panel is closed only after both checks pass; a failed check leaves it open with the
        // message.
        IcCommonUIManager.Instance.DeleteWindow("aidepanel");
        // Each case opens a window, opens a window and sets gotoTarget to pick a page inside it,
        // or hands off to a city guide through SetNewGuide.
        switch (iType)
        {
            case EHuoYueType.HUOYUE_DailyTask:
                CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_FuMoRenWu, Guide_State.EGS_CityGuide);
                break;

            case EHuoYueType.HUOYUE_GuildSay:
                // A guild id below 1 opens the general guild panel; any other id opens the role's
                // own guild panel.
                if(CGameWorld.MainRole().m_iGuildId < 1)
                {
                    IcCommonUIManager.Instance.ShowWindow("guildpanel", EWindowOpenType.EWT_None, false);
                }
                else
                {
                    IcCommonUIManager.Instance.ShowWindow("myguildpanel", EWindowOpenType.EWT_None, false);
                }             
                
                break;

            case EHuoYueType.HUOYUE_LOU:
                CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_FuMoZhiTa, Guide_State.EGS_CityGuide);
                break;
            case EHuoYueType.HUOYUE_Challenge:
                // Challenge, world boss and PVP all open activitypanel and differ only in the
                // gotoTarget set after it.
                IcCommonUIManager.Instance.ShowWindow("activitypanel", EWindowOpenType.EWT_None, false);
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ActivityTiaoZhan;
                break;
            case EHuoYueType.HUOYUE_TeamMap:
                CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_XunBao, Guide_State.EGS_CityGuide);
                break;
            case EHuoYueType.HUOYUE_WorldBoss:
                IcCommonUIManager.Instance.ShowWindow("activitypanel", EWindowOpenType.EWT_None, false);
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_WorldBoss;
                break;
            case EHuoYueType.HUOYUE_StrengthItem:
                 CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_QiangHua, Guide_State.EGS_CityGuide);
                break;
            case EHuoYueType.HUOYUE_PolishedItem:
                IcCommonUIManager.Instance.ShowWindow("makenewpanel", EWindowOpenType.EWT_None, false);
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_MakeXiLian;
                break;
            case EHuoYueType.HUOYUE_HeroFavor:
                IcCommonUIManager.Instance.ShowWindow("attributepanel", EWindowOpenType.EWT_None, false);
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_RoleZhuHun;
                break;
            case EHuoYueType.HUOYUE_SkillUp:
                CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_JiNengShengJi, Guide_State.EGS_CityGuide);
                break;
            case EHuoYueType.HUOYUE_PVP:
                IcCommonUIManager.Instance.ShowWindow("activitypanel", EWindowOpenType.EWT_None, false);
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_JinjiChang;
                break;
            case EHuoYueType.HUOYUE_PresentedTiLi:
                IcCommonUIManager.Instance.ShowWindow("socialitypanel", EWindowOpenType.EWT_None, false);
                break;
            case EHuoYueType.HUOYUE_VipShop:
                IcCommonUIManager.Instance.ShowWindow("shoppanel", EWindowOpenType.EWT_None, false);
                break;
            case EHuoYueType.HUOYUE_MiJing:
                CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_TanSuoYiJi, Guide_State.EGS_CityGuide);
                break;
            case EHuoYueType.HUOYUE_HardMap:
                CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_MaoXian, Guide_State.EGS_CityGuide);
                break;
            case EHuoYueType.HUOYUE_HeroShiLian:
                CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_ShiLian, Guide_State.EGS_CityGuide);
                break;
            case EHuoYueType.HUOYUE_HeiShi:
                // HeiShiType is set before the window is shown.
                CGameWorld.GetUIDataManager().HeiShiType = EHeiShiType.EHS_HeiShi_01;
                IcCommonUIManager.Instance.ShowWindow("heishipanel", EWindowOpenType.EWT_None, false);
                break;
            case EHuoYueType.HUOYUE_YuanZheng:
                CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_YongChuangLianYu, Guide_State.EGS_CityGuide);
                break;

            case EHuoYueType.HUOYUE_ZhaoHuan:
                CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_ZhaoHuan,Guide_State.EGS_CityGuide);
                break;
            case EHuoYueType.HUOYUE_ShengXing:
                CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_ShengXing,Guide_State.EGS_CityGuide);
                break;
            case EHuoYueType.HUOYUE_ZHUHUn:
                CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_ZhuHun,Guide_State.EGS_CityGuide);
                break;
            case EHuoYueType.HUOYUE_JinJie:
                CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_JinJie,Guide_State.EGS_CityGuide);
                break;
            case EHuoYueType.HUOYUE_ShangJinHuSong:
                CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_HuSong,Guide_State.EGS_CityGuide);
                break;
            case EHuoYueType.HUOYUE_MoWangBaoZang:
                CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_BaoZang,Guide_State.EGS_CityGuide);
                break;
            case EHuoYueType.HUOYUE_DuoBaoTiaoZhan:
                CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_DuoBao,Guide_State.EGS_CityGuide);
                break;
            case EHuoYueType.HUOYUE_RongYuMall:
                CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_RongYuShangDian,Guide_State.EGS_CityGuide);
                break;
            case EHuoYueType.HUOYUE_GuildDuiHuan:
                CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_GongHuiDuiHuan, Guide_State.EGS_CityGuide);
                break;
            default:
                // Unhandled types open no feature window; the map window is restored instead.
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
                break;
        }
    }

    /// <summary>
    /// Maps an activity type to the button whose unlock level gates it; unlisted types return
    /// EBG_Max_Horizontal_Num, and its level lookup then decides the second gate.
    /// </summary>
    EButtonGuide GetButtonGUide(EHuoYueType t)
    {
        EButtonGuide iBtnGuide = EButtonGuide.EBG_Max_Horizontal_Num;

        switch (t)
        {
            case EHuoYueType.HUOYUE_LOU:
            case EHuoYueType.HUOYUE_Challenge:
            case EHuoYueType.HUOYUE_TeamMap:
            case EHuoYueType.HUOYUE_WorldBoss:
            case EHuoYueType.HUOYUE_PVP:
            case EHuoYueType.HUOYUE_PresentedTiLi:
            case EHuoYueType.HUOYUE_HeroShiLian:
            case EHuoYueType.HUOYUE_YuanZheng:
              iBtnGuide = EButtonGuide.EBG_HuoDong;
              break;
            case EHuoYueType.HUOYUE_HeroFavor:
            case EHuoYueType.HUOYUE_SkillUp:
                iBtnGuide = EButtonGuide.EBG_JueSe;
              break;
            case EHuoYueType.HUOYUE_StrengthItem:
            case EHuoYueType.HUOYUE_PolishedItem:
              iBtnGuide = EButtonGuide.EBG_QiangHua;
              break;
            case EHuoYueType.HUOYUE_VipShop:
              iBtnGuide = EButtonGuide.EBG_Shop;
              break;
            default:
              break;
        }

        return iBtnGuide;
    }
}
