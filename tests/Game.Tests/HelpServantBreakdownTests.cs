using UnityEngine;
using Xunit;

// Starts the game world for its main role, so it runs with the other engine tests.
[Collection("engine")]
public class HelpServantBreakdownTests
{
	[Fact]
	public void AHeroLentAsHelpIsNotOfferedForBreakdown()
	{
		EngineLoop.Reset();
		new GameObject("GameWorld").AddComponent<CGameWorld>();
		EngineLoop.Frame(0.05f);
		CGameWorld.GetApp().InitMainRole(1);
		IcPlayer player = CGameWorld.MainRole();

		IcRole helper = new IcRole();
		helper.m_iId = 2;
		helper.m_iDataId = 77;
		player.AddServant(helper);
		player.m_pHelpServant[0] = helper;

		// The breakdown tab checks the help slots by the hero's data id.
		Assert.False(player.IsHasFenJieServant());
	}
}
