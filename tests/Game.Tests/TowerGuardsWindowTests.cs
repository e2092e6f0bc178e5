extern alias server;
using System.Linq;
using UnityEngine;
using Xunit;

// The tower's windows in the orders a user clicks them, from the city's own buttons.
public class TowerGuardsWindowTests
{
    // Each click once the click gates let it through, as a user's.
    static void Click(string path)
    {
        ViewTests.ClickGates();
        MoveTests.Click(path);
    }

    static void OpenTower()
    {
        Click("cityui/m_shrinkMenu/m_buttons/7");
        Click("activitypanel/m_selButtons/4");
        Click("activitypanel/m_courageReadActivitys/1");
    }

    // A new role at level 51 in the city; the day's start (the help to the floor) opens the tower with its guards.
    static CGameWorld StartTheDay(server::GameServer.StandInServer gameServer, string name)
    {
        gameServer.Start();
        CGameWorld world = MoveTests.EnterCity(gameServer, name);
        CGameWorld.GetGameHandler().SendChat((sbyte)EMChatChannel.C_Channel_System, "/exp 13000");
        MoveTests.Frames(() => CGameWorld.MainRole().GetLevel() >= 50);
        // update.txt's switch of the courage tab, which the player's start fetches.
        IcOpActivityManager.ClearActivityUIState();
        IcOpActivityManager.AddActivityUIState(EActivityUIType.EYongQiZhiHai, 1);
        OpenTower();
        Click("messagebox/m_okButton");
        Click("arenaTowerPanel/m_pZhenUI/m_buttons/1");
        Click("arenaTowerPanel/m_pZhenUI/m_buttons/3");
        MoveTests.Frames(() => IcArenaTower.Instance.isOpen && IcArenaTower.Instance.GetNowChallengeRole() != null);
        return world;
    }

    [Fact]
    public void BackOnTheWayToAFightEndsTheWalkSoTheNextChallengeFacesTheShownGuard()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort(), "Stairs"))
        {
            StartTheDay(gameServer, "Stairs");
            IcArenaTower tower = IcArenaTower.Instance;
            IcRole left = tower.GetNowChallengeRole();
            // Challenge, then Back while the hero walks to the fight: the guards go with the tower.
            Click("arenaTowerPanel/m_pMainUI/m_buttons/4");
            Click("arenaTowerPanel/m_pMainUI/m_buttons/0");
            OpenTower();
            MoveTests.Frames(() => tower.isOpen && tower.GetNowChallengeRole() != null && tower.GetNowChallengeRole() != left);
            // The next Challenge's formation shows the guard now shown, not the one gone with the last visit.
            Click("arenaTowerPanel/m_pMainUI/m_buttons/4");
            MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/arenaTowerPanel/m_pZhenUI") != null, "no formation");
            IcModelView target = GameObject.Find("GameWorld/UI Root/arenaTowerPanel/m_pZhenUI/m_pTarServant").GetComponentInChildren<IcModelView>();
            Assert.Same(tower.GetNowChallengeRole(), target.role);
        }
    }

    [Fact]
    public void GuardsOfAnOpenAnsweredWhileTheTowerLoadsGoWithItsBack()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort(), "Loader"))
        {
            CGameWorld world = StartTheDay(gameServer, "Loader");
            IcArenaTower tower = IcArenaTower.Instance;
            Click("arenaTowerPanel/m_pMainUI/m_buttons/0");
            MoveTests.Frames(() => !tower.isOpen && GameObject.Find("GameWorld/UI Root/arenaTowerPanel") == null);
            // The city's load loads the tower's scene anew (active until it is in), and the open's
            // answer comes before it is: a frame later here, longer where the scene takes longer.
            tower.Load();
            tower.OpenArenaTower();
            NetworkTests.Pump(world, () => tower.GetNowChallengeRole() != null);
            long guard = tower.GetNowChallengeRole().GetId();
            Click("arenaTowerPanel/m_pMainUI/m_buttons/0");
            MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/arenaTowerPanel") == null);
            Assert.Null(CGameWorld.GetRoleManager().GetRole(guard));
        }
    }

    [Fact]
    public void GuardsStandOnTheirStairsAnchorsWhereverTheRoleRootIs()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort(), "Anchored"))
        {
            StartTheDay(gameServer, "Anchored");
            CGameWorld.GetSceneManager().GetRoleRoot().position = new Vector3(5f, 0f, 5f);
            IcArenaTower.Instance.SetAllMonstor(false);
            Transform anchors = CStairsCen.Instance.transform.Find("m_pNpcEndPos");
            Vector3 guard = IcArenaTower.Instance.GetNowChallengeRole().GetGameObject().transform.position;
            Assert.Contains(anchors.Cast<Transform>(), anchor => anchor.position == guard);
        }
    }

    [Fact]
    public void AGuardOfAnUnknownKindLeavesTheNextGuardInStep()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort(), "Unknown"))
        {
            StartTheDay(gameServer, "Unknown");
            IcArenaTower tower = IcArenaTower.Instance;
            MoveTests.Frames(() => IcArenaTowerPanel.Instance != null);
            // A floor's challenge and the tower's open, each answered with a guard whose kind the client's
            // tables lack (32000) before the next guard.
            CG_CmdPacket packet = new CG_CmdPacket();
            packet.BeginWrite();
            packet.WriteByte((sbyte)EToClientMsg.Msg_Succes);
            packet.WriteByte((sbyte)50);
            ArenaTests.WriteFoe(packet, 32000, "Lost", true);
            ArenaTests.WriteFoe(packet, 3001, "Next", false);
            for (int i = 2; i < IcArenaTower.MAX_ARENA_TOWER_SERVANT_NUM; i++) packet.WriteShort(0);
            packet.FromWrite2Read();
            tower.ChallengeArenaTowerRet(packet);
            Assert.Equal("Next", tower.m_pTarLeader.GetName());
            // The challenge's answer closed the tower and took its guards.
            packet.BeginWrite();
            packet.WriteByte((sbyte)1);
            packet.WriteByte((sbyte)50);
            packet.WriteByte((sbyte)2);
            ArenaTests.WriteFoe(packet, 32000, "Lost", true);
            ArenaTests.WriteFoe(packet, 3001, "Next", false);
            packet.FromWrite2Read();
            tower.OpenArenaTowerRet(packet);
            Assert.Null(tower.m_pNextRoles[0]);
            Assert.Equal("Next", tower.m_pNextRoles[1].GetName());
        }
    }

    // The day's start, then each floor's challenge won and its Next, until the hero is back on the stairs, as a
    // user climbs; what the game logged meanwhile.
    static string Climb(string name, int floors)
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort(), name))
        {
            StartTheDay(gameServer, name);
            // The hero's place on the stairs; the city's load after each fight makes the stairs anew.
            System.Func<float> z = () => CStairsCen.Instance.transform.Find("m_pStartPos").localPosition.z;
            float start = z();
            System.IO.TextWriter stdout = System.Console.Out;
            System.IO.StringWriter log = new System.IO.StringWriter();
            System.Console.SetOut(log);
            try
            {
                for (int i = 0; i < floors; i++)
                {
                    int floor = IcArenaTower.Instance.m_iNowCeng;
                    Click("arenaTowerPanel/m_pMainUI/m_buttons/4");
                    Click("arenaTowerPanel/m_pZhenUI/m_buttons/1");
                    Click("arenaTowerPanel/m_pZhenUI/m_buttons/2");
                    // The award's window once its buttons are wired (its Start, the frame after it comes).
                    MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/fightSuccessPanel") != null, "no win on floor " + floor);
                    Click("fightSuccessPanel/m_nextButton");
                    // The hero is back at the fight's spot on the next floor's stairs; its walk back ends with the climb.
                    MoveTests.Frames(() => IcArenaTower.Instance.m_iNowCeng == floor - 1 && z() < start - 1, "no return to floor " + floor);
                    MoveTests.Frames(() => z() == start, "no climb from floor " + floor);
                }
            }
            finally { System.Console.SetOut(stdout); }
            return log.ToString();
        }
    }

    [Fact]
    public void TheWalkBackFromEachFloorsFightFindsItsOwnCoroutineAndTheClimbKeepsToTheStairsAnchors()
    {
        // The seventh floor won (44) is the climb from CStairsCen's eighth and last anchor.
        string log = Climb("Climber", 7);
        Assert.DoesNotContain("NullReferenceException", log);
        Assert.DoesNotContain("IndexOutOfRangeException", log);
    }
}
