extern alias server;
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
}
