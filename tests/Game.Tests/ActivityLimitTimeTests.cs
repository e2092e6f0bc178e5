using System;
using System.Reflection;
using UnityEngine;
using Xunit;

// Starts the game world for its server clock, so it runs with the other engine tests.
[Collection("engine")]
public class ActivityLimitTimeTests
{
	[Fact]
	public void AfterTheWindowTheWaitRunsToTomorrowsStart()
	{
		EngineLoop.Reset();
		new GameObject("GameWorld").AddComponent<CGameWorld>();
		EngineLoop.Frame(0.05f);
		DateTime evening = DateTime.Today.AddHours(21);
		CGameWorld.GetApp().serverTime = (int)new DateTimeOffset(evening).ToUnixTimeSeconds();
		MethodInfo inLimit = typeof(IcActivityPanelManager).GetMethod("IsInLimitTime", BindingFlags.Static | BindingFlags.NonPublic);

		object[] args = { 1200, 1400, 0 };
		Assert.False((bool)inLimit.Invoke(null, args));
		// 21:00 to 12:00 the next day is 15 hours.
		Assert.Equal(15 * 3600, (int)args[2]);
	}
}
