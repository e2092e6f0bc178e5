/*
 * Starts CGameWorld on a fresh engine loop and checks that five frames of 0.05 s open the resource
 * update window under the UI root while the game status is still none.
 */
using UnityEngine;
using Xunit;

// Tests that touch the engine loop run one at a time.
[Collection("engine")]
public class CoreTests
{
	[Fact]
	public void TheStartOpensTheResourceUpdateWindow()
	{
		EngineLoop.Reset();
		new GameObject("GameWorld").AddComponent<CGameWorld>();
		for (int i = 0; i < 5; ++i)
		{
			EngineLoop.Frame(0.05f);
		}

		GameObject window = CGameWorld.GetUIManager().GetWindow(IcUIDefine.RESOURCE_UPDATE_PANEL);
		Assert.NotNull(window);
		Assert.NotNull(window.GetComponent<IcUpdateAssistant>());
		Assert.Same(window, GameObject.Find("GameWorld/UI Root/resourceUpdatePanel"));
		Assert.Equal(EGameStatusType.EGameStatusNone, CGameWorld.GetApp().CurrentGameStatus);
	}
}
