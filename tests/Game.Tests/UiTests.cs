using UnityEngine;
using Xunit;

[Collection("engine")]
public class UiTests
{
	[Fact]
	public void PanelOpenedFromTheCityGivesTheCityBackWhenClosed()
	{
		EngineLoop.Reset();
		GameObject root = new GameObject("GameWorld");
		root.AddComponent<CGameWorld>();
		EngineLoop.Frame(0.05f);
		IcUIManager ui = CGameWorld.GetUIManager();
		ui.ChangeToMain(false);
		EngineLoop.Frame(0.05f);

		// What the city menu's system button does, then the panel's own close button.
		IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
		IcCommonUIManager.Instance.ShowWindow("systempanel", EWindowOpenType.EWT_None);
		EngineLoop.Frame(0.05f);
		Assert.False(ui.IsWindowShow("cityui"));
		GameObject.Find("GameWorld/UI Root/systempanel").SendMessage("OnClickClose", null);

		Assert.False(ui.IsHasWindow("systempanel"));
		Assert.True(ui.IsWindowShow("cityui"));
	}
}
