/// <summary>
/// Holds the skill system's shared numeric constants and a few static tables. SATTR_* values are
/// consecutive indices from 0 to 61 into a skill's attribute set. SATTR_MAX is the exclusive bound
/// that loops such as CPotentiateAttr.LevelUp use. SKILL_OTHER_EVEN_* are sparse integers, while
/// SKILL_EVEN_* and the other hex SKILL_* masks are single-bit flags. The remaining groups are
/// small runs of codes and ids, plus four-entry int arrays.
/// </summary>
public static class CSkillDefine
{
    public const int PERCENT_TO_VALUE = 90000;      
    public const int PERCENT_TO_VALUE_ZHENGFU = 1000;       

    public const int MAX_SKILL_LEVEL = 85;      
    public const int MAX_SAME_COOLDOWN = 4;     
    public const int SATTR_BASE_ATTR_MAX=4;

    /// <summary>
    /// Indices start at 0 and rise by one with no gaps through 61, so a loop from SATTR_ROLE_LEVEL
    /// to below SATTR_MAX visits all 62. A new index must go before SATTR_MAX, and SATTR_MAX must
    /// grow with it.
    /// </summary>
    public const int SATTR_ROLE_LEVEL = 0; 
    public const int SATTR_SKILL_POINT = 1; 
    public const int SATTR_DAMAGE_ROUND = 2; 
    public const int SATTR_ATTACK_ROUND = 3; 
    public const int SATTR_COOLDOWN = 4; 
    public const int SATTR_SHUXING_ZHUANGHUA = 5; 
    public const int SATTR_OVER_TIME = 6; 
    public const int SATTR_DAMAGE_MIN = 7; 
    public const int SATTR_DAMAGE_MAX = 8; 
    public const int SATTR_IMPACT_VALUE1 = 9; 
    public const int SATTR_IMPACT_VALUE2 = 10; 
    public const int SATTR_SUMMON_ID = 11; 
    public const int SATTR_DAMAGE_PERCENT = 12; 
    public const int SATTR_CURE_DAMAGE_PERCENT = 13; 
    /// <summary>
    /// CSkillContainer.GetZhanLi reads this index and multiplies it by the skill's level; e.g. a
    /// value of 40 at level 3 adds 120.
    /// </summary>
    public const int SATTR_ZHANLI = 14; 
    public const int SATTR_USE_COUNT = 15; 
    public const int SATTR_SCENE_EFFECT_ID = 16; 
    public const int SATTR_MY_EFFECT_ID = 17; 
    public const int SATTR_TARGET_EFFECT_ID = 18; 
    public const int SATTR_FLY_ID = 19; 
    public const int SATTR_FLY_TIME = 20; 
    public const int SATTR_INTERVAL_TIME = 21; 
    public const int SATTR_MY_EFFECT_IS_FOLLOW = 22;
    public const int SATTR_COLOR_BODY = 23;         
    public const int SATTR_FALCHIONLIGHT_WOMAN = 24;
    public const int SATTR_ATTACH_RAND = 25;    
    public const int SATTR_XISHOU_HP = 26;  
    public const int SATTR_NEED_MONEY = 27; 
    public const int SATTR_MY_CHENGXU_ID = 28;  
    public const int SATTR_TAR_CHENGXU_ID = 29; 
    public const int SATTR_ANGLE = 30;      
    public const int SATTR_SHUXING_RATE = 31;   
    public const int SATTR_SHUXING_MIN = 32;    
    public const int SATTR_SHUXING_MAX = 33;    
    public const int SATTR_HP = 34;     
    public const int SATTR_DAMAGE_HP_MIN = 35;  
    public const int SATTR_DAMAGE_HP_MAX = 36;  
    public const int SATTR_DAMAGE_PERCENT_HMP = 37; 
    /// <summary>
    /// CSkillContainer.AddBuf checks this index on an incoming effect or impact; any value above
    /// zero makes it call RemoveFollowOwnerEffect on every loop skill already held.
    /// </summary>
    public const int SATTR_JIDA_TAGET_EFFECT_ID = 38; 
    public const int SATTR_JIDA_PLAY_TIMES = 39;
    public const int SATTR_DAMAGE_MP_MIN = 40;
    public const int SATTR_DAMAGE_MP_MAX = 41;  
    public const int SATTR_CLEAR_GROUP = 42;
    public const int SATTR_DAMAGE_MIN_ADD = 43;
    public const int SATTR_DAMAGE_MAX_ADD = 44;
    public const int SATTR_IMPACT_VALUE1_ADD = 45;
    public const int SATTR_IMPACT_VALUE2_ADD = 46;
    public const int SATTR_DAMAGE_HP_MIN_ADD = 47;
    public const int SATTR_DAMAGE_HP_MAX_ADD = 48;

    /// <summary>
    /// The sequence continues from here without a gap, 49 through 61.
    /// </summary>
    public const int SATTR_JI_TUI_RATE = 49;    //击退几率
    public const int SATTR_CHOU_HEN = 50;   //仇恨
    public const int SATTR_FALL_RATE = 51;  //浮空几率
    public const int SATTR_FALL_BACK_RATE = 52; //浮空动画位移几率
    public const int SATTR_FALL_BACK_DISTANCE = 53; //浮空动画位移距离
    public const int SATTR_BEAT_RATE = 54;  //击飞几率(受击者)
    public const int SATTR_BEAT_BACK_RATE = 55; //击飞动画位移几率(受击者)
    public const int SATTR_BEAT_BACK_DISTANCE = 56; //击飞动画位移距离(受击者)
    public const int SATTR_PARRY_RATE = 57; //击晕几率(受击者)
    public const int SATTR_PARRY_BACK_RATE = 58;    //击晕动画位移几率(受击者)
    public const int SATTR_PARRY_BACK_DISTANCE = 59;    //击晕动画位移距离(受击者)
    public const int SATTR_CAMERA_SHAKE_RATE = 60; //镜头震动几率
    public const int SATTR_MODEL_SCALE_CHANGE_RATE = 61; //模型缩放动画几率

    /// <summary>
    /// Count of attribute indices, one past SATTR_MODEL_SCALE_CHANGE_RATE; it serves as an
    /// exclusive upper bound and is not a valid index itself.
    /// </summary>
    public const int SATTR_MAX = 62;    

    /// <summary>
    /// These values are sparse and not bit flags. CSkillContainer.SearchBufOfOtherEven returns null
    /// for any value below 1, and none of these are.
    /// </summary>
    public const int SKILL_OTHER_EVEN_SHUANGJI = 12; 
    public const int SKILL_OTHER_EVEN_MAXHP_HP = 19; 
    public const int SKILL_OTHER_EVEN_TAR_CENTER = 25; 
    public const int SKILL_OTHER_EVEN_NEED_WALK = 31; 
    public const int SKILL_OTHER_EVEN_RELIVE = 35;
    public const int SKILL_OTHER_EVEN_SHIELD = 36;       
    public const int SKILL_OTHER_EVEN_CLONE = 37;        
    public const int SKILL_OTHER_EVEN_ANIMAL = 38;       
    public const int SKILL_OTHER_EVEN_METIER_BOW = 39; 
    public const int SKILL_OTHER_EVEN_TELEKILL = 40; 
    public const int SKILL_OTHER_EVEN_MAGNET = 41; 
    public const int SKILL_OTHER_EVEN_JUDGE = 42; 
    public const int SKILL_OTHER_EVEN_ELIMINATE = 43; 
    public const int SKILL_OTHER_EVEN_REVIVE = 44; 
    public const int SKILL_OTHER_EVEN_LINK = 45; 
    public const int SKILL_OTHER_EVEN_MIRROR = 46; 
    public const int SKILL_OTHER_EVEN_HATCH = 47;



    /// <summary>
    /// Each of these 29 flags is a distinct bit, 0 through 28, so any combination fits in one int
    /// and can be tested with a bitwise AND; a new flag must take an unused bit, such as
    /// 0x20000000.
    /// </summary>
    public const int SKILL_EVEN_SAVE_CD = 0x00000001; 
    public const int SKILL_EVEN_SAVEIMPACT = 0x00000002;
    public const int SKILL_EVEN_ATTACK = 0x00000004;                    
    public const int SKILL_EVEN_STATE_DIKANG = 0x00000008;              
    public const int SKILL_EVEN_WALK_XIAOCHU = 0x00000010;              
    public const int SKILL_EVEN_ATTACK_XIAOCHU = 0x00000020;            
    public const int SKILL_JIFA_SKILL_EVEN = 0x00000040;                
    public const int SKILL_GUDING_ATTACK_EVEN = 0x00000080;             
    public const int SKILL_BUF_ZHICHI_EVEN = 0x00000100;                
    public const int SKILL_BOSS_DIKANG_EVEN = 0x00000200;               
    public const int SKILL_MY_CHIXU_DO_EVEN = 0x00000400;               
    public const int SKILL_MY_TO_ENEMY_EVEN = 0x00000800;               
    public const int SKILL_MY_CLEAR_ENEMY_BUF_EVEN = 0x00001000;        
    public const int SKILL_MY_CLEAR_FIREND_BUF_EVEN = 0x00002000;       
    public const int SKILL_MY_HP_FLLOW_EVEN = 0x00004000;               
    public const int SKILL_HP_TO_HOST_EVEN = 0x00008000;                
    public const int SKILL_END_BIG_SKILL = 0x00010000;                  
    public const int SKILL_END_FEI_HUN = 0x00020000;                    
    public const int SKILL_END_JIDA_ZI = 0x00040000;                    
    public const int SKILL_END_WUXIAO_MY = 0x00080000;                  
    public const int SKILL_BEI_GONGJI_XIAOCHU = 0x00100000;             
    public const int SKILL_GJ_WEICHI = 0x00200000;                      
    public const int SKILL_BD_WEICHI = 0X00400000;                      
    public const int SKILL_HP_BISHA = 0X00800000;                       
    public const int SKILL_STATE_BISHA = 0X01000000;                    
    public const int SKILL_STATE_HULUE_MY = 0X02000000;                 
    public const int SKILL_STATE_HULUE_TAR = 0X04000000;                
    public const int SKILL_STATE_NO_USER_MY = 0X08000000;               
    public const int SKILL_STATE_HP_RATE_UPDOWN = 0X10000000;           

    /// <summary>
    /// Sequential codes 1 to 6, unlike the bit flags above, so they can't be combined with OR.
    /// </summary>
    public const int SKILL_END_DO_TELPONT_TO_CLIENT = 1;
    public const int SKILL_END_DO_TIAOYUE_NOCLIENT = 2;
    public const int SKILL_END_DO_BUFFER_DAMAGE_ROUND = 3;
    public const int SKILL_END_DO_BUFFER_USE_ROUND = 4;
    public const int SKILL_END_DO_TELPONT_TO_MY_FOOT = 5;
    public const int SKILL_END_DO_BOSS_FOOT = 6;

    /// <summary>
    /// Two codes, 1 and 2; zero isn't defined in this group.
    /// </summary>
    public const int SKILL_HIT_BACK = 1;    
    public const int SKILL_HIT_UPDOWN = 2;  

    /// <summary>
    /// Result codes: -1 for general failure, 0 for success and 1 to 8 for specific reasons, so any
    /// nonzero value means the call didn't succeed.
    /// </summary>
    public const int UseKill_Failed = -1; 
    public const int UseKill_Success = 0; 
    public const int UseKill_SkillNotFound = 1; 
    public const int UseKill_ChangeStateFailed = 2; 
    public const int UseKill_CoolDownNotEnough = 3; 
    public const int UseKill_RoleStateFailed = 4; 
    public const int UseKill_PassivitySkill = 5; 
    public const int UseKill_OwnerNull = 6;
    public const int UseKill_TargetNotFound = 7; 
    public const int UseKill_WalkToTarget = 8; 


    public const int MAX_JUANXIAN_SKILL = 4;    

    public const int SKILL_ID_SHIELD = 704; 
    public const int SKILL_ID_REBOUND = 1502; 

    public const int SKILL_TRANS_HINT_NONE = 0;
    public const int SKILL_TRANS_HINT_ATK_NOT_TARGET = 1;

    /// <summary>
    /// Both tables have four entries with identical values but are separate arrays, so changing an
    /// element of one leaves the other unchanged.
    /// </summary>
    public static int[] g_GuildTuanZhan_AwardMoneyRate = new int[4] { 10, 12, 15, 25 };
    public static int[] g_GuildTuanZhan_AwardExpRate = new int[4] { 10, 12, 15, 25 };

    /// <summary>
    /// Equals the length of SKILL_CRYSTAL_BUFFERS; keep the two in step when editing either.
    /// </summary>
    public const int SKILL_CRYSTAL_BUFFER_NUM = 4;


    public static int[] SKILL_CRYSTAL_BUFFERS = new int[] {291,292,293,294};    
}
