public enum EMaterialDefault
{
	/// <summary>
	/// -1 means no shortcut; the rest start at 0.
	/// </summary>
	EMD_None = -1,
	EMD_Mall = 0,
	EMD_Back,
	EMD_WorldMap,					//世界地图
	EMD_HuoYue,						// 活跃
	EMD_ChouJiang,
	EMD_ActivityTiLi,				//体力
	EMD_ActivityHuSong,				//护送
	EMD_ActivityBaoBox,				//活动爆箱
	EMD_ActivityShiLian,			//活动试炼
	EMD_ActivityTiaoZhan,			//活动挑战
	EMD_RoleSkill,					//技能
	/// <summary>
	/// Explicit 12 matches the implicit count, so it only fixes the value already reached.
	/// </summary>
	EMD_RoleJinJie = 12,			//进阶
	EMD_Sociality,					//社交
	EMD_RoleMeiLi,					//玩家魅力
	EMD_JinjiChang,					// 竞技场
	EMD_GongHui,					// 工会
	EMD_Task,						// 任务
	EMD_RoleZhuHun,					// 装备培养(属性转移,铭刻系统,灵魂装备系统)
	EMD_MapDIffMode,				// 地图难度
	EMD_Team,						// 组队
	EMD_HeroShiLian,				// 英雄试炼系统
	EMD_ShouChong,					// 首充
	EMD_VipLiBao,					// VIP 礼包
	EMD_FuLi,						// 每日福利
	EMD_YueKa,						// 月卡
	EMD_JiBan,						// 基础绊

	/// <summary>
	/// 26 ends the implicit run above, so 27 follows without a gap.
	/// </summary>
	EMD_WorldBoss = 27,				// 魔王
	EMD_ShopRongYu,					// 荣誉商店日志添加

	EMD_PrepareRecruit   =  29,		// 招募 
	EMD_PrepareFenJie   =  30,		// 分解
	EMD_YongChuangLianYu   =  31,		// 勇闯炼狱
	EMD_MakeXiLian = 32,				// 洗炼
	EMD_ShouHuNvShen = 33, 			// 守护女神
	EMD_MakeMingKe  = 34,			// 铭刻
	EMD_HeroQiYuan  = 35,			// 奇遇
	EMD_Challenge  = 36,            // 挑战

	/// <summary>
	/// 37 to 40 are never given to any member here.
	/// </summary>
	EMD_ShopZaHuo = 41,             // 杂货商店


    EMD_LibaoDengLu = 42,           // 登录奖励
    EMD_DengJi = 43,			    // 等级奖励
	EMD_DiffMap = 44,               // 难度奖励


	EMD_LibaoChengJiu = 45,			// 礼包 弓殿称号 // 成就

	// 奖励项
	EMD_YuanZhengAward = 47,			// 远征奖励项
	EMD_LueDuoAward_OK = 48,			// 掠夺奖励项投胜利
	EMD_LueDuoAward_FAIL = 49,			// 掠夺奖励项投败
	EMD_MiJingAward = 50,			// 秘境结算奖励
	EMD_ShiLianAward = 51,			// 试练结算奖励

	// 二期功能

	EMD_GuildFuBen = 52 ,			// 公会副本
	EMD_ChatPrivate = 53 ,			// 私聊
	EMD_ChatGuild = 54 ,			// 公会密语
	EMD_Guild_LuanZhan = 55 ,		//公会乱斗
	EMD_Guild_DuoCheng = 56 ,		//攻城战
	EMD_Guild_DuiHuan = 57 ,			// 公会个人兑换

	/// <summary>
	/// Skips 58 and 59.
	/// </summary>
	EMD_OnlineGift = 60,			// 每日在线


	EMD_FortuneWheel = 61,          // 幸运转盘
	EMD_DailyConsume = 62,          // 每日消耗
	EMD_MallQuota = 63,             // 商城限购
	/// <summary>
	/// Skips 64 to 67.
	/// </summary>
	EMD_CollectExchange = 68,				// 兑换

	EMD_HeroHuoYue = 69,				// 活跃

	/// <summary>
	/// Skips 70 to 89.
	/// </summary>
	EMD_ChapterBox = 90,			// 关卡宝箱
	EMD_Debris_DuiHuan = 91,		// 碎片兑换

	EMD_Guild_Gonggao = 92,			// 公会公告
	EMD_Guild_Rizhi = 93,			// 公会日志

    EMD_Shop = 94,                  // 商店 打开-> 装备屋->打开该商店->购买->跳转到装备屋

    EMD_BlackList = 95,             // 黑名单

    EMD_MakeJinjie = 96,			//进阶
    EMD_MakeShengWu = 97,			//圣物

	EMD_KuaGuoKuaFu = 98, 
	EMD_CourageSea = 99, 
	EMD_CourageSeaShop = 100,

	EMD_EquipZhaoHuan = 101,                        // 斗神之门  神装召唤
	EMD_ArenaTowerZhuShou = 102,                   // 竞技场爬塔中装备召唤
	EMD_ArenaTower = 103,							// 组合新->竞技场 竞技场
	EMD_SystemReName = 104,							// 随机选名 玩家未起名时

	// 充值项类型(stVipChargeData.m_iType)，与上面的值重合
	EMD_GrowthPlan = 5,								// 成长计划
	EMD_YueKaPackage = 9,							// 月卡礼包

	// The hero trials' daily counters (CRoleDefine.EVEN_*), overlapping the values above too.
	EMD_HeroZhanXi = CRoleDefine.EVEN_WUGONG_MIANYI,
	EMD_HeroGongXi = CRoleDefine.EVEN_MOFA_MIANYI,
	// The team battle (tuan zhan) of the guild's city siege, whose start time the city watches.
	EMD_TuanZhan = CMapDefine.TUANZHAN_ACRIVITY_DUOCHENG,
}
