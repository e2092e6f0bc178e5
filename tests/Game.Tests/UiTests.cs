using UnityEngine;
using Xunit;

[Collection("engine")]
public class UiTests
{
	// The city's window shown, with no server.
	static IcUIManager City()
	{
		EngineLoop.Reset();
		GameObject root = new GameObject("GameWorld");
		root.AddComponent<CGameWorld>();
		EngineLoop.Frame(0.05f);
		IcUIManager ui = CGameWorld.GetUIManager();
		ui.ChangeToMain(false);
		EngineLoop.Frame(0.05f);
		return ui;
	}

	[Fact]
	public void PanelOpenedFromTheCityGivesTheCityBackWhenClosed()
	{
		IcUIManager ui = City();
		// What the city menu's system button does, then the panel's own close button.
		IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
		IcCommonUIManager.Instance.ShowWindow("systempanel", EWindowOpenType.EWT_None);
		EngineLoop.Frame(0.05f);
		Assert.False(ui.IsWindowShow("cityui"));
		GameObject.Find("GameWorld/UI Root/systempanel").SendMessage("OnClickClose", null);

		Assert.False(ui.IsHasWindow("systempanel"));
		Assert.True(ui.IsWindowShow("cityui"));

		// The guild button's list, for a role in no guild, and its close button.
		IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
		IcCommonUIManager.Instance.ShowWindow("guildpanel", EWindowOpenType.EWT_None, false);
		MoveTests.Click("guildpanel/m_closeButton");
		Assert.False(ui.IsHasWindow("guildpanel"));
		Assert.True(ui.IsWindowShow("cityui"));
	}
}
