//系统弹出界面
public enum EOpenUIType
{
	/// <summary>
	/// Starts at 1, so 0 is not a valid value.
	/// </summary>
	EOpenUIType_BeiZhan = 1,		// 战力
	EOpenUIType_UseItem,		// 使用物品(优票领取物品,挑战礼包领取物品)
	EOpenUIType_StrengtuItem,	// 是否强制使用物品
}
