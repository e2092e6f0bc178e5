extern alias server;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class GmCommandTests
{
	[Fact]
	public void MonsterWaveCommandFromAStagesChatRunsThere()
	{
		using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort(), "warden"))
		{
			gameServer.Start();
			MoveTests.EnterCity(gameServer, "warden");
			Assert.True(CGameWorld.GetSceneManager().ChangeToMapServer(1011));
			System.Predicate<IcRole> goblin = r => r.GetTypeId() == 2001 && r.IsExist();
			MoveTests.Frames(() => CGameWorld.GetMap().m_iId == 1011 && CGameWorld.GetRoleManager().GetSceneRole().FindAll(goblin).Count == 2);
			List<IcRole> wave1 = CGameWorld.GetRoleManager().GetSceneRole().FindAll(goblin);
			// The chat opens in the stage as the fight window's chat button does (IcFightUIManager.OnTriggerChatButton).
			IcCommonUIManager.Instance.ShowWindow("citychat");
			MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/citychat/m_input") != null);
			GameObject.Find("GameWorld/UI Root/citychat/m_input").GetComponent<UIInput>().text = "/cmd 3";
			// The world channel takes a line 5 s after the start.
			MoveTests.Frames(() => Time.time > 5f);
			MoveTests.Click("citychat/m_sendButton");
			MoveTests.Frames(() => IcCmdParser.instance.running);
			// Its wave 1 is the one that the stage's entry already loaded: no second one; its dialog closes after its pause.
			MoveTests.Frames(() => !IcCmdParser.instance.running);
			Assert.Empty(CGameWorld.GetRoleManager().GetSceneRole().FindAll(r => goblin(r) && !wave1.Contains(r)));
		}
	}
}
