extern alias server;
using UnityEngine;
using Xunit;

// The grade guide's records, kept by IcUIDataManager for the role's level.
public class DataFindsTests
{
    [Fact]
    public void GradeGuideStepNewAtTheRolesLevelIsRecorded()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
        {
            gameServer.Start();
            // A new role's level 1 holds grade_guild.txt's one row, whose steps are none.
            MoveTests.EnterCity(gameServer, "guided");
            IcUIDataManager ui = CGameWorld.GetUIDataManager();
            GameObject button = new GameObject("button");
            ui.AddGradeGuide(button, Vector3.one, Grade_Type.None, 2);
            GradeGuideData data;
            Assert.True(ui.GetGradeGuide(1, Grade_Type.None, out data));
            Assert.Same(button, data.go);
            Assert.Equal(2, data.fingerId);
        }
    }
}
