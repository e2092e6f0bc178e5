extern alias server;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class GmCommandTests
{
	[Fact]
	public void MonsterWaveCommandSpawnsTheCitysWaveThatTheCityDidNotLoad()
	{
		using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
		{
			gameServer.Start();
			MoveTests.EnterCity(gameServer, "warden");
			Assert.DoesNotContain(CGameWorld.GetRoleManager().GetSceneRole(), r => r.GetTypeId() == 2001);
			CGameWorld.GetGameHandler().ParseText("/cmd 3");
			MoveTests.Frames(() => CGameWorld.GetRoleManager().GetSceneRole().FindAll(r => r.GetTypeId() == 2001 && r.IsExist()).Count == 2);
			// Its dialog closes after its pause and the command ends.
			MoveTests.Frames(() => !IcCmdParser.instance.running);
		}
	}
}
