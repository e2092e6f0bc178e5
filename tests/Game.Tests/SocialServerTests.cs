extern alias server;
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Two players on one stand-in server: A (a GM account) is the game itself (CGameWorld), B raw packets through
// the client's own session and packet classes.
public class SocialServerTests : IDisposable
{
    readonly server::GameServer.StandInServer m_server = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort(), "alice", "bob");
    CGameWorld m_world;
    Raw m_bLogin;
    Raw m_bMap;
    int m_bId;

    internal class Raw : CG_TCPSession
    {
        public readonly List<CG_CmdPacket> m_got = new List<CG_CmdPacket>();

        protected override void OnReceive(CG_CmdPacket packet)
        {
            byte[] data = new byte[packet.m_nLen - packet.m_nReadOffset];
            Array.Copy(packet.GetData(), packet.m_nReadOffset, data, 0, data.Length);
            CG_CmdPacket copy = new CG_CmdPacket();
            copy.BeginRead(data, data.Length);
            m_got.Add(copy);
        }

        public void Send(params object[] fields)
        {
            CG_CmdPacket p = new CG_CmdPacket();
            p.BeginWrite();
            foreach (object f in fields)
            {
                if (f is short s) p.WriteShort(s);
                else if (f is sbyte b) p.WriteByte(b);
                else if (f is int i) p.WriteInt(i);
                else p.WriteString((string)f);
            }
            SendPacket(p);
        }

        // The next packet of the command that it gets, its read position after the command id; pump runs frames till then.
        public CG_CmdPacket Get(Action<Func<bool>> pump, short cmd, Func<CG_CmdPacket, bool> also = null)
        {
            CG_CmdPacket found = null;
            pump(() =>
            {
                Process();
                found = m_got.Find(p => { p.m_nReadOffset = 0; return p.ReadShort() == cmd && (also == null || also(p)); });
                m_got.Remove(found);
                return found != null;
            });
            return found;
        }

        // The account's role (a new one the first time) logged in through the login server at the port to the map: its
        // map session, its login session and its id.
        public static Raw Login(Action<Func<bool>> pump, int loginPort, string account, string name, out Raw login, out int id)
        {
            Raw net = login = new Raw();
            net.Connect("127.0.0.1", loginPort);
            pump(() => { net.Process(); return net.GetState() == ENetState.NET_STATE_CONNECTED; });
            net.Send((short)1001, account, "pw", (sbyte)0, (sbyte)0);
            CG_CmdPacket got = net.Get(pump, 1001);
            got.ReadSByte();
            int token = got.ReadInt();
            net.Send((short)NetCmd.MSG_ASK_LOGIN, (sbyte)C2RLoginAccount.REG_USER, (sbyte)0, name, (sbyte)1, (sbyte)0, (sbyte)0);
            net.Get(pump, CmdDefine.l2c_login_server);
            net.Send((short)NetCmd.MSG_ASK_LOGIN, (sbyte)C2RLoginAccount.CHECK_SELECT_USER, (sbyte)0);
            CG_CmdPacket hand = net.Get(pump, 1001);
            hand.ReadSByte();
            hand.ReadString();
            short mapPort = hand.ReadShort();
            id = hand.ReadInt();
            Raw map = new Raw();
            map.Connect("127.0.0.1", mapPort);
            pump(() => { map.Process(); return map.GetState() == ENetState.NET_STATE_CONNECTED; });
            map.Send(CmdDefine.c2r_login, id, account, token, 0, name);
            map.Get(pump, CmdDefine.r2c_even, p => p.ReadSByte() == (sbyte)eStaticR2CEven.eR2C_LOGIN_INIT);
            return map;
        }
    }

    public void Dispose()
    {
        m_server.Dispose();
    }

    // The next packet of the command that B gets, its read position after the command id.
    CG_CmdPacket Get(Raw raw, short cmd, Func<CG_CmdPacket, bool> also = null)
    {
        return raw.Get(done => NetworkTests.Pump(m_world, done), cmd, also);
    }

    // With the tables loaded (the boss and map lists), as the game loads them.
    void Start(bool tables = false)
    {
        m_server.Start();
        m_world = new GameObject("GameWorld").AddComponent<CGameWorld>();
        Assert.True(!tables || m_world.Init());
        CGameWorld.SetGameOnline();
        m_world.UserName = "alice";
        m_world.UserPwd = "PASSWORD";
        m_world.ServerIp = "127.0.0.1";
        Assert.True(m_world.ConnectLoginServer("127.0.0.1", m_server.LoginPort));
        NetworkTests.Pump(m_world, () => m_world.MapNet.NewPwd != 0);
        CGameWorld.GetGameHandler().CreateRole("Alice01", 0, 0);
        NetworkTests.Pump(m_world, () => CGameWorld.MainRole().GetName() == "Alice01");
        LoginB();
    }

    // B's new role, logged in to the map (or another account's, which takes B's place).
    void LoginB(string account = "bob", string name = "Bob01")
    {
        m_bMap = Raw.Login(done => NetworkTests.Pump(m_world, done), m_server.LoginPort, account, name, out m_bLogin, out m_bId);
    }

    [Fact]
    public void FriendAddedOnBothSidesAndChatRelayedByChannel()
    {
        Start();
        IcSocialityData friends = CGameWorld.GetSocialityData();
        // A asks for a name nobody has: B gets nothing. Then for B, who agrees.
        friends.SendQingQiuAdd("Nobody01", string.Empty);
        friends.SendQingQiuAdd("Bob01", string.Empty);
        CG_CmdPacket asked = Get(m_bLogin, CmdDefine.l2c_friend_command, p => p.ReadSByte() == CmdDefine.FRIEND_CMD_QINGQIU);
        int aId = asked.ReadInt();
        Assert.Equal("Alice01", asked.ReadString());
        m_bLogin.Send(CmdDefine.c2l_friend_command, CmdDefine.FRIEND_CMD_ALLOW, aId);
        CG_CmdPacket added = Get(m_bLogin, CmdDefine.l2c_friend_command, p => p.ReadSByte() == CmdDefine.FRIEND_CMD_ALLOW);
        Assert.Equal(aId, added.ReadInt());
        NetworkTests.Pump(m_world, () => friends.FindFriendByName("Bob01") != null);

        // B's world line reaches A's chat; A's whisper reaches B.
        m_bMap.Send(CmdDefine.c2r_chat, (sbyte)EMChatChannel.C_Channel_World, "hello all", (sbyte)0, string.Empty);
        NetworkTests.Pump(m_world, () => CGameWorld.GetUIManager().GetChatUIData().GetChatList().Exists(l => l.m_sender == "Bob01" && l.m_msg == "hello all"));
        CGameWorld.GetGameHandler().SendChat((sbyte)EMChatChannel.C_Channel_Whisper, "psst", "Bob01");
        CG_CmdPacket whisper = Get(m_bLogin, CmdDefine.l2c_chat, p => p.ReadSByte() == (sbyte)EMChatChannel.C_Channel_Whisper);
        Assert.Equal("Alice01", whisper.ReadString());
    }

    [Fact]
    public void TeamStartedFromThePanelCountsDownAndTakesBothIntoTheBossMap()
    {
        EngineLoop.Reset();
        Start(true);
        CGameWorld.GetSocialityData().SendQingQiuAdd("Bob01", string.Empty);
        int aId = Get(m_bLogin, CmdDefine.l2c_friend_command, p => p.ReadSByte() == CmdDefine.FRIEND_CMD_QINGQIU).ReadInt();
        m_bLogin.Send(CmdDefine.c2l_friend_command, CmdDefine.FRIEND_CMD_ALLOW, aId);
        NetworkTests.Pump(m_world, () => CGameWorld.GetSocialityData().FindFriendByName("Bob01") != null);
        // A makes the team for boss 1 from the team panel's window and invites B, who agrees.
        IcCommonUIManager.Instance.ShowWindow("teamPanel", EWindowOpenType.EWT_None);
        for (int i = 0; i < 5; i++)
        {
            EngineLoop.Frame(0.05f);
        }
        IcTeamManager team = CGameWorld.GetTeamManager();
        Assert.True(team.SendCreateFriendBigBoss(1));
        NetworkTests.Pump(m_world, () => team.GetNowBigBoss() != null);
        team.SendInviteFriendAddBigBoss(m_bId, 1);
        CG_CmdPacket invite = Get(m_bLogin, CmdDefine.l2c_friend_command, p => p.ReadSByte() == 58);
        invite.ReadSByte();
        m_bLogin.Send(CmdDefine.c2l_friend_command, (sbyte)EToServerMsg.EToServerMsg_AgreeAddFriendToBigBoss, invite.ReadInt(), invite.ReadInt());
        NetworkTests.Pump(m_world, () => team.GetNowBigBoss().m_pPlayer[1] != null);

        // A's start button counts down, then both go into map 3001 for one of the day's team fights,
        // where A sees the boss, and the fight keeps the members.
        Transform select = IcCommonUIManager.Instance.TeamManager.transform.Find("m_teamSelectUI");
        Assert.Equal("Alice01\nBob01\n", select.Find("m_members").GetComponent<UILabel>().text.Replace("\r", string.Empty));
        UICamera.Notify(select.Find("m_startButton").gameObject, "OnClick", null);
        UILabel coolDown = select.Find("m_coolDown").GetComponent<UILabel>();
        NetworkTests.Pump(m_world, () => !string.IsNullOrEmpty(coolDown.text));
        Assert.Equal(CUtil.GetFromTimeNum(3, false), coolDown.text);
        NetworkTests.Pump(m_world, () => CGameWorld.GetMap().m_iId == 3001 && CGameWorld.GetRoleManager().GetRole(2000003001) != null);
        Assert.Null(team.GetNowBigBoss());
        Assert.Equal(4, CGameWorld.MainRole().GetDoEven(CRoleDefine.SAVE_ATTR_ONEDAY_HUODONG, CRoleDefine.HUODONG_TEAM_MAP));
        Assert.Equal(new[] { "Alice01", "Bob01" }, Array.ConvertAll(CGameWorld.GetUIDataManager().m_teamRole, r => r == null ? null : r.m_szName)[..2]);
        CG_CmdPacket gone = Get(m_bMap, CmdDefine.r2c_change_scene);
        Assert.Equal((sbyte)eStaticR2CChangeScene.E_GotoWildMap, gone.ReadSByte());
        Assert.Equal(3001, gone.ReadShort());

        // The maker's own auto-fight strikes the boss there (B only looks on).
        MoveTests.Frames(() => CGameWorld.GetMap().IsLoaded() && CGameWorld.FightRole().IsExist());
        IcRole boss = CGameWorld.GetRoleManager().GetRole(2000003001);
        int hp = boss.GetValidAttr(CRoleDefine.ATTR_HP);
        MoveTests.AutoFight();
        MoveTests.Frames(() => boss.GetValidAttr(CRoleDefine.ATTR_HP) < hp);

        // B makes a team and invites A, who agrees: the activity panel's team window lists it. B's leave
        // ends it, and A's list then holds no one (not the fight's members).
        m_bLogin.Send(CmdDefine.c2l_friend_command, (sbyte)EToServerMsg.EToServerMsg_CreateFriendBigBoss, (short)1);
        CG_CmdPacket made = Get(m_bLogin, CmdDefine.l2c_even, p => p.ReadSByte() == (sbyte)eStaticL2CTeam.eL2C_CREATE_BIGBOSS_FRIEND);
        made.ReadSByte();
        made.ReadShort();
        m_bMap.Send((short)ClientMapCmd.CMC_DETAIL_INFO, (sbyte)EToServerMsg.EToServerMsg_AddFriendToBigBoss, aId, made.ReadInt(), (short)1);
        NetworkTests.Pump(m_world, () => CGameWorld.GetTeamInvit().GetInvitData() != null);
        team.SendAgreeAddFriendBigBoss();
        Func<UILabel> members = () => GameObject.Find("GameWorld/UI Root/activitypanel/m_activityParent/m_teamPrefab(Clone)/m_teamSelectUI/m_members")?.GetComponent<UILabel>();
        MoveTests.Frames(() => members()?.text.Replace("\r", string.Empty) == "Bob01\nAlice01\n");
        m_bLogin.Send(CmdDefine.c2l_friend_command, (sbyte)EToServerMsg.EToServerMsg_RemoveBigBoss);
        NetworkTests.Pump(m_world, () => team.GetNowBigBoss() == null);
        Assert.Equal(string.Empty, members().text);
    }

    [Fact]
    public void TeamEndedByItsMakerInTheCountdownLeavesTheNextTeamFreeToLeave()
    {
        EngineLoop.Reset();
        Start(true);
        // B's quick team for boss 1, which A joins; B's start locks it, then B's leave ends it for A.
        m_bLogin.Send(CmdDefine.c2l_friend_command, (sbyte)EToServerMsg.EToServerMsg_AddBigBoss, (short)1, 0);
        Get(m_bLogin, CmdDefine.l2c_even, p => p.ReadSByte() == (sbyte)eStaticL2CTeam.eL2C_BIGBOSS_BAOMING_RET);
        IcTeamManager team = CGameWorld.GetTeamManager();
        Assert.True(team.SendAddBigBoss(1));
        NetworkTests.Pump(m_world, () => team.GetNowBigBoss() != null);
        m_bLogin.Send(CmdDefine.c2l_friend_command, (sbyte)EToServerMsg.EToServerMsg_LockBigBossFighting, (sbyte)1);
        Get(m_bLogin, CmdDefine.l2c_even, p => p.ReadSByte() == (sbyte)eStaticL2CTeam.eL2C_BIGBOSS_LOCK_RET);
        m_bLogin.Send(CmdDefine.c2l_friend_command, (sbyte)EToServerMsg.EToServerMsg_RemoveBigBoss);
        NetworkTests.Pump(m_world, () => team.GetNowBigBoss() == null);
        // A's own next team is left as any unlocked one.
        Assert.True(team.SendCreateFriendBigBoss(1));
        NetworkTests.Pump(m_world, () => team.GetNowBigBoss() != null);
        Assert.True(team.SendLeaveBigBoss());
        NetworkTests.Pump(m_world, () => team.GetNowBigBoss() == null);
    }

    // A enters the city, as a player does, and B, asked by A, agrees: A's id.
    int EnterCityFriendOfB()
    {
        m_server.Start();
        m_world = MoveTests.EnterCity(m_server, "Alice01");
        LoginB();
        CGameWorld.GetSocialityData().SendQingQiuAdd("Bob01", string.Empty);
        int aId = Get(m_bLogin, CmdDefine.l2c_friend_command, p => p.ReadSByte() == CmdDefine.FRIEND_CMD_QINGQIU).ReadInt();
        m_bLogin.Send(CmdDefine.c2l_friend_command, CmdDefine.FRIEND_CMD_ALLOW, aId);
        NetworkTests.Pump(m_world, () => CGameWorld.GetSocialityData().FindFriendByName("Bob01") != null);
        return aId;
    }

    [Fact]
    public void StaminaGivenAndClaimedInTheFriendWindowAndTheBlacklistRowGivesTheFriendBack()
    {
        int aId = EnterCityFriendOfB();
        IcSocialityData friends = CGameWorld.GetSocialityData();
        // The city's social button opens the window, the friend's info hidden.
        MoveTests.Click("cityui/m_shrinkMenu/m_buttons/8");
        Func<string, GameObject> find = path => GameObject.Find("GameWorld/UI Root/socialitypanel/" + path);
        Assert.Null(find("m_FriendInfoUi"));

        // A's row gives B stamina: B is told (43), A's row and count change; the row hides its blacklist button.
        MoveTests.Click("socialitypanel/m_allButtons/0");
        GameObject row = null;
        MoveTests.Frames(() => (row = find("m_myFriendpanel/m_friendPrefab(Clone)")) != null);
        Assert.False(row.transform.Find("m_removeBlackListButton").gameObject.activeSelf);
        MoveTests.Click("socialitypanel/m_myFriendpanel/m_friendPrefab(Clone)/m_SendTiLi");
        Assert.Equal(aId, Get(m_bLogin, CmdDefine.l2c_friend_command, p => p.ReadSByte() == CmdDefine.FRINED_CMD_ADD_TILI_BEI).ReadInt());
        MoveTests.Frames(() => find("m_sendFriendTiLiNum").GetComponent<UILabel>().text == string.Format(Language.Get("TextTipAddTiLi"), 9));

        // B gives A stamina, which A's stamina tab claims: 5 more, 2 claims left today.
        m_bLogin.Send(CmdDefine.c2l_friend_command, CmdDefine.FRINED_CMD_ADD_TILI, aId);
        MoveTests.Frames(() => friends.IsFriendMsgByType(CmdDefine.FRINED_CMD_ADD_TILI_BEI));
        int stamina = CGameWorld.MainRole().GetSaveAttr(CRoleDefine.SAVE_ATTR_TILI);
        MoveTests.Click("socialitypanel/m_allButtons/2");
        MoveTests.Click("socialitypanel/m_acceptTiLiPanel/m_friendPrefab(Clone)/m_SendGetTiLi");
        MoveTests.Frames(() => CGameWorld.MainRole().GetSaveAttr(CRoleDefine.SAVE_ATTR_TILI) == stamina + 5 && find("m_shengYuLingQuNum").GetComponent<UILabel>().text == string.Format(Language.Get("FormatDaySruplusGet"), 2));

        // The friend's info blacklists B; the blacklist row's button takes B off, and the friendship ends on both sides.
        MoveTests.Click("socialitypanel/m_allButtons/0");
        MoveTests.Click("socialitypanel/m_myFriendpanel/m_friendPrefab(Clone)/m_JiaoLiu");
        MoveTests.Click("socialitypanel/m_FriendInfoUi/m_InfoAddBlackList");
        MoveTests.Frames(() => friends.GetFriendList(false).Count == 1);
        Assert.Null(find("m_FriendInfoUi"));
        MoveTests.Click("socialitypanel/m_allButtons/3");
        MoveTests.Click("socialitypanel/m_blacklistPanel/m_friendPrefab(Clone)/m_removeBlackListButton");
        Assert.Equal(aId, Get(m_bLogin, CmdDefine.l2c_friend_command, p => p.ReadSByte() == CmdDefine.FRIEND_CMD_DELETE).ReadInt());
        MoveTests.Frames(() => find("m_friendNum").GetComponent<UILabel>().text == string.Format("{0}:\n{1}/{2}", Language.Get("TextFriendBlackNum"), 0, 10));
        Assert.Null(friends.FindFriendByName("Bob01"));
    }

    [Fact]
    public void StaminaGivenToAFriendWhoseGiftWaitsLeavesThatGiftToClaim()
    {
        int aId = EnterCityFriendOfB();
        IcSocialityData friends = CGameWorld.GetSocialityData();
        // B gives A stamina; A, the gift unclaimed, gives B stamina from the friend's row.
        m_bLogin.Send(CmdDefine.c2l_friend_command, CmdDefine.FRINED_CMD_ADD_TILI, aId);
        MoveTests.Frames(() => friends.IsFriendMsgByType(CmdDefine.FRINED_CMD_ADD_TILI_BEI));
        MoveTests.Click("cityui/m_shrinkMenu/m_buttons/8");
        MoveTests.Click("socialitypanel/m_allButtons/0");
        MoveTests.Click("socialitypanel/m_myFriendpanel/m_friendPrefab(Clone)/m_SendTiLi");
        Get(m_bLogin, CmdDefine.l2c_friend_command, p => p.ReadSByte() == CmdDefine.FRINED_CMD_ADD_TILI_BEI);
        MoveTests.Frames(() => friends.m_iAddTiLiNum == 1);

        // B's gift is still claimed on the stamina tab.
        int stamina = CGameWorld.MainRole().GetSaveAttr(CRoleDefine.SAVE_ATTR_TILI);
        MoveTests.Click("socialitypanel/m_allButtons/2");
        MoveTests.Click("socialitypanel/m_acceptTiLiPanel/m_friendPrefab(Clone)/m_SendGetTiLi");
        MoveTests.Frames(() => CGameWorld.MainRole().GetSaveAttr(CRoleDefine.SAVE_ATTR_TILI) == stamina + 5);
    }

    [Fact]
    public void GiftWaitingForAFriendDeletedIsGoneAtItsNextLoginWhereANewRequestShows()
    {
        int aId = EnterCityFriendOfB();
        IcSocialityData friends = CGameWorld.GetSocialityData();
        // B gives A stamina; A deletes B from the friend's info, unclaimed.
        m_bLogin.Send(CmdDefine.c2l_friend_command, CmdDefine.FRINED_CMD_ADD_TILI, aId);
        MoveTests.Frames(() => friends.IsFriendMsgByType(CmdDefine.FRINED_CMD_ADD_TILI_BEI));
        MoveTests.Click("cityui/m_shrinkMenu/m_buttons/8");
        MoveTests.Click("socialitypanel/m_allButtons/0");
        MoveTests.Click("socialitypanel/m_myFriendpanel/m_friendPrefab(Clone)/m_JiaoLiu");
        MoveTests.Click("socialitypanel/m_FriendInfoUi/m_InfoDelete");
        MoveTests.Frames(() => friends.FindFriendByName("Bob01") == null);

        // A's next login brings no gift, and B's new request shows.
        m_world.LoginNet.OnClose(false);
        m_world.MapNet.OnClose(false);
        EngineLoop.Reset();
        m_world = NetworkTests.Connect(m_server, "Alice01");
        Assert.True(CGameWorld.GetGameHandler().SelectRole(0));
        MoveTests.Frames(() => CGameWorld.GetMap() != null && CGameWorld.GetMap().IsLoaded() && CGameWorld.FightRole().IsExist());
        friends = CGameWorld.GetSocialityData();
        m_bLogin.Send(CmdDefine.c2l_friend_command, CmdDefine.FRIEND_CMD_QINGQIU, 0, string.Empty, "Alice01");
        MoveTests.Frames(() => friends.IsFriendMsgByType(EFriendMsgType.FriendMsg_UnDo));
        Assert.False(friends.IsFriendMsgByType(CmdDefine.FRINED_CMD_ADD_TILI_BEI));
    }

    [Fact]
    public void AnothersWalkLeavesEveryHitPointBarFull()
    {
        m_server.Start();
        m_world = MoveTests.EnterCity(m_server, "Alice01");
        LoginB();
        Func<string, UISlider> bar = name => GameObject.Find("GameWorld/Managers/m_hudRoot/" + name + "/hpBar/HpBar(Clone)")?.GetComponent<UISlider>();
        MoveTests.Frames(() => bar("Bob01") != null);
        IcRole bob = CGameWorld.GetRoleManager().GetRole(m_bId);
        Vector3 from = bob.GetPosition();
        m_bMap.Send((short)CS_Command.CMD_CS_VISIT, (short)(bob.m_serverPositionX + 4), (short)bob.m_serverPositionZ);
        MoveTests.Frames(() => bob.GetPosition() != from);
        Assert.Equal(1f, bar("Alice01").sliderValue);
        Assert.Equal(1f, bar("Bob01").sliderValue);
    }

    [Fact]
    public void TappedPlayerBlockedFromTheSelectionPanelIsConfirmedOnceAsBlocked()
    {
        m_server.Start();
        m_world = MoveTests.EnterCity(m_server, "Alice01");
        LoginB();
        IcRole bob = null;
        MoveTests.Frames(() => (bob = CGameWorld.GetRoleManager().GetRole(m_bId)) != null);
        // What a tap on B does, then the panel's block button: the server's reply confirms it, with no copy notice.
        IcCommonUIManager.Instance.ShowRoleFunSelection();
        IcCommonUIManager.Instance.SetNPCRole(bob);
        EngineLoop.Frame(0.05f);
        GameObject.Find("GameWorld/UI Root/m_roleSelectedPanel(Clone)").SendMessage("PingBi");
        Func<string[]> shown = () => Array.ConvertAll(GameObject.Find("GameWorld/UI Root/messagequeue").GetComponentsInChildren<UILabel>(), l => l.text);
        MoveTests.Frames(() => Array.IndexOf(shown(), string.Format(Language.Get("FormatAddBackFriendOk"), "Bob01")) >= 0);
        Assert.DoesNotContain(string.Format(Language.Get("FormatIsCopy"), "Bob01"), shown());
    }

    [Fact]
    public void OthersSeeTheRolesGuildAndTheTitleItWears()
    {
        m_server.Start();
        m_world = MoveTests.EnterCity(m_server, "Alice01");
        LoginB();
        // B makes its guild, earns the kill task's title (its tasks' packets as the task window's) and wears it.
        m_bMap.Send((short)ClientMsgType.Cmd_GuildCreate, (sbyte)ClientGuildCreateCmdType.GuildCreateCmdType_Req, "Knights", "Ours", (sbyte)0);
        m_bMap.Send(CmdDefine.c2r_run_script, (sbyte)3, 4001, (short)1);
        m_bMap.Send(CmdDefine.c2r_run_script, (sbyte)4, (sbyte)1, 4002, (short)1);
        m_bMap.Send(CmdDefine.c2r_run_script, (sbyte)3, 4002, (short)2);
        for (int i = 0; i < 2; i++)
        {
            m_bMap.Send((short)NetCmd.MSG_FIGHT_ORDER, (sbyte)C2SFightOrder.C2S_DUNGEON_CLEAR_MONSTER, (short)1011, (sbyte)0, (short)2001, (short)0, (short)0);
        }
        m_bMap.Send(CmdDefine.c2r_run_script, (sbyte)4, (sbyte)1, 4002, (short)2);
        Get(m_bMap, CmdDefine.r2c_even, p => p.ReadSByte() == (sbyte)eStaticR2CEven.eR2C_ADD_TITLE);
        m_bLogin.Send(CmdDefine.c2l_even, (sbyte)TarCommonMsg.TAR_COMMON_MSG.COMMON_MSG_USE_CHENGHAO, (short)1);

        // A sees the title put on over B; seen again (after A's dropped connection), B shows its guild too.
        Func<string> hud = () => GameObject.Find("GameWorld/Managers/m_hudRoot/Bob01/title/hudTitle(Clone)")?.GetComponent<IcRichText>().text;
        MoveTests.Frames(() => hud()?.StartsWith("#f1\n") == true);
        m_world.LoginNet.OnClose(false);
        m_world.MapNet.OnClose(false);
        MoveTests.Frames(() => hud()?.StartsWith("#f1\n") == true && hud().Contains("Knights"));
    }

    [Fact]
    public void SecondGuildCreatedRefusesItsNameAndTakesAMemberTheLeaderAllows()
    {
        Start();
        // B makes the server's first guild; A's is the second, which C asks to join in B's place.
        m_bMap.Send((short)ClientMsgType.Cmd_GuildCreate, (sbyte)ClientGuildCreateCmdType.GuildCreateCmdType_Req, "Lions", "Ours", (sbyte)0);
        Get(m_bLogin, CmdDefine.l2c_guild_command, p => p.ReadSByte() == (sbyte)eStaticL2CGuild.eL2C_GuildListRet);
        // A: the name checked, then created from the info kept for it.
        stGuildCreateInfo info = stGuildCreateInfo.Default;
        info.strName = "Knights";
        CGameWorld.GetUIDataManager().GuildCreateInfo = info;
        IcGuildDataManage guilds = CGameWorld.GetGuildDataManage();
        Assert.True(guilds.Load());
        guilds.CheckGuildName(CGameWorld.MainRole().m_iDataId, "Knights");
        NetworkTests.Pump(m_world, () => CGameWorld.MainRole().m_iGuildId > 0);
        LoginB("carol", "Carol01");

        m_bLogin.Send(CmdDefine.c2l_guild_command, (sbyte)ClientGuildCmdType.GuildCmdType_DetermineNameReq, m_bId, "Knights");
        Assert.Equal(0, Get(m_bLogin, CmdDefine.l2c_guild_command, p => p.ReadSByte() == (sbyte)eStaticL2CGuild.eL2C_CreateGuildRet).ReadSByte());

        // C asks to join; A allows from the request list.
        m_bLogin.Send(CmdDefine.c2l_guild_command, (sbyte)ClientGuildCmdType.GuildCmdType_AddMe_Request, CGameWorld.MainRole().m_iGuildId);
        NetworkTests.Pump(m_world, () => CGameWorld.GetUIDataManager().IsHasGuildRequestMsg);
        guilds.LookRequestList();
        NetworkTests.Pump(m_world, () => guilds.GetGuildRequestList().Count == 1);
        guilds.RequestAllowAddGuild(guilds.GetGuildRequestList()[0]);
        Get(m_bMap, CmdDefine.r2c_guild_command, p => p.ReadSByte() == (sbyte)eStaticR2CGuild.eR2C_UpdateGuildId);
        guilds.LookAllMember();
        NetworkTests.Pump(m_world, () => guilds.GetGuildMemberList().Count == 2);
    }

    [Fact]
    public void JoinedMembersGuildWindowShowsTheGuildsNameAndTheMembersContributions()
    {
        EngineLoop.Reset();
        Start(true);
        // B makes the guild; A asks to join from the guild window's row, and B allows.
        m_bMap.Send((short)ClientMsgType.Cmd_GuildCreate, (sbyte)ClientGuildCreateCmdType.GuildCreateCmdType_Req, "Knights", "Ours", (sbyte)0);
        Get(m_bLogin, CmdDefine.l2c_guild_command, p => p.ReadSByte() == (sbyte)eStaticL2CGuild.eL2C_GuildListRet);
        IcCommonUIManager.Instance.ShowWindow("guildpanel", EWindowOpenType.EWT_None);
        string join = "guildpanel/m_guildList/m_guildItem(Clone)/m_joinButton";
        MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/" + join) != null);
        MoveTests.Click(join);
        Get(m_bLogin, CmdDefine.l2c_guild_command, p => p.ReadSByte() == (sbyte)eStaticL2CGuild.eR2C_NOTICE_NEW_REQUIST);
        m_bLogin.Send(CmdDefine.c2l_guild_command, (sbyte)ClientGuildCmdType.GuildCmdType_AddMe_ALLOW, CGameWorld.MainRole().m_iDataId);
        MoveTests.Frames(() => CGameWorld.MainRole().m_iGuildId > 0);

        // A's own guild window shows the guild's name; after A's 30 gems the member rows end in each one's contribution.
        IcCommonUIManager.Instance.DeleteWindow("guildpanel");
        IcCommonUIManager.Instance.ShowWindow("myguildpanel", EWindowOpenType.EWT_None);
        MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/myguildpanel/m_guildName") != null);
        EngineLoop.Frame(0.05f);
        Assert.Equal("Knights", GameObject.Find("GameWorld/UI Root/myguildpanel/m_guildName").GetComponent<UILabel>().text);
        MoveTests.Click("myguildpanel/m_allButtons/3");
        string give = "myguildpanel/m_levelTwoParent/3(Clone)/m_juanXianButtons/1";
        MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/" + give) != null);
        MoveTests.Click(give);
        MoveTests.Frames(() => CGameWorld.MainRole().GetSaveAttr((int)EPrototypeAttribute.ePA_CorpsContribution) == 30);
        MoveTests.Click("myguildpanel/m_allButtons/5");
        UILabel[] rows = null;
        MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/myguildpanel/m_levelTwoParent/5(Clone)/m_memberParent") != null
            && (rows = GameObject.Find("GameWorld/UI Root/myguildpanel/m_levelTwoParent/5(Clone)/m_memberParent").GetComponentsInChildren<UILabel>()).Length == 2);
        Assert.Equal(new[] { "Lv.1 Bob01 会长 0", "Lv.1 Alice01 成员 30" }, Array.ConvertAll(rows, l => l.text));
    }

    [Fact]
    public void DonationRefusedWithoutTheMoneyAndTakenWithIt()
    {
        Start();
        stGuildCreateInfo info = stGuildCreateInfo.Default;
        info.strName = "Knights";
        CGameWorld.GetUIDataManager().GuildCreateInfo = info;
        CGameWorld.GetGuildDataManage().CheckGuildName(CGameWorld.MainRole().m_iDataId, "Knights");
        NetworkTests.Pump(m_world, () => CGameWorld.MainRole().m_iGuildId > 0);
        IcPlayer me = CGameWorld.MainRole();
        int copper = me.GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI);
        int gems = me.GetVipMoney();
        // 100000 copper asked of a new role: refused; then 30 gems, taken for 30 contribution.
        CGameWorld.GetGuildDataManage().AddGuildRes(0);
        CGameWorld.GetGuildDataManage().AddGuildRes(1);
        NetworkTests.Pump(m_world, () => me.GetSaveAttr((int)EPrototypeAttribute.ePA_CorpsContribution) == 30);
        Assert.Equal(copper, me.GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI));
        Assert.Equal(gems - 30, me.GetVipMoney());
    }

    [Fact]
    public void RankingListsBothRolesAndLookSendsTheLookedAtRole()
    {
        Start();
        m_bLogin.Send(CmdDefine.c2l_rank, (sbyte)IcRankingPanelManage.PAIHANG_LVL);
        CG_CmdPacket rank = Get(m_bLogin, CmdDefine.l2c_even, p => p.ReadSByte() == (sbyte)eStaticL2CTeam.eRetPaiHang);
        rank.ReadSByte();
        Assert.Equal(2, rank.ReadInt());
        Assert.Equal(2, rank.ReadShort());
        List<CRankData> ranked = new List<CRankData> { new CRankData(), new CRankData() };
        ranked.ForEach(r => r.ReadInfo(rank));
        Assert.Equal(new[] { "Alice01", "Bob01" }, ranked.ConvertAll(r => r.m_szName));

        m_bMap.Send(CmdDefine.c2r_even, CmdDefine.CSL_EVEN_LOOK_PLAYER, CGameWorld.MainRole().m_iDataId);
        CG_CmdPacket look = Get(m_bMap, CmdDefine.r2c_even, p => p.ReadSByte() == (sbyte)eStaticR2CEven.eR2C_LOOK_PlAYER);
        Assert.Equal(CGameWorld.MainRole().m_iDataId, look.ReadInt());
        Assert.Equal(CGameWorld.MainRole().GetTypeId(), look.ReadShort());
        Assert.Equal("Alice01", look.ReadString());
    }

    [Fact]
    public void ChatOpenedFromTheFriendPanelWhispersToTheFriend()
    {
        // An earlier test's world would keep IcCommonUIManager.Instance, and this world's UI root would go.
        EngineLoop.Reset();
        m_world = new GameObject("GameWorld").AddComponent<CGameWorld>();
        EngineLoop.Frame(0.05f);
        IcCommonUIManager ui = IcCommonUIManager.Instance;
        // A window opened stays registered for the server's replies.
        ui.ShowWindow("socialitypanel", EWindowOpenType.EWT_None);
        EngineLoop.Frame(0.05f);
        Assert.NotNull(ui.SocialityPanelManage);
        // As the friend panel's whisper: the chat shown, then its target set.
        ui.ShowWindow("citychat", EWindowOpenType.EWT_None, false);
        ui.gotoTarget = EMaterialDefault.EMD_ChatPrivate;
        CGameWorld.GetUIDataManager().PrivateRoleName = "Bob01";
        for (int i = 0; i < 20 && ui.ChatUIManage == null; i++)
        {
            EngineLoop.Frame(0.05f);
        }
        EngineLoop.Frame(0.05f);
        Assert.Equal("Bob01", ui.ChatUIManage.targetName);
        Assert.Equal((int)EMChatChannel.C_Channel_Whisper, ui.ChatUIManage.CurrentChannel);
    }

    [Fact]
    public void RoleGoneIntoAStageLeavesTheOthersCityTillItsReturn()
    {
        EngineLoop.Reset();
        Start(true);
        // A sees B in the city; B's stage entry (IcSceneManager's request) takes B out of it, B's leave brings B back.
        string hud = "GameWorld/Managers/m_hudRoot/Bob01";
        MoveTests.Frames(() => GameObject.Find(hud) != null);
        m_bMap.Send(CmdDefine.c2r_dungeon, (sbyte)2, (short)1011);
        MoveTests.Frames(() => GameObject.Find(hud) == null);
        m_bMap.Send(CmdDefine.c2r_dungeon, (sbyte)4);
        MoveTests.Frames(() => GameObject.Find(hud) != null);
    }

    [Fact]
    public void RoleInTheExpeditionGetsNoWalkOfTheCityAndSeesItsWalkerBackThere()
    {
        EngineLoop.Reset();
        Start(true);
        IcRole b = null;
        MoveTests.Frames(() => (b = CGameWorld.GetRoleManager().GetRole(m_bId)) != null);
        System.IO.TextWriter stdout = Console.Out;
        System.IO.StringWriter log = new System.IO.StringWriter();
        Console.SetOut(log);
        try
        {
            // A takes the expedition's map (its select window's request); B walks in the city, its chat line after.
            CGameWorld.GetSceneManager().ChangeToClientMap(2201, true, false);
            MoveTests.Frames(() => CGameWorld.GetMap().m_iId == 2201);
            m_bMap.Send((short)CS_Command.CMD_CS_VISIT, (short)20, (short)30);
            m_bMap.Send(CmdDefine.c2r_chat, (sbyte)EMChatChannel.C_Channel_World, "walked", (sbyte)0, string.Empty);
            Get(m_bLogin, CmdDefine.l2c_chat);
            // Back in the city (the fight window's return), A sees B where it went.
            CGameWorld.GetSceneManager().ReturnToCity();
            MoveTests.Frames(() => (b = CGameWorld.GetRoleManager().GetRole(m_bId)) != null && b.m_serverPositionX == 20);
        }
        finally { Console.SetOut(stdout); }
        Assert.DoesNotContain("net_r2c_snapshot failed", log.ToString());
    }

    // The click on an object that a reply has just made, once its scripts have started.
    static void ClickStarted(string path)
    {
        MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/" + System.Text.RegularExpressions.Regex.Replace(path, "#[0-9]+", string.Empty)) != null);
        MoveTests.Click(path);
    }

    // A's guild, which B joins; the mercenaries (and the expedition) open, as update.txt's yongbing (yongchuanlianyu) opens them.
    void MakeGuildAndTakeB()
    {
        IcOpActivityManager.ClearActivityUIState();
        IcOpActivityManager.AddActivityUIState(EActivityUIType.EGuildMecenary, 1);
        IcOpActivityManager.AddActivityUIState(EActivityUIType.EYongChuangLianYu, 1);
        stGuildCreateInfo info = stGuildCreateInfo.Default;
        info.strName = "Knights";
        CGameWorld.GetUIDataManager().GuildCreateInfo = info;
        IcGuildDataManage guilds = CGameWorld.GetGuildDataManage();
        guilds.CheckGuildName(CGameWorld.MainRole().m_iDataId, "Knights");
        NetworkTests.Pump(m_world, () => CGameWorld.MainRole().m_iGuildId > 0);
        m_bLogin.Send(CmdDefine.c2l_guild_command, (sbyte)ClientGuildCmdType.GuildCmdType_AddMe_Request, CGameWorld.MainRole().m_iGuildId);
        NetworkTests.Pump(m_world, () => CGameWorld.GetUIDataManager().IsHasGuildRequestMsg);
        guilds.LookRequestList();
        NetworkTests.Pump(m_world, () => guilds.GetGuildRequestList().Count == 1);
        guilds.RequestAllowAddGuild(guilds.GetGuildRequestList()[0]);
        Get(m_bMap, CmdDefine.r2c_guild_command, p => p.ReadSByte() == (sbyte)eStaticR2CGuild.eR2C_UpdateGuildId);
    }

    [Fact]
    public void ServantLentInTheGuildsMercenaryPanelIsListedAtTheMembersNextLogin()
    {
        EngineLoop.Reset();
        Start(true);
        IcPlayer me = CGameWorld.MainRole();
        MakeGuildAndTakeB();
        CGameWorld.GetRoleManager().SendAddServant(3001);
        MoveTests.Frames(() => me.FindServantByTypeId(3001) != null);
        // The guild window's 佣兵 opens its panel, whose add button lists the servants (the born one first,
        // refused in the formation); the recruit's row, then the message box, lends it.
        IcCommonUIManager.Instance.ShowWindow("myguildpanel", EWindowOpenType.EWT_None);
        MoveTests.Click("myguildpanel/m_allButtons/0");
        string panel = "myguildpanel/m_levelTwoParent/0(Clone)/";
        ClickStarted(panel + "m_addButton");
        ClickStarted(panel + "m_selectServantParent/m_selectServantPrefab(Clone)/m_list/m_templateList(Clone)#1/m_button");
        ClickStarted("messagebox/m_okButton");
        MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/" + panel + "m_yongBingParent/m_templateSlot(Clone)") != null);

        // The next login of the guild's member gets its guild's mercenaries and waits for nothing more.
        EngineLoop.Reset();
        CGameWorld world = NetworkTests.Connect(m_server, "alice");
        Assert.True(CGameWorld.GetGameHandler().SelectRole(0));
        // Its waits (and the city's own look at the guild city, from 20:00) are answered, not ended by the wait's 15 s.
        float login = Time.time;
        MoveTests.Frames(() => CGameWorld.GetGuildDataManage().GetmyAllMecenary().Count == 1 && CGameWorld.GetGuildDataManage().XinYangCityInfo != null && !world.IsWaitUIOpen());
        Assert.Single(CGameWorld.GetGuildDataManage().GetAllMecenary());
        Assert.True(Time.time - login < 15f);
    }

    [Fact]
    public void MercenaryHiredForTheExpeditionPaysItsFeeToTheLender()
    {
        EngineLoop.Reset();
        Start(true);
        IcPlayer me = CGameWorld.MainRole();
        int lent = LendBsRecruitAndRaiseA();

        // The expedition's stage 1, its mercenary button and the guild's row: the fee (twice its power, 480)
        // is more than A's copper, refused; with the level awards' copper it is hired and paid to B.
        string yuanZheng = "activitypanel/m_activityParent/m_yuanZhengPrefab(Clone)/";
        Action hire = () =>
        {
            IcCommonUIManager.Instance.ShowWindow("activitypanel", EWindowOpenType.EWT_None);
            ViewTests.ClickGates();
            MoveTests.Click("activitypanel/m_fuMoActivitys/2");
            MoveTests.Click(yuanZheng + "m_lvls/0");
            MoveTests.Click(yuanZheng + "m_lvlDetail/m_chuZhengButton");
            MoveTests.Click(yuanZheng + "m_selectUI/m_yongBingButton");
            ClickStarted(yuanZheng + "m_selectUI/m_selectServantParent/m_selectServantPrefab(Clone)/m_list/m_templateList(Clone)/m_button");
            ClickStarted("messagebox/m_okButton");
        };
        hire();
        MoveTests.Frames(() => Array.Exists(GameObject.Find("GameWorld/UI Root/messagequeue").GetComponentsInChildren<UILabel>(), l => l.text == "金币不足"));
        IcCommonUIManager.Instance.DeleteWindow("activitypanel");
        TakeLevelAwards();
        hire();
        MoveTests.Frames(() => CGameWorld.GetGuildDataManage().m_pYuanZhengMecenary != null);
        Assert.Equal(lent * 1000 + 100, me.GetSaveAttr(CRoleDefine.SAVE_ATTR_MECENARY_INFO));
        Assert.Equal(9250 - 960, me.GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI));
        // B's copper with the fee.
        Get(m_bMap, CmdDefine.r2c_even, p => p.ReadSByte() == (sbyte)eStaticR2CEven.eR2C_UPDATE_EXSAVE_VALUE && p.ReadSByte() == 0 && p.ReadInt() == 150 + 960);
    }

    [Fact]
    public void MercenaryHiredForTheHeroTrialJoinsItsFighters()
    {
        EngineLoop.Reset();
        Start(true);
        IcPlayer me = CGameWorld.MainRole();
        int lent = LendBsRecruitAndRaiseA();
        // The level awards' copper for the fee (twice its power, 480), on a Monday (the trial's day).
        TakeLevelAwards();
        System.DateTime monday = System.DateTime.Today.AddDays((8 - (int)System.DateTime.Today.DayOfWeek) % 7).AddHours(12);
        m_world.serverTime = (int)new System.DateTimeOffset(monday).ToUnixTimeSeconds();
        string hero = "activitypanel/m_activityParent/m_tieXuePrefab(Clone)/";
        // The hero trial's select window: its mercenary button, the guild's row and the message box hire it
        // for the trial (save value 34).
        IcCommonUIManager.Instance.ShowWindow("activitypanel", EWindowOpenType.EWT_None);
        MoveTests.Click("activitypanel/m_selButtons/2");
        MoveTests.Click("activitypanel/m_shiLianActivitys/0");
        ViewTests.ClickGates();
        MoveTests.Click(hero + "m_chuZhengButton");
        MoveTests.Click(hero + "m_selectUI/m_yongBingButton");
        ClickStarted(hero + "m_selectUI/m_selectServantParent/m_selectServantPrefab(Clone)/m_list/m_templateList(Clone)/m_button");
        ClickStarted("messagebox/m_okButton");
        MoveTests.Frames(() => CGameWorld.GetGuildDataManage().m_pShiLianMecenary != null);
        Assert.Equal(lent, me.GetSaveAttr(CRoleDefine.SAVE_ATTR_MECENARY_SHILIAN));
        // It stands among the select window's fighters.
        MoveTests.Frames(() => System.Array.Exists(GameObject.Find("GameWorld/UI Root/" + hero + "m_selectUI/m_yzServants").GetComponentsInChildren<UILabel>(), l => l.text == CGameWorld.GetGuildDataManage().m_pShiLianMecenary.GetName()));
    }

    // A's guild, which B joins; B's recruit, in B's formation for the GM's exp to level 20, lent to the guild;
    // A at level 50 (its look at the guild city answered). The lent servant's id.
    int LendBsRecruitAndRaiseA()
    {
        MakeGuildAndTakeB();
        m_bMap.Send(CmdDefine.c2r_pet_command, (sbyte)32, (short)3001);
        CG_CmdPacket recruited = Get(m_bMap, CmdDefine.r2c_pet_command, p => p.ReadSByte() == (sbyte)eStaticR2CInteractiveType.eD2C_ZhaoHuan_Ret);
        recruited.ReadSByte();
        int lent = recruited.ReadInt();
        m_bMap.Send(CmdDefine.c2r_pet_command, (sbyte)EPlayerCmd.EPlayerCmd_ZhenServant, lent, (sbyte)-1);
        m_bMap.Send(CmdDefine.c2r_chat, (sbyte)EMChatChannel.C_Channel_System, "/exp 2000", (sbyte)0, string.Empty);
        m_bMap.Send((short)ClientMsgType.Cmd_GuildCreate, (sbyte)ClientGuildCreateCmdType.MecenaryCmdType_AddMy, lent);
        Assert.Equal(0, Get(m_bLogin, CmdDefine.l2c_guild_command, p => p.ReadSByte() == (sbyte)eStaticL2CGuild.eL2C_RetBuyMecenaryRet).ReadSByte());
        CGameWorld.GetGameHandler().SendChat((sbyte)EMChatChannel.C_Channel_System, "/exp 13000");
        MoveTests.Frames(() => CGameWorld.MainRole().GetLevel() >= 50 && CityLookAnswered());
        return lent;
    }

    // The level awards' window takes the 50 levels' awards: A's copper 9250.
    static void TakeLevelAwards()
    {
        IcCommonUIManager.Instance.ShowWindow("libaopanel", EWindowOpenType.EWT_None);
        IcLibaoPanelManager awards = null;
        MoveTests.Frames(() => (awards = UnityEngine.Object.FindObjectOfType<IcLibaoPanelManager>()) != null);
        for (short i = 0; i <= 12; i++)
        {
            awards.SendGetLvlAward(i);
        }
        MoveTests.Frames(() => CGameWorld.MainRole().GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI) == 9250);
        IcCommonUIManager.Instance.DeleteWindow("libaopanel");
    }

    // The city's one look at the guild city (IcCommonUIManager.SetTimeTip, from 20:00 by the server's clock) is
    // answered on the one UI callback (OnCallBack), which a click's own callback then waits on: its answer is in.
    static bool CityLookAnswered()
    {
        Func<string, object> field = name => typeof(IcCommonUIManager).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(IcCommonUIManager.Instance);
        return field("m_tuanZhanInfo") != null && (!(bool)field("m_bGuildDuoCheng") || CGameWorld.GetGuildDataManage().XinYangCityInfo != null);
    }

    // The message queue shows the text.
    static void Shown(string text, bool shown = true)
    {
        MoveTests.Frames(() => Array.Exists(GameObject.Find("GameWorld/UI Root/messagequeue").GetComponentsInChildren<UILabel>(), l => l.text == text) == shown, (shown ? "no " : "still ") + text);
    }

    void MakeGuild(string name)
    {
        stGuildCreateInfo info = stGuildCreateInfo.Default;
        info.strName = name;
        CGameWorld.GetUIDataManager().GuildCreateInfo = info;
        CGameWorld.GetGuildDataManage().CheckGuildName(CGameWorld.MainRole().m_iDataId, name);
        // The creation ends with the login server's reply, which opens the guild window anew; the map server's
        // guild id may come before it, and a window opened in between would be replaced.
        NetworkTests.Pump(m_world, () => CGameWorld.MainRole().m_iGuildId > 0 && CGameWorld.GetUIManager().IsHasWindow("myguildpanel"));
    }

    [Fact]
    public void GuildNoticeOfTwentyTwoChineseCharactersIsTaken()
    {
        EngineLoop.Reset();
        Start(true);
        MakeGuild("Knights");
        // The notice's edit and its submit: 44 bytes in the server's GBK, within its 64.
        IcCommonUIManager.Instance.ShowWindow("myguildpanel", EWindowOpenType.EWT_None);
        MoveTests.Click("myguildpanel/m_allButtons/8");
        string edit = "myguildpanel/m_levelTwoParent/8(Clone)/";
        MoveTests.Click(edit + "m_allButtons/0");
        string text = "欢迎来到我们的公会大家一起努力打怪升级吧好运";
        GameObject.Find("GameWorld/UI Root/" + edit + "m_input").GetComponent<UIInput>().text = text;
        MoveTests.Click(edit + "m_allButtons/2");
        MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/myguildpanel/m_guildGonggao").GetComponent<UILabel>().text == text);
    }

    [Fact]
    public void GuildLogShowsItsDeedsTheChatNameMenuLooksBefriendsAndInvitesTheSenderAndTheCityInviteIsAnswered()
    {
        EngineLoop.Reset();
        Start(true);
        MakeGuild("Knights");
        IcGuildDataManage guilds = CGameWorld.GetGuildDataManage();
        guilds.AddGuildRes(1);
        NetworkTests.Pump(m_world, () => CGameWorld.MainRole().GetSaveAttr((int)EPrototypeAttribute.ePA_CorpsContribution) == 30);
        // The guild window's notice button opens on the log.
        IcCommonUIManager.Instance.ShowWindow("myguildpanel", EWindowOpenType.EWT_None);
        MoveTests.Click("myguildpanel/m_allButtons/8");
        Func<UILabel> log = () => GameObject.Find("GameWorld/UI Root/myguildpanel/m_levelTwoParent/8(Clone)/m_riZhi")?.GetComponent<UILabel>();
        MoveTests.Frames(() => log()?.text == "Alice01创建了公会\nAlice01捐献了30贡献");

        // The chat's name menu (a name's link opens it) invites: nobody of the name, then B, whose join is taken at once.
        IcCommonUIManager.Instance.ShowWindow("citychat", EWindowOpenType.EWT_None);
        MoveTests.Frames(() => IcCommonUIManager.Instance.ChatUIManage != null);
        IcCommonUIManager.Instance.ChatUIManage.ShowChatOperate(0, "Nobody01");
        MoveTests.Click("citychat/m_operateUI(Clone)/m_allButtons/3");
        Shown(Language.GetToClientMsg(EToClientMsg.Msg_Err_NoObject));
        // The menu goes with its use: each click on B's name in B's line makes it anew (the chat window
        // opened again where another window closed it).
        m_bMap.Send(CmdDefine.c2r_chat, (sbyte)EMChatChannel.C_Channel_World, "hi", (sbyte)0, string.Empty);
        Action<int> byName = button =>
        {
            if (!CGameWorld.GetUIManager().IsHasWindow("citychat"))
            {
                IcCommonUIManager.Instance.ShowWindow("citychat", EWindowOpenType.EWT_None);
            }
            UILabel name = null;
            MoveTests.Frames(() => (name = Array.Find(GameObject.Find("GameWorld/UI Root/citychat/m_logList")?.GetComponentsInChildren<UILabel>() ?? new UILabel[0], l => l.text.Contains("Bob01[-][U]"))) != null);
            UICamera.Notify(name.gameObject, "OnClick", null);
            MoveTests.Click("citychat/m_operateUI(Clone)/m_allButtons/" + button);
        };
        byName(3);
        CG_CmdPacket invite = Get(m_bLogin, CmdDefine.l2c_guild_command, p => p.ReadSByte() == (sbyte)eStaticL2CGuild.eL2C_NOTICE_FRIEND_WEIXIN_KOULING);
        int guildId = invite.ReadInt();
        Assert.Equal("Knights", invite.ReadString());
        m_bLogin.Send(CmdDefine.c2l_guild_command, (sbyte)ClientGuildCmdType.GuildCmdType_AddMe_Request, guildId);
        Shown(string.Format(Language.Get("GuildYaoQingAllowText"), "Bob01"));
        guilds.LookAllMember();
        NetworkTests.Pump(m_world, () => guilds.GetGuildMemberList().Count == 2);
        // The menu's look and friend request go to B, by the id B's line carries.
        byName(1);
        MoveTests.Frames(() => CGameWorld.GetUIManager().IsHasWindow("lookpanel") && CGameWorld.GetLookPlayerData().GetFirstRole()?.GetName() == "Bob01");
        byName(0);
        Assert.Equal(CGameWorld.MainRole().m_iDataId, Get(m_bLogin, CmdDefine.l2c_friend_command, p => p.ReadSByte() == CmdDefine.FRIEND_CMD_QINGQIU).ReadInt());

        // The city war's invite (its member list's row, which no window in the tree opens): an id of no
        // member is refused; B is told A's id, and A's reply names B.
        guilds.LookXinYangCityInvite(0);
        Shown(Language.Get("Text_TheMemberIsDrop"));
        guilds.LookXinYangCityInvite(m_bId);
        CG_CmdPacket city = Get(m_bLogin, CmdDefine.l2c_new_2_even, p => p.ReadSByte() == (sbyte)eStaticL2CNew2Even.eL2C_Yaoqing_Back);
        Assert.Equal(CGameWorld.MainRole().m_iDataId, city.ReadInt());
        NetworkTests.Pump(m_world, () => CGameWorld.GetUIDataManager().InviteHuiZhangName == "Bob01");
    }

    [Fact]
    public void GoddessQuickMatchTeamsTheRolesAndItsStartTakesThemIntoTheBossMap()
    {
        EngineLoop.Reset();
        Start(true);
        // Switched on as update.txt's [setup] does.
        IcOpActivityManager.AddActivityUIState(EActivityUIType.EShouHuNvSheng, 1);
        CGameWorld.GetGameHandler().SendChat((sbyte)EMChatChannel.C_Channel_System, "/exp 13000");
        NetworkTests.Pump(m_world, () => CGameWorld.MainRole().GetLevel() == 51);
        LevelB();
        // The activities' goddess (boss 5) opens its window with A; B's quick match for it joins A.
        IcCommonUIManager.Instance.ShowWindow("activitypanel", EWindowOpenType.EWT_None);
        MoveTests.Click("activitypanel/m_tuanZhanActivitys/3");
        string goddess = "activitypanel/m_activityParent/m_shouhuNvshenPrefab(Clone)";
        Func<string> members = () => GameObject.Find("GameWorld/UI Root/" + goddess + "/m_members")?.GetComponent<UILabel>().text.Replace("\r", string.Empty);
        MoveTests.Frames(() => members() == "Alice01\n");
        Assert.Equal("守护女神", GameObject.Find("GameWorld/UI Root/" + goddess + "/m_bossName").GetComponent<UILabel>().text);
        m_bLogin.Send(CmdDefine.c2l_friend_command, (sbyte)EToServerMsg.EToServerMsg_AddBigBoss, (short)5, 0);
        Assert.Equal((sbyte)EToClientMsg.Msg_Succes, Get(m_bLogin, CmdDefine.l2c_even, p => p.ReadSByte() == (sbyte)eStaticL2CTeam.eL2C_BIGBOSS_BAOMING_RET).ReadSByte());
        MoveTests.Frames(() => members() == "Alice01\nBob01\n");
        // A's start: both go into map 3001, each for one of the day's goddess fights (digit 3).
        MoveTests.Click(goddess + "/m_startButton");
        MoveTests.Frames(() => CGameWorld.GetMap().m_iId == 3001 && CGameWorld.GetRoleManager().GetRole(2000003001) != null);
        Assert.Equal(4, CGameWorld.MainRole().GetDoEven(CRoleDefine.SAVE_ATTR_ONEDAY_HUODONG, 3));
        Assert.Equal(5, CGameWorld.MainRole().GetDoEven(CRoleDefine.SAVE_ATTR_ONEDAY_HUODONG, CRoleDefine.HUODONG_TEAM_MAP));
        Get(m_bMap, CmdDefine.r2c_change_scene);
    }

    [Fact]
    public void TreasureHuntsListedAndOnlyTheLevel55OnesQuickMatchMadeAtLevel58()
    {
        EngineLoop.Reset();
        Start(true);
        // The game's first frame opens its update check (IcUpdateAssistant) on the config's port, whose end,
        // where that port answers, starts the game anew at the login window; Start has logged in: it goes.
        EngineLoop.Frame(0.05f);
        IcCommonUIManager.Instance.DeleteWindow(IcUIDefine.RESOURCE_UPDATE_PANEL);
        OpenTreasureHunts();
        CGameWorld.GetGameHandler().SendChat((sbyte)EMChatChannel.C_Channel_System, "/exp 17000");
        NetworkTests.Pump(m_world, () => CGameWorld.MainRole().GetLevel() == 58);
        // The team window lists bigboss.txt's three; level 65's quick match is refused at 58, level 55's made.
        IcCommonUIManager.Instance.ShowWindow("activitypanel", EWindowOpenType.EWT_None);
        MoveTests.Click("activitypanel/m_tuanZhanActivitys/0");
        string team = "activitypanel/m_activityParent/m_teamPrefab(Clone)";
        MoveTests.Click(team + "/m_bossLevels/m_bossLevel(Clone)#2");
        MoveTests.Click(team + "/m_selectDungeonMap/m_quickTeamButton");
        Shown(Language.GetToClientMsg(EToClientMsg.Msg_Err_Lvl));
        MoveTests.Click(team + "/m_bossLevels/m_bossLevel(Clone)#1");
        MoveTests.Click(team + "/m_selectDungeonMap/m_quickTeamButton");
        Func<string> members = () => GameObject.Find("GameWorld/UI Root/" + team + "/m_teamSelectUI/m_members")?.GetComponent<UILabel>().text.Replace("\r", string.Empty);
        MoveTests.Frames(() => members() == "Alice01\n");
        Assert.Equal("深渊首领", GameObject.Find("GameWorld/UI Root/" + team + "/m_teamSelectUI/m_bossName").GetComponent<UILabel>().text);
    }

    [Fact]
    public void TreasureHuntsTeamAndAFriendsInviteToOneRefusedBelowItsLevel()
    {
        int aId = EnterCityFriendOfB();
        OpenTreasureHunts();
        // B, at 58, makes a team for the level-55 hunt and invites A, whose agree (the city's invite button, then
        // its panel's) the server refuses below the hunt's level.
        LevelB();
        m_bLogin.Send(CmdDefine.c2l_friend_command, (sbyte)EToServerMsg.EToServerMsg_CreateFriendBigBoss, (short)2);
        CG_CmdPacket made = Get(m_bLogin, CmdDefine.l2c_even, p => p.ReadSByte() == (sbyte)eStaticL2CTeam.eL2C_CREATE_BIGBOSS_FRIEND);
        made.ReadSByte();
        made.ReadShort();
        m_bMap.Send((short)ClientMapCmd.CMC_DETAIL_INFO, (sbyte)EToServerMsg.EToServerMsg_AddFriendToBigBoss, aId, made.ReadInt(), (short)2);
        MoveTests.Click("cityui/m_dynamicButtons/1");
        MoveTests.Click("cityui/m_invitPanel/m_agreeButton");
        Shown(Language.GetToClientMsg(EToClientMsg.Msg_Err_Lvl));
        Assert.Null(CGameWorld.GetTeamManager().GetNowBigBoss());
        Shown(Language.GetToClientMsg(EToClientMsg.Msg_Err_Lvl), false);
        // A, at level 1, makes a team for the level-65 hunt from the team window: refused, as its quick match is.
        IcCommonUIManager.Instance.ShowWindow("activitypanel", EWindowOpenType.EWT_None);
        ViewTests.ClickGates();
        MoveTests.Click("activitypanel/m_tuanZhanActivitys/0");
        string team = "activitypanel/m_activityParent/m_teamPrefab(Clone)";
        MoveTests.Click(team + "/m_bossLevels/m_bossLevel(Clone)#2");
        MoveTests.Click(team + "/m_selectDungeonMap/m_createTeamButton");
        Shown(Language.GetToClientMsg(EToClientMsg.Msg_Err_Lvl));
        Assert.Null(CGameWorld.GetTeamManager().GetNowBigBoss());
    }

    // Switched on as update.txt's [setup] does.
    static void OpenTreasureHunts()
    {
        IcOpActivityManager.ClearActivityUIState();
        IcOpActivityManager.AddActivityUIState(EActivityUIType.EDuoRenXunBao_LV55, 1);
        IcOpActivityManager.AddActivityUIState(EActivityUIType.EDuoRenXunBao_LV65, 1);
    }

    // B's GM exp: level 58, past the treasure hunts' and the goddess's levels.
    void LevelB()
    {
        m_bMap.Send(CmdDefine.c2r_chat, (sbyte)EMChatChannel.C_Channel_System, "/exp 17000", (sbyte)0, string.Empty);
        Get(m_bMap, CmdDefine.r2c_update_attr, p => p.ReadSByte() == (sbyte)eStaticR2CSnapShotType.eS2CSA_UpdarteLevel && p.ReadInt() > 0 && p.ReadShort() == 58);
    }
}
