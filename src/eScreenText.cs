/// <summary>
/// 屏幕文字类型，顺序与 IcScreenText 的图片前缀表一致
/// </summary>
public enum eScreenText
{
	None = 0,
	Continus,           // 连击
	CriticalStrike,     // 暴击
	Parry,              // 闪避
	Miss,
	Lose,
	Win,
	CountDown,          // 倒计时
	Rank,
	Level,              // 层数
	Advance,
	Vip,
}
