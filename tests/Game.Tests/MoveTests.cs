extern alias server;
using System;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using Xunit;

public class MoveTests
{
	// A new role made on the stand-in server, in the city: the tables loaded, frames run until its map is in.
	internal static CGameWorld EnterCity(server::GameServer.StandInServer gameServer, string name)
	{
		System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
		EngineLoop.Reset();
		CGameWorld world = new GameObject("GameWorld").AddComponent<CGameWorld>();
		EngineLoop.Frame(0.05f);
		IcCommonUIManager.Instance.DeleteWindow(IcUIDefine.RESOURCE_UPDATE_PANEL);
		world.init = world.Init();
		world.UserName = name;
		world.UserPwd = "PASSWORD";
		world.ServerIp = "127.0.0.1";
		CGameWorld.SetGameOnline();
		Assert.True(world.ConnectLoginServer("127.0.0.1", gameServer.LoginPort));
		Frames(() => world.MapNet.NewPwd != 0);
		CGameWorld.GetGameHandler().CreateRole(name, 0, 0);
		Frames(() => CGameWorld.GetMap() != null && CGameWorld.GetMap().IsLoaded() && CGameWorld.FightRole().IsExist());
		// The role comes out of its entering state.
		for (int i = 0; i < 40; i++) EngineLoop.Frame(0.05f);
		return world;
	}

	internal static void Frames(Func<bool> done, string what = "not done in time")
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (!done())
		{
			Assert.True(watch.ElapsedMilliseconds < 10000, what);
			EngineLoop.Frame(0.05f);
			System.Threading.Thread.Sleep(2);
		}
	}

	// NGUI's click on the object at the path under UI Root, as a finger's, once its window has started; a
	// segment "NAME#N" is the N-th active child of that name, as in the Player's typed paths. Frames run until
	// the object is there; one that doesn't come fails with its path.
	internal static void Click(string path)
	{
		EngineLoop.Frame(0.05f);
		Transform t = null;
		Frames(() =>
		{
			t = GameObject.Find("GameWorld/UI Root").transform;
			foreach (string name in path.Split('/'))
			{
				string[] parts = name.Split('#');
				t = t == null ? null : t.Cast<Transform>().Where(c => c.gameObject.activeSelf && c.name == parts[0]).ElementAtOrDefault(parts.Length > 1 ? int.Parse(parts[1]) : 0);
			}
			return t != null;
		}, "no " + path);
		UICamera.Notify(t.gameObject, "OnClick", null);
	}

	// The fight window's auto-fight button, once the role is out of its entering state in the new map.
	internal static void AutoFight()
	{
		for (int i = 0; i < 40; i++) EngineLoop.Frame(0.05f);
		Click("fightUI/m_autoFightButton");
	}

	// A tap at the screen point of a ground point, through the touch plug-in; the frames until the role stands there.
	static void TapAndWalk(Vector3 target)
	{
		Vector3 screen = CGameWorld.GetCameraManager().mainCamera.WorldToScreenPoint(target);
		FingerGestures.Touch(0, new Vector2(screen.x, screen.y));
		IcRole role = CGameWorld.FightRole();
		Frames(() => (role.GetPosition() - target).magnitude < 0.3f);
	}

	[Fact]
	public void TapOnTheGroundWalksTheRoleThere()
	{
		using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
		{
			gameServer.Start();
			EnterCity(gameServer, "mover1");
			TapAndWalk(CGameWorld.FightRole().GetPosition() + new Vector3(4f, 0f, 3f));
		}
	}

	[Fact]
	public void DroppedConnectionsAreMadeAgainAfterTheWait()
	{
		using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
		{
			gameServer.Start();
			CGameWorld world = EnterCity(gameServer, "mover3");
			CBaseMap map = CGameWorld.GetMap();
			IcRole fighter = CGameWorld.FightRole();
			world.LoginNet.OnClose(false);
			world.MapNet.OnClose(false);
			EngineLoop.Frame(0.05f);
			Assert.True(world.IsWaitUIOpen());

			// The wait ends after its time-out and logs in again, then into the map again: the wait closes, the
			// city and the fight role are kept; the main role, which the fight role shows, gets no second object.
			Frames(() => !world.LoginNet.m_bDisconnectLogin && !world.MapNet.m_bDisconnectLogin && !world.IsWaitUIOpen());
			Frames(() => CGameWorld.FightRole().IsExist());
			EngineLoop.Frame(0.05f);
			Assert.False(CGameWorld.MainRole().IsExist());
			Assert.Same(map, CGameWorld.GetMap());
			Assert.Same(fighter, CGameWorld.FightRole());
		}
	}

	[Fact]
	public void TapOnTheElderOpensHisDialog()
	{
		using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
		{
			gameServer.Start();
			EnterCity(gameServer, "tapper1");
			// The NPC's model holds the collider that the tap hits: his task's dialog opens.
			IcRole elder = CGameWorld.GetRoleManager().GetSceneRole().Find(r => r.GetTypeId() == 4001);
			Vector3 screen = CGameWorld.GetCameraManager().mainCamera.WorldToScreenPoint(elder.GetPosition());
			FingerGestures.Touch(0, new Vector2(screen.x, screen.y));
			Frames(() => CGameWorld.GetUIManager().IsHasWindow("taskdialogpanel"));
		}
	}

	[Fact]
	public void RoleShowsItsNameAndHealthBarOverIt()
	{
		using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
		{
			gameServer.Start();
			EnterCity(gameServer, "named1");
			// The hud follows the model's m_center node: its title's rich text holds the name, beside the health bar.
			GameObject title = GameObject.Find("GameWorld/Managers/m_hudRoot/named1/title/hudTitle(Clone)");
			Assert.Contains("named1", title.GetComponent<IcRichText>().text);
			Assert.NotNull(GameObject.Find("GameWorld/Managers/m_hudRoot/named1/hpBar/HpBar(Clone)"));
		}
	}

	[Fact]
	public void SelectionPanelOfATappedPlayerCopiesTheName()
	{
		using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
		{
			gameServer.Start();
			EnterCity(gameServer, "tapper2");
			// What a tap on another player does (IcRole.OnGesture): the city's selection panel, for that role.
			IcCommonUIManager.Instance.ShowRoleFunSelection();
			IcCommonUIManager.Instance.SetNPCRole(CGameWorld.FightRole());
			EngineLoop.Frame(0.05f);
			GameObject.Find("GameWorld/UI Root/m_roleSelectedPanel(Clone)").SendMessage("CopyName");
			Assert.Equal("tapper2", ClipBoardHelp.clipBoard);
		}
	}

	[Fact]
	public void MoneyBagUsedInTheCityShowsTheCopperGained()
	{
		using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
		{
			gameServer.Start();
			EnterCity(gameServer, "spender2");
			// The city's buy window waits as a prefab, so the copper's change is shown.
			CIsContainer bag = CGameWorld.MainRole().GetBackPack();
			Assert.True(CGameWorld.GetItemManager().UseItem(bag.GetItemByIsType(EIsType.EIS_USE_MONEY).Find(o => o.QueryData().m_iID == 12001)));
			string gain = string.Format(Language.Get("AddMoney"), 100);
			Frames(() => Array.Exists(GameObject.Find("GameWorld/UI Root/messagequeue").GetComponentsInChildren<UILabel>(), l => l.text == gain));
		}
	}
}
