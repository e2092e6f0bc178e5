// Stand-in for the AppsFlyer analytics SDK: no network, nothing is tracked.
using System.Collections.Generic;

public static class AppsFlyer
{
	public static void setAppsFlyerKey(string key) { }
	public static void setAppID(string appId) { }
	public static void setIsDebug(bool debug) { }
	public static void setIsSandbox(bool sandbox) { }
	public static void setCustomerUserID(string id) { }
	public static void trackAppLaunch() { }
	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues) { }
}
