/*
 * Holds shared map constants: grid cell sizes, map and activity ids, map attribute bit flags,
 * award and difficulty codes, and assorted limits and times. It also offers one lookup that
 * returns the star count for a MiJing index.
 */
using System;
using UnityEngine;

public static class CMapDefine
{
    /// <summary>
    /// Star counts per MiJing index, in the order MIJING_01, MIJING_02; the array length must stay
    /// in step with MAX_MIJING_NUM and with the bound check below.
    /// </summary>
    static int[] m_miJingStars = { 30, 50 };
    public static int GetMiJingStarNum(int iIndex)
    {
        // Returns -1 for indexes outside MIJING_01 to MIJING_02, so index 0 gives 30, index 1
        // gives 50, and index 2 or -1 gives -1.
        if (iIndex < 0 || iIndex > MIJING_02)
            return -1;

        return m_miJingStars[iIndex];
    }

    /// <summary>
    /// A cell size of 0.5 gives two cells per meter, so 1 / CONST_CELL_WIDTH must stay equal to
    /// CONST_CELL_COUNT_PER_METER_X, and likewise for height and Z.
    /// </summary>
    public const float CONST_CELL_WIDTH = 0.5f;
    public const float CONST_CELL_HEIGHT = 0.5f;
    public const int CONST_CELL_COUNT_PER_METER_X = 2;
    public const int CONST_CELL_COUNT_PER_METER_Z = 2;
    public const float DOWNWARD_RAYCAST_PROTECT_HEIGHT_OFFSET = 5.0f;
    public const float DOWNWARD_RAYCAST_PROTECT_HEIGHT = 100f;  //保护高度，用来向下投射时，保证不会被顶部模型遮挡
    public const int MAX_FANG_PAI = 3;      //二层不同地图内最大放牌数
    public const int MAP_TASK_KILL_MAX = 2;
    /// <summary>
    /// Map ids here are short, while later ones are Int32 or int; a short ends at 32767, so values
    /// such as 11510 and 20001 still fit.
    /// </summary>
    public const short GUOZHAN_MAP_ID = 1538;               //国战地图ID
    public const short XINYANG_MAP_ID = 1532;               //新人地图ID
    public const short JUEDOU_MAP_ID = 11510;               //决斗场地图ID

    //公会    

    /// <summary>
    /// 旗帜配置NpcID
    /// </summary>
    public const short MAP_GUILD_NPC_ID = 2806;
    /// <summary>
    /// 表示建筑旗帜
    /// </summary>
    public const short MAP_GUILD_GUILDJIANZHU = 20000;
    public const short MAP_GUILD_MAP_ID = 20001;             //帮派巢地图ID
    public const short MAP_DOUSHI_MAP_ID = 20002;            //全部使用战场地图ID

    /// <summary>
    /// These are distinct bits with values 1, 2 and 4, so MAPATTR_NORELIVE | MAPATTR_COPY gives 3
    /// and each flag can be tested with a bitwise AND.
    /// </summary>
    public const long MAPATTR_NORELIVE = (1 << 0);          // 不能复活
    public const long MAPATTR_COPY = (1 << 1);              // 拷贝地图（副本）
    public const long MAPATTR_DYNAMIC_LVL = (1 << 2);       // 角色等级是否会被强行压制到关卡特定等级上
    /// <summary>
    /// Its value is 1, the same as MAPATTR_NORELIVE, so the two flags cannot be told apart within
    /// one mask.
    /// </summary>
    public const int MAPATTR_UPDATA_GUILDMAP_PK = (1 << 0);    //帮派战地图，击杀人减PK值

    public const int NO_SKILL_MAP_ONE = 5;

    public const short BIGCELL_W = 16;
    public const short BIGCELL_H = 16;

    public const short ROUND_LOOK_BIGCELL = 1;
    public const int MAX_HOMEINFO = 2;  //最大据点数
    /// <summary>
    /// IcEntityDataList.GetEntityData treats any npc id below this base as no match and returns
    /// null.
    /// </summary>
    public const int NPC_ID_BASE = 100;

    public const int MAX_MAP_VALUE = 32;          //最大浮动值
    public const Int16 MAP_VAR_MAX = 8;          //地图胜利失败条件最大个数

    public const int MAX_ITEM_AWARD = 4;        //最大物品奖励数
    public const int MAX_STAR_EVENT = 3;        //最大星级标准

    public const Int32 MAP_MODE_NUM = 3;
    public const Int32 MAX_MAP_STAR = 3;
    public const int SLOW_MOTION_TIME = 3;      //慢动作播放时间
    public const int COMBAT_SETTLEMENT_TIME_BOSS = 10;
    public const int COMBAT_SETTLEMENT_TIME = 6;

    public const int TIAOZHAN_MAP_MOZU = 2021;          //魔族
    public const int TIAOZHAN_MAP_HERO = 2011;			//勇者
    public const Int32 BOSS_MAP_FIRST = 501;            //巨蟹 
    public const Int32 BOSS_MAP_SECOND = 502;           //天蝎
    public const Int32 BOSS_MAP_THIRD = 503;            //白羊
    public const Int32 GUILD_DUOCHENG_MAP = 521;        //夺城
    public const Int32 GUILD_MAP_SERIALID = 33;          //公会系列表id
    public const int TUANZHAN_ACTIVITY_TEAM_ID = 101;	//团战夺城战
    public const int TUANZHAN_ACTIVITY_PVP_ID = 100;	//国仇
    public const int TUANZHAN_ACRIVITY_DUOCHENG = 102;  //夺城
    public const int TUANZHAN_CRYSTAL_CONTENTION = 103;                     //水晶之战
    public const Int32 MAP_CRYSTAL_CONTENTION = 531;                     //水晶之战

    public const int NORMAL_FIRST_MAP_ID = 1011;			    //矿洞
    public const Int32 MAP_GUIDE_ID = 2001;                     //新手引导地图id
    public const Int32 TRIAL_MAP_ID = 2002;			            //试炼
    public const Int32 MAP_HUSONG_ID = 2003;                    //运宝1
    public const Int32 MAP_HUSONG_ID2 = 2121;                   //运宝2
    public const Int32 MAP_HUSONG_ID3 = 2122;                   //运宝3
    public const Int32 MAP_BAOXIANG_ID = 2034;                  //地宫1
    public const Int32 MAP_BAOXIANG_ID2 = 2035;                 //地宫2
    public const Int32 MAP_BAOXIANG_ID3 = 2036;                 //地宫3
    public const Int32 LUEDUO_MAP_ID = 2032;                    //掠夺地图
    public const Int32 LUANZHAN_MAP_ID = 2123;                    //斗兽场

    /// <summary>
    /// Some of these repeat earlier values: Trial_Map_ID equals TRIAL_MAP_ID (2002) and
    /// PlunderMapId equals LUEDUO_MAP_ID (2032), so either name matches the same map.
    /// </summary>
    public const Int32 ArenaMapId = 2031;                      //竞技场地图
    public const Int32 Trial_Map_ID = 2002;			           //试炼
    public const Int32 PlunderMapId = 2032;                     //掠夺
    public const Int32 ArenaTowerMapId = 2040;                 //爬塔
    public const Int32 ChallengeMapId = 2091;                 //挑战

    public const int ADD_TILI_TIME01_B = 1200;  //加体力时间
    public const int ADD_TILI_TIME01_A = 1400;  //加体力时间
    public const int ADD_TILI_TIME02_B = 1800;  //加体力时间
    public const int ADD_TILI_TIME02_A = 2000;  //加体力时间


    public const int CHALLENGE_BEGIN_TIME0 = 1130;	    //挑战开始时间点1
    public const int CHALLENGE_END_TIME0 = 1400;	    //挑战结束时间点1
    public const int CHALLENGE_BEGIN_TIME1 = 2030;	    //挑战开始时间点2
    public const int CHALLENGE_END_TIME1 = 2300;	    //挑战结束时间点2

    /// <summary>
    /// Award type codes run from 0 to 8 without gaps and then jump to 20 for AWARD_FENGMOSHI, so
    /// any table indexed by these codes must allow for the gap.
    /// </summary>
    public const int AWARD_HERO = 0;		//英雄
    public const int AWARD_ITEM = 1;		//物品
    public const int AWARD_MONEY = 2;		//三话
    public const int AWARD_YUANBAO = 3;		//元宝
    public const int AWARD_TILI = 4;		//体力
    public const int AWARD_SOUL_STONE = 5;		//点星石
    public const int AWARD_SHENGWANG = 6;		//声望
    public const int AWARD_STAR = 7;		//星数
    public const int AWARD_EXP = 8;		//经验
    public const int AWARD_FENGMOSHI = 20;      //封魔石

    public const int ACTIVITY_WUGONG_MIANYI = 0;        //武功免疫
    public const int ACTIVITY_MOFA_MIANYI = 1;          //魔法免疫
    public const int MAX_ACTIVITY_HERO_NUM = 2;		    //最大英雄数
    /// <summary>
    /// Difficulty codes 0 to 3, including ACTIVITY_DIFF_FOUR, fill exactly
    /// MAX_ACTIVITY_HERO_DIFF_NUM (4) entries of a zero-based array.
    /// </summary>
    public const int ACTIVITY_HERO_DIFF_PUTONG = 0;     //活动难度普通
    public const int ACTIVITY_HERO_DIFF_DIYU = 1;       //活动难度地狱
    public const int ACTIVITY_HERO_DIFF_LIANYU = 2;     //活动难度炼狱

    public const int ACTIVITY_DIFF_FOUR = 3;            //活动难度四档
    public const int MAX_ACTIVITY_HERO_DIFF_NUM = 4;    //最大档数


    public const int MAP_NORMAL_MODE = 0;               //普通模式
    public const int MAP_HARD_MODE = 1;                 //困难模式

    public const int Max_LEVEL_NUM = 10;        //难度档次

    // 秘境
    public const int MIJING_01 = 0;
    /// <summary>
    /// MIJING_02 is also the upper bound checked by GetMiJingStarNum.
    /// </summary>
    public const int MIJING_02 = 1;
    public const int MAX_MIJING_NUM = 2;

    //章节宝箱
    public const int MAX_CHAPTER_AWARD_NUM = 4;

    //扫荡
    public const int SAODANG_NUM = 3;
    public const int MAP_SAODANG_ONE_TIME = 1;
    public const int MAP_SAODANG_FIVE_TIME = 5;
    public const int MAP_SAODANG_TEN_TIME = 10;

    public const int SHOUHU_NVSHEN_ACTIVITY_ID = 5;

    /// <summary>
    /// Zero-based indexes 0 to 2 for the guild instance EXP, GONGXIAN and AWARD values.
    /// </summary>
    public const int GUILD_FUBEN_EXP_NUM = 0;
    public const int GUILD_FUBEN_GONGXIAN_NUM = 1;
    public const int GUILD_FUBEN_AWARD_NUM = 2;

    }
