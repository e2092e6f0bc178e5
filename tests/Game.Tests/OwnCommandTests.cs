extern alias server;
using System;
using UnityEngine;
using Xunit;

// The requests once written on the move's number, each on its own now, and the arena's tries bought, through the
// city's windows against the stand-in server.
public class OwnCommandTests
{
    static server::GameServer.StandInServer Start(string gm)
    {
        server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort(), gm);
        gameServer.Start();
        return gameServer;
    }

    static bool Shown(string text)
    {
        return Array.Exists(GameObject.Find("GameWorld/UI Root/messagequeue").GetComponentsInChildren<UILabel>(), l => l.text == text);
    }

    [Fact]
    public void SkillRaisedOnTheAttributePanelOnceTheServantsLevelAllows()
    {
        using (server::GameServer.StandInServer gameServer = Start("Skiller"))
        {
            MoveTests.EnterCity(gameServer, "Skiller");
            IcPlayer main = CGameWorld.MainRole();
            // The bag's jump opens the attribute panel: skill 1 at level 1 needs a level-2 servant.
            MoveTests.Click("cityui/m_shrinkMenu/m_buttons/1");
            MoveTests.Click("equippanel/m_jumpButton");
            string skill = "attributepanel/m_skill/m_skillButtons/0/";
            MoveTests.Click(skill + "m_shengjiButton");
            float clicked = Time.realtimeSinceStartup;
            MoveTests.Frames(() => Shown(Language.Get("TextServantLvl")));
            CGameWorld.GetGameHandler().SendChat((sbyte)EMChatChannel.C_Channel_System, "/exp 100");
            // The next click past CGameWorld.CanClick's interval.
            MoveTests.Frames(() => main.GetLevel() >= 2 && Time.realtimeSinceStartup - clicked > 0.3f);
            // The button shows 1 x 2 x skill_lvl.txt's 50 copper, and its raise takes that of the 150.
            Assert.Equal("100", GameObject.Find("GameWorld/UI Root/" + skill + "m_skillMoney").GetComponent<UILabel>().text);
            MoveTests.Click(skill + "m_shengjiButton");
            UILabel level = GameObject.Find("GameWorld/UI Root/" + skill + "m_skillLvl").GetComponent<UILabel>();
            MoveTests.Frames(() => level.text.EndsWith("LV.2"), "the skill's level stays");
            Assert.Equal(9, main.GetSaveAttr((int)ESaveAttrType.ESAT_SKILLPOINT));
            Assert.Equal(50, main.GetSaveAttr((int)ESaveAttrType.ESAT_MONEY));
        }
    }

    [Fact]
    public void TappedRolesEquipmentLookOpensTheLookPanel()
    {
        using (server::GameServer.StandInServer gameServer = Start("Looker"))
        {
            MoveTests.EnterCity(gameServer, "Looked");
            int lookedId = CGameWorld.MainRole().m_iDataId;
            MoveTests.EnterCity(gameServer, "Looker");
            // The tapped role's panel (IcRole.OnGesture), its look: the server's look at the role, by its id.
            IcRole looked = CGameWorld.GetRoleManager().CreateRole(1001, lookedId);
            looked.m_iDataId = lookedId;
            IcCommonUIManager.Instance.ShowRoleFunSelection();
            IcCommonUIManager.Instance.SetNPCRole(looked);
            EngineLoop.Frame(0.05f);
            GameObject.Find("GameWorld/UI Root/m_roleSelectedPanel(Clone)").SendMessage("CheckEquip");
            MoveTests.Frames(() => CGameWorld.GetUIManager().IsHasWindow("lookpanel"));
            Assert.Equal("Looked", CGameWorld.GetLookPlayerData().GetFirstRole().GetName());
        }
    }

    [Fact]
    public void QuickHealInTheWorldBossMapStartsItsCoolDown()
    {
        using (server::GameServer.StandInServer gameServer = Start("Healer"))
        {
            MoveTests.EnterCity(gameServer, "Healer");
            CGameWorld.GetGameHandler().SendChat((sbyte)EMChatChannel.C_Channel_System, "/exp 13000");
            MoveTests.Frames(() => CGameWorld.MainRole().GetLevel() >= 30);
            CGameWorld.GetGameHandler().ServerRunScript((int)ServerRunScriptType.ERST_Client_ScriptSendCmd, 501, 0);
            MoveTests.Frames(() => CGameWorld.GetMap().m_iId == 501 && CGameWorld.GetMap().IsLoaded() && CGameWorld.FightRole().IsExist());
            for (int i = 0; i < 40; i++) EngineLoop.Frame(0.05f);
            IcRole fighter = CGameWorld.FightRole();
            fighter.SetAttr(CRoleDefine.ATTR_HP, 1);
            MoveTests.Click("fightUI/m_addHpSkill");
            // 15% of the max hit points, and the 30 s cool-down shown.
            MoveTests.Frames(() => fighter.GetAttr(CRoleDefine.ATTR_HP) > 1, "not healed");
            Assert.Equal(1 + fighter.GetValidAttr(CRoleDefine.ATTR_MAX_HP) * 15 / 100, fighter.GetAttr(CRoleDefine.ATTR_HP));
            EngineLoop.Frame(0.05f);
            Assert.True(GameObject.Find("GameWorld/UI Root/fightUI/m_addHpSkill/m_coolTime").GetComponent<UILabel>().enabled);
        }
    }

    [Fact]
    public void ArenaTriesUsedUpAreBoughtForTenGems()
    {
        using (server::GameServer.StandInServer gameServer = Start("Buyer"))
        {
            MoveTests.EnterCity(gameServer, "Rival");
            MoveTests.EnterCity(gameServer, "Buyer");
            IcPlayer main = CGameWorld.MainRole();
            IcArenaDataManage arena = CGameWorld.GetArenaDataManage();
            MoveTests.Click("cityui/m_shrinkMenu/m_buttons/5");
            MoveTests.Frames(() => arena.m_pLookInfo[0] != null);
            // The day's five tries, each fight's request taking one: the last starts the tries' timer. Each
            // request's foe (whose reply clears the fight and enters the arena) is in before the next is sent.
            for (int tries = 4; tries >= 0; tries--)
            {
                arena.SendFightPlayerByRank(arena.m_pLookInfo[0]);
                MoveTests.Frames(() => main.GetDoEven(CRoleDefine.SAVE_ATTR_ONEDAY_HUODONG, CRoleDefine.HUODONG_PVP) == tries && !CGameWorld.GetApp().IsWaitUIOpen() && CGameWorld.GetMap().m_iId == 2031 && CGameWorld.GetMap().IsLoaded() && arena.m_pTarServant[0] != null);
            }
            MoveTests.Frames(() => main.GetPlayerDownTime(EPlayerTime.EPlayerTime_Pvp) > 0);
            // The fight, once its foe stands, given up: its wait ends in the city, where the arena's prompt
            // takes 10 gems for a try.
            MoveTests.Frames(() => CGameWorld.GetMap().m_iId == 2031 && arena.m_pTarServant[0] != null && arena.NowFightRole != null);
            arena.SendResetPvpRank(false);
            MoveTests.Frames(() => CGameWorld.GetMap().m_iId == 101 && CGameWorld.GetMap().IsLoaded());
            int gems = main.GetVipMoney();
            MoveTests.Click("cityui/m_shrinkMenu/m_buttons/5");
            MoveTests.Click("arenapanel/m_SysBtns/10");
            MoveTests.Click("messagebox/m_okButton");
            MoveTests.Frames(() => main.GetDoEven(CRoleDefine.SAVE_ATTR_ONEDAY_HUODONG, CRoleDefine.HUODONG_PVP) == 1, "no try bought");
            Assert.Equal(0, main.GetPlayerDownTime(EPlayerTime.EPlayerTime_Pvp));
            Assert.Equal(gems - 10, main.GetVipMoney());
        }
    }

    [Fact]
    public void FavourItemOfTheCultivationPanelRaisesTheServantsFavourUpToItsLevel()
    {
        using (server::GameServer.StandInServer gameServer = Start("Fond"))
        {
            MoveTests.EnterCity(gameServer, "Fond");
            // The make menu's cultivation, its favour part (the prefab's wiring), with no favour gift: its
            // shop button, where two are bought (vipshop.txt's row 22).
            CIsContainer bag = CGameWorld.MainRole().GetBackPack();
            string part = "peiyangpanel/m_oAllUi/0/";
            MoveTests.Click("cityui/m_shrinkMenu/m_buttons/2");
            MoveTests.Click("cityui/m_shrinkMenu/m_strengthFortyLvlParent/m_makeButtons/1");
            MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/peiyangpanel") != null);
            GameObject.Find("GameWorld/UI Root/peiyangpanel").SendMessage("ClickShowFriendly");
            MoveTests.Click(part + "m_mallButton");
            EngineLoop.Frame(0.05f);
            for (int i = 1; i <= 2; i++)
            {
                ViewTests.ClickGates();
                MoveTests.Click("shoppanel/m_allShopItems/m_shopItemTemplate(Clone)#8/m_BuyButton");
                ViewTests.ClickGates();
                MoveTests.Click("shoppanel/m_BuySelect/m_buyButtons/4");
                MoveTests.Frames(() => bag.Count(12003) == i);
            }
            MoveTests.Click("shoppanel/m_closeButton");
            // The make group stays shown.
            MoveTests.Click("cityui/m_shrinkMenu/m_strengthFortyLvlParent/m_makeButtons/1");
            MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/peiyangpanel") != null);
            GameObject.Find("GameWorld/UI Root/peiyangpanel").SendMessage("ClickShowFriendly");
            MoveTests.Click(part + "m_itemPanel/m_templateSlot(Clone)");
            // Its 50 exp is playlevelup.txt's first favour need: favour 1, as high as the level-1 servant's.
            UILabel favour = GameObject.Find("GameWorld/UI Root/" + part + "m_favorValue").GetComponent<UILabel>();
            MoveTests.Frames(() => favour.text.EndsWith("1"), "no favour");
            Assert.Equal("0/100", GameObject.Find("GameWorld/UI Root/" + part + "m_favorExp").GetComponent<UILabel>().text);
            MoveTests.Click(part + "m_itemPanel/m_templateSlot(Clone)");
            MoveTests.Frames(() => Shown(Language.Get("Favor_Level_Limit")));
        }
    }

    [Fact]
    public void SkillPointsAreBoughtForGemsOnTheSkillPanelsAddPanelUntilTheGemsAreShort()
    {
        using (server::GameServer.StandInServer gameServer = Start("PointBuyer"))
        {
            MoveTests.EnterCity(gameServer, "PointBuyer");
            IcPlayer main = CGameWorld.MainRole();
            // The skill part's add button, its panel's second row (vipshop.txt's 9): 10 points for 90 of the born
            // 100 gems; the next is refused (元宝不足).
            MoveTests.Click("cityui/m_shrinkMenu/m_buttons/1");
            MoveTests.Click("equippanel/m_jumpButton");
            MoveTests.Click("attributepanel/m_skill/m_addSkillButton");
            string buy = "attributepanel/m_skill/m_addSkillPanel/m_skillBItem/m_BuyButton";
            MoveTests.Click(buy);
            MoveTests.Frames(() => main.GetSaveAttr((int)ESaveAttrType.ESAT_SKILLPOINT) == 20 && main.GetVipMoney() == 10, "no points bought");
            MoveTests.Click(buy);
            MoveTests.Frames(() => Shown(Language.GetToClientMsg(EToClientMsg.Msg_Err_Gem)));
            Assert.Equal(20, main.GetSaveAttr((int)ESaveAttrType.ESAT_SKILLPOINT));
        }
    }
}
