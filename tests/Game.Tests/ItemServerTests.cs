extern alias server;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The bag, equipment, strengthening and the shop through CMapNet against the stand-in server.
public class ItemServerTests
{
    [Fact]
    public void BornBagIsBoughtIntoEquippedStrengthenedUntilMoneyRunsOutAndGemmed()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
        {
            gameServer.Start();
            // In the city, where the born servant fights: the bag shows its gems.
            CGameWorld world = MoveTests.EnterCity(gameServer, "bagger");
            CIsContainer bag = null;
            NetworkTests.Pump(world, () => (bag = CGameWorld.MainRole().GetBackPack()) != null && bag.GetItemCount() == 11);

            // born.txt's items with their table names, and its gold and gems.
            CIsObject sword = bag.GetItemByIsType(EIsType.EIS_Weapon).Find(o => o.QueryData().m_iID == 10001);
            Assert.Equal("铁剑", sword.Name);
            Assert.Equal(3, bag.Count(12001));
            NetworkTests.Pump(world, () => CGameWorld.MainRole().GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI) == 150 && CGameWorld.MainRole().GetVipMoney() == 100);

            // A shop row bought for gems, counted in the day's purchases that its row shows (9 of 10
            // left).
            stVipShopData pouch = CGameWorld.GetItemManager().GetVipShopItem(1);
            Assert.True(pouch.SendBuyVipShopItem(1));
            NetworkTests.Pump(world, () => bag.Count(12001) == 4 && CGameWorld.MainRole().GetCheckPlayerVarDec(pouch.m_iValueIndex, pouch.m_iVarNumIndex) == 1);

            // The sword (the bag has been sent again since) put on the born servant, strengthened
            // once for 100 gold; the blade's strengthening then finds 50 gold and is refused.
            sword = bag.GetItemByIsType(EIsType.EIS_Weapon).Find(o => o.QueryData().m_iID == 10001);
            IcRole servant = CGameWorld.MainRole().GetServantByDataId(CGameWorld.MainRole().m_iBornServantDataId);
            Assert.True(servant.GivePetItem(sword, false));
            NetworkTests.Pump(world, () => (sword = servant.GetEquipBox().FindPetItemByPort(EEquipPart.EEP_Weapon)) != null);
            Assert.Equal(90, CGameWorld.MainRole().GetVipMoney());
            Assert.Equal(1, bag.Count(11002));
            Strengthen(world, sword, servant.m_iDataId);
            NetworkTests.Pump(world, () => sword.QueryData().GetAttr(EDataAttr.EDA_Strength) == 1 && CGameWorld.MainRole().GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI) == 50);
            CIsObject blade = bag.GetItemByIsType(EIsType.EIS_Weapon)[0];
            Strengthen(world, blade, 0);
            Assert.True(servant.GetPetItem(EEquipPart.EEP_Weapon, false));
            NetworkTests.Pump(world, () => bag.QueryItemId((int)sword.m_oId) == sword);
            Assert.Equal(0, blade.QueryData().GetAttr(EDataAttr.EDA_Strength));
            Assert.Equal(50, CGameWorld.MainRole().GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI));

            // A ruby from the gem bag set into the weapon's open slot and taken out again: the bag's
            // gem tab, the weapon's gem bar, its panel's first slot, the ruby's row (the first) and
            // the panel's take-out button.
            RoleGemSlotInfo slot = servant.gemInfo[EEquipPart.EEP_Weapon].equipInfo[0];
            Assert.Equal(GemSlotState.GemSlotState_Open, slot.state);
            System.Func<int> rubies = () => CGameWorld.GetGemsManage().GetItemGemsList().Find(o => o.QueryData().m_iID == 13101).QueryData().GetAttr(EDataAttr.EDA_PreUse);
            IcCommonUIManager.Instance.ShowWindow("equippanel", EWindowOpenType.EWT_None, false);
            MoveTests.Click("equippanel/m_itemOperateButtons/5");
            MoveTests.Click("equippanel/m_heroItem/m_gemView/0");
            string panel = "equippanel/m_levelTwoParent/gemEquipPrefab(Clone)/";
            MoveTests.Click(panel + "slotItems/0");
            MoveTests.Click(panel + "m_gemsbag/m_itemgrid/m_gemEquipItemPrefab(Clone)/m_equipBtn");
            NetworkTests.Pump(world, () => slot.gemID == 13101 && rubies() == 4);
            Assert.Equal(CRoleDefine.GetRoleAttrString(CRoleDefine.ATTR_FINAL_DAMAGE_MIN) + " +10\n", GameObject.Find("GameWorld/UI Root/" + panel + "m_attrlbl").GetComponent<UILabel>().text);
            MoveTests.Click(panel + "slotItems/0");
            MoveTests.Click(panel + "m_unequipBtn");
            NetworkTests.Pump(world, () => slot.state == GemSlotState.GemSlotState_Open && rubies() == 5);
            // The emptied slot hides its level with the level's frame.
            MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/" + panel + "slotItems/0/m_lvlInfo") == null);
            Assert.Null(GameObject.Find("GameWorld/UI Root/" + panel + "slotItems/0/m_gemLvl"));
        }
    }

    [Fact]
    public void MoneyBagsUsedFromTheBagsRowCountDownThenLeaveIt()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
        {
            gameServer.Start();
            CGameWorld world = MoveTests.EnterCity(gameServer, "pouches");
            MoveTests.Click("cityui/m_shrinkMenu/m_buttons/1");
            MoveTests.Click("equippanel/m_itemOperateButtons/3");
            // The first row holds born.txt's three bags: its count after each use (one shows none), then
            // the next row in its place.
            string row = "GameWorld/UI Root/equippanel/m_itemsParent/m_itemTemplate(Clone)/";
            string[] shown = { "2", "", "[FFFFFF]金币宝箱[-]" };
            for (int i = 0; i < shown.Length; i++)
            {
                ViewTests.ClickGates();
                MoveTests.Click("equippanel/m_itemsParent/m_itemTemplate(Clone)#0/m_operateButton");
                string label = row + (i < 2 ? "m_itemSlot/m_templateSlot(Clone)/m_slotNum" : "m_itemName");
                MoveTests.Frames(() => !world.IsWaitUIOpen() && GameObject.Find(label) is GameObject shownLabel && (shownLabel.GetComponent<UILabel>().text ?? "") == shown[i]);
            }
            Assert.Equal(450, CGameWorld.MainRole().GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI));
        }
    }

    [Fact]
    public void PropsStackRemovedWhileItsKindHasUnitsLeftRedrawsItsRow()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
        {
            gameServer.Start();
            CGameWorld world = MoveTests.EnterCity(gameServer, "stacker");
            MoveTests.Click("cityui/m_shrinkMenu/m_buttons/1");
            MoveTests.Click("equippanel/m_itemOperateButtons/3");
            // A second stack of born.txt's coin bags joins the props tab, then the first goes: the
            // kind still has a unit, so the gone stack's row is redrawn in place.
            CIsContainer bag = CGameWorld.MainRole().GetBackPack();
            CIsObject first = bag.GetItemByIsType(EIsType.EIS_USE_MONEY).Find(o => o.QueryData().m_iID == 12001);
            // r2c_add_item (the container, the data id, CIsObject's table id, mark, count and 0), then
            // r2c_remove_item, as the map connection hands them to their handlers.
            System.Func<short, System.Action<CG_CmdPacket>, object> receive = (cmd, write) =>
            {
                CG_CmdPacket p = new CG_CmdPacket();
                p.BeginWrite();
                p.WriteByte((sbyte)EItemContainer.ITEM_PACK);
                write(p);
                p.FromWrite2Read();
                return typeof(CNet).GetMethod("DoCmd", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(world.MapNet, new object[] { cmd, p });
            };
            Assert.Equal(true, receive(CmdDefine.r2c_add_item, p => { p.WriteInt(900); p.WriteShort(12001); p.WriteByte(0); p.WriteShort(1); p.WriteShort(0); }));
            Assert.Equal(true, receive(CmdDefine.r2c_remove_item, p => p.WriteInt((int)first.m_oId)));
            Assert.Equal(1, bag.Count(12001));
        }
    }

    [Fact]
    public void BagSortKeepsTwoItemsOfTheHerosOwnTypeInOneOrder()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
        {
            gameServer.Start();
            MoveTests.EnterCity(gameServer, "owntype");
            MoveTests.Click("cityui/m_shrinkMenu/m_buttons/1");
            IcHeroEquipManage bagPanel = null;
            MoveTests.Frames(() => (bagPanel = GameObject.Find("GameWorld/UI Root/equippanel")?.GetComponent<IcHeroEquipManage>()) != null && bagPanel.m_NowRole != null);
            // born.txt's two weapons both made the shown hero's own (no table row is): each order
            // compares the other way round.
            List<CIsObject> weapons = CGameWorld.MainRole().GetBackPack().GetItemByIsType(EIsType.EIS_Weapon);
            weapons.ForEach(o => o.m_pItem.m_iMetier = bagPanel.m_NowRole.GetTypeId());
            System.Reflection.MethodInfo compare = typeof(IcHeroEquipManage).GetMethod("CompareByType", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            Assert.Equal(-(int)compare.Invoke(bagPanel, new object[] { weapons[0], weapons[1] }), (int)compare.Invoke(bagPanel, new object[] { weapons[1], weapons[0] }));
        }
    }

    [Fact]
    public void NoticeMailAndSignInAwardAreTaken()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
        {
            gameServer.Start();
            CGameWorld world = MoveTests.EnterCity(gameServer, "mailer");
            IcMailDataManage mails = CGameWorld.GetMailDataManage();
            NetworkTests.Pump(world, () => CGameWorld.MainRole().GetBackPack().GetItemCount() == 11);
            Assert.True(mails.SendChaXunMail());
            NetworkTests.Pump(world, () => mails.GetLiPinCount() == 1);
            stMailInfo mail = new List<stMailInfo>(mails.m_oLiPin.Values)[0];
            Assert.Equal(12002, mail.m_iItemId);

            // The attachment joins the bag.
            mails.ClickOneMail(mail.m_iId);
            NetworkTests.Pump(world, () => mails.GetLiPinCount() == 0 && CGameWorld.MainRole().GetBackPack().Count(12002) == 2);

            // Day 1's award (100 gold and a coin pouch), claimed from its row in the sign-in window,
            // then marked taken; a pouch used after it adds its 100 gold.
            Assert.True(CGameWorld.MainRole().TryDayAward(1));
            MoveTests.Click("cityui/m_shrinkMenu/m_upButtons/1");
            MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/libaopanel/m_meiRiItems/m_meiRiTemplate(Clone)/m_button") != null);
            MoveTests.Click("libaopanel/m_meiRiItems/m_meiRiTemplate(Clone)/m_button");
            NetworkTests.Pump(world, () => CGameWorld.MainRole().IsDayAward(1) && CGameWorld.MainRole().GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI) == 250);
            Assert.False(CGameWorld.MainRole().TryDayAward(1));
            CIsContainer bag = CGameWorld.MainRole().GetBackPack();
            Assert.True(CGameWorld.GetItemManager().UseItem(bag.GetItemByIsType(EIsType.EIS_USE_MONEY).Find(o => o.QueryData().m_iID == 12001)));
            NetworkTests.Pump(world, () => CGameWorld.MainRole().GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI) != 250);
            Assert.Equal(350, CGameWorld.MainRole().GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI));
            Assert.Equal(3, bag.Count(12001));
            Assert.Equal(2, bag.Count(12002));
        }
    }

    [Fact]
    public void SignInDayWithAnEmptyFirstAwardShowsEachOfTheOthers()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
        {
            gameServer.Start();
            MoveTests.EnterCity(gameServer, "signer");
            // Day 1's awards as an empty one, the coin pouch and 50 gold: the pouch and the gold get a slot each.
            stDayAward day = CGameWorld.GetItemManager().GetDayAward(1);
            day.m_iAwardType = new[] { 0, -12001, 1 };
            day.m_iAwardValue = new[] { 0, 1, 50 };
            MoveTests.Click("cityui/m_shrinkMenu/m_upButtons/1");
            MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/libaopanel/m_meiRiItems/m_meiRiTemplate(Clone)/m_items") != null);
            int shown = 0;
            foreach (Transform slot in GameObject.Find("GameWorld/UI Root/libaopanel/m_meiRiItems/m_meiRiTemplate(Clone)/m_items").transform)
            {
                shown += slot.gameObject.activeSelf ? 1 : 0;
            }
            Assert.Equal(2, shown);
        }
    }

    [Fact]
    public void ConsumeAwardIsTakenForGemsSpentThenSevenDaySignIn()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
        {
            gameServer.Start();
            // The 7-day window and its sign-in tab, as update.txt's qitian and qitian_qiandao open them
            // (EnterCity's login skips the update window that fetches it).
            IcOpActivityManager.ClearActivityUIState();
            IcOpActivityManager.AddActivityUIState(EActivityUIType.EQiRiActivity, 1);
            IcOpActivityManager.AddActivityUIState(EActivityUIType.EQiRiActivityQianDao, 1);
            CGameWorld world = MoveTests.EnterCity(gameServer, "spender");
            IcPlayer role = CGameWorld.MainRole();
            Assert.True(role.GetVipMoney() == 100 && role.GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI) == 150 && role.IsNew7Day());

            // 10 gems spent reach consumelibao's first row (200 gold).
            Assert.True(CGameWorld.GetItemManager().GetVipShopItem(1).SendBuyVipShopItem(1));
            NetworkTests.Pump(world, () => role.GetPlayerVar(EPlayerVar.EPV_DailyConsume) == 10);
            CG_CmdPacket p = world.MapNet.BeginWrite();
            p.WriteShort(CmdDefine.c2r_even);
            p.WriteByte(CmdDefine.CSL_SERVANT_CONSUMEAWARD);
            p.WriteByte(0);
            world.MapNet.Send(p);
            NetworkTests.Pump(world, () => role.IsPlayerVar(EPlayerVar.EPV_DailyConsume_Geted, 1));
            // The city's 7-day button, its sign-in tab and day 1's cell.
            MoveTests.Click("cityui/m_dynamicMenu/m_allOthersButtons/7");
            MoveTests.Click("QiRiActivity/m_allBtns/2");
            MoveTests.Click("QiRiActivity/m_allPanels/2/m_allDays/m_templateDay(Clone)#0");
            MoveTests.Frames(() => role.IsHuoDongState(EHuoDongStateType.EHuoDongState_7_QianDao_Day_0));
            Assert.Equal(450, role.GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI));
        }
    }

    [Fact]
    public void SevenDayGiftRowPaysOnceFromItsButton()
    {
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
        {
            gameServer.Start();
            // The 7-day window and its gifts' tab, as update.txt's qitian and qitian_libao open them
            // (EnterCity's login skips the update window that fetches it).
            IcOpActivityManager.ClearActivityUIState();
            IcOpActivityManager.AddActivityUIState(EActivityUIType.EQiRiActivity, 1);
            IcOpActivityManager.AddActivityUIState(EActivityUIType.EQiRiActivityLiBao, 1);
            MoveTests.EnterCity(gameServer, "gifted");
            // The city's 7-day button; day 1's row (qiri_libao: 100 gold and a coin pouch), whose
            // button hides once it has paid, its label with it.
            MoveTests.Click("cityui/m_dynamicMenu/m_allOthersButtons/7");
            string row = "GameWorld/UI Root/QiRiActivity/m_allPanels/0/m_allItems/0/";
            MoveTests.Frames(() => GameObject.Find(row + "m_buttonObj/m_lableButton") != null && GameObject.Find(row + "m_spriteIsGet") == null);
            MoveTests.Click("QiRiActivity/m_allPanels/0/m_allItems/0/m_buttonObj");
            MoveTests.Frames(() => GameObject.Find(row + "m_spriteIsGet") != null);
            Assert.Null(GameObject.Find(row + "m_buttonObj"));
            Assert.Equal(250, CGameWorld.MainRole().GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI));
            // The window's close button.
            MoveTests.Click("QiRiActivity/m_closeBtn");
            MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/QiRiActivity") == null);
        }
    }

    // IcNewStrengthUI's request: one level of the item, on the servant or in the bag (0).
    static void Strengthen(CGameWorld world, CIsObject item, int servantId)
    {
        CG_CmdPacket p = world.MapNet.BeginWrite();
        p.WriteShort(CmdDefine.c2r_do_item);
        p.WriteByte(CmdDefine.CMD_ITEM_ENHANCE);
        p.WriteInt((int)item.m_oId);
        p.WriteInt(servantId);
        p.WriteShort(1);
        world.MapNet.Send(p);
    }
    [Fact]
    public void HeroDrawIsRefusedWhenShortThenGivesANewServantOrTheOwnedOnesSoulsTheBornClassIncluded()
    {
        string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName());
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(path, NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
        {
            gameServer.Start();
            MoveTests.EnterCity(gameServer, "heroDrawer");
            // The lottery's hero page: the born 100 gems are short of a draw's 160 (元宝不足).
            MoveTests.Click("cityui/m_shrinkMenu/m_buttons/6");
            MoveTests.Click("lotterypanel/m_jiangOne");
            string refused = Language.GetToClientMsg(EToClientMsg.Msg_Err_Gem);
            MoveTests.Frames(() => System.Array.Exists(GameObject.Find("GameWorld/UI Root/messagequeue").GetComponentsInChildren<UILabel>(), l => l.text == refused) && !CGameWorld.GetApp().IsWaitUIOpen());
        }
        // The role's gems raised in its save file to a hundred draws' for the next server, whose draws pick
        // zhaomu.txt's six heroes at random: drawn on, the own class comes.
        System.IO.File.WriteAllText(path, System.IO.File.ReadAllText(path).Replace("\"m_gems\":100,", "\"m_gems\":16000,"));
        using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(path, NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
        {
            gameServer.Start();
            EngineLoop.Reset();
            NetworkTests.Connect(gameServer, "heroDrawer");
            Assert.True(CGameWorld.GetGameHandler().SelectRole(0));
            MoveTests.Frames(() => CGameWorld.GetMap() != null && CGameWorld.GetMap().IsLoaded() && CGameWorld.MainRole().GetVipMoney() == 16000);
            IcPlayer main = CGameWorld.MainRole();
            CIsContainer bag = main.GetBackPack();
            MoveTests.Click("cityui/m_shrinkMenu/m_buttons/6");
            IcModelView shown = GameObject.Find("GameWorld/UI Root/lotterypanel/m_awardUI/m_modeView").GetComponent<IcModelView>();
            // Draws up to one of the role's own class (骑士: 1211, its born servant's): each a servant more of the
            // type the award names, or that type's 30 将魂 (item 20100) when the role had it.
            for (int type = 0; type != 1211; )
            {
                List<int> had = new List<int>(CGameWorld.GetRoleManager().m_oAllZhaoJiang.Keys).FindAll(t => main.FindServantByTypeId(t) != null);
                int servants = main.GetServantCount(), souls = bag.Count(20100), gems = main.GetVipMoney();
                IcRole before = shown.role;
                ViewTests.ClickGates();
                MoveTests.Click("lotterypanel/m_jiangOne");
                MoveTests.Frames(() => main.GetVipMoney() == gems - 160 && shown.role != before, "no hero drawn");
                type = shown.role.GetTypeId();
                Assert.Equal(had.Contains(type) ? servants : servants + 1, main.GetServantCount());
                Assert.Equal(had.Contains(type) ? souls + 30 : souls, bag.Count(20100));
            }
        }
        System.IO.File.Delete(path);
    }
}
