/*
 * Holds shared constants for the UI: panel keys, NPC and map ids, sprite and atlas names, resource
 * paths, limits, timings and slide-in start positions. Other classes read them by name; for
 * example IcWorldMapUI passes WORLD_MAP_PANEL and ROLEPANEL to the window managers, and
 * IcTaskStateUI compares its icon against the same string as TASK_FINISHED. The class has no
 * instance state, and all of its members are constants except the three static Vector3 fields.
 */
using UnityEngine;
// all define here
public class IcUIDefine
{


    //ui panel start //
    //////////////////
    public const string WAIT_PANEL = "reconnection_panel";

    /// <summary>
    /// Panel keys are plain strings handed to the window and panel managers, so a key must match
    /// the name those managers use.
    /// </summary>
    public const string LOADING_PANEL = "loadingui";

    /// <summary>
    /// Entries with an m_ prefix are still constants of the same kind as the upper-case ones around
    /// them.
    /// </summary>
    public const string m_loginAccountInput = "loginAccountInput";
    public const string SELECT_ACCOUNT_PANEL = "selectaccount";

    public const string CITY_PANEL = "cityui";

    public const string FIGHT_PANEL = "fightUI";

    public const string ARENA_FIGHT_UI = "arenaFightUI";

    public const string KUAFU_PANEL = "kuafupanel";

    public const string ROLEPANEL = "attributepanel";

    public const string ZHAO_HUAN_PANEL = "zhaohuanpanel";

    public const string EQUIP_PANEL = "equippanel";

    public const string MAKEPANEL = "makenewpanel";

    public const string PEIYANG_PAENL = "peiyangpanel";
    /// <summary>
    /// Holds the same value as MAKEPANEL, so both refer to one panel.
    /// </summary>
    public const string MAKE_NEW_PANEL = "makenewpanel";

    public const string PREPAREPANEL = "prepareingpanel";

    public const string ZHEN_PANEL = "zhenpanel";

    public const string TASK_PANEL = "taskpanel";

    public const string SOCIALITY_PANEL = "socialitypanel";

    public const string SYSTEM_PANEL = "systempanel";

    public const string ARENA_PANEL = "arenapanel";

    public const string GUILD_PANEL = "guildpanel";

    public const string My_GUILD_PANEL = "myguildpanel";

    public const string RECRUIT_PANEL = "recruitpanel";

    public const string ACTIVITY_PANEL = "activitypanel";

    public const string LOTTERY_PANEL = "lotterypanel";

    public const string ACHIEVEMENT_PANEL = "achievementpanel";

    public const string HUOYUE_PANEL = "huoyuepanel";

    public const string SHOP_PANEL = "shoppanel";

    public const string LIBAO_PANEL = "libaopanel";

    public const string CHARGE_PANEL = "chargepanel";

    public const string OP_ACTIVITY_PANEL = "opActivity";
    public const string QIRI_ACTIVITY_PANEL = "QiRiActivity";

    public const string MAP_PANEL = "mappanel";

    public const string RESOURCE_UPDATE_PANEL = "resourceUpdatePanel";

    public const string ANNOUNCE_PANEL = "announcepanel";

    public const string AGREEMENT_PANEL = "agreementpanel";

    public const string HEISHI_PANEL = "heishipanel";
    public const string EQUIP_HECHENG_PANEL = "equiphechengpanel";

    public const string CRYSTAL_CONTENTION = "crystalContention";

    public const string CHAT_PANEL = "citychat";
    public const string m_privatechat = "privatechatpanel";

    public const string MAIL_PANEL = "mailpanel";
    public const string m_cityteam = "cityteam";

    // team
    public const string TEAM_PANEL= "teamPanel";

    public const string m_citydialog = "citydialog";

    public const string TASK_DIALOG_PANEL = "taskdialogpanel";

    public const string TUAN_ZHAN_PANEL = "tuanzhanPanel";

    public const string DEMO_PANEL = "demopanel";

    public const string m_gmpanel = "GMPanel";

    public const string WORLD_MAP_PANEL = "worldmapui";

    public const string FUBEN_PANEL = "fubenui";

    public const string COURAGE_SEA_PANEL = "couragePanel";

    public const string ARENA_TOWER_PANEL = "arenaTowerPanel";

    public const string m_combatSettlement = "combatsettlement";

    public const string RESURRECT_PANEL = "resurrectpanel";

    public const string WORLD_BOSS_RESURRECT_PANEL = "worldBossResurrectPanel";

    public const string WORLD_BOSS_SUCCESS_PANEL = "worldBossSuccessPanel";

    public const string SHILIAN_SUCCESS_PANEL = "shiLianSuccessPanel";
    
    public const string SHILIAN_FAST_SUCCESS_PANEL = "shiLianFastSuccessPanel";

    public const string SHILIAN_LOST_PANEL = "shiLianLostPanel";

    public const string BAOXIANG_SUCCESS_PANEL = "baoXiangSuccessPanel";

    //view peer info
    public const string m_look_panel = "lookpanel";

    public const string RANK_PANEL = "rankingpanel";

    // auxiliary
    public const string AIDE_PANEL = "aidepanel";

    // junxian
    public const string JUNXIAN_PANEL = "junxianPanel";

    // redenvelope
    public const string RED_ENVELOPE_PANEL = "redenvelopePanel";

    public const string PVP_LOST_PANEL = "pvpLostPanel";
    public const string PVP_SUCCESS_PANEL = "pvpSuccessPanel";
    public const string SINGLE_SETTLE_PANEL = "singlesettlePanel";
    public const string FIGHT_SUCCESS_PANEL = "fightSuccessPanel";

    //guild
    public const string GUILD_CREATE = "UiGuildCreate";

    public const string CHALLENGE_PANEL = "challengePanel";
    ///////////////////
    // ui panel end  //

    //npc
    public const int m_rolepingyuan = 5014;
    /// <summary>
    /// NPC ids are compared as plain integers.
    /// </summary>
    public const int m_roledigong = 5015;
    public const int m_rolemudi   = 5016;
    public const int m_rolebussinessman = 2003;
    public const int NPC_KING = 2028;

    //ui atlas start//
    /////////////////
    public const string m_dynamicBg = "fight_bg_dynamic_button";

    /// <summary>
    /// Sprite names within an atlas, used as spriteName values in the same way as the task-state
    /// icons.
    /// </summary>
    public const string m_gold = "city_icon_gold";

    public const string m_heroDead = "icon_dead";

    public const string m_mapEntranceIcon = "flag_battle01";

    public const string m_testButtonBg = "icon_hud_hp";

    public const string m_menuPropertyEquipframe = "menu_property_equipframe";

    public const string m_menuEquipIconButton = "menu_equip_icon_button";

    /// <summary>
    /// These atlas entries are slash-separated paths, while the *_ATLAS_NAME entries below are bare
    /// names.
    /// </summary>
    public const string m_fightUIAtlas = "picData/fightUI/fightUI Atlas";

    public const string m_menuUIAtlas = "picData/MenuUI/MenuUI";

    public const string m_heroHalfAtlas = "picData/hero_half/hero_half";

    public const string m_lotteryUIAtlas = "picData/lotteryUI/lotteryUI";

    public const string SHARE_ATLAS = "picData/shareUI/shareUI";

    public const string SHARE_ATLAS_NAME = "shareUI";

    public const string MAPUI_ATLAS_NAME = "mapui";

    public const string WINDOW_TOP_ATLAS_NAME = "window_top";
    
    public const string SERVANTUI_ATLAS_NAME = "servantUI";

    public const string SKILL_ATLAS_NAME = "skill";

    public const string ITEM2_ATLAS_NAME = "item2";

    public const string ITEM3_ATLAS_NAME = "Item3";

    public const string MENUUI_ATLAS_NAME = "MenuUI";

    public const string LIBAOUI_ATLAS_NAME = "libaoUI";

    public const string OPACTIVITY_ATLAS_NAME = "opActivityUI";

    public const string NEW_GUIDE_TAG_NAME = "Guide";

    ///////////////
    //  ui atlas end

    //font define //////////////////
    public const string m_font = "font/ZH/ZH_dynamicFont";

    //cityPath///
    public const string m_cityPath = "/scenes/greatcity/greatcity";
    /// chatLog
    public const int RETAIN_CHATLOG_NUM = 20;
    /// <summary>
    /// The maximum is twice the opening count: 60 against 30.
    /// </summary>
    public const int m_Item_Max_Count = 60;
    public const int m_Item_Open_Count = 30;
    // servant switch time;
    public const float FIGHT_SERVANT_SWITCH_TIME = 15.0f;
    /// <summary>
    /// The fight switch time, 15.0, is three times the normal and PVP value of 5.0.
    /// </summary>
    public const float NORMAL_SERVANT_SWITCH_TIME = 5.0f;
    public const float PVP_SERVANT_SWITCH_TIME = 5.0f;

    //task state
    public const string TASK_FINISHED = "city_icon_task_finish";
    /// <summary>
    /// The task-state sprite names are set on the task badge; only the finished one triggers the
    /// extra effects in IcTaskStateUI.
    /// </summary>
    public const string TASK_TAKE = "city_icon_task_take";
    //award effect
    public const string AWARD_EFFECT = "ui/effect/award_effect";
    /// <summary>
    /// Slash-separated paths, unlike the bare sprite names above.
    /// </summary>
    public const string AWARD_EFFECT_ITEM = "ui/effect/award_effect_item";

    // max main task
    public const int MAX_MAIN_TASK = 2;
    //equip timehight max star  3,just the server may errors,so this hard code.
    public const int MAX_FUMO_TASK_STAR = 3;
    //fight
    public const int MAX_FIGHT_DEAD_CHOOSE_NUM = 3;

    //map
    public const int MAP_DESC_CUT = 3;
    /// <summary>
    /// Map values are plain integers; the two cooldowns differ, 5 and 3.
    /// </summary>
    public const int MAP_WORDBOSS_COOLDOWN = 5;
    public const int Map_Crystal_CoolDown = 3;

    // server
    public const int SERVER_NORMAL_INDEX    = 0;
    /// <summary>
    /// Server list indices run 0 to 2 with no gaps.
    /// </summary>
    public const int SERVER_HOT_INDEX    = 1;
    public const int SERVER_NEW_INDEX    = 2;


    //activity
    public const int TILI_ACTIVITY_NUM      = 0;
    /// <summary>
    /// Activity indices run from 0 to 8 in steps of one, so each slot is used once.
    /// </summary>
    public const int TIAOZHAN_ACTIVITY_NUM  = 1;
    public const int SHILIAN_ACTIVITY_NUM   = 2;
    public const int HUSONG_ACTIVITY_NUM    = 3;
    public const int BAOXIANG_ACTIVITY_NUM  = 4;
    public const int TEAM_ACTIVITY_NUM      = 5;
    public const int WORLDBOSS01_ACTIVITY_NUM      = 6;
    public const int WORLDBOSS02_ACTIVITY_NUM      = 7;
    public const int WORLDBOSS03_ACTIVITY_NUM      = 8;

    //mapid
    public const int Map01_Id = 1011;
    /// <summary>
    /// Map ids run from 1011 to 1014 in steps of one.
    /// </summary>
    public const int Map02_Id = 1012;
    public const int Map03_Id = 1013;
    public const int Map04_Id = 1014;

    // redenvelope
    public const int RedEnvelope_Money_Lvl = 28;
    public const int RedEnvelope_Diamond = 15;


    /// <summary>
    /// These are static fields rather than constants because a Vector3 cannot be const; any code
    /// can reassign them, and the change is then seen by every user.
    /// </summary>
    public static Vector3 m_fromLeftUp  = new Vector3(-480, 320, -10);
    public static Vector3 m_fromLeft = new Vector3(-1200, 0, -10);
    public static Vector3 m_fromDownV3 = new Vector3(0, -700, -10);

    /// <summary>
    /// A plain count used by the guild team battle.
    /// </summary>
    public const int GUILDTUANZHAN_SORTNUM = 5;
}
