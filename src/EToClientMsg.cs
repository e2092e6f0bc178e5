public enum EToClientMsg
{
    /// <summary>
    /// 0 to 2 are general results; 3 and up are specific failure reasons.
    /// </summary>
    Msg_Succes = 0,    // 成功回调
    eCC_ErrorNone = Msg_Succes,
    Msg_OK = Msg_Succes,
    Msg_Succeed = Msg_Succes,
    ETCM_NO_ERROR = Msg_Succes,
    Msg_None = 1,      // 无回调
    Msg_Fail = 2,      // 失败回调

    /// <summary>
    /// The value of each error code is fixed and explicit; a new code goes before Msg_Err_Max and
    /// gets the next number.
    /// </summary>
    Msg_Err_Gold = 3,          // 金币不足
	Msg_Err_Gem = 4,           // 元宝不足
	Msg_Err_TiLi = 5,          // 体力不足
	Msg_Err_SkillPoint = 6,    // 技能点不足
	Msg_Err_MapStar = 7,       // 关卡星不足
	Msg_Err_ShengWang = 8,     // 弓殿声望不足
	Msg_Err_RongYu = 9,        // 荣誉不足
	Msg_Err_NaiLi = 10,        // 攻城值不足
	Msg_Err_FengMoShi = 11,    // 封魔值不足
	Msg_Err_Item = 12,        // 道具不足
	Msg_Err_Servant = 13,      // 随将不足
	Msg_Err_Time = 14,         // 时间不能
	Msg_Err_Lvl = 15,          // 等级不足
	Msg_Err_VipLvl = 16,       // VIP等级不足
	Msg_Err_FullBag = 17,      // 背包满
	Msg_Err_FullHeroList = 18, // 伙伴满
	Msg_Err_MaxLvl = 19,       // max lvl
	Msg_Err_IsInMap = 20,    // 玩家在地图中5
	Msg_Err_IsBaoMing = 21,    // 软件正在报名中
	Msg_Err_MainHero = 22,     // 主将或替补中
	Msg_Err_Already = 23,      // 已取得
	Msg_Err_AlreadyCard = 24,  // 礼包码已使用一次
	Msg_Err_FriendOffLine = 25,     //好友不在线
	Msg_Err_NoHaveFriend = 26,   //还没有加任何好友
	Msg_Err_NoFriend = 27,   //玩家不是你的好友
	Msg_Err_IsGiveTiLi = 28,   //你已经赠送过好友
	Msg_Err_IsMaxGiveTili = 29,   //超出赠送体力上限
	Msg_Err_IsMaxGetTili = 30,   //超出赠送体力上限
	Msg_Err_NoGiveTiLi = 31,   //赠送体力还未领取
	Msg_Err_NoObject = 32,   //找不到对象
	Msg_Err_PvpRankChange = 33,   //进行阶位跳转
	Msg_Err_DayNumMap = 34,   //关卡今天进入的次数已经满足了
	Msg_Err_DayNoNum = 35,   //今天进入的次数已经满足了
	Msg_Err_NoEndAttr = 36,   //没有属性孔
	Msg_Err_FullEndAttr = 37,   // 属性孔是满的
	Msg_Err_FullMingKe = 38,   // 铭刻是满的
	Msg_Err_TeamFighting = 39,   // 队伍正在战斗
	Msg_Err_FriendLvl = 40,   // 友方等级不足
	Msg_Err_NoFriendFight = 41,   // 需要等朋友领取或加入战斗才能继续交战
	Msg_Err_NoUpdateDaily = 42,   // 当前日常任务暂时不能刷新
	Msg_Err_NoAddDailyNum = 43,   // 已经不能增加今天日常任务次数
	Msg_Err_NoHuSong = 44,   // 还没有开始护送
	Msg_Err_IsZhuZhan = 45,   // 当天已经进行了主战任务
	Msg_Err_ZhenNoZhuZhan = 46,   // 替补不在主将位置
	Msg_Err_JunXianLvl = 47,	// 俊仙等级不足
	Msg_Err_ZhanXun = 48,	// 战勋不足
	Msg_Err_NoYuanZheng = 49,	// 还没开始远征
	Msg_Err_YZ_Hero_Hp = 50,	// 开始远征伙伴血量不足
	Msg_Err_YZ_LVL = 51,	// 伙伴等级不足
	Msg_Err_FriendDayNoNum = 52,	//好友今天进入的次数已经满足了
	Msg_Err_NotFinish_Mijing = 53,// 上次秘境没有完成
	Msg_Err_Mijng_All_End = 54,// 已经通过整个秘境
	Msg_Err_ChapterStar = 55,// 章节之星满
	Msg_Err_Metier = 56,// 守护伙伴之神卡片满
	Msg_Err_NoHeishiNum = 57,// 今日黑市刷新次数不足
	/// <summary>
	/// Has the same description as the code above it but a different value; the two are still told
	/// apart by value.
	/// </summary>
	Msg_Err_NoHeishiMoney = 58,// 今日黑市刷新次数不足
	Msg_Err_NoYuanZhengMoney = 59,// 没有远征商店购买物品
	Msg_Err_NoGongXianMoney = 60,// 没有供贡献市场购买物品
	Msg_Err_HaveJiang = 61,		// 伙伴已经拥有
	Msg_Err_FullStar = 62,		// 玩家伙伴满星
	Msg_Err_NoSkill = 63,		// 当前技能  为锁定技能
	Msg_Err_NoDebris = 64,		// 碎片数量不足
	Msg_Err_KillBoss = 65,



	Msg_Err_Pvp		= 66,		// 在Pvp过程中
	Msg_Err_Pvp_Time = 67,		// Pvp 次数到达极限

	Msg_Err_MecenaryNum = 68,   // 出战雇佣副本的伙伴数不满足雇佣副本的要求

	Msg_Err_IsHaveMecenary	= 69,	// 在攻城战中而不能取消该操作
	Msg_Err_IsNoMecenary	= 70,	// 玩家在攻城加操作队伍发生变化为空队伍报错

	Msg_Err_NoGuild = 71, // 没加入了公会

	Msg_Err_ItemLvl = 72, // 道具等级不足

	Msg_Err_Delayed = 73,   // 表示还没到 开封延时器 不足
 
    Msg_Err_PLAYERFULL = 74, // 表示在线传送玩家太多了

	Msg_Err_ExpandMax = 75,		// 扩展队伍部人数上线

	Msg_Err_IsFightMecenary = 76,		// 有出战的雇佣军在出战中

	Msg_Err_IsNo7Day = 77,		//没有(7天签到领取奖励判断)
	Msg_Err_LiBaoTime = 78,		//礼包时间不(7天登陆礼包时间已经领取礼包)
	/// <summary>
	/// Gives the same reason text as 78 but it is a separate code.
	/// </summary>
	Msg_Err_IsAlreadyGet = 79,		//礼包时间不(7天登陆礼包时间已经领取礼包)  // 通知客户端礼包领取过了
	Msg_Err_ForntLiBao = 80,		//礼包时间不(7天登陆礼包时间没有达到领取礼包的标准)
	Msg_Err_NoAward =  81,			// 装备当日礼包奖励没有领取

	Msg_Err_QQ = 82,				// 好友定位失败，请重试

    // 相同队伍搜索不到可能的目标队伍 背水一战
    Msg_Err_TeamLink = 83,

    Msg_Err_NeverRestart = 84,  // 不再提示被教学取消的再随机一次道具

	Msg_Err_CardEmpty =85,    // 礼包兑换码为空

	Msg_Err_CourageMoney = 86,	// 拥有勇气币不足

	Msg_Err_ArenaTowerEnd = 87,	// 竞技场已经打到爬塔的最高了

	Msg_Err_Star = 88, // 远征星级资格低

	Msg_Err_Quality = 89, // 远征品质资格低

	Msg_ItemUSe_HeChengDaShi = 90, // 使用合成大师道具

    /// <summary>
    /// Implicitly 91, one past the last error; it is a bound, not a reply.
    /// </summary>
    Msg_Err_Max
}
