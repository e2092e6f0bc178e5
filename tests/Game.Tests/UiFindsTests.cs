extern alias server;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class UiFindsTests
{
	// The game world's managers, with no server.
	static void World()
	{
		EngineLoop.Reset();
		new GameObject("GameWorld").AddComponent<CGameWorld>();
		EngineLoop.Frame(0.05f);
	}

	[Fact]
	public void FovChangeDuringACameraMoveLeavesTheMoveRunning()
	{
		World();
		IcCameraManager cam = CGameWorld.GetCameraManager();
		// A move 5 up at once, held there for 10 s, then a fov change of 0.5 s.
		cam.MoveCamera(CameraMoveStyle.MoveBy, 0f, 5f, 0f, 0f, 10f, 0f);
		EngineLoop.Frame(0.05f);
		Vector3 moved = cam.GetMainCameraPosition();
		cam.MoveCamera(CameraMoveStyle.SetFov, 30f, 0.5f);
		for (int i = 0; i < 20; i++) EngineLoop.Frame(0.05f);

		Assert.Equal(30f, cam.mainCamera.fieldOfView);
		Assert.Equal(moved, cam.GetMainCameraPosition());
		Assert.False(cam.IsCameraFollow());
	}

	[Fact]
	public void TailTrimKeepsATextEndingInACompleteLinkOrColour()
	{
		// A chat line's sender link, closed by the text's last two characters.
		Assert.Equal(new Vector2(2f, 11f), IcRichTextUtil.FindLastHyperLink("来自#u01Hero1/u"));
		Assert.Equal("来自#u01Hero1/u", IcRichTextUtil.TrimTailSymbol("来自#u01Hero1/u"));
		Assert.Equal("来自#c01Hero1/c", IcRichTextUtil.TrimTailSymbol("来自#c01Hero1/c"));
		// A link cut before its closer still goes.
		Assert.Equal("来自", IcRichTextUtil.TrimTailSymbol("来自#u01Her"));
	}

	[Fact]
	public void DialogLineShownWhileTheLastIsTypingEndsWithItsOwnText()
	{
		World();
		Assert.True(CGameWorld.GetApp().Init());
		// The login window first, then the elder's long line, and his next while the first is still typing.
		for (int i = 0; i < 10; i++) EngineLoop.Frame(0.05f);
		IcDemoUIManage.Instance.OpenDemo(4001, new string('长', 100), EDemoDir.EDIR_LEFT);
		UILabel left = null;
		MoveTests.Frames(() => (left = GameObject.Find("GameWorld/UI Root/demopanel/m_lefDialogText")?.GetComponent<UILabel>()) != null && left.text.StartsWith("长") && left.text.Length < 100);
		IcDemoUIManage.Instance.OpenDemo(4001, "我看守东门外的矿洞。", EDemoDir.EDIR_LEFT);
		for (int i = 0; i < 80; i++) EngineLoop.Frame(0.05f);

		Assert.Equal("我看守东门外的矿洞。", left.text);
		// That line typed out, the next one is not finished till it is typed too.
		IcDemoPanel panel = IcCommonUIManager.Instance.DemoPanel;
		Assert.True(panel.typeFinish);
		IcDemoUIManage.Instance.OpenDemo(4001, new string('长', 100), EDemoDir.EDIR_LEFT);
		EngineLoop.Frame(0.05f);
		Assert.False(panel.typeFinish);
	}

	[Fact]
	public void HudDescriptionShownOrHiddenMovesTheHealthBarWithIt()
	{
		using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
		{
			gameServer.Start();
			MoveTests.EnterCity(gameServer, "described");
			IcHud hud = CGameWorld.FightRole().m_hud.hud;
			// The bar stands on the description while it shows, on the ground once it is hidden, then on it again.
			hud.ShowDiscription(true);
			Vector3 raised = hud.healthBar.cachedTransform.localPosition;
			Assert.NotEqual(Vector3.zero, raised);
			hud.ShowDiscription(false);
			Assert.Equal(Vector3.zero, hud.healthBar.cachedTransform.localPosition);
			hud.ShowDiscription(true);
			Assert.Equal(raised, hud.healthBar.cachedTransform.localPosition);
		}
	}

	[Fact]
	public void MapPanelTabsListTheCityNpcsAndPlayers()
	{
		using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
		{
			gameServer.Start();
			MoveTests.EnterCity(gameServer, "mapper");
			// What the city's map button does, then the panel's NPC tab, its player tab and its refresh button.
			IcCommonUIManager.Instance.ShowWindow(IcUIDefine.MAP_PANEL);
			for (int i = 0; i < 5; i++) EngineLoop.Frame(0.05f);
			Transform panel = GameObject.Find("GameWorld/UI Root/mappanel").transform;
			MoveTests.Click("mappanel/m_buttonSprites/m_npcButton");
			Assert.Equal("长老", panel.Find("m_npcItems/m_npcPrefab(Clone)/m_name").GetComponent<UILabel>().text);
			MoveTests.Click("mappanel/m_buttonSprites/m_playerButton");
			MoveTests.Click("mappanel/m_refreshButton");
			Assert.False(panel.Find("m_npcCategory").gameObject.activeSelf);
			Assert.NotEqual(panel.Find("m_buttonSprites/m_npcButton").GetComponent<UISprite>().color, panel.Find("m_buttonSprites/m_playerButton").GetComponent<UISprite>().color);
			Assert.Contains("mapper", panel.Find("m_playerItems/m_npcPrefab(Clone)/m_name").GetComponent<UILabel>().text);
		}
	}
}
