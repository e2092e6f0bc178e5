public enum EUseNumType
{
	RestartCourage = 0,		// 勇气之海重开副本
	Pvp,					// 竞技场
	RestartShiLian,			// 试炼重开副本
	HuSong,					// 护送
	/// <summary>
	/// Equals the count, 4.
	/// </summary>
	Max,
	EUseNum_ShiLian = RestartShiLian,
	EUseNumMax = Max,
}
