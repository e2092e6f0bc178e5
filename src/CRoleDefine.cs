/*
 * Collects the numeric codes the rest of the program shares for roles: attribute indices,
 * saved-data and per-player slots, bit masks for equipment, NPC types and role states, animation
 * status numbers, unlock levels, caps and timings. A few static helpers turn these codes into
 * display values. An element code picks a colour or an element attribute index, and attribute,
 * player-variable, profession and position codes become localized text through Language.Get keys
 * built from the number. The helpers keep no state of their own. They read the constants and two
 * static lookup arrays, so each array's order must keep matching the codes used to index it.
 */
using UnityEngine;


/// <summary>
/// Static holder with only consts and static arrays, so it is never instantiated. C# copies a
/// const's value into each place that uses it at compile time. Changing a number here therefore
/// reaches other code only when that code is rebuilt; the static arrays are read at run time
/// instead.
/// </summary>
public static class CRoleDefine
{
	/// <summary>
	/// Element colours at indices 0 to 3, in the order of the ATTACK_ATTR codes 1 to 4 (fire,
	/// frozen, poison, lightning); GetAttrColor subtracts one from the code to index it. A new
	/// element needs its colour at the matching position and a matching range in GetAttrColor. The
	/// array is public and static but not readonly, so an element assigned anywhere changes the
	/// colour for every caller.
	/// </summary>
	public static Color[] AttrColor = new Color[]
	{
		new Color(1.0f, 0.47f, 0.47f),
		new Color(0.0f, 0.59f, 1.0f),
		new Color(0.47f, 1.0f, 0.47f),
		new Color(0.55f, 0.31f, 1.0f),
	};
	
	/// <summary>
	/// Maps an element code to its colour. Codes outside ATTACK_ATTR_FIRE to ATTACK_ATTR_LIGHTNING
	/// fall back to white before the array is touched; ATTACK_ATTR_NONE (0) would otherwise read
	/// index -1 and 5 would read index 4, and both throw.
	/// </summary>
	public static Color GetAttrColor( int attackAttr )
	{
		if( attackAttr < ATTACK_ATTR_FIRE || attackAttr > ATTACK_ATTR_LIGHTNING )
			return Color.white;
		// Example: ATTACK_ATTR_POISON (3) reads AttrColor[2], the green entry (0.47, 1.0, 0.47),
		// which matches the green note beside that constant.
		return AttrColor[attackAttr-1];
	}
	
	//属性
	public const int ATTR_MAX_HP				    = 1;	//最大HP 
	/// <summary>
	/// ATTR_ codes run from 1 to 51 with no gaps, and 0 is not assigned. GetRoleAttrString and
	/// GetEleAttIndex both rely on 0 never being a real attribute.
	/// </summary>
	public const int ATTR_NICETY			        = 2;	//命中
	public const int ATTR_DODGE    			        = 3;	//闪避
	public const int ATTR_RECOVERY				    = 4;	//恢复发力值
	public const int ATTR_MAGIC_RECOVERY		    = 5;	//恢复灵气值
	public const int ATTR_FIRE_FASTNESS			    = 6;	//火系快捷度
	public const int ATTR_ICE_FASTNESS	       	    = 7;	//冰系快捷度
	public const int ATTR_DU_FASTNESS		        = 8;	//毒系快捷度
	public const int ATTR_LEI_FASTNESS       		= 9;	//雷系快捷度
	/// <summary>
	/// The four FASTNESS codes (6 to 9) and the four GONG codes (10 to 13) use the same element
	/// order. m_eleAttIndex lists the GONG codes in that order.
	/// </summary>
	public const int ATTR_FIRE_GONG	    	        = 10;	//火系功

	public const int ATTR_ICE_GONG          	    = 11;   //冰系功
	public const int ATTR_DU_GONG        	        = 12;   //毒系功
	public const int ATTR_LEI_GONG        	        = 13;   //雷系功

	/// <summary>
	/// ATTR_FINAL_DAMAGE_MIN and ATTR_FINAL_DAMAGE_MAX (20 and 21) are both listed in
	/// g_iFuBenMonAttrIndex, while g_iCountAttrIndex takes only the minimum.
	/// </summary>
	public const int ATTR_HP		                = 14;	//HP
	public const int ATTR_HP_RECOVER_SPEED	        = 15;	//HP恢复速度
	public const int ATTR_SKILL_SPEED               = 16;   //技能施展速度
	public const int ATTR_MOVE_SPEED 		        = 17;	//移动速度
	public const int ATTR_ATTACK_SPEED              = 18;   //攻击速度
	public const int ATTR_SIGHT_RANGE	       	    = 19;	//视野范围
	public const int ATTR_FINAL_DAMAGE_MIN	        = 20;	//物理伤害最小值
	public const int ATTR_FINAL_DAMAGE_MAX	 	    = 21;	//物理伤害最大值

	public const int ATTR_LEVEL_BASE		       	= 22;	//基础 Level
	public const int ATTR_EXP_BASE		        	= 23;	//基础 Exp
	public const int ATTR_PHYLE_BASE	        	= 24;	//基础 Phyle
	public const int ATTR_TITLE_CHECK	        	= 25;	//基础 Title
	public const int ATTR_METIER_BASE	        	= 26;	//基础 Base
	public const int ATTR_SKILL_NUM		        	= 27;	//基础 Skill

	public const int ATTR_MON_XIXING		        = 28;	//怪物的系性 0 不适用 1-火、2-冰、3-木、4-金、5-土
	/// <summary>
	/// The value scale stored under this attribute (0 to 4) is the same as ATTACK_ATTR_NONE to
	/// ATTACK_ATTR_LIGHTNING. Such a value can therefore go straight into GetAttrColor or
	/// GetEleAttIndex, with 0 falling back to white or to index 0.
	/// </summary>
	public const int ATTR_ATTACK_ELEMENT	        = 29;	//攻击属性 0 no 1-fire 2-frozen 3-poison 4-lightning
	public const int ATTR_ATTACK_ZHIMING	        = 30;	//致命几率 
	public const int ATTR_GEDANG_RATE 			    = 31;	//格档几率  
	public const int ATTR_REBOUND_DAMAGE		    = 32;	//反弹几率 	
	public const int ATTR_ABSORB_BLOOD		        = 33;	//吸血收益百分比  
	public const int ATTR_ATTACK_RANGE		        = 34;	//攻击范围，只对怪物进行攻击。默认200米

	public const int ATTR_GONGJI_ADD_RATE		    = 35;	//淬真 增加攻击力
	public const int ATTR_DIXIAO_DAMAGE		        = 36;	//抵消攻击伤害
	public const int ATTR_QIU_HEN			        = 37;	//求恨
	public const int ATTR_DROP_MONEY	        	= 38;	//掉落金钱倍率
	public const int ATTR_NO_DROP_ITEM	        	= 39;	//是否掉落

	public const int ATTR_SIGHT_ANGLE		        = 40;	//视角
	public const int ATTR_SIGHT_MEM_SPAN	        = 41;	//追踪时间
	public const int ATTR_QUALITY_LVL	        	= 42;	//资质丹加成
	public const int ATTR_START_LVL		        	= 43;	//起始等级
	public const int ATTR_FAVOR_LVL		        	= 44;	//贿赂等级
	public const int ATTR_FAVOR_EXP		        	= 45;	//贿赂经验
	public const int ATTR_ZHUHUN			        = 46;	//注魂等级
	public const int ATTR_SHIELD			        = 47;	//护盾等级

	public const int ATTR_LOW_HP_REBOUND_DAMAGE     = 48;	//反伤
	public const int ATTR_CLONE_ATTACK_COE          = 49;	//克隆体进攻系数
	public const int ATTR_CLONE_DEFENCE_COE         = 50;	//克隆体防御系数
	public const int ATTR_IMMUNE                    = 51;  //免疫属性  单位是秒

	/// <summary>
	/// ATTR_MAX is one past the highest code. GetRoleAttrString rejects it and anything above it,
	/// and a table indexed directly by ATTR_ code needs 52 slots, since slot 0 stays unused.
	/// </summary>
	public const int ATTR_MAX				        = 52;
  	
	//结束属性
 
	public const int ATTR_VIP_6_CHOUJIANG = ATTR_FAVOR_LVL;//等级等级为0就是VIP0，一定要和ATTR_FAVOR_LVL相等，兼容老包代码 



	/// <summary>
	/// SAVE_ATTR_ codes are zero-based slot indices, unlike the one-based ATTR_ codes, so
	/// SAVE_ATTR_TONGBI really uses slot 0.
	/// </summary>
	public const int SAVE_ATTR_TONGBI              = 0;//铜币
	public const int SAVE_ATTR_TILI                = 1;//体力 
	public const int SAVE_ATTR_SKILL               = 2;//绝技
	public const int SAVE_ATTR_JIANG_NUM           = 3;//绝技
	public const int SAVE_ATTR_STAR_SUM            = 4;//当前章节地图内单个关卡最大挑战分数总和
	public const int SAVE_ATTR_LVL_AWARD           = 5;//奖励领取状态			-1 未领取 -  = 领取
	public const int SAVE_ATTR_DAY_AWARD           = 6;//每日签到领取状态  	-1 未领取 -  = 领取
	public const int SAVE_ATTR_LOGDAY_COUNT        = 7;//累计登陆次数
	public const int SAVE_ATTR_ONEDAY_EVEN	       = 8;//每日限制次数的事件
	public const int SAVE_ATTR_ONEDAY_HUODONG      = 9; //每日活动
	public const int SAVE_ATTR_LOU_INFO            = 10;  //每日活动
	/// <summary>
	/// SAVE_ATTR_NONE occupies slot 11 without a meaning here. Because the indices are fixed
	/// numbers, every later slot keeps its position whether or not this one is used.
	/// </summary>
	public const int SAVE_ATTR_NONE                = 11;
	public const int SAVE_ATTR_QIYUAN              = 12;//玩家当前地图已经重置的次数
	public const int SAVE_ATTR_JUNXIAN_SKILLLVL    = 13;//军衔上一级奖励的技能值
	public const int SAVE_ATTR_SHENGWANG           = 14;//天数1天的玩家声望值
	public const int SAVE_ATTR_RONGYU              = 15;//天数1天的玩家荣誉值
	public const int SAVE_ATTR_PVP_MAX             = 16;//pvp表示玩家一天内最高升了几名 
	public const int SAVE_ATTR_NAILI               = 17;//玩家当前的耐力值
	public const int SAVE_ATTR_MAP_BOX_0           = 18;//地图0宝箱
	public const int SAVE_ATTR_MAP_BOX_1           = 19;//地图1宝箱
	public const int SAVE_ATTR_FENG_STONE	       = 20;//封印石领取奖励
	public const int SAVE_ATTR_STATE	           = 21;//领取状态
	public const int SAVE_ATTR_YIN_DAO	           = 22;//指引次数
	public const int SAVE_ATTR_ZHAN_XUN	           = 23;//战勋
	public const int SAVE_ATTR_YUANZHENG	       = 24;//征服的次数
	public const int SAVE_ATTR_YUANZHENG_MONEY	   = 25;//已使用的征服铜币次数

	public const int SAVE_ATTR_GONGXIAN            = 26;//跨服积分: 公会战贡献-redmine15985

    public const int SAVE_ATTR_XINYANG_GUILDID     = 27;//信仰公会名剑击杀BossNpc标记 -隐藏属性

	public const int SAVE_ATTR_VIPAWARD_VALUE	   = 28;//每日VIP奖励领取标记8天

	public const int SAVE_ATTR_BAG_COUNT		   = 29;//背包数量

	public const int SAVE_ATTR_SHENG_DIAN		   = 30;//胜点（暂时不用了，就是以前的竞技场）

	public const int SAVE_ATTR_DAY_MAX_NUM		   = 31;//每日最大体力计划数值记录

    public const int SAVE_ATTR_MECENARY_INFO       = 32; //佣兵信息

    public const int SAVE_ATTR_HUODONG_STATE       = 33;//可疑npc标记

    public const int SAVE_ATTR_MECENARY_SHILIAN    = 34;//佣兵还是圣灵石用说明，负责兑换奖励的次数

    public const int SAVE_ATTR_ONEDAY_AUTHORITY    = 35;//战域一天的权限

    public const int SAVE_ATTR_COURAGE_SEA         = 36;  //勇气之海的刷新次数
    public const int SAVE_ATTR_COURAGE_MONEY       = 37;  //勇气之海的铜币刷新次数

    public const int SAVE_ATTR_MECENARY_COURATE    = 38;  //佣兵扫荡消耗耐力记录

    public const int SAVE_ATTR_USE_NUM_DAY         = 39;  //activity当天使用过的次数

	public const int SAVE_ATTR_ARENA_TOWER_STATE_0 = 40;  //竞技场奖励状态0
	public const int SAVE_ATTR_ARENA_TOWER_STATE_1 = 41;  //竞技场奖励状态1
	public const int SAVE_ATTR_BUY_NUM_DAY         = 42;  //当天购买的次数

	/// <summary>
	/// Exclusive bound for SAVE_ATTR_ indices: an array of SAVE_ATTR_MAX entries holds slots 0 to
	/// 47, so slots 43 to 47 exist but have no name in this class.
	/// </summary>
	public const int SAVE_ATTR_MAX				   = 48;

	//需要金钱刷新每日任务
	public const int	CONST_NEED_MONEY_UPDATE_DAILYTASK			= 100;//铜币
	
	//需要VIP金钱刷新挑战次数
	public const int	CONST_NEED_VIP_MONEY_UPDATE_TIAOZHAN			= 100;	
	
	//技能或装备攻击属性
	public const int ATTACK_ATTR_NONE = 0;
	/// <summary>
	/// ATTACK_ATTR_ codes 1 to 4 are the only values GetAttrColor and GetEleAttIndex map to real
	/// entries. ATTACK_ATTR_NONE gives white and 0 respectively. The colour notes here line up with
	/// the AttrColor entries.
	/// </summary>
	public const int ATTACK_ATTR_FIRE = 1;//红
	public const int ATTACK_ATTR_FROZEN = 2;//蓝
	public const int ATTACK_ATTR_POISON = 3;//绿
	public const int ATTACK_ATTR_LIGHTNING = 4;//紫

	// 玩家每日领取次数限制
	public const int EVEN_GUILD_MECENARY    = 0; //公会佣兵
	/// <summary>
	/// EVEN_ codes are zero-based counter indices. EVEN_NONE (7) sits between used codes, so
	/// EVEN_CHALLENGE is 8 and a table must hold at least 9 entries to reach it.
	/// </summary>
	public const int EVEN_MONTY_AWARD   	= 1; //月奖励
	public const int EVEN_UPDATE_DAILYTASK   = 2;// 刷新每日任务内容
	public const int EVEN_UPDATE_DAILYTASK_NUM = 3;//刷新一个每日任务
	/// <summary>
	/// EVEN_WUGONG_MIANYI and EVEN_MOFA_MIANYI are counter indices 4 and 5. They are separate from
	/// the ROLE_STATE_PHYSICAL_IMM and ROLE_STATE_MAGIC_IMM bit masks and cannot be used in their
	/// place.
	/// </summary>
	public const int EVEN_WUGONG_MIANYI   = 4;// 物理伤害免疫
	public const int EVEN_MOFA_MIANYI   = 5;// 魔法伤害免疫
	public const int EVEN_SHILIAN_FREE  = 6;// 10级试炼每日一次免费挑战次数
	public const int EVEN_NONE			= 7;
    public const int EVEN_CHALLENGE		= 8;// 当天已经挑战50名以内的次数
	
	//玩家每日活动次数限制
	public const int HUODONG_DUI_HUAN     	= 0; //兑换
	/// <summary>
	/// HUODONG_ codes are zero-based indices 0 to 8 with no count constant beside them, so a
	/// container must hold at least 9 entries to reach HUODONG_MW_BOX.
	/// </summary>
	public const int HUODONG_HU_SONG        = 1; //护送
	public const int HUODONG_BAO_XIANG      = 2; //宝箱
	public const int HUODONG_YDN_MAP        = 3; //一夜梦
	public const int HUODONG_GUILD_EXP      = 4; //公会经验祭祀
	public const int HUODONG_YUAN_ZHENG     = 5; //征服
	public const int HUODONG_TEAM_MAP       = 6; //多人副本
	public const int HUODONG_PVP       		= 7; //竞技场
	public const int HUODONG_MW_BOX      	= 8; //美味盒子

	public const int AUTHORITY_NONE       	= 0; 
    public const int AUTHORITY_CRYSTAL_SET 	= 1; //水晶吸收
    public const int AUTHORITY_DUI_HUAN_ITEM 	= 2; //兑换

    /// <summary>
    /// 血量系数为う絊xue  = 血xue  * XI_HP_XISHU/100
    /// </summary>
    public const int XI_HP_XISHU    = 10; 
	
	// 反弹伤害系数
	// 伤害/生命上限>20%，则反弹 伤害 * 反弹系数 % 给攻击者;
	public const int	FANTAN_XISHU =35;

	//攻击系数(随机伤害 * 绝技伤害系数)
	// 幸运几率的浮动系数
	public const int ATTACK_LUCK_XISHU_MAX_1        = 250;  // 2.5倍 
	/// <summary>
	/// The luck factors are percentages over 100, as the trailing notes show (250 is 2.5 times, 120
	/// is 1.2 times). For example, 400 scaled by ATTACK_LUCK_XISHU_MIN in integer maths is 400 *
	/// 120 / 100 = 480, and by ATTACK_LUCK_XISHU_MAX_2 it is 400 * 200 / 100 = 800.
	/// </summary>
	public const int ATTACK_LUCK_XISHU_MAX_2        = 200;  // 2.0倍 
	public const int ATTACK_LUCK_XISHU_MIN          = 120;  // 1.2倍	
	
	/// <summary>
	/// DOUSHI_ codes start at 1, so a stored 0 matches none of them.
	/// </summary>
	public const int DOUSHI_FUHUO = 1; //1 复活石
	public const int DOUSHI_SHAGUAI = 2; //2 杀怪斗勇
	public const int DOUSHI_HP = 3; //3 斗生命
	public const int DOUSHI_MP = 4; //4 斗神法
	

	//数量
	public const int ATTR_BASE_MAX			    = 4;	//基础4项属性  
	public const int MAX_LEVELUP_ATTR          	= 7;    //属性个数
	/// <summary>
	/// MAX_ROLE_LEVEL (90) has the same value as NOW_MAX_FAVOUR_LEVEL and NOW_MAX_ZHUHUN_LEVEL
	/// further down, but each is its own literal, so changing one leaves the others at 90.
	/// </summary>
	public const int MAX_ROLE_LEVEL             = 90;   //角色等级上限
	public const int MAX_VIP_LEVEL              = 15;   //角色vip等级上限
	public const int MAX_JUNXIAN_ID             = 17;   //角色军衔个数
	public const int MAX_EXP_GUAN_LVL           = 66;   //角色官职上限
	public const int MAX_EXP_GUANSHU			= 12;	//角色官属个数
	public const int MAX_TITLE					= 13;   //称号个数
    public const int CANUSEJUQI_TITLE            = 4;   //物理巨棋可以显示称号的个数,当前为4个

	// 装备属性 
	public const int EQUIP_ATTR_CULL            = 0x00000001;   //剔除
	/// <summary>
	/// EQUIP_ATTR_ values are single bits from 0x1 to 0x800 (bits 0 to 11), so several fit in one
	/// int. For example, CULL | EQUIPEFFECT = 0x1 | 0x40 = 0x41, and (flags &amp;
	/// EQUIP_ATTR_EQUIPEFFECT) != 0 then detects the effect flag.
	/// </summary>
	public const int EQUIP_ATTR_NOUNLOAD        = 0x00000002;   //不可以卸载
	public const int EQUIP_ATTR_NOSHOW          = 0x00000004;   //不让别人看见
	public const int EQUIP_ATTR_MEELONLY        = 0x00000008;   //近战独有
	public const int EQUIP_ATTR_NOSKILL         = 0x00000010;   //物品不能被技能换下
	public const int EQUIP_ATTR_DEFAULTEFFECT   = 0x00000020;   //默认的装备特效
	public const int EQUIP_ATTR_EQUIPEFFECT     = 0x00000040;   //装备特效
	public const int EQUIP_ATTR_FORCEGLOW       = 0x00000080;   //强行攻击发光，且不受大小影响
	public const int EQUIP_ATTR_NOREPLACEBYSET  = 0x00000100;   //不会被套装更换
	public const int EQUIP_ATTR_SCENERELOAD     = 0x00000200;   //标记为切换场景会重读
	public const int EQUIP_ATTR_HALO            = 0x00000400;   //触发光环图标
	public const int EQUIP_ATTR_NOEFFECT		= 0x00000800;   //穿时不换上装备特效
	
	//杀人或被杀标志
	public const int FLAG_ROLE_KILLDE           = 0;    //杀人
	/// <summary>
	/// FLAG_ROLE_ codes are plain indices 0 to 6, not bits. FLAG_ROLE_MAX (7) is the count, so an
	/// array of that length covers every code, including FLAG_MONSTER_KILLDE at 6.
	/// </summary>
	public const int FLAG_ROLE_DEAD             = 1;    //被杀
	public const int FLAG_ROLE_FLAG             = 2;    //国旗
	public const int FLAG_ROLE_GRA              = 3;    //恩怨系统中的恩值
	public const int FLAG_ROLE_JIFEN            = 4;    //恩怨系统中的怨值
	public const int FLAG_ROLE_ZIYUAN           = 5;    //国家资源
	public const int FLAG_MONSTER_KILLDE        = 6;    //昆虫杀人
	public const int FLAG_ROLE_MAX              = 7;
	
	//精项
	public const short JINGXIANG_LEVEL       = 10000;	
	
	//出战宠物
	public const short FIGHT_PET_LEVEL       = 20000;		

	public const int MAX_ITEM_CONTAINER = 3;//item容器数量	

	/// <summary>
	/// The product 1 * 1000 * 60 = 60000 is computed as an int and then widened to the declared
	/// long.
	/// </summary>
	public const long PUBBAR_TIEM_LOOP          = 1 * 1000 * 60;   //高杀戮道率玩家检测时间  当包配置检测频率为0的时候是这个值
	
	//Metier职业定义
	public const int METIER_NULL                = METIER_KNIGHT-1;
	/// <summary>
	/// METIER_NULL is derived from METIER_KNIGHT, so it is 0 and stays one below the first
	/// profession; C# allows a const to use another const declared after it. METIER_MAX (4) is the
	/// exclusive bound GetRoleMetierString checks, so valid codes are 0 to 3.
	/// </summary>
	public const int METIER_KNIGHT              = 1;         //骑士(defence+神圣)
	public const int METIER_RANGER              = 2;         //游侠(detect+追踪)
	public const int METIER_MAGE                = 3;         //法师(healing+占卜术)
	public const int METIER_MAX                 = 4;
	

	//这里定义的是Account中的ROLE_FEATURE数组下标;头部和身体只能换‘时装’类型的
	//一个角色的装备；包括道具、交通，等等；最多是七个部位。
	public const int SHOW_Weapon                = 0;//武器
	/// <summary>
	/// SHOW_ codes are fixed positions in a seven-slot array, and SHOW_MAX (7) is its length.
	/// Renumbering them would change which slot each name reads.
	/// </summary>
	public const int SHOW_Shiled                = 1;//盾牌
	public const int SHOW_Cloth                 = 2;//衣服
	public const int SHOW_ShiZhuang             = 3;//时装
	public const int SHOW_FaBao                 = 4;//法宝                                   
	public const int SHOW_Ride                  = 5;//坐骑
	public const int SHOW_Wing                  = 6;//翅膀
	public const int SHOW_MAX                   = 7;

	
	/////////////////////////////////////////////
	//宠物能力定义
	public const int Pet_NL_BaiTan              = 1;   //摆摊
	/// <summary>
	/// Pet_NL_ codes are sequential integers starting at 1, not bit masks, so two abilities cannot
	/// be combined in one value by OR.
	/// </summary>
	public const int Pet_NL_JianDongXi          = 2;   //捡东西
	public const int Pet_NL_CangKu              = 3;   //仓库
	public const int Pet_NL_Shop                = 4;   //商店
    public const int Pet_NL_FenJian             = 5;   //分解装备
	
		
	//这里是角色的动作动画码
	public const int ROLE_STAND                 = 0;
	/// <summary>
	/// These action codes 0 to 6 are int values separate from the long ROLE_STATUS_ codes below,
	/// which reuse small numbers: ROLE_STATUS_SHOOT is 4, like ROLE_DIE. A bare number does not
	/// tell which set it came from.
	/// </summary>
	public const int ROLE_RUN                   = 1;
	public const int ROLE_ATTACK                = 2;
	public const int ROLE_DEFENCE               = 3;
	public const int ROLE_DIE                   = 4;
	public const int ROLE_USES_KILL             = 5;	
	public const int ROLE_RUN_CLIENT            = 6;
	//这里是AnimateControl中用到的配置码
	public const int RC_MOVE_RATE               = 8;
	public const int RC_SKILL_RATE              = 24;
	public const int RC_ATTACK_RATE             = 20;

	
	/////////////////////////////////////////////
	
	//冷却倒计时
	public const int COOLDOWN_ITEM_ONE_HP      = 0;	
	/// <summary>
	/// COOLDOWN_ITEM_ codes are zero-based slots 0 to 8. COOLDOWN_ITEM_MAX (9) is the slot count,
	/// not a slot.
	/// </summary>
	public const int COOLDOWN_ITEM_SLOW_HP     = 1;
	public const int COOLDOWN_ITEM_ONE_MP      = 2;	
	public const int COOLDOWN_ITEM_SLOW_MP     = 3;	
	public const int COOLDOWN_ITEM_SCRIPT      = 4;	
	public const int COOLDOWN_ITEM_VIP	       = 5;
	public const int COOLDOWN_ITEM_XIUFUYOU    = 6;
	public const int COOLDOWN_ITEM_PET_SLOW_HP = 7;
	public const int COOLDOWN_ITEM_PET_ONE_HP  = 8;			
	public const int COOLDOWN_ITEM_MAX         = 9;
	
	//NPC DoType，二进制掩码定义
	public const int NPC_DOTYPE_NULL = 0;//开笔通
	/// <summary>
	/// NPC_DOTYPE_ values are bits 0 to 12 built with shifts, so one NPC type can carry several
	/// functions. For example, BANK | SHOP = 1 | 2 = 3, and (doType &amp; NPC_DOTYPE_SHOP) != 0
	/// tests for the shop. NPC_DOTYPE_NULL has no bits, so an &amp; test against it is always
	/// false.
	/// </summary>
	public const int NPC_DOTYPE_BANK = (1 << 0);//钱庄  mapEvent监听类型ChatButton
	public const int NPC_DOTYPE_SHOP = (1 << 1);//商店   
	public const int NPC_DOTYPE_MAIL = (1 << 2);//邮局
	public const int NPC_DOTYPE_REPAIR = (1 << 3);//修理
	public const int NPC_DOTYPE_CHANGESCENE = (1 << 4);//传送
	public const int NPC_DOTYPE_COMBIN = (1 << 5);//合成
	public const int NPC_DOTYPE_NOEXP = (1 << 6);//不给经验
	public const int NPC_DOTYPE_LUA2 = (1 << 7);//lua2
	public const int NPC_DOTYPE_LUA3 = (1 << 8);//lua3
	public const int NPC_DOTYPE_BIANPAO_GUAI = (1 << 9);//遍跑怪
	public const int NPC_DOTYPE_BIAOCHE_GUAI = (1 << 10);//劫镖车
    public const int NPC_DOTYPE_CHONG_GUAI = (1 << 11);//宠怪
	public const int NPC_DOTYPE_INTO_ENEMY = (1 << 12);//仇敌的标记

	//角色进入园形脆点
	public const int Change_Role_State_OK = 1;
    public const int Change_Role_State_Failed = 2;
    public const int Change_Role_State_Invalid = 3;


    //角色状态
    public const int ROLE_STATE_ATTR_NULL				 = 0X00000000;	

	/// <summary>
	/// ROLE_STATE_ values are each a different single bit of a 32-bit int, scattered rather than in
	/// declaration order, so any mix of states fits in one int. A role both burning and stoned
	/// holds 0x40 | 0x20 = 0x60. The expression state &amp; ~ROLE_STATE_STONE then clears the stone
	/// bit, leaving 0x40.
	/// </summary>
	public const int ROLE_STATE_CHANGE_APPEARANCE		 = 0X00000004;

    public const int ROLE_STATE_FIRE                     = 0X00000040;   //2^6
    public const int ROLE_STATE_BINGDONG                 = 0X00001000;   //2^12
    public const int ROLE_STATE_POISON                   = 0X00010000;   //2^16
    public const int ROLE_STATE_LIGHTNING                = 0X01000000;   //2^24

    public const int ROLE_STATE_STONE                    = 0X00000020;   //2^5
    public const int ROLE_STATE_HUNLUAN                  = 0X10000000;   //2^28
    public const int ROLE_STATE_DIZZINESS                = 0X00400000;   //2^22
	public const int ROLE_STATE_HIDE_MOVE				 = 0X00000080;   //2^7
	public const int ROLE_STATE_PHYSICAL_IMM			 = 0X00000400;   //2^10
	public const int ROLE_STATE_MAGIC_IMM				 = 0X00000800;	 //2^11

    /// <summary>
    /// The NO_ and HALT masks are separate bits, so testing one restriction does not see the
    /// others. Checking several at once uses their OR, e.g. (state &amp; (ROLE_STATE_NO_MOVE |
    /// ROLE_STATE_HALT)) != 0.
    /// </summary>
    public const int ROLE_STATE_NO_ACTION                = 0X00002000;   //2^13
    public const int ROLE_STATE_HALT                     = 0X00004000;   //2^14
    public const int ROLE_STATE_NO_MOVE                  = 0X00008000;   //2^15
    public const int ROLE_STATE_NO_PHYATTACK             = 0X00020000;   //2^17
    public const int ROLE_STATE_NO_SKILL                 = 0X00000200;   //2^9
    public const int ROLE_STATE_NO_MOVE_SKILL            = 0X00040000;   //2^18
   
    public const int ROLE_STATE_CURSE                    = 0X20000000;   //2^29
    /// <summary>
    /// ROLE_STATE_BLESS at 0x40000000 is bit 30, the highest bit that keeps an int constant
    /// positive; a bit-31 literal would not fit a positive int.
    /// </summary>
    public const int ROLE_STATE_BLESS                    = 0X40000000;   //2^30

    public const int ROLE_STATE_JUDGE                    = 0X08000000;   //2^27


    /// <summary>
    /// WRITE_SEE_ masks use 0x1, 0x2, 0x4 and 0x8, then 0x40 for JUN_XIAN. Bits 0x10 and 0x20 have
    /// no name in this set.
    /// </summary>
    public const int WRITE_SEE_NULL                      = 0x00000000;   
    public const int WRITE_SEE_CHENGHAO                  = 0x00000001;   
    public const int WRITE_SEE_GUILD                     = 0x00000002;
    public const int WRITE_SEE_VIP                       = 0x00000004;
    public const int WRITE_SEE_ENEMY_GUILD               = 0x00000008;
    public const int WRITE_SEE_JUN_XIAN                  = 0x00000040;

    public const int OTHER_SHOW_NULL                     = 0x00000000;   
    /// <summary>
    /// OTHER_SHOW_ bits 0x1 to 0x20 combine by OR. WRITE_SEE_ and SnapInfo_ reuse the same low bit
    /// values, so masks from different sets collide if stored in one int.
    /// </summary>
    public const int OTHER_SHOW_TESHU_BODY               = 0x00000001;   
    public const int OTHER_SHOW_PET_MAN                  = 0x00000002;
    public const int OTHER_SHOW_TMP_LVL                  = 0x00000004;
    public const int OTHER_SHOW_KUI_LEI                  = 0x00000008;
    public const int OTHER_SHOW_BIAN_SHEN                = 0x00000010;
    public const int OTHER_SHOW_NPC_ID                   = 0x00000020;

    /// <summary>
    /// SnapInfo_ bits 0x1 to 0x8 combine into one mask; HP and MOVE together give 0x3.
    /// </summary>
    public const int SnapInfo_HP_TMP                     = 0x00000001;
    public const int SnapInfo_MOVE_TMP                   = 0x00000002;
    public const int SnapInfo_ATTACK_TMP                 = 0x00000004;
    public const int SnapInfo_ENEMY_ID_TMP               = 0x00000008;


	//特殊效果数组ID
	public const short SCRIPTVALID_LOSTHP_BASE		= 3;	//失血基数
	public const short SCRIPTVALID_LOSTHP_Max		= 2;
	public const short SCRIPTVALID_LOSTHP1			= 0;	//失血1
	public const short SCRIPTVALID_LOSTHP2			= 1;	//失血2
	public const short SCRIPTVALID_RELIVE			= 2;	//死亡复活
	
	public const short MAX_SCRIPTVALID				= 5;	//支持的特殊效果数量
	
	//回城状态数组ID
	public const short SCRIPTVALID_SERVERID			= 0;    //回城点的地图编号
	/// <summary>
	/// These return-point indices 0 to 3 reuse the numbers of the special-effect indices above:
	/// SCRIPTVALID_SERVERID and SCRIPTVALID_LOSTHP1 are both 0. The comments place them in
	/// different arrays, so an index means something only together with the array it is used on.
	/// </summary>
	public const short SCRIPTVALID_SCENEID			= 1;    //回城点的SceneID
	public const short SCRIPTVALID_X				= 2;    //回城点的X坐标
	public const short SCRIPTVALID_Y				= 3;    //回城点的Y坐标
	
	public const short MAX_HP_TRIGGER_SKILL = 2;        //HP触法类型技能的数量
    public const short MAX_ORDINARY_SKILL = 3;          //攻击类技能的数量


	//PK 相关
	public const int PK_MIN_LEVEL               = 34;
	public const int PK_COLOR_YELLOW            = 1;
	public const int PK_COLOR_RED               = 8000;

	public const int PK_STATE_NONE              = 0;    //和平模式
	/// <summary>
	/// PK_STATE_ modes are sequential values 0 to 3, so a role holds one mode at a time rather than
	/// a mask.
	/// </summary>
	public const int PK_STATE_LIBERTY           = 1;    //自由模式
	public const int PK_STATE_TEAM              = 2;    //组队模式
	public const int PK_STATE_GUILD             = 3;    //公会模式
	public const long PK_TIME                   = 200000;//红名恢复时间
	public const long PK_NOKILL_TIME            = 100000;//这么久都没有新的pk事件才能下线，防止紫名下线，hard code
	/// <summary>
	/// 3600 is 60 * 60, matching the one hour in its note, so this value counts seconds.
	/// </summary>
	public const int DOWN_PK_TIME               = 3600;  //1小时下线值清0

	public const int PK_ADD_KILL                = 1000;  //增加击杀
	/// <summary>
	/// PK_MAX_KILL equals ten steps of PK_ADD_KILL (10 * 1000 = 10000).
	/// </summary>
	public const int PK_MAX_KILL                = 10000; //最大击杀

	//为角色定义num型变量增加定义
	public const int CONST_PLAYER_VAR_LVL_STATE               = 0;//领取等级礼包情况下标
	public const int CONST_PLAYER_VAR_JISHOU_CISHU            = 1;//记录下标
	public const int CONST_PLAYER_VAR_CHENGJIU                = 2;//记录成就
	public const int CONST_PLAYER_VAR_INVITE_AWARD            = 3;//领取推荐好友奖励	
	public const int CONST_PLAYER_VAR_VIPMONEY_TOTAL          = 4;//充值钻石数量	
	public const int CONST_PLAYER_VAR_DAY_GETCONSUMEAWARD     = 5;	
    public const int CONST_PLAYER_VAR_MAX_TILI                = 6;      // 体力开始时设置为0，升级检测体力上限成长，玩家一次使用最多为2次，但是体力图标显示最大体力
    public const int CONST_PLAYER_VAR_MAX_SKILL               = 7;      // 绝技开始时设置为0，升级检测绝技上限成长，玩家一次使用最多为2次，但是体力图标显示最大体力
	public const int CONST_PLAYER_VAR_GROW_AWARD              = 8;      // array             //体力绝技成长奖励数组
	public const int CONST_PLAYER_VAR_MONTH_TIME              = 9;          //领取月卡奖励次数
	public const int CONST_PLAYER_VAR_DAYPAY_COUNT            = 10;          //玩家充值次数记录
	public const int CONST_PLAYER_VAR_INVITE_AWARD_B          = 11;        //领取被推荐好友奖励	
	public const int CONST_PLAYER_VAR_7DAY_GETCONSUMEAWARD    = 12;      //爵位加7日的奖励 
	public const int CONST_PLAYER_VAR_7DAY_USE_VIPMONEY       = 13;      //爵位加素的7日的奖励 
	public const int CONST_PLAYER_VAR_DAY_USE_VIPMONEY        = 14;      //爵位加ke的每日的奖励 
	public const int CONST_PLAYER_VAR_PER_DAY                 = 15;      //记录购买时间,记录上次购买的神装的下标
	/// <summary>
	/// CONST_PLAYER_VAR_ values index a per-player array of CONST_MAX_PLAYER_VAR_COUNT (48) slots.
	/// The VIPSHOP block runs from START 16 to END 24 and the DAY block from START 24 to END 32,
	/// with HONGBAO at 32. Each END equals the next START, so reading END as exclusive gives slots
	/// 16 to 23 and 24 to 31 without overlap.
	/// </summary>
	public const int CONST_PLAYER_VAR_VIPSHOP_START           = 16;      //每日vip商店购买状态标记 32 位
	public const int CONST_PLAYER_VAR_VIPSHOP_END             = 24;      //每日vip商店购买状态标记 32 位
	public const int CONST_PLAYER_VAR_DAY_START               = 24;      //每日物品武功购买状态标记 64位
	public const int CONST_PLAYER_VAR_DAY_END                 = 32;      //每日物品武功购买状态标记 64位
	public const int CONST_PLAYER_VAR_HONGBAO                 = 32;      //领取红包情况每1位表示一个档次领取状态
	public const int CONST_MAX_PLAYER_VAR_COUNT               = 48;  //最大上线

    /// <summary>
    /// 30 * 60 evaluates to 1800.
    /// </summary>
    public const int RELIVE_TIME = 30 * 60;//复活时间
    public const int RELIVE_ITEM = 25900;//需要道具数量

    // 活动用到的常量
    public const int g_iNewServerRound = 35; // 新服持续的天数规定为35天	
    

    //抽奖公式	
    public const int RAND_SHUXING_ITEM_BASE         = 1000000;
	public const int RAND_SHUXING_SKILL_BASE  		= 2000000;

	//装备镶嵌宝石的轮换数值
	public const int MAX_WUXING_EFFECT_PRE = 0;
	/// <summary>
	/// PRE and NEXT are indices 0 and 1 into a two-entry pair. MAX_WUXING_EFFECT_COUNT (2) is its
	/// length, although all three names share the MAX_ prefix.
	/// </summary>
	public const int MAX_WUXING_EFFECT_NEXT = 1;
	public const int MAX_WUXING_EFFECT_COUNT = 2;
	
	//镶嵌宝石的轮换时间
	public const int WuxingEffectRound = 25;
	
	//镶嵌宝石的栏位数量
	public const int MAX_WUXING_COUNT = 5;

    //银行相关的常量
    public const long DEFAULT_STORE_MONEY_MAX = 10000;
    public const long DEFAULT_SUB_POINT_GET_BANK_MONEY = 10L;

    //灵魂上限值
    public const int MAX_LINGHUN_NUM = 200000000;
    public const int GET_LINGHUN_LVL = 6;//领取命魂的等级  hard code

    //强化相关
    public const int GUAN_MAX_ATTR      = 3;
    public const int GUAN_MAX_JIEDUAN   = 5;

    //官衔配方
    public const int PEIFANG_WOEAPON    = 0;
    /// <summary>
    /// PEIFANG_ codes 0 to 3 are positions, and PEIFANG_MAX (4) is their count.
    /// </summary>
    public const int PEIFANG_ARMOR      = 1;
    public const int PEIFANG_JEWELRY    = 2;
    public const int PEIFANG_POTINON    = 3;
    public const int PEIFANG_MAX        = 4;

    //物品整理CD时间
    public const long COMBIN_ITEM_TIME = 2000;

    //修炼相关。
    public const int g_iXiuLianExpMax = 14400;//修炼经验上限
    public const int g_iMaxHuoDongNum = 1000; //最大活动数量hardcode
    /// <summary>
    /// HUODONG_LIANZAI_BEGIN and HUODONG_LIANZAI_END (9000 and 9100) both lie far above
    /// g_iMaxHuoDongNum (1000).
    /// </summary>
    public const int HUODONG_LIANZAI_BEGIN = 9000; //连载大活动开始
    public const int HUODONG_LIANZAI_END = 9100; //连载大活动结束
    public const int FALG_MAX_PHYLE = 2;

	//系统中玩家金钱上限
	public const int MAX_SYS_ROLE_MONEY = 1000000000;

	//角色自带宠物
	public const short ROLE_ZHUANG_PET_ID = 1200;

    //风神的ID
    public const short ROLE_FENG_SHENG = 1304;
	//事件
	//上线未攻击
	public const int UP_LINE_NOATTACK_TIME                      = 50 * 1000;	
	
	//试炼标志
	//		略子二进制是否 命中 是否闪避   是否免疫物理          是否免疫魔法      	治疗伤害（不和命中.闪避.免疫.致命几率.中绝技.吸血... 判断公式）
	public const int	SHIJIAN_STATE_WULI_ZHIMING					= 1;
	/// <summary>
	/// SHIJIAN_STATE_ values are single bits: 1, 2, 4 and so on up to 4096, then 65536 (bit 16) and
	/// upward, leaving bits 13 to 15 unnamed. Several can be set together; e.g. DEAD |
	/// HUICHENG_FUHUO = 8 | 64 = 72.
	/// </summary>
	public const int	SHIJIAN_STATE_DUOBI							= 2;
	public const int	SHIJIAN_STATE_SKILL_ZHIMING 				= 4;
	
	public const int	SHIJIAN_STATE_DEAD							= 8;
	public const int	SHIJIAN_STATE_BEI_JIU						= 16;
	public const int	SHIJIAN_STATE_YUANDI_FUHUO					= 32;
	public const int	SHIJIAN_STATE_HUICHENG_FUHUO				= 64;
	
	public const int	SHIJIAN_WUQI_LVL							= 128;
	
	public const int	SHIJIAN_STATE_TEAM_EXP						= 256;
	
	public const int	SHIJIAN_STATE_TEAM_ITEM						= 512;
	
	public const int	SHIJIAN_STATE_TEAM_MONEY					= 1024;
	
	public const int	SHIJIAN_STATE_TEAM_FUBEN					= 2048;
	
	public const int	SHIJIAN_STATE_TEAM_FUBEN_OK					= 4096;

	public const int	SHIJIAN_STATE_XISHOU_HUAQIAN				= 65536;

	public const int	SHIJIAN_STATE_VIP_BUY						= 131072;
	
	public const int	SHIJIAN_STATE_VIP_2_BUY						= 262144;
	
	//公会战相关
	public const int GUILD_FIGHT_STATE_NULL                     = 0;
	public const int GUILD_FIGHT_STATE_OK                       = 1;
	public const int GUILD_FIGHT_STATE_END                      = 2;
	public const int g_iGuildMoney                              = 4000000;
	
	//资质
	public const int ZIZHI_STR                                  = 0;
	/// <summary>
	/// ZIZHI_ codes 0 to 4 are positions, and ZIZHI_MAX (5) is their count.
	/// </summary>
	public const int ZIZHI_DEX                                  = 1;
	public const int ZIZHI_CON                                  = 2;
	public const int ZIZHI_ENE                                  = 3;
	public const int ZIZHI_NAL                                  = 4;
	public const int ZIZHI_MAX                                  = 5;

	public const int PETDIFFING_FLAG                            = 10;
	public const int SPECIALPET_UNBREED                         = 1;
	public const int SPECIALPET_UNRELIVE                        = 2;

	public const int PETJIAOYI_UNABLE                           = 1;
	/// <summary>
	/// PETJIAOYI_ values 1, 2 and 4 are separate bits. LOCK and BREED together give 2 | 4 = 6, and
	/// an &amp; test still finds each of them. SPECIALPET_ uses 1 and 2 in the same way.
	/// </summary>
	public const int PETJIAOYI_LOCK                             = 2;
	public const int PETJIAOYI_BREED                            = 4;

////战宠
	public const int PET_LVL_CHUZHAN                            = 5;
	public const int PET_SKILL_NUMMAX                           = 7;
	public const int PET_NEW_HAVESKILL                          = 2;
	public const int PET_NEW_HAVESKILLLANG                      = 3;

	public const int MAX_PET_NUM                                = 4;
	public const int MAX_RID_NUM                                = 4;

	
	public const int CHONGQINGXUMAX                             = 100;// 重情绪的最大值
	public const int RIDESHOUMINGMAX                            = 100;// 骑宠的寿命
	public const int RIDEXIYUEDIAN                              = 160;// 骑宠一天骚扰的次数
	/// <summary>
	/// The VIP limit is 40 above the normal one (200 against 160).
	/// </summary>
	public const int RIDEXIYUEDIAN_VIP                          = 200;// 骑宠一天骚扰的次数
	public const int RIDEZIZHIMIN                               = 100;// 骑宠资质的最大值
	public const int RIDEZIZHIMAX                               = 500;// 骑宠资质的最大值
	public const int RIDEZIZIRESTMAX                            = 20; // 骑宠资质的恢复1点时间，单位分钟
	/// <summary>
	/// 30 * 1000 is 30000 and 120 * 1000 is 120000, so CHONGEXISTTIME is four times
	/// CHONGGUISHUTIME.
	/// </summary>
	public const int CHONGGUISHUTIME                            = 30*1000;//宠鬼术的有效时间
	public const int CHONGEXISTTIME                             = 120*1000;//宠鬼术的有效时间
	public const int g_iDeadQingXu                              = 10; //被打死庞宠情绪增量
	public const int g_iCallQingXu                              = 2; //被打死庞宠情绪增量
    public const int G_WABAO_HUODONG                            = 10; //被打死庞宠情绪增量

	public const int MAX_TONGBANG                               = 200000000;// 同榜的上限值

    public const int NPCEQUIP_COUNT = 15;//精灵的栏位数量

	/// <summary>
	/// LVL_STATE_ values are the single bits 2^0 through 2^20, one per feature and 21 in all, so
	/// any combination fits in an int. For example, SKILLUP | PET_20_LVL = 1 | 4 = 5, and (mask
	/// &amp; LVL_STATE_PET_20_LVL) != 0 tests one feature.
	/// </summary>
	public const int LVL_STATE_SKILLUP							= 1;		//技能提升

	public const int LVL_STATE_10_HUN							= 2;		//10阶魂石

	public const int LVL_STATE_PET_20_LVL						= 4;		//20级宠物

	public const int LVL_STATE_WUQI_4STAR						= 8;		//4星武器

	public const int LVL_STATE_RIDE_5LVL						= 16;		//5级坐骑

	public const int LVL_STATE_24_FB							= 32;		//6级副本

	public const int LVL_STATE_FANJU_3STAR						= 64;		//3星饭局

	public const int LVL_STATE_SKILL_AOYI						= 128;		//绝技感悟

	public const int LVL_STATE_YA_BIAO							= 256;		//押镖任务

	public const int LVL_STATE_TIANSHU							= 512;		//天书

	public const int LVL_STATE_BAIREN_20LVL						= 1024;		//20级摆摊系统

	public const int LVL_STATE_ZHUA_PET_35LVL					= 2048;		//35级可以捉宠

	public const int LVL_STATE_TAOZHUANG_35LVL					= 4096;		//35级重生套装

	public const int LVL_STATE_LIFE_SKILLUP						= 8192;		//生活技能提升

	public const int LVL_STATE_24_DANREN_FB						= 16384;	//全是单人副本

	public const int LVL_STATE_SHENGQI_2LVL						= 32768;	//2级神器

	public const int LVL_STATE_ZHANCHANG_WIN					= 65536;	//战场的胜利

	public const int LVL_STATE_YINGXIANG_20LVL					= 131072;	//20级影像

	public const int LVL_STATE_BAOSHI_2LVL						= 262144;	//2级饰品

	public const int LVL_STATE_CHITAN_TASK						= 524288;	//驰檀任务

	public const int LVL_STATE_RONGYU_UP						= 1048576;	//提升军衔


	/// <summary>
	/// ROLE_STATUS_ codes are long, unlike most codes here. They are grouped in numeric bands
	/// (skills from 6, carry from 70, movement from 120, appear and hide from 140, production from
	/// 180, creation from 200), and several bands carry MIN/MAX or BEGIN/END markers.
	/// </summary>
	public const long ROLE_STATUS_JOG                           = 0;
	public const long ROLE_STATUS_WALK                          = 1;
	public const long ROLE_STATUS_FIGHT                         = 2;
	public const long ROLE_STATUS_UNDERATTACK                   = 3;
	public const long ROLE_STATUS_SHOOT                         = 4;
	public const long ROLE_STATUS_DEAD                          = 5;
	
	//main:动作状态定义
	//技能使用状态
	public const long ROLE_STATUS_SKILLMIN                      = 6;
	/// <summary>
	/// ROLE_STATUS_SKILLMIN shares the value 6 with ROLE_STATUS_CHANGE, and ROLE_STATUS_SKILLMAX
	/// (28) is one past ROLE_STATUS_ITEM (27). The test SKILLMIN &lt;= s &amp;&amp; s &lt; SKILLMAX
	/// therefore covers exactly 6 to 27.
	/// </summary>
	public const long ROLE_STATUS_CHANGE                        = 6;
	public const long ROLE_STATUS_CHIT                          = 7;
	public const long ROLE_STATUS_SHOOTSKILL                    = 8;
	public const long ROLE_STATUS_SHOOTSKILL0                   = 9;
	public const long ROLE_STATUS_SHOOTSKILL1                   = 10;
	public const long ROLE_STATUS_SHOOTSKILL2                   = 11;
	public const long ROLE_STATUS_MAGIC0                        = 12;
	public const long ROLE_STATUS_MAGIC1                        = 13;
	public const long ROLE_STATUS_MAGIC2                        = 14;
	public const long ROLE_STATUS_MAGIC3                        = 15;
	public const long ROLE_STATUS_MAGIC4                        = 16;
	public const long ROLE_STATUS_MAGIC5                        = 17;
	public const long ROLE_STATUS_MAGIC6                        = 18;
	public const long ROLE_STATUS_MAGIC7                        = 19;
	public const long ROLE_STATUS_MAGIC8                        = 20;
	public const long ROLE_STATUS_MAGIC9                        = 21;
	public const long ROLE_STATUS_MAGIC10                       = 22;
	public const long ROLE_STATUS_MAGIC11                       = 23;
	public const long ROLE_STATUS_MAGIC12                       = 24;
	public const long ROLE_STATUS_MAGIC13                       = 25;
	public const long ROLE_STATUS_MAGIC14                       = 26;
	public const long ROLE_STATUS_ITEM                          = 27;
	public const long ROLE_STATUS_SKILLMAX                      = 28;
	//技能使用扩展状态
	public const long ROLE_STATUS_ROUND_BEGIN                   = 39;   //主动技能接下来进入回合循环状态
	public const long ROLE_STATUS_ROUND_END                     = 38;   //主动技能接下来结束回合循环状态
	public const long ROLE_STATUS_ROUND                         = 40;   //主动技能在回合循环状态中
	public const long ROLE_STATUS_SKILLSTATIC0                  = 41;   //绝技开始动画
	public const long ROLE_STATUS_SKILLSTATIC1                  = 42;   //绝技结束动画
	public const long ROLE_STATUS_SKILLSTATIC2                  = 43;   //绝技攻击特效动画
	
	//技能当作物理攻击使用状态
	public const long ROLE_STATUS_CARRY                         = 70;
	public const long ROLE_STATUS_CARRYWALK                     = 71;
	public const long ROLE_STATUS_BECARRY                       = 72;
	public const long ROLE_STATUS_THROLL                        = 73;
	public const long ROLE_STATUS_PRECARRY                      = 74;
	public const long ROLE_STATUS_ENDCARRY                      = 75;

    public const long ROLE_STATUS_STONE                         = 100;  //石化动画
	//状态位移类
	public const long ROLE_STATUS_MOVEBEGIN                     = 120;	
	public const long ROLE_STATUS_MOVE_GO                       = 120;
	public const long ROLE_STATUS_MOVE_CLIMBUP                  = 121;
	public const long ROLE_STATUS_MOVE_CLIMBDOWN                = 122;
	public const long ROLE_STATUS_MOVE_FLY                      = 123;
	public const long ROLE_STATUS_HITFLY                        = 124;//击飞动画
	public const long ROLE_STATUS_JUMP                          = 125;
	public const long ROLE_STATUS_DUSH                          = 126;
	public const long ROLE_STATUS_JUMPATTACK                    = 127;
	public const long ROLE_STATUS_JUMPFLY                       = 128;
	public const long ROLE_STATUS_JUMPEND                       = 129;
	public const long ROLE_STATUS_FLYDUMPBEGIN                  = 130;
	public const long ROLE_STATUS_FLYDUMPHIT                    = 131;
	public const long ROLE_STATUS_FLYDUMPEND                    = 132;
	public const long ROLE_STATUS_FLY_B_DUMPBEGIN               = 133;
	public const long ROLE_STATUS_FLY_B_DUMPDOWN                = 134;
	public const long ROLE_STATUS_FLY_B_DUMPEND                 = 135;
	public const long ROLE_STATUS_ZAIJU                         = 136;
	public const long ROLE_STATUS_LOSTPART                      = 137;
	public const long ROLE_STATUS_DOWNTOEARTH                   = 138;
    public const long ROLE_STATUS_UPTOEARTH                     = 139;

	public const long ROLE_STATUS_MOVEMAX                       = 129;
	//隐身出现类
	public const long ROLE_STATUS_COMEOUT_MIN                   = 140;
	/// <summary>
	/// ROLE_STATUS_COMEOUT_MIN equals ROLE_STATUS_COMEOUT (140), and ROLE_STATUS_COMEOUT_MAX (160)
	/// is one past ROLE_STATUS_DOWNFULL (159). A half-open test covers the band, and values 145 to
	/// 149 inside it have no name.
	/// </summary>
	public const long ROLE_STATUS_COMEOUT                       = 140;
	public const long ROLE_STATUS_SUPERWAIT                     = 141;
	public const long ROLE_STATUS_FAKEDEAD                      = 142;
	public const long ROLE_STATUS_SHOW                          = 143;
	public const long ROLE_STATUS_XISHOU                        = 144;
	public const long ROLE_STATUS_TOBIGSTATUS                   = 150;
	public const long ROLE_STATUS_TOSMALLSTATUS                 = 151;
	public const long ROLE_STATUS_FIGHTWIN                      = 152;
	public const long ROLE_STATUS_FILMDEAD                      = 153;//假死动画
	public const long ROLE_STATUS_MISSLEPREPARE                 = 154;
	public const long ROLE_STATUS_MISSLEFLY                     = 155;
	public const long ROLE_STATUS_MISSLEHIT                     = 156;
	public const long ROLE_STATUS_SKILLEXT                      = 157;
    public const long ROLE_STATUS_BIGBLEND                      = 158;//采集类动作暂时借用

    public const long ROLE_STATUS_DOWNFULL                      = 159;//掉鞋床这个特殊动作，为了兼容以前而一个兼容策划的
	public const long ROLE_STATUS_COMEOUT_MAX                   = 160;
	//变身特殊控制类
	public const long ROLE_STATUS_SKILLFIX1                     = 170;
	public const long ROLE_STATUS_SKILLFIX2                     = 171;
	//生产类动作
	public const long ROLE_STATUS_GETITEM                       = 180;
	public const long ROLE_STATUS_GETHER                        = 181;
	public const long ROLE_STATUS_PICK                          = 182;
	public const long ROLE_STATUS_FISH                          = 183;
	
	//主角创建类
	public const long ROLE_STATUS_CREATEROLE_ACTION             = 200;
	public const long ROLE_STATUS_CREATEROLE_WAIT               = 201;
	public const long ROLE_STATUS_CREATEROLE_WAITBEGIN          = 202;
	public const long ROLE_STATUS_NEEDWAITNEXT                  = 204;
	public const long ROLE_STATUS_NOTWAITNEXT                   = 205;
	public const long ROLE_STATUS_DEADUP                        = 206;
	//出入洞
	public const long ROLE_STATUS_EXTMOVEUP                     = 250;
	public const long ROLE_STATUS_EXTMOVEUPEND                  = 251;
	public const long ROLE_STATUS_EXTMOVEDOWN                   = 260;
	public const long ROLE_STATUS_EXTMOVEDOWNEND                = 261; 
	
	//需要接受任务类
	public const long ROLE_STATUS_ACTIONTONPC_BEGIN             = 270; 
	/// <summary>
	/// The ACTIONTONPC band spans 270 to 279 and the ACTIONTONPCBE band 280 to 289. Each names its
	/// two ends and a single member one above the start.
	/// </summary>
	public const long ROLE_STATUS_ACTIONTONPC1                  = 271;
	public const long ROLE_STATUS_ACTIONTONPC_END               = 279;
	public const long ROLE_STATUS_ACTIONTONPCBE_BEGIN           = 280;
	public const long ROLE_STATUS_ACTIONTONPCBE1                = 281;
	public const long ROLE_STATUS_ACTIONTONPCBE_END             = 289; 

	//修炼类定义
	public const long ROLE_STATUS_XIULIAN1                      = 300;

	//脱壳类
	public const long ROLE_STATUS_DROPSHELL                     = 340; 

	//face类
	public const long ROLE_STATUS_FACEBASE                      = 350;
	/// <summary>
	/// FACEBASE (350) and FACEMAX (400) bracket a band of face codes whose members are not named
	/// here. The kiss band starts at 401, just above FACEMAX, and ends at KISSMAX (410).
	/// </summary>
	public const long ROLE_STATUS_FACEMAX                       = 400;
	
    //kiss类   贴贴
    public const long ROLE_STATUS_KISS                          = 401;
    public const long ROLE_STATUS_KISSMAX                       = 410;

	//虚拟摇杆的类型
	public const int JOYSTICK_ENABLE                            = (-1); // 关闭虚拟摇杆的掩码
	/// <summary>
	/// JOYSTICK_ENABLE is -1, which has all 32 bits set in two's complement, so AND-ing a value
	/// with it leaves the value unchanged. JOYSTICK_DISABLE, ROTATION_ENABLE and
	/// ROTATION_MOVE_ENABLE are plain codes 0 to 2.
	/// </summary>
	public const int JOYSTICK_DISABLE                           = 0; //不受任何输入影响
	public const int JOYSTICK_ROTATION_ENABLE                   = 1; //拖动虚拟摇杆后可以旋转, 走位
	public const int JOYSTICK_ROTATION_MOVE_ENABLE              = 2; //拖动虚拟摇杆后，乘以移动系数250能移动位置

	//角色的AI相关或是点击事件暂止用的时间
	public const float TIME_OP_SUSPEND_AI                       = 0.5f;


	//怪物的等级目前用0-101级
	public const int MAX_MON_LVL                                = 101;//0-100 ==101
	//怪物与角色综合等级差的索引范围
	public const int MON_LVL_INDEX_MAX                          = 9;

	//副本中那些属性带入角色对怪的计算
	public const int g_iMaxFubenMonAttrIndex                    = 10;
    /// <summary>
    /// Holds ten ATTR_ codes, the same number as g_iMaxFubenMonAttrIndex. Entries are attribute
    /// codes, not slot positions: ATTR_EXP_BASE (23) and ATTR_GEDANG_RATE (31) sit at positions 8
    /// and 9. The field is public and not readonly, so assigning a new array elsewhere changes it
    /// for every reader.
    /// </summary>
    public static int[] g_iFuBenMonAttrIndex = new int[]
	{
		ATTR_MAX_HP,
		ATTR_HP_RECOVER_SPEED, 
		ATTR_FINAL_DAMAGE_MIN,
		ATTR_FINAL_DAMAGE_MAX,
		ATTR_RECOVERY,
		ATTR_MAGIC_RECOVERY,
		ATTR_NICETY,
		ATTR_DODGE,
		ATTR_EXP_BASE,
		ATTR_GEDANG_RATE
	};
    /// <summary>
    /// Lookup read by GetEleAttIndex. Positions 0 to 3 hold the GONG attribute codes 10, 11, 12 and
    /// 13 for element codes 1 to 4.
    /// </summary>
    public static int[] m_eleAttIndex = new int[]
	{
		ATTR_FIRE_GONG,
		ATTR_ICE_GONG,
		ATTR_DU_GONG,
		ATTR_LEI_GONG
	};

    //综合战斗力通过此数组获得初始值
    public static int[] g_iCountAttrIndex = new int[]
    {
        ATTR_MAX_HP,
        ATTR_FINAL_DAMAGE_MIN,
        ATTR_RECOVERY,
        ATTR_MAGIC_RECOVERY,
        ATTR_NICETY,
        ATTR_DODGE,
        ATTR_HP_RECOVER_SPEED,
    };

	//获取获取系数，如果不存在与范围之内，就为0
	public static int GetEleAttIndex( int iEle )
	{
		// Only element codes 1 to 4 index the table. Anything else, including ATTACK_ATTR_NONE and
		// negatives, returns 0, which is not an ATTR_ code because those start at 1, so 0 marks no
		// element attribute.
		if( iEle < 1 || iEle > 4 )
		{
			return 0;
		}

		// Example: GetEleAttIndex(ATTACK_ATTR_POISON), that is 3, reads m_eleAttIndex[2] and
		// returns ATTR_DU_GONG (12).
		return m_eleAttIndex[iEle-1];
	}

    //获取角色属性的字符串名
    public static string GetRoleAttrString(int iIndex)
    {
        // Accepts 1 to ATTR_MAX - 1 (51). 0, negatives and 52 or more return an empty string
        // without calling Language. Otherwise the number becomes the lookup key; ATTR_MOVE_SPEED
        // (17) gives "ROLE_ATTR_17".
        if (iIndex < 1 || iIndex >= ATTR_MAX)
        {
            return "";
        }
        return Language.Get(string.Format("ROLE_ATTR_{0}", iIndex));
    }

    //获取角色当日计数的字符串名
    public static string GetPlayerVarString(int iIndex)
    {
        // No range check: any integer, negatives included, is formatted into a key such as
        // "PLAYER_VAR_5" and passed to Language.Get.
        return Language.Get(string.Format("PLAYER_VAR_{0}", iIndex));
    }

    //获取角色的职业字符串名
    public static string GetRoleMetierString(int iIndex, int iNowIndex = 0)
    {
        // An out-of-range profession code is replaced by 0 (METIER_NULL) rather than rejected, so
        // the call still looks up "ROLE_METIER_0". The comparisons below use this replaced value.
        if (iIndex < 0 || iIndex >= METIER_MAX)
        {
            iIndex = 0;
        }
        string str = Language.Get(string.Format("ROLE_METIER_{0}", iIndex));

        // A zero iNowIndex returns the plain text even when iIndex is also 0, because this branch
        // runs before the equality check.
        if (iNowIndex == 0)//没有选着
        {
            return str;
        }
        else if (iNowIndex == iIndex)//选择到对的了
        {
            // Example: iIndex 2 with iNowIndex 2 wraps the "ROLE_METIER_2" text through
            // IcColorDB.GetColorFormatStr with IcColorDB.green, while iNowIndex 3 would use
            // IcColorDB.red.
            return IcColorDB.GetColorFormatStr(IcColorDB.green, str);
        }
        else//选择到错的了
        {
            // This branch also applies when iIndex was out of range and reset to 0 while iNowIndex
            // is non-zero.
            return IcColorDB.GetColorFormatStr(IcColorDB.red, str);
        }
    }

    //获取角色的资质显示文字
    public static string GetRoleQualityString(int iIndex)
    {
        // Mathf.Clamp includes both ends, so the shown bonus stays within 0 to
        // CONST_MAX_QUALITY_LVL: 63 shows "+50", -2 shows "+0" and 12 shows "+12".
        iIndex = Mathf.Clamp(iIndex, 0, CONST_MAX_QUALITY_LVL);

        return string.Format("+{0}", iIndex);

    }

    //123,456,789方便统一处理数量
    public static string GetUnitByNum(int iNum)
    {
        // Zero is handled separately because the custom "#,###" pattern has only optional digit
        // placeholders, which print nothing for 0.
        if (iNum == 0)
        {
            return "0";
        }
        // Groups thousands with the current culture's separator. Under an English culture 1234567
        // gives "1,234,567" and -4500 gives "-4,500".
        return string.Format("{0:#,###}", iNum);
    }

    //获取角色的阵位
    public static string GetHeroHor(eFightPosition iHor)
    {
        // The enum is cast to its underlying number to build the key, so the text follows the
        // numeric value of eFightPosition, not the member's name; a member worth 2 looks up
        // "RoleHor_2".
        return Language.Get(string.Format("RoleHor_{0}", (int)iHor));
    }

    //职业基础角色ID
    public const short CONST_BASE_KNIGHT                           = 1001;
    /// <summary>
    /// The base role IDs follow the profession codes: 1000 plus the METIER_ code for the first
    /// three (1001 to 1003), and 1210 plus the code for the OTHER set (1211 to 1213).
    /// MAIN_ROLE_ID_DEFAULT further down is also 1001.
    /// </summary>
    public const short CONST_BASE_RANGER                           = 1002;
    public const short CONST_BASE_MAGE                             = 1003;
    public const short CONST_BASE_KNIGHT_OTHER                     = 1211;
    public const short CONST_BASE_RANGER_OTHER                     = 1212;
    public const short CONST_BASE_MAGE_OTHER                       = 1213;

    //阵上伙伴数量
    public const int MAX_ZHEN_SERVANT                              = 3;

    //助战伙伴加成类型
    public const int HELP_SERVANT_HP                               = 0;
    public const int HELP_SERVANT_DEF                              = 1;
    public const int HELP_SERVANT_ATT                              = 2;
    public const int HELP_SERVANT_EFF                              = 3;

    //好友数量
    public const int MAX_FRIEND_NUM                                = 60;
    /// <summary>
    /// MAX_FRIEND_NUM (60) equals MAX_N_FRIEND_NUM plus MAX_B_FRIEND_NUM (50 + 10). Changing either
    /// part leaves the total as its own literal.
    /// </summary>
    public const int MAX_N_FRIEND_NUM                              = 50;
    public const int MAX_B_FRIEND_NUM                              = 10;

    //角色出生方式
    public const int ROLE_BORN_NONE                                = 0;
    /// <summary>
    /// ROLE_BORN_ (0 to 3) and ROLE_DIE_ (0 to 1) each start with a zero NONE followed by
    /// sequential codes, not bits.
    /// </summary>
    public const int ROLE_BORN_ALPHA                               = 1;
    public const int ROLE_BORN_DRILL                               = 2;
    public const int ROLE_BORN_CLIMB                               = 3;

    //角色死亡方式
    public const int ROLE_DIE_NONE                                 = 0;
    public const int ROLE_DIE_ALPHA                                = 1;

    //角色转向
    public const float TURNING_SPEED_RUN                           = 12.0f;
    /// <summary>
    /// TURNING_SPEED_FAST (36) is three times TURNING_SPEED_RUN (12). TURNING_TIME_ATTACK is named
    /// as a time rather than a speed.
    /// </summary>
    public const float TURNING_TIME_ATTACK                         = 0.05f;
    public const float TURNING_SPEED_FAST                          = 36.0f;

    //血条节点高度
    public const float ROLE_BLOOD_NODE_HEIGHT                      = 1.0f;

    //MAX_START_LVL已经约定为角色的开始等级，这样文字数组里的0位置对应的是开始等级数组元素值
    public const int CONST_MAX_START_LVL = 5;//角色开始等级后面的需要主角成长等级  MAX_START_LVL值不能小于QualityLvl

    //MAX_QUALITY_LVL已经约定为角色对应程序中的等级，这样文字数组里的0位置对应的是程序内等级等于0的数组元素值
    //额外增5级是因为角色升级可以超过本身rank的最高级25，最高值是本身rank的最高级+5级
    //新的限制是50级
    public const int CONST_MAX_QUALITY_LVL = 50;//角色精锻最大等级

    //MAX_QUALITY_LVL已经约定为角色对应程序中的等级，这样文字数组里的0位置对应的是程序内等级等于0的数组元素值
    //改成50级后，0表示基础等级的30级
    public const int CONST_BASE_QUALITY_LVL = 30;//角色精锻最大等级


	//变身成馋虫时用到的ID
	public const int NOMAL_ADVANCE_SEVANT_ID                        = 1000;

    //角色复活选择
    public const int RESURRECT_BACK_TO_CITY                         = 0;
    public const int RESURRECT_AT_PLACE                             = 1;
	//成功处理时间
	//角色死亡后被强行删除的时间点
	public const float ENDSEE_FORCE_DELETE_PROTECT_TIME             = 10.0f;
	//角色死亡状态到达后延长被强行删除的时间点
	public const float HITSTATE_DEAD_FORCE_DELETE_PROTECT_TIME      = 5.0f;
    //预设主角ID
    public const int MAIN_ROLE_ID_DEFAULT                           = 1001;
	//服务器给机器人使用的角色Begin ID
	public const int SERVANT_BOT_BEGIN_ID                           = 1501;
	//服务器给机器人使用的角色End ID
	public const int SERVANT_BOT_END_ID                             = 1999;
	//特殊地图用的怪物
	public const int FIGHT_ROLE_ID_RANDOM_TYPE_MAP                  = 5019;

	/////////////////////////////////////////////
	// 定时回血用的时间点设置为5秒
	public const float RECOVER_HP_INTERVAL                          = 5.0f;


	/////////////////////////////////////////////
	//角色限制值 先不要改
	public const int CONST_PLAYER_MAX_TILI                          = 100;
	/// <summary>
	/// CONST_PLAYER_MAX_TILI, _SKILL and _NAILI are the limits 100, 10 and 30. The
	/// CONST_PLAYER_VAR_MAX_TILI and CONST_PLAYER_VAR_MAX_SKILL entries above are slot indices 6
	/// and 7, not these limits.
	/// </summary>
	public const int CONST_PLAYER_MAX_SKILL                         = 10;
	public const int CONST_PLAYER_MAX_NAILI                         = 30;
	//随机奖励珍魂
	public const int MAX_RAND_JIANG_NUM =                           10;
	/// <summary>
	/// A ten-draw costs 1500, which is 100 less than ten single draws at 160 each (1600). The
	/// random-item pair below uses the same two numbers.
	/// </summary>
	public const int CONST_NEED_VIP_MONEY_BY_RAND_JIANG_ONE        = 160;
	public const int CONST_NEED_VIP_MONEY_BY_RAND_JIANG_TEN        = 1500;

	//随机装备
	public const int CONST_NEED_VIP_MONEY_BY_RAND_ITEM_ONE         = 160;
	public const int CONST_NEED_VIP_MONEY_BY_RAND_ITEM_TEN         = 1500;

	//武将出色提升
	public const int NOW_MAX_FAVOUR_LEVEL                          = 90;

	//主宠注魂 等级上限约束
	public const int NOW_MAX_ZHUHUN_LEVEL                          = 90;

	//试炼场
	public const int MAX_TRIAL_CLUSTER                             = 4;//试炼场的势力数量
	public const int MAX_TRIAL_LEVEL                               = 99;//试炼场的最大等级
    public const int MAX_ZHUHUN_FAIL_COUNT                         = 10;//允许试炼场主魂魄失败10次

    //等级上限
    public const int MAX_DENGLU_LEVEL                              = 11; //登陆活动
    public const int MAX_TIAOZHAN_LEVEL                            = 12; //挑战等级
    public const int MAX_HUSONG_LEVEL                              = 15; //护送任务
    public const int MAX_OPEN_PVP_LEVEL                            = 16; //圣印场开启等级
    public const int MAX_JINJIE_LEVEL                              = 18; //进阶等级
    public const int MAX_MEILI_LEVEL                               = 19; //美丽中心
    public const int MAX_GONGHUI_LEVEL                              = 20; //公会等级
    /// <summary>
    /// MAX_ZHUHUN_LEVEL (21) is the level at which ZHUHUN opens. It is separate from
    /// NOW_MAX_ZHUHUN_LEVEL (90) above, which caps the ZHUHUN level itself.
    /// </summary>
    public const int MAX_ZHUHUN_LEVEL                              = 21; //注魂等级
    public const int MAX_TASK_LEVEL                                = 22; //驰檀活动等级
    public const int MAX_SHILIAN_LEVEL                             = 24; //试炼场开启等级
	public const int MAX_BAOXIANG_LEVEL                            = 26; //宝箱等级
	public const int MAX_MINGKE_LEVEL                              = 27; //名剑活动等级
	public const int MAX_HERO_SHILIAN_LEVEL                        = 21; //英雄试炼场开启等级
	public const int MAX_HUOYUE_LEVEL                              = 28; //活跃等级
    public const int MAX_YUANZHENG_OPEN_LEVEL                      = 28; //开启族群征服等级
    public const int MAX_TEAM_LEVEL                                = 30; //组队系统
    public const int MAX_WROLDBOSS_LEVEL                           = 30; //等级大于30
    public const int MAX_GUOZHAN_OPEN_LEVEL                        = 30; //开启跨服战的等级
    public const int MAX_SHOUHU_NVSHEN_LEVEL                       = 35; //守护女神开启等级
	public const int MAX_YONGQI_SEA                                = 30; //开启勇气之海的等级
	public const int MAX_JINJITA                                   = 50; //开启挖宝
    public const int MAX_ZHANZHENG                                 = 40; //开启战争

	public const int MIN_VOICECHAT_VIPLVL                          = 7; //实时语音的vip等级

    //3个新增的副本npc的开放等级
    public const int MAX_HUSONG2_LEVEL                             = 30; //护送任务2
    public const int MAX_HUSONG3_LEVEL                             = 40; //护送任务3
    public const int MAX_BAOXIANG2_LEVEL                           = 30; //宝箱2
    public const int MAX_BAOXIANG3_LEVEL                           = 40; //宝箱3

    public const int CONST_NEED_NAILI_BY_PVP                       = 2; //参加勇气之海竞技场助威需要的耐力
    public const int CONST_MAP_BOX_MAX                             = 3; //地图宝箱个数
    public const int COSNT_LEVEL_TRACE_NUM                         = 10; //等级前10名玩家记录

	public const int CONST_CHAPTER_ID_MAX                          = 20; //关卡数目  智行怪

	public const int MAX_GUANKA_STAR                               = 3; //关卡最大星数
	public const int MAX_CHAPTER_AWARD_NUM                         = 4; //章节奖励个数
	public const int MAX_FREE_SERVANT_NUM                          = 6; //每日免费领取伙伴卡数

	public const int MAX_SERVANT_SHOW_NUM                          = 6; //拥有的伙伴展示个数
    public const int MAX_DECOMPOSE_ONE_COUNT                       = 6; //一次分解武功个数

    //提醒服务器更新免费体力蓝点的状态信息
    public const int MAX_FREE_GET_TILI_NUM                         = 2;

    // 元征
    public const int MAX_YUANZHENG_LEVEL                           = 15; //元征最高15级
    public const int MAX_YUANZHENG_AWARD_COUNT                     = 5;  //最多5种奖励
    public const int MAX_YUANZHENG_MONSTER_COUNT                   = 16; //最多16个宠物怪
    public const int MAX_YUANZHENG_HERO_COUNT                      = 6;  // 6个武将一队

	// 秘境
	public const int MIJING_MAX                                    = 4;  // 每日次数
	/// <summary>
	/// MIJING_ALL_SMALL_EVEN (15) and MIJING_BOSS_EVEN (16) are event codes per their notes, not
	/// counts like MIJING_MAX (4) and MAX_MIJING_NUM (5) beside them.
	/// </summary>
	public const int MIJING_ALL_SMALL_EVEN                         = 15;  // 箱子事件（全部小秘境）才能开启大秘境
	public const int MIJING_BOSS_EVEN                              = 16;  // BOSS事件神出鬼没
	public const int MAX_MIJING_NUM                                = 5;
	public const int AWARD_MIJING_NUM                              = 2;  // 一次领奖物品数

    public const int CONST_NEED_NAILI_BY_PLUNDER                   = 2; //警察掠夺需要的耐力
    public const int MAX_SHILIAN_HERO_COUNT                        = 4;  // 队伍里主角是外加伙计数目为4

	public const int CONSUME_PVE_EXTRA                             = 2;  // 体力消耗

	public const int CONST_TEAM_MAP_ADD_HP_TIME                    = 30;  // 多人组队副本恢复时间为30秒

	// 财神相关
	public const int CONST_MAX_QIYUAN_NUM                          = 3; //财神恢复获取次数的时间间隔（小时）
    public const int CONST_MAX_QIYUAN_DAY                          = 3; //财神最多重置的次数
    public const int CONST_NEED_VIP_MONEY_QIYUAN                   = 50; //财神作用需要的VIP

	// 膜拜相关
	public const int CONST_MIN_MOBAI_DIFFER_LEVEL                  = 1; //膜拜需要的比玩家低的等级是1级，1级以下的可以膜拜人物
    /// <summary>
    /// Paid worship gives twice the free TILI amount (30 against 15) for CONST_NEED_MONEY_BY_MOBAI,
    /// 50000.
    /// </summary>
    public const int CONST_ADD_TILI_BY_FREE_MOBAI                  = 15; //免费膜拜给玩家增加的体力15点
    public const int CONST_ADD_TILI_BY_USE_MOBAI                   = 30; //使用铜币膜拜给玩家增加的体力30电
    public const int CONST_NEED_MONEY_BY_MOBAI                     = 50000; //使用铜币膜拜需要花费的铜币数50000

    // 皇城相关
    public const int MIN_ESCORT_GOTO_LEVEL                         = 40; //护送进入皇城需要的等级
    public const int MIN_ESCORT_GOTO_VIP_LEVEL                     = 6; //护送进入皇城需要的VIP等级

    // 聊天相关
    public const int MIN_CHAT_LEVEL                                = 18; //透过聊天进入皇城需要的等级

	//名剑活动
	public const int CONST_CHALLENGE_TEM_NUM                       = 2; // 初始的英雄队伍数
    public const int CONST_CHALLENGE_ROLE_NUM                      = 3; // 名剑活动每组对阵英雄数
	/// <summary>
	/// Counted in minutes per its note, so 60 switches teams once an hour.
	/// </summary>
	public const int CONST_CHALLENGE_CHANGE_TIME                   = 60; // 按分钟切换队伍
	public const int CONST_CHALLENGE_MIN_LEVEL                     = 37;//名剑开启的最小等级
    public const int CONST_NEED_VIP_MONEY_HUOYUE_ZHAOHUAN          = 500; // 新召唤所需VIP元宝
    public const int CONST_NEED_VIP_MONEY_BUY_PVP_DOWN_TIME        = 10; //　勇气之海购买冷却消耗10元宝一次

	 //勇气之海
	public const int MAX_COURAGE_SEA_AWARD_COUNT                   = 4; // 勇气之海奖励物品个数最大为4
	public const int MAX_COURAGE_SEA_MONSTER_COUNT                 = 4; // 勇气之海NPC个数最大为4
	public const int MAX_COURAGE_SEA_LEVEL                         = 20; // 勇气之海最高20级限制
	public const int NEED_TILI_BY_COURATE_SEA                      = 5; // 挑战一次勇气之海需要的耐力值
	public const int MIN_LEVEL_JOIN_COURATE_SEA                    = 30; // 进入勇气之海最低等级为30
	public const int MAX_COURATE_SEA_CARD                          = 4; // 拥有的卡牌数
	public const int NEED_VIP_MONEY_GETCARD                        = 50; // 购买卡牌需要的VIP金钱数
	public const int MAX_COURAGE_SEA_SERVANT_COUNT                 = 5; // 勇气之海敌人队伍里伙伴数目为5
}
