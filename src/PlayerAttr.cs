/// <summary>
/// 玩家存档属性下标（GetSaveAttr），与 CRoleDefine 的 SAVE_ATTR_ 一致
/// </summary>
public enum PlayerAttr
{
	ePA_Money = CRoleDefine.SAVE_ATTR_TONGBI,               // 铜币
	ePA_GuanKaStar = CRoleDefine.SAVE_ATTR_STAR_SUM,        // 关卡星
	ePA_ShengWang = CRoleDefine.SAVE_ATTR_SHENGWANG,        // 声望
	ePA_RongYu = CRoleDefine.SAVE_ATTR_RONGYU,              // 荣誉
	ePA_FengMoShi = CRoleDefine.SAVE_ATTR_FENG_STONE,       // 封魔石
	ePA_ZhanXun = CRoleDefine.SAVE_ATTR_ZHAN_XUN,           // 战勋
	ePA_GongXian = CRoleDefine.SAVE_ATTR_GONGXIAN,          // 贡献
	ePA_CourageMoney = CRoleDefine.SAVE_ATTR_COURAGE_MONEY, // 勇气币
	ePA_Level = 43,                                         // 玩家等级
	ePA_Friendly = 44,                                      // 友好度
	ePA_XiLian = 45,                                        // 洗练
	ePA_MingKe = 46,                                        // 名刻
}
