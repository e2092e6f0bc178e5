/*
 * Drives role selection against a started server, then checks a name that is refused on the client
 * with no server at all.
 */
extern alias server;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class RoleSelectionTests
{
	[Fact]
	public void SelectionPreviewsTheWholeRoleAndLeavesItOutOfTheCity()
	{
		using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
		{
			gameServer.Start();
			MoveTests.EnterCity(gameServer, "chooser");
			// After /loginSelect, the waits expect the selection window and a preview of the role.
			CGameWorld.GetGameHandler().ParseText("/loginSelect");
			// The slot's role is previewed with no map: loaded through to its appearance (its shadow).
			MoveTests.Frames(() => GameObject.Find("GameWorld/Managers/m_shadowRoot/骑士") != null);
			GameObject.Find("GameWorld/UI Root/selectaccount").SendMessage("IntoGame");
			MoveTests.Frames(() => CGameWorld.GetMap() != null && CGameWorld.GetMap().IsLoaded() && CGameWorld.FightRole().IsExist());
			// Once the map is loaded, the role root holds no object of that name.
			Assert.Null(GameObject.Find("GameWorld/Managers/m_roleRoot/骑士"));
		}
	}

	[Fact]
	public void ANameWithAForbiddenWordIsRefusedBeforeItIsSent()
	{
		EngineLoop.Reset();
		CGameWorld world = new GameObject("GameWorld").AddComponent<CGameWorld>();
		// Only Init runs and no server is started, so the refusal has to come from the client's
		// own check inside CreateRole.
		Assert.True(world.Init());
		Assert.False(CGameWorld.GetGameHandler().CreateRole("系统勇士", 0, 0));
	}
}
