enum EYaoYanType
{
	EYaoYanType_Msg = 0,
	EYaoYanType_GuanKa,			// 通关
	EYaoYanType_ChuangLou,		// 破楼层
	EYaoYanType_RandJiang,		// 随机获得的伙伴
	EYaoYanType_Pvp,					// 玩家的PVP
	EYaoYanType_StarUp,				// 升星
	EYaoYanType_VipUp,				// Vip
	EYaoYanType_GetItem,				// 玩家获得好装备
	EYaoYanType_AdvanceWing,		// 玩家进阶翅膀
	EYaoYanType_FuseWing,			// 玩家炼化翅膀
	EYaoYanType_RandItem,			// 玩家随机物品获得
	EYaoYanType_HeroHuoYue,			// 玩家活跃获得
	EYaoYanType_ArenaTower,		// 竞技场爬塔
	/// <summary>
	/// Equals the count, 13.
	/// </summary>
	EYaoYanType_Max,
}
