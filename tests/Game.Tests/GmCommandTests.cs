extern alias server;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class GmCommandTests
{
	[Fact]
	public void MonsterWaveCommandFromAStagesChatBringsItsWave()
	{
		using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort(), "warden"))
		{
			gameServer.Start();
			MoveTests.EnterCity(gameServer, "warden");
			Assert.True(CGameWorld.GetSceneManager().ChangeToMapServer(1011));
			MoveTests.Frames(() => CGameWorld.GetMap().m_iId == 1011 && CGameWorld.GetMap().currentWave == 1);
			System.Predicate<IcRole> king = r => r.GetTypeId() == 2002 && r.IsExist();
			// The fight window's chat button opens the chat in the stage.
			MoveTests.Click("fightUI/m_chatButton");
			MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/citychat/m_input") != null);
			GameObject.Find("GameWorld/UI Root/citychat/m_input").GetComponent<UIInput>().text = "/cmd 3";
			// The world channel takes a line 5 s after the start.
			MoveTests.Frames(() => Time.time > 5f);
			MoveTests.Click("citychat/m_sendButton");
			// Its wave 2, the goblin king's, comes before the role walks into its trigger.
			MoveTests.Frames(() => CGameWorld.GetRoleManager().GetSceneRole().Exists(king));
			Assert.Equal(2, CGameWorld.GetMap().currentWave);
		}
	}
}
