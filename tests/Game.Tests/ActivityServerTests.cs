extern alias server;
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The operating activities (the city's activity button, opActivity), the free stamina and the wish, against the stand-in.
public class ActivityServerTests
{
    // The operating activities that the stand-in's update.txt switches on, as IcUpdateAssistant reads them before the
    // city (EnterCity's login skips its update window); then the city's activity button, once, and the tab.
    static void SwitchOn()
    {
        string file = Path.Combine(Path.GetDirectoryName(typeof(server::GameServer.Parts).Assembly.Location), "update.txt");
        IcOpActivityData.ClearActivities();
        foreach (var pair in new IcIniFile(File.ReadAllText(file), file).sections["opActivity"].keyValuePairs)
        {
            if (pair.Value == "1") IcOpActivityData.PushActivity(pair.Key);
        }
    }

    static void OpenTab(int tab)
    {
        if (GameObject.Find("GameWorld/UI Root/opActivity") == null)
        {
            MoveTests.Click("cityui/m_dynamicMenu/m_allOthersButtons/6");
        }
        MoveTests.Click("opActivity/m_classifyButtons/" + tab);
    }

    // The N-th row under the list, or its child at the path.
    static GameObject Row(string list, int n, string path)
    {
        GameObject parent = GameObject.Find("GameWorld/UI Root/" + list);
        Transform row = parent != null && parent.transform.childCount > n ? parent.transform.GetChild(n) : null;
        return row != null ? row.Find(path)?.gameObject : null;
    }

    static string Text(string path)
    {
        GameObject go = GameObject.Find("GameWorld/UI Root/" + path);
        return go != null ? go.GetComponent<UILabel>().text : null;
    }

    static bool Shown(string message)
    {
        return Array.Exists(GameObject.Find("GameWorld/UI Root/messagequeue").GetComponentsInChildren<UILabel>(), l => l.text == message);
    }

    [Fact]
    public void WheelSpinAndMallQuotaTakeTheirGemsAndTheQuotaStopsAtItsDayLimit()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
        {
            gameServer.Start();
            SwitchOn();
            MoveTests.EnterCity(gameServer, "wheeler");
            IcPlayer role = CGameWorld.MainRole();
            MoveTests.Frames(() => role.GetVipMoney() == 100);
            // The wheel: a spin for 20 gems, the gems shown after.
            OpenTab(1);
            MoveTests.Click("opActivity/m_startButton");
            MoveTests.Frames(() => Text("opActivity/m_remainDiamond") != "100");
            // While the wheel turns, its button's collider is off: a click passes by it.
            Assert.False(GameObject.Find("GameWorld/UI Root/opActivity/m_startButton").GetComponent<Collider>().enabled);
            Assert.Equal(80, role.GetVipMoney());
            Assert.Equal(role.GetVipMoney().ToString(), Text("opActivity/m_remainDiamond"));

            // The mall quota's first row: 5 polishing stones for 10 gems, two a day.
            int gems = role.GetVipMoney();
            int stones = role.GetBackPack().Count(13002);
            OpenTab(3);
            for (int i = 1; i <= 2; i++)
            {
                ViewTests.ClickGates();
                MoveTests.Click("opActivity/m_mallQuotaParent/m_mallQuotaPrefab(Clone)#0");
                MoveTests.Click("opActivity/m_parent/m_propChild(Clone)/m_buyButton");
                MoveTests.Click("messagebox/m_okButton");
                MoveTests.Frames(() => role.GetBackPack().Count(13002) == stones + 5 * i && role.GetVipMoney() == gems - 10 * i, "no row bought for its gems");
            }
            // The day's two bought: the row is sold out.
            MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/opActivity/m_mallQuotaParent/m_mallQuotaPrefab(Clone)/m_soldFlag") != null);
            Assert.False(GameObject.Find("GameWorld/UI Root/opActivity/m_mallQuotaParent/m_mallQuotaPrefab(Clone)/m_boxCollider").GetComponent<BoxCollider>().enabled);
        }
    }

    [Fact]
    public void OngoingBuyTiersAreBoughtInOrderOnceForTheirGems()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
        {
            gameServer.Start();
            SwitchOn();
            MoveTests.EnterCity(gameServer, "steady");
            IcPlayer role = CGameWorld.MainRole();
            MoveTests.Frames(() => role.GetVipMoney() == 100);
            OpenTab(6);
            string rows = "opActivity/m_classifyPanel/6/m_allItems";
            // Tier 2 waits for tier 1 (con_buy.txt: 30 gems for 2 polishing stones and 500 copper).
            MoveTests.Frames(() => Row(rows, 1, "m_buttonBuy") != null);
            Assert.False(Row(rows, 1, "m_buttonBuy").GetComponent<UIButton>().isEnabled);
            MoveTests.Click("opActivity/m_classifyPanel/6/m_allItems/m_templateItem(Clone)#0/m_buttonBuy");
            MoveTests.Frames(() => role.GetVipMoney() == 70);
            MoveTests.Frames(() => Row(rows, 0, "m_spriteIsBuy").GetComponent<UISprite>().enabled);
            Assert.Equal(650, role.GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI));
            Assert.True(Row(rows, 1, "m_buttonBuy").GetComponent<UIButton>().isEnabled);
        }
    }

    [Fact]
    public void CollectionExchangeTurnsARowsItemsIntoItsGiftWhileTheBagHoldsThem()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
        {
            gameServer.Start();
            SwitchOn();
            MoveTests.EnterCity(gameServer, "collector");
            CIsContainer bag = CGameWorld.MainRole().GetBackPack();
            MoveTests.Frames(() => bag.Count(13001) == 5);
            OpenTab(7);
            string rows = "opActivity/m_colExchangeParent";
            // jizi.txt: row 1 takes 3 iron ore and 2 polishing stones for a gold chest; row 2's 5
            // engraving stones are more than the bag's 3, so its button is off.
            MoveTests.Frames(() => Row(rows, 1, "m_exchangeButton") != null);
            Assert.False(Row(rows, 1, "m_exchangeButton").GetComponent<BoxCollider>().enabled);
            MoveTests.Click("opActivity/m_colExchangeParent/m_colExchangePrefab(Clone)#0/m_exchangeButton");
            MoveTests.Frames(() => bag.Count(12002) == 2);
            Assert.Equal(2, bag.Count(13001));
            Assert.Equal(2, bag.Count(13002));
            // Two iron ore left: the row's button goes off too.
            MoveTests.Frames(() => !Row(rows, 0, "m_exchangeButton").GetComponent<BoxCollider>().enabled);
        }
    }

    [Fact]
    public void HeroActivityPaysTheDaysLoginOnceAndTheSummonWantsItsGems()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
        {
            gameServer.Start();
            SwitchOn();
            MoveTests.EnterCity(gameServer, "huoyue");
            MoveTests.Frames(() => CGameWorld.GetDebrisManage().GetDebrisCount(15002) == 20);
            OpenTab(8);
            // The archer's login task (activities.txt: 10 of its debris) is done by the day's login.
            MoveTests.Click("opActivity/m_classifyPanel/8/m_huoyueItems/m_templateItem(Clone)#0/m_getAward");
            MoveTests.Frames(() => CGameWorld.GetDebrisManage().GetDebrisCount(15002) == 30 && !CGameWorld.GetHuoYueData().IsHaveHeroHuoYueAward()
                && GameObject.Find("GameWorld/UI Root/GetAwardInst") != null, "no login award paid once");
            // 500 gems summon the archer; the new role's 100 are refused.
            MoveTests.Click("opActivity/m_classifyPanel/8/m_zhaoHuanButton");
            MoveTests.Click("messagebox/m_okButton");
            MoveTests.Frames(() => Shown(Language.GetToClientMsg(EToClientMsg.Msg_Err_Gem)));
            Assert.Null(CGameWorld.MainRole().FindServantByTypeId(3002));
        }
    }

    [Fact]
    public void FreeStaminaIsOfferedOnlyInTheNoonAndEveningWindowsOfTheServersTime()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
        {
            gameServer.Start();
            CGameWorld world = MoveTests.EnterCity(gameServer, "tired");
            // The client decides the window from the time the server sent (local time): at 10:00 it
            // refuses. The server checks the machine's own clock, so what it gives depends on the hour.
            world.serverTime = (int)new DateTimeOffset(DateTime.Today.AddHours(10)).ToUnixTimeSeconds();
            MoveTests.Click("cityui/m_shrinkMenu/m_buttons/7");
            MoveTests.Click("activitypanel/m_buJiActivitys/0");
            MoveTests.Frames(() => Shown(Language.Get("TextNoGetTiLiTime")));
            // At 12:30 the noon window's stamina, once taken (save state 2), is refused by the client.
            world.serverTime = (int)new DateTimeOffset(DateTime.Today.AddHours(12.5)).ToUnixTimeSeconds();
            CGameWorld.MainRole().SetSaveState(ESaveAttrStateType.ESaveAttrState_AddTiLi_0, false);
            ViewTests.ClickGates();
            MoveTests.Click("activitypanel/m_buJiActivitys/0");
            MoveTests.Frames(() => Shown(Language.GetToClientMsg(EToClientMsg.Msg_Err_Already)));
        }
    }

    [Fact]
    public void WishGivesTheChosenServantsDebrisAndRefusesTheBornOne()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
        {
            gameServer.Start();
            CGameWorld world = MoveTests.EnterCity(gameServer, "wisher");
            IcPlayer role = CGameWorld.MainRole();
            MoveTests.Frames(() => CGameWorld.GetDebrisManage().GetDebrisCount(15001) == 30);
            CGameWorld.GetRoleManager().SendAddServant(3001);
            MoveTests.Frames(() => role.FindServantByTypeId(3001) != null && CGameWorld.GetDebrisManage().GetDebrisCount(15001) == 0);
            // The activities' hero tab, its wish: pick a servant, wish, turn the free card.
            MoveTests.Click("cityui/m_shrinkMenu/m_buttons/7");
            MoveTests.Click("activitypanel/m_selButtons/2");
            MoveTests.Click("activitypanel/m_shiLianActivitys/2");
            string wish = "activitypanel/m_activityParent/m_qiYuanPrefab(Clone)/";
            foreach (int row in new[] { 0, 1 })
            {
                // Row 0, the born servant, has no debris to wish for: the server refuses it.
                MoveTests.Click(wish + "m_allButtons/0");
                MoveTests.Click(wish + "m_selectServantParent/m_selectServantPrefab(Clone)/m_list/m_templateList(Clone)#" + row + "/m_button");
                ViewTests.ClickGates();
                MoveTests.Click(wish + "m_allButtons/1");
                MoveTests.Click(wish + "m_allButtons/7");
                if (row == 0)
                {
                    MoveTests.Frames(() => Shown(Language.GetToClientMsg(EToClientMsg.Msg_Err_Servant)));
                }
            }
            MoveTests.Frames(() => CGameWorld.GetDebrisManage().GetDebrisCount(15001) == 1);
            MoveTests.Frames(() => Text(wish + "m_qiYuanNum") == string.Format(Language.Get("FormatQiYuanCount"), 1, 3));
            Assert.Equal(300100 + 11, role.GetSaveAttr(CRoleDefine.SAVE_ATTR_QIYUAN));
            // 3 s after the turn the cards close and their prize goes: the next wish's card holds its own alone.
            Func<int> prizes = () => GameObject.Find("GameWorld/UI Root/" + wish + "m_cardSlots/0").transform.childCount;
            MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/" + wish + "m_qiYuanPanel") == null && prizes() == 0);
            ViewTests.ClickGates();
            MoveTests.Click(wish + "m_allButtons/1");
            MoveTests.Click(wish + "m_allButtons/7");
            MoveTests.Frames(() => CGameWorld.GetDebrisManage().GetDebrisCount(15001) == 2 && prizes() == 1);
        }
    }

    [Fact]
    public void WheelShowsItsSlotsFromTheServerAndItsAwardIsThePrizePaid()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
        {
            gameServer.Start();
            SwitchOn();
            MoveTests.EnterCity(gameServer, "spinner");
            IcPlayer role = CGameWorld.MainRole();
            MoveTests.Frames(() => role.GetVipMoney() == 100);
            // The wheel's tab shows activities.txt's ten slots, the first 500 copper.
            OpenTab(1);
            Transform slots = GameObject.Find("GameWorld/UI Root/opActivity/m_itemRoot").transform;
            MoveTests.Frames(() => slots.childCount == 10, "no wheel slots");
            Assert.Equal("500", slots.GetChild(0).Find("m_slotNum").GetComponent<UILabel>().text);
            int copper = role.GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI);
            int[] items = { 12001, 12002, 13001, 13002, 20019 };
            int[] counts = Array.ConvertAll(items, id => role.GetBackPack().Count(id));
            MoveTests.Click("opActivity/m_startButton");
            // After the turn, the award shown is what the server paid.
            GameObject award = null;
            MoveTests.Frames(() => (award = GameObject.Find("GameWorld/UI Root/getsingeraward")) != null, "no award shown");
            int item = Array.FindIndex(items, id => role.GetBackPack().Count(id) != counts[Array.IndexOf(items, id)]);
            string paid = item < 0 ? Language.Get("AwardType_1") + " X" + (role.GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI) - copper)
                : CGameWorld.GetItemManager().Search(items[item]).QualityName + " X" + (role.GetBackPack().Count(items[item]) - counts[item]);
            Assert.Equal(paid, award.GetComponent<UILabel>().text);
        }
    }
}
