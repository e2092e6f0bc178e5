/// <summary>
/// Operating activities, in the order of the activity panel's buttons (a button's index is its
/// activity); the server names them by member name.
/// </summary>
public enum eOperatingActivity
{
	Invalid = -1,
	OnlineGift = 0,
	FortuneWheel,
	DailyConsume,
	MallQuota,
	DailyCharge,
	GrowthPlan,
	OngoingBuy,
	CollectingExchange,
	HeroHuoYue,
}
