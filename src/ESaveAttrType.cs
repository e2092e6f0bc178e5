/// <summary>
/// Saved player values; ESaveType_ names the SAVE_ATTR_ index of CRoleDefine.
/// </summary>
public enum ESaveAttrType
{
	/// <summary>
	/// ESAT_MONEY and ESaveType_TongBan are both zero, so ToString on that value may return either
	/// name.
	/// </summary>
	ESAT_MONEY = 0,
	ESaveType_TongBan = 0,
	ESaveType_Power = CRoleDefine.SAVE_ATTR_ONEDAY_EVEN,
	ESAT_SKILLPOINT = 2,
	/// <summary>
	/// Values mix literals and CRoleDefine constants out of order; check CRoleDefine before adding
	/// a literal so it does not share a constant's value.
	/// </summary>
	ESaveType_JunxianSkill = 13,
	ESaveType_LvlAward = 5,
	ESaveType_DayAward = 6,
	ESaveType_SignNum = 7,
	ESaveType_UseCount = CRoleDefine.SAVE_ATTR_USE_NUM_DAY,
	ESaveType_HuoDong = CRoleDefine.SAVE_ATTR_HUODONG_STATE,
	ESaveType_HuoDongMonthCard = 10,
	ESaveType_QiYuan = 12,
	ESaveType_Exploit = CRoleDefine.SAVE_ATTR_ONEDAY_AUTHORITY,
	ESaveType_RongZlian = CRoleDefine.SAVE_ATTR_ONEDAY_HUODONG,
	ESaveType_Naili = 17,
	ESaveType_RoleState = 21,
	ESaveType_YuanZheng = 24,
	ESaveType_YuanZhengHelp = 25,
	ESaveType_VIPAward = 28,
	ESaveType_GemBuyNum = 42,
	ESaveType_Max = 48,
}
