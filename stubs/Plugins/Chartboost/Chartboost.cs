// Stand-in for the Chartboost ads SDK: no network, no ad is cached or shown.
namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation();
	}

	public static class Chartboost
	{
		public static void cacheMoreApps(CBLocation location) { }
		public static void showMoreApps(CBLocation location) { }
	}
}
