public enum EWaitType
{
    /// <summary>
    /// 0 means no wait; the rest are implicit and depend on their order.
    /// </summary>
    EWaitTypeNone = 0,
    EWaitTypeWeb,    // 从内核得到WEB的网址
    EWaitTypeLogin,  // 等待登陆
    EWaitTypeAgainLogin, // 断线再登陆
    EWaitTypeCreate,     // 创建角色
    EWaitTypeArena,      // 进入竞技场
    EWaitTypePk,      // 进入竞技场
    EWaitTypeTask,		// 任务
    EWaitTypeActivity,	// 等待活动
    EWaitTypeHeroEquip, // 穿装备等待 
    EWaitTypeWorldMap,  // 进入世界地图
    EWaitTypeMakeItem,  // 合成物品
    EWaitTypeHero,      // 操作伙伴
    EWaitTypeFriend,    // 伙伴相关
    EWaitTypeMail,      // 邮件
    EWaitTypeLottery,   // 抽奖
    EWaitTypeServant,    // 跟随操作
    EWaitTypeSendDungeonKillMonster, // 发送少于10只的血色回廊怪物数据
    EWaitTypeGetCard,					// 领取到公会礼包的卡
    EWaitTypeGetCJAward,        // 抽奖发奖励
    EWaitTypeLouEnd, // 领取破楼层奖励

    EWaitTypeCreateFriendFight, // 创建好友战斗副本
    EWaitTypeAddFriendFight, // 进入好友战斗副本

    EWaitTypeUpdateDailyTask , // 刷新日常任务列表

    EWaitTypeZhuZhan,       // 操作主战任务

	EWaitTypeUpJunXianSkill,		// 俊仙升级

	EWaitTypeYuanZhengReset,		// 重置远征
	EWaitTypeYuanZhengBegin,		// 开始远征
	EWaitTypeYuanZhengEnd,		// 远征结束 


	EWaitTypeLueDuoUpdate,		//掠夺刷新
	EWaitTypeLueDuoFight,		//掠夺战斗
	EWaitTypeLueDuoAward,		//掠夺战斗奖励

	EWaitTypeClientMap,			// 进地图

	EWaitTypeMiJing,			// 秘境
	EWaitTypeShiLian,			// 试炼

	EWaitTypeUpStar,			// 注意多线程与单线程的问题 章节之星

	EWaitTypeEnterMap,			// 进入地图

	EWaitTypeUseItem,			// 使用物品
	EWaitTypeMecenary,			// 雇佣副本操作

	EWaitTypeDuoCheng,			// 攻城操作

	EWaitTypePaiHang,			//排行榜操作
	EWaitTypeGiveItem,			//送礼物操作
	EWaitTypeGetItem,			//领取礼物操作
	EWaitTypeLookPlayer,		//查看到玩家的信息
	EWaitTypeGuild,				//公会操作
	EWaitTypeEscort,			//押镖
	EWaitTypeOnlineGift,		//领取 每日在线
	EWaitTypeFortuneWheel,		//幸运转盘
	EWaitTypeDailyConsume,		//每日消耗
	EWaitTypeDailyCharge,		//每日充值
	EWaitTypeLookHeiShi,		//查看黑市
	EWaitTypeChallenge,			//挑战

	EWaitTypeDailyAward,		//领取每日福利
	EWaitTypeLevelAward,		//领取升级福利
	EWaitTypeVipLiBao,			//领取VIP礼包

	EWaitTypePromotion,			//领取推广拉新
	EWaitTypeQiRiActivity,		//领取物品活动
    EWaitType7DayConsume,		//7日消耗

	EWaitTypeMonthCardAward,	//领取月卡奖励
	EWaitTypeGrowthPlanAward,	//领取奖励 分线计划
    /// <summary>
    /// Only shows a wait time; there is no request tied to it.
    /// </summary>
    EWaitTypeSDKPay,			//申请支付 这里仅仅用于显示等待时间 没有实际操作请求，主要是发送给服务端权限验证
	EWaitTypeRedEnvelope,		// 领取杂货商店奖励
	EWaitTypeCourageSea,		// 等待勇气之海房间数据返回

	EWaitTypeRegister,			// 进入游戏请求服务器选中的账号原来绑定了什么平台

	EWaitTypeHeroHuoYue,			// 领取活跃

	EWaitTypeHeCheng,			// 伙伴合成

    EWaitTypeGemBuy,           // 月卡处于购买中

    WAIT_NOTHING = EWaitTypeNone, // no wait, the default of CNet.SendNew
};
