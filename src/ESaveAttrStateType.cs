/// <summary>
/// Bit flags for saved player states, each member a distinct single bit from 1 &lt;&lt; 0 up to 1
/// &lt;&lt; 20, so several states can share one int and be tested with a mask.
/// </summary>
public enum ESaveAttrStateType
{
    ESaveAttrState_VipJiang = 1 << 0,			// 玩家vip随将
    ESaveAttrState_AddTiLi_0 = 1 << 1,			// 玩家交易换取体力
    ESaveAttrState_AddTiLi_1 = 1 << 2,			// 玩家交易换取体力
    ESaveAttrState_TuanZhanTask = 1 << 3,		// 玩家随机到团战任务
    ESaveAttrState_GemJiang = 1 << 4,			// 玩家宝石随将
    ESaveAttrState_GemQiYuan = 1 << 5,			// 玩家宝石奇遇

    ESaveAttrState_MoBai = 1 << 6,				// 玩家主播膜拜

    ESaveAttrState_Challenge = 1 << 7,			// 玩家挑战

	/// <summary>
	/// The nine LianGou flags take consecutive bits 8 to 16, so LianGou_n is 1 &lt;&lt; (8 + n);
	/// for example LianGou_3 is 1 &lt;&lt; 11, which is 2048.
	/// </summary>
	ESaveAttrState_LianGou_0 = 1 << 8,			// 玩家登录连钩
	ESaveAttrState_LianGou_1 = 1 << 9,			// 玩家登录连钩
	ESaveAttrState_LianGou_2 = 1 << 10,			// 玩家登录连钩
	ESaveAttrState_LianGou_3 = 1 << 11,			// 玩家登录连钩
	ESaveAttrState_LianGou_4 = 1 << 12,			// 玩家登录连钩
	ESaveAttrState_LianGou_5 = 1 << 13,			// 玩家登录连钩
	ESaveAttrState_LianGou_6 = 1 << 14,			// 玩家登录连钩
	ESaveAttrState_LianGou_7 = 1 << 15,			// 玩家登录连钩
	ESaveAttrState_LianGou_8 = 1 << 16,			// 玩家登录连钩


    ESaveAttrState_LueDuo = 1 << 17,			// 玩家掠夺获得高级物品
	ESaveAttrState_CourageSea =  1 << 18,		//玩家勇气之海获得高级物品
    ESaveAttrState_YuanZhengBox = 1 << 19,      // 玩家远征宝箱获得高级物品
    ESaveAttrState_RandTenItem = 1 << 20,      // 物品随机10次的表
    /// <summary>
    /// ESaveAttrState_Min aliases the lowest bit, 1, and adds no new flag.
    /// </summary>
    ESaveAttrState_Min = ESaveAttrState_VipJiang
};
