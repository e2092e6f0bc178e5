extern alias server;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class ViewTests
{
	[Fact]
	public void CityMenuButtonOpensTheRankingWindowWhoseTabClickReachesItsHandler()
	{
		EngineLoop.Reset();
		GameObject root = new GameObject("GameWorld");
		root.AddComponent<CGameWorld>();
		EngineLoop.Frame(0.05f);
		CGameWorld.GetUIManager().ChangeToMain(false);
		EngineLoop.Frame(0.05f);

		// The city's view holds the shrinking menu and its array of upper buttons; the fourth is the ranking.
		UICamera.Notify(GameObject.Find("GameWorld/UI Root/cityui/m_shrinkMenu/m_upButtons/3"), "OnClick", null);
		EngineLoop.Frame(0.05f);
		EngineLoop.Frame(0.05f);
		Assert.NotNull(GameObject.Find("GameWorld/UI Root/rankingpanel"));

		// A tab of the window's own button array: its handler shows the tab's name.
		UICamera.Notify(GameObject.Find("GameWorld/UI Root/rankingpanel/m_allButtons/2"), "OnClick", null);
		Assert.Equal(Language.Get("FormatRankName_2"), GameObject.Find("GameWorld/UI Root/rankingpanel/m_lableHand").GetComponent<UILabel>().text);
	}
	[Fact]
	public void StageSweepReplyHidesTheSweepPanelAndListsTheRunInItsResultsPanel()
	{
		EngineLoop.Reset();
		new GameObject("GameWorld").AddComponent<CGameWorld>();
		EngineLoop.Frame(0.05f);
		CGameWorld.GetUIManager().ChangeToMain(false);
		EngineLoop.Frame(0.05f);
		IcCommonUIManager.Instance.ShowWindow("worldmapui", EWindowOpenType.EWT_LeftUp, false);
		EngineLoop.Frame(0.05f);
		// The sweep panel that the map info's sweep button opens is the one the reply reaches.
		Transform map = GameObject.Find("GameWorld/UI Root/worldmapui").transform;
		GameObject sweep = map.Find("m_mapInfoUI/m_saoDangUI").gameObject;
		// The results panel opens hidden, until a reply fills it.
		Assert.False(map.Find("m_saoDangJieSuanUI").gameObject.activeSelf);

		// E_Dungeon_Update_WorldMap after its type: success, one run of 10 exp and 100 copper, no items.
		CG_CmdPacket packet = new CG_CmdPacket();
		packet.BeginWrite();
		packet.WriteByte((sbyte)EToClientMsg.Msg_Succeed);
		packet.WriteByte((sbyte)1);
		packet.WriteInt(10);
		packet.WriteInt(100);
		packet.WriteByte((sbyte)0);
		packet.FromWrite2Read();
		IcCommonUIManager.Instance.WorldMapUIManage.ReadQuickFight(packet);
		EngineLoop.Frame(0.05f);

		Assert.False(sweep.activeSelf);
		Assert.True(map.Find("m_saoDangJieSuanUI").gameObject.activeInHierarchy);
		Assert.Equal("100", map.Find("m_saoDangJieSuanUI/m_saoDangParent/m_saoDangItemEnd(Clone)/m_gold").GetComponent<UILabel>().text);
	}
	[Fact]
	public void GuildRequestRowsAndDonationLevelReachTheSubPanelsThatTheButtonsOpen()
	{
		EngineLoop.Reset();
		new GameObject("GameWorld").AddComponent<CGameWorld>();
		EngineLoop.Frame(0.05f);
		CGameWorld.GetUIManager().ChangeToMain(false);
		EngineLoop.Frame(0.05f);
		// The leader, whose rank takes members in (the guild tables' powers).
		Assert.True(CGameWorld.GetGuildDataManage().Load());
		CGameWorld.MainRole().m_iGuildZhiWei = 3;
		IcCommonUIManager.Instance.ShowWindow("myguildpanel", EWindowOpenType.EWT_None, false);
		EngineLoop.Frame(0.05f);
		string panel = "GameWorld/UI Root/myguildpanel/";
		UICamera.Notify(GameObject.Find(panel + "m_allButtons/9"), "OnClick", null);
		EngineLoop.Frame(0.05f);

		// The request list's reply: one role asking, then the end.
		CG_CmdPacket packet = new CG_CmdPacket();
		packet.BeginWrite();
		packet.WriteInt(7);
		packet.WriteShort(1001);
		packet.WriteShort(12);
		packet.WriteString("Bob");
		packet.WriteInt(0);
		packet.FromWrite2Read();
		CGameWorld.GetGuildDataManage().ReadRequistList(packet);
		Assert.Equal("Bob", GameObject.Find(panel + "m_levelTwoParent/9(Clone)/m_requestListParent/m_requestPrefab(Clone)/m_roleName").GetComponent<UILabel>().text);

		// The donation panel shows the guild's level that a donation's reply brings.
		UICamera.Notify(GameObject.Find(panel + "m_allButtons/3"), "OnClick", null);
		EngineLoop.Frame(0.05f);
		IcCommonUIManager.Instance.MyGuildPanelManage.UpdateJuanXianInfo(2, 30);
		Assert.Equal("Lv.2", GameObject.Find(panel + "m_levelTwoParent/3(Clone)/m_level").GetComponent<UILabel>().text);
	}
	[Fact]
	public void GuildPanelsChatTakesTheGuildChannelAndClosesBackToThePanel()
	{
		EngineLoop.Reset();
		new GameObject("GameWorld").AddComponent<CGameWorld>();
		EngineLoop.Frame(0.05f);
		CGameWorld.GetUIManager().ChangeToMain(false);
		EngineLoop.Frame(0.05f);
		IcCommonUIManager.Instance.ShowWindow("myguildpanel", EWindowOpenType.EWT_None, false);
		EngineLoop.Frame(0.05f);
		UICamera.Notify(GameObject.Find("GameWorld/UI Root/myguildpanel/m_allButtons/14"), "OnClick", null);
		EngineLoop.Frame(0.05f);
		EngineLoop.Frame(0.05f);
		Assert.Null(GameObject.Find("GameWorld/UI Root/myguildpanel"));
		Assert.Equal((int)EMChatChannel.C_Channel_Guild, IcCommonUIManager.Instance.ChatUIManage.CurrentChannel);

		UICamera.Notify(GameObject.Find("GameWorld/UI Root/citychat/m_closeButton"), "OnClick", null);
		EngineLoop.Frame(0.05f);
		Assert.NotNull(GameObject.Find("GameWorld/UI Root/myguildpanel"));
	}
	[Fact]
	public void LoginWindowListsTheServersAndTakesTheOneChosen()
	{
		EngineLoop.Reset();
		CGameWorld world = new GameObject("GameWorld").AddComponent<CGameWorld>();
		EngineLoop.Frame(0.05f);
		// The list shipped with the game, not the web's.
		world.m_showServerList = true;
		CGameWorld.GetUIManager().ChangeToLogin();
		EngineLoop.Frame(0.05f);
		GameObject login = GameObject.Find("GameWorld/UI Root/loginAccountInput");
		// A list of two servers, as the server list's address gives it; the select button opens it.
		login.SendMessage("GetServerList", "yinku,5,2,0\n1,First,127.0.0.1,7001,0\n2,Second,127.0.0.1,7001,1\n");
		login.SendMessage("TriggerAccountSelectServerButton", null);
		EngineLoop.Frame(0.05f);

		UICamera.Notify(GameObject.Find("GameWorld/UI Root/loginAccountInput/m_serverParent/m_tuijianServer(Clone)/m_button"), "OnClick", null);
		Assert.Equal("Second", login.transform.Find("m_hasAccountUserServerLab").GetComponent<UILabel>().text);
	}

	[Fact]
	public void BagsGoldButtonBuysTheGoldRowThroughItsTipInTheUiRootsTextEffectsAndTheMessageBox()
	{
		using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
		{
			gameServer.Start();
			MoveTests.EnterCity(gameServer, "goldbuyer");
			MoveTests.Click("cityui/m_shrinkMenu/m_buttons/1");
			MoveTests.Click("equippanel/m_moneyInfo/m_buttonAddGold");

			// The UI root's view holds the tips' object, which shows gem_buy.txt's gold row: the day's
			// first buy, 1000 gold for 10 gems; bought, the tip shows the second's price.
			string price = "GameWorld/UI Root/textEffect/m_addBuyPrefab(Clone)/m_labelBuyNeedGem";
			Assert.Equal("10", GameObject.Find(price).GetComponent<UILabel>().text);
			MoveTests.Click("textEffect/m_addBuyPrefab(Clone)/m_buttons/0");
			MoveTests.Click("messagebox/m_okButton");
			MoveTests.Frames(() => GameObject.Find(price).GetComponent<UILabel>().text == "20");
			Assert.Equal(1150, CGameWorld.MainRole().GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI));
			Assert.Equal(90, CGameWorld.MainRole().GetVipMoney());
		}
	}

	[Fact]
	public void BagGemRowOpensTheCombinePanelWhoseButtonMakesTheNextGem()
	{
		using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
		{
			gameServer.Start();
			CGameWorld world = MoveTests.EnterCity(gameServer, "combiner");
			NetworkTests.Pump(world, () => CGameWorld.GetGemsManage().GetItemGemsList().Count == 2);
			IcCommonUIManager.Instance.ShowWindow("equippanel", EWindowOpenType.EWT_None, false);
			EngineLoop.Frame(0.05f);
			string bag = "GameWorld/UI Root/equippanel/";
			GameObject combine = GameObject.Find(bag).transform.Find("m_gemCombinepanel").gameObject;
			Assert.False(combine.activeSelf);

			// The gem tab's first row, the five rubies: its button is the combine, which the panel sends.
			UICamera.Notify(GameObject.Find(bag + "m_itemOperateButtons/5"), "OnClick", null);
			EngineLoop.Frame(0.05f);
			// Each click waits out the last one's interval (CGameWorld.CanClick, in real time).
			ClickGates();
			UICamera.Notify(GameObject.Find(bag + "m_itemsParent/m_itemTemplate(Clone)/m_operateButton"), "OnClick", null);
			EngineLoop.Frame(0.05f);
			Assert.True(combine.activeSelf);
			Assert.Equal("5/5", GameObject.Find(bag + "m_gemCombinepanel/m_hasNum").GetComponent<UILabel>().text);
			UICamera.Notify(GameObject.Find(bag + "m_gemCombinepanel/m_combineBtn"), "OnClick", null);
			NetworkTests.Pump(world, () => CGameWorld.GetGemsManage().GetItemGemsList().Count == 1);
			Assert.Equal(2, CGameWorld.GetGemsManage().GetItemGemsList()[0].QueryData().GetAttr(EDataAttr.EDA_PreUse));
		}
	}

	[Fact]
	public void AttributePanelFromTheBagJumpsBackToTheBagWhoseCloseShowsTheCity()
	{
		using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
		{
			gameServer.Start();
			MoveTests.EnterCity(gameServer, "jumper");
			MoveTests.Click("cityui/m_shrinkMenu/m_buttons/1");
			MoveTests.Click("equippanel/m_jumpButton");
			MoveTests.Click("attributepanel/m_jumpButton");
			MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/attributepanel") == null);
			// The bag's close (its prefab's message) shows the city again.
			GameObject.Find("GameWorld/UI Root/equippanel").SendMessage("ClosePanel");
			MoveTests.Click("cityui/m_shrinkMenu/m_buttons/8");
		}
	}

	[Fact]
	public void AttributePanelsAdvanceShowsTheGainsItPreviewed()
	{
		using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
		{
			gameServer.Start();
			MoveTests.EnterCity(gameServer, "qualifier");
			MoveTests.Click("cityui/m_shrinkMenu/m_buttons/1");
			MoveTests.Click("equippanel/m_jumpButton");
			string jinjie = "GameWorld/UI Root/attributepanel/m_jinjie/";
			MoveTests.Frames(() => GameObject.Find(jinjie + "m_afterAttrLabl/0").GetComponent<UILabel>().text != "");
			int gain = int.Parse(GameObject.Find(jinjie + "m_afterAttrLabl/0").GetComponent<UILabel>().text) - int.Parse(GameObject.Find(jinjie + "m_beforAttrLable/0").GetComponent<UILabel>().text);
			ClickGates();
			MoveTests.Click("attributepanel/m_jinjie/m_allButtons/0");
			// The success text, once the panels have slid out, shows this advance's gains, not the next one's.
			string text = "GameWorld/UI Root/textEffect/UILabel";
			MoveTests.Frames(() => GameObject.Find(text) != null);
			Assert.Equal(string.Format("[00ff00]{0}: +{1}[-]", CRoleDefine.GetRoleAttrString(CRoleDefine.g_iCountAttrIndex[0]), gain), GameObject.Find(text).GetComponent<UILabel>().text);
		}
	}

	[Fact]
	public void PolishTabShowsTheWornSwordsExtraAttributeAndPolishesWithTheChosenStone()
	{
		using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
		{
			gameServer.Start();
			CGameWorld world = MoveTests.EnterCity(gameServer, "polisher");
			CIsContainer bag = null;
			NetworkTests.Pump(world, () => (bag = CGameWorld.MainRole().GetBackPack()) != null && bag.GetItemCount() == 11);
			IcRole servant = CGameWorld.MainRole().GetServantByDataId(CGameWorld.MainRole().m_iBornServantDataId);
			Assert.True(servant.GivePetItem(bag.GetItemByIsType(EIsType.EIS_Weapon).Find(o => o.QueryData().m_iID == 10001), false));
			CIsObject sword = null;
			NetworkTests.Pump(world, () => (sword = servant.GetEquipBox().FindPetItemByPort(EEquipPart.EEP_Weapon)) != null);

			// The make menu's button (IcShrinkMenu: the formation's servant that can be strengthened),
			// then the polish tab: the worn sword with its table's extra attribute (enhance_other:
			// attack 10, up to is_attr's 100).
			CGameWorld.GetUIDataManager().SelectRole = CGameWorld.MainRole().GetZhenServant(0);
			IcCommonUIManager.Instance.ShowWindow("makenewpanel", EWindowOpenType.EWT_None, false);
			EngineLoop.Frame(0.05f);
			// The strengthening tab shows the sword's attack (is_weapon's attribute and value).
			Assert.Equal(CRoleDefine.GetRoleAttrString(CRoleDefine.ATTR_FINAL_DAMAGE_MIN) + "   10", GameObject.Find("GameWorld/UI Root/makenewpanel/m_allPanels/0/m_itemAttr").GetComponent<UILabel>().text);
			UICamera.Notify(GameObject.Find("GameWorld/UI Root/makenewpanel/m_allButtons/1"), "OnClick", null);
			EngineLoop.Frame(0.05f);
			string polish = "GameWorld/UI Root/makenewpanel/m_allPanels/1/";
			Assert.Equal(CRoleDefine.GetRoleAttrString(CRoleDefine.ATTR_FINAL_DAMAGE_MIN) + ":10    [00ffff]MAX 100[-]", GameObject.Find(polish + "m_oRoleAttr/0").GetComponent<UILabel>().text);

			// One stone chosen (25 exp of the bar's 1000) and polished: the stone is spent, the exp kept.
			UICamera.Notify(GameObject.Find(polish + "m_allButtons/1"), "OnClick", null);
			ClickGates();
			UICamera.Notify(GameObject.Find(polish + "m_allButtons/0"), "OnClick", null);
			NetworkTests.Pump(world, () => sword.QueryData().GetAttr(6) == 25 && bag.Count(13002) == 3);
			Assert.Equal("25/1000", GameObject.Find(polish + "m_polishedExp").GetComponent<UILabel>().text);
			// The stones' list, rebuilt at the reply from the bag that came before it, holds the three left.
			Assert.Equal("0/3", GameObject.Find(polish + "m_MaterialsObj/m_templateItem(Clone)/m_slot/m_templateSlot(Clone)/m_slotNum").GetComponent<UILabel>().text);
		}
	}

	[Fact]
	public void BagSellAfterWearingShowsTheTablePricesOfWhatTheBagHoldsWhichTheSaleGives()
	{
		using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
		{
			gameServer.Start();
			MoveTests.EnterCity(gameServer, "seller");
			MoveTests.Click("cityui/m_shrinkMenu/m_buttons/1");
			// The first row's 铁剑 worn: it leaves the bag, its old slot kept.
			ClickGates();
			MoveTests.Click("equippanel/m_itemsParent/m_itemTemplate(Clone)#0/m_operateButton");
			MoveTests.Frames(() => CGameWorld.MainRole().GetBackPack().GetItemCount() == 10);
			string sell = "GameWorld/UI Root/equippanel/m_levelTwoParent/4(Clone)/";
			ClickGates();
			MoveTests.Click("equippanel/m_sellButton");
			MoveTests.Click("equippanel/m_levelTwoParent/4(Clone)/m_sureButton");
			EngineLoop.Frame(0.05f);
			// The sell prices (is_*'s column that CIsItem.LoadSameInfo reads) of the three equipments left,
			// 60, 20, 60, not the worn one's 20.
			Assert.Equal(string.Format(Language.Get("FormatGive"), 140), GameObject.Find(sell + "m_sellInfo/m_sellingPrice").GetComponent<UILabel>().text);
			ClickGates();
			MoveTests.Click("equippanel/m_levelTwoParent/4(Clone)/m_sellInfo/m_sureButton");
			// The last of the three removals redraws the bag.
			MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/equippanel/m_backCapacity").GetComponent<UILabel>().text == "7/50");
			Assert.Equal(290, CGameWorld.MainRole().GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI));
		}
	}

	[Fact]
	public void ArmourWornFromTheBagRaisesTheRolePanelsDefenceAndItsRemovalTakesItBack()
	{
		using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
		{
			gameServer.Start();
			MoveTests.EnterCity(gameServer, "armourer");
			MoveTests.Click("cityui/m_shrinkMenu/m_buttons/1");
			UILabel defence = null;
			MoveTests.Frames(() => (defence = GameObject.Find("GameWorld/UI Root/equippanel/m_roleDef")?.GetComponent<UILabel>()) != null && defence.text != "");
			string before = defence.text;
			// The third row's 皮甲: its 10 and 10 go to attributes 4 and 5, which the panel's 防御 adds.
			ClickGates();
			MoveTests.Click("equippanel/m_itemsParent/m_itemTemplate(Clone)#2/m_operateButton");
			MoveTests.Frames(() => defence.text == (int.Parse(before) + 20).ToString(), "防御 " + defence.text);
			// Its slot (the armour's, 1) takes it off.
			ClickGates();
			MoveTests.Click("equippanel/m_heroItem/m_equipSlots/1");
			MoveTests.Frames(() => defence.text == before, "防御 " + defence.text);
		}
	}

	[Fact]
	public void RecipeFromTheShopOpensTheEquipmentCombineWhichSpendsFiveOfAGrade()
	{
		using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
		{
			gameServer.Start();
			CGameWorld world = MoveTests.EnterCity(gameServer, "smith");
			CIsContainer bag = null;
			NetworkTests.Pump(world, () => (bag = CGameWorld.MainRole().GetBackPack()) != null && bag.GetItemCount() == 11);
			// Three iron swords and the recipe (type 136) from the shop: five equipments of grade 1.
			Assert.True(CGameWorld.GetItemManager().GetVipShopItem(4).SendBuyVipShopItem(3));
			Assert.True(CGameWorld.GetItemManager().GetVipShopItem(5).SendBuyVipShopItem(1));
			NetworkTests.Pump(world, () => bag.Count(10001) == 4 && bag.Count(14003) == 1);

			// The recipe's row in the bag's item tab is used: the combine window.
			string path = "GameWorld/UI Root/equippanel/";
			IcCommonUIManager.Instance.ShowWindow("equippanel", EWindowOpenType.EWT_None, false);
			EngineLoop.Frame(0.05f);
			UICamera.Notify(GameObject.Find(path + "m_itemOperateButtons/3"), "OnClick", null);
			EngineLoop.Frame(0.05f);
			ClickGates();
			foreach (IcEquipItem row in GameObject.Find(path + "m_itemsParent").GetComponentsInChildren<IcEquipItem>())
			{
				if (row.transform.Find("m_itemName").GetComponent<UILabel>().text.Contains("合成配方"))
				{
					UICamera.Notify(row.transform.Find("m_operateButton").gameObject, "OnClick", null);
					break;
				}
			}
			EngineLoop.Frame(0.05f);
			Assert.Null(GameObject.Find("GameWorld/UI Root/equippanel"));

			// Put in at once, then combined: the five are spent whether the grade 2 item comes or not.
			UICamera.Notify(GameObject.Find("GameWorld/UI Root/equiphechengpanel/m_allButtons/0"), "OnClick", null);
			UICamera.Notify(GameObject.Find("GameWorld/UI Root/equiphechengpanel/m_allButtons/0"), "OnClick", null);
			NetworkTests.Pump(world, () => bag.Count(10001) == 0 && bag.Count(11001) == 0);
		}
	}

	[Fact]
	public void RelicTabStrengthensTheWornWingForItsFreeCost()
	{
		using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
		{
			gameServer.Start();
			CGameWorld world = MoveTests.EnterCity(gameServer, "winger");
			CIsContainer bag = null;
			NetworkTests.Pump(world, () => (bag = CGameWorld.MainRole().GetBackPack()) != null && bag.GetItemCount() == 11);
			Assert.True(CGameWorld.GetItemManager().GetVipShopItem(6).SendBuyVipShopItem(1));
			NetworkTests.Pump(world, () => bag.Count(11101) == 1);
			IcRole servant = CGameWorld.MainRole().GetZhenServant(0);
			Assert.True(servant.GivePetItem(bag.GetItemByIsType(EIsType.EIS_Wing)[0], false));
			CIsObject wing = null;
			NetworkTests.Pump(world, () => (wing = servant.GetEquipBox().FindPetItemByPort(EEquipPart.EEP_Wing)) != null);

			// The make window's relic tab: the wing strengthened up to the role's level, for no copper.
			CGameWorld.GetUIDataManager().SelectRole = servant;
			IcCommonUIManager.Instance.ShowWindow("makenewpanel", EWindowOpenType.EWT_None, false);
			EngineLoop.Frame(0.05f);
			UICamera.Notify(GameObject.Find("GameWorld/UI Root/makenewpanel/m_allButtons/4"), "OnClick", null);
			EngineLoop.Frame(0.05f);
			UICamera.Notify(GameObject.Find("GameWorld/UI Root/makenewpanel/m_allPanels/4/m_allButtons/1"), "OnClick", null);
			NetworkTests.Pump(world, () => wing.QueryData().GetAttr(ERoleAttr.ERA_StrengthPoint) == 1);
			Assert.Equal(150, CGameWorld.MainRole().GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI));
		}
	}

	// CGameWorld.CanClick and CanClickRewrite pass one click each 0.3 s of real time: frames until the last
	// passed click's interval is over (ClickGatesOpen, for a wait without frames), so that the next one is taken.
	internal static void ClickGates()
	{
		MoveTests.Frames(ClickGatesOpen);
	}

	internal static bool ClickGatesOpen()
	{
		return System.Array.TrueForAll(Gates[..2], g => Time.realtimeSinceStartup - (float)g.GetValue(null) >= 0.3f);
	}

	// CGameWorld's click gates: the two of 0.3 s (CanClick, CanClickRewrite), then CanLongerClick's.
	static readonly System.Reflection.FieldInfo[] Gates = System.Array.ConvertAll(new[] { "m_fLastClick", "m_fLastClickRewrite", "m_fLastLongerClick" }, n => typeof(CGameWorld).GetField(n, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static));

	// Before each test (the assembly's attribute), the three gates as at the game's start: they are static, and the
	// stand-in's Time.realtimeSinceStartup runs on through the test process, so a test's first gated click could
	// otherwise fall in the last test's interval and be dropped.
	internal class OpenClickGates : Xunit.Sdk.BeforeAfterTestAttribute
	{
		public override void Before(System.Reflection.MethodInfo test)
		{
			foreach (System.Reflection.FieldInfo gate in Gates)
				gate.SetValue(null, -100f);
		}
	}

	[Fact]
	public void FuseTabFusesTwoWingsBoughtInTheShopAndStrengthenedInTheRelicTab()
	{
		using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort(), "fuser"))
		{
			gameServer.Start();
			MoveTests.EnterCity(gameServer, "fuser");
			// The GM's chat line, typed in the city's chat.
			MoveTests.Click("cityui/m_shrinkMenu/m_anchorBottomLeft/m_chatButton");
			MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/citychat/m_input") != null);
			GameObject.Find("GameWorld/UI Root/citychat/m_input").GetComponent<UIInput>().text = "/exp 13000";
			// The world channel takes a line 5 s (game time) after the start.
			MoveTests.Frames(() => Time.time > 5f);
			MoveTests.Click("citychat/m_sendButton");
			MoveTests.Frames(() => CGameWorld.MainRole().GetLevel() >= 50);
			MoveTests.Click("citychat/m_closeButton");

			// The shop's wing row, twice: its buy box names the item (vipshop's negated item id).
			CIsContainer bag = CGameWorld.MainRole().GetBackPack();
			MoveTests.Click("cityui/m_shrinkMenu/m_buttons/4");
			// The rows made, then started.
			EngineLoop.Frame(0.05f);
			for (int i = 0; i < 2; i++)
			{
				ClickGates();
				MoveTests.Click("shoppanel/m_allShopItems/m_shopItemTemplate(Clone)#5/m_BuyButton");
				Assert.Equal(CGameWorld.GetItemManager().Search(11101).QualityName, GameObject.Find("GameWorld/UI Root/shoppanel/m_szItemName").GetComponent<UILabel>().text);
				ClickGates();
				MoveTests.Click("shoppanel/m_BuySelect/m_buyButtons/4");
				MoveTests.Frames(() => bag.Count(11101) == i + 1);
			}
			MoveTests.Click("shoppanel/m_closeButton");

			// Each wing worn in turn from the bag's wing tab (the worn one off through its slot) and
			// strengthened to the role's level in the make menu's relic tab: its dodge is the table's 10
			// and its growth of 1 a level.
			IcRole servant = CGameWorld.MainRole().GetZhenServant(0);
			string make = "GameWorld/UI Root/makenewpanel/";
			CIsObject wing = null;
			for (int i = 0; i < 2; i++)
			{
				CIsObject last = wing;
				MoveTests.Click("cityui/m_shrinkMenu/m_buttons/1");
				// First an equipment's row (the make menu opens for a worn item that can be strengthened),
				// then the worn wing's slot, which takes it off.
				ClickGates();
				MoveTests.Click(i == 0 ? "equippanel/m_itemsParent/m_itemTemplate(Clone)#0/m_operateButton" : "equippanel/m_heroItem/m_equipSlots/6");
				MoveTests.Frames(() => servant.IsCanStrength() && servant.GetEquipBox().FindPetItemByPort(EEquipPart.EEP_Wing) == null);
				MoveTests.Click("equippanel/m_itemOperateButtons/2");
				ClickGates();
				MoveTests.Click("equippanel/m_itemsParent/m_itemTemplate(Clone)#" + i + "/m_operateButton");
				MoveTests.Frames(() => (wing = servant.GetEquipBox().FindPetItemByPort(EEquipPart.EEP_Wing)) != null && wing != last);
				GameObject.Find("GameWorld/UI Root/equippanel").SendMessage("ClosePanel");
				// The make button spreads its sub-menu, which stays spread.
				if (i == 0) MoveTests.Click("cityui/m_shrinkMenu/m_buttons/2");
				MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/cityui/m_shrinkMenu/m_strengthFortyLvlParent/m_makeButtons/0") != null);
				MoveTests.Click("cityui/m_shrinkMenu/m_strengthFortyLvlParent/m_makeButtons/0");
				MoveTests.Click("makenewpanel/m_allButtons/4");
				ClickGates();
				MoveTests.Click("makenewpanel/m_allPanels/4/m_allButtons/1");
				MoveTests.Frames(() => wing.QueryData().GetAttr(ERoleAttr.ERA_StrengthPoint) == CGameWorld.MainRole().GetLevel());
				Assert.Equal(10 + CGameWorld.MainRole().GetLevel(), wing.QueryData().GetAttr(EDataAttr.EDA_HP));
				// Its strengthening over the most, the role's level.
				EngineLoop.Frame(0.05f);
				Assert.Equal(CGameWorld.MainRole().GetLevel() + "/" + CGameWorld.MainRole().GetLevel(), GameObject.Find(make + "m_allPanels/4/m_itemStrengthLvl").GetComponent<UILabel>().text);
				if (i == 0) MoveTests.Click("makenewpanel/m_allButtons/6");
			}

			// The fuse tab lists both; fused, one takes the other's place, which leaves the list. The
			// update list's wing section opens the tab; EnterCity's login skips the update window (an
			// earlier test's update list may have set it).
			IcOpActivityManager.ClearActivityUIState();
			IcOpActivityManager.AddActivityUIState(EActivityUIType.EWing_Type, 1);
			ClickGates();
			MoveTests.Click("makenewpanel/m_allButtons/5");
			EngineLoop.Frame(0.05f);
			Transform list = GameObject.Find(make + "m_allPanels/5/m_fuseItems").transform;
			Assert.Equal(2, list.childCount);
			UICamera.Notify(list.GetChild(0).gameObject, "OnClick", null);
			UICamera.Notify(list.GetChild(1).gameObject, "OnClick", null);
			// The preview's strengthening, attribute and growth, which the fused wing shows.
			System.Func<string, string> text = path => GameObject.Find(make + "m_allPanels/5/" + path).GetComponent<UILabel>().text;
			string strength = "m_fuseFinished/m_slot/m_templateSlot(Clone)/m_StrengthLvl";
			string[] preview = { text(strength), text("m_lableAttr/0").Split('+')[0] + "+" + text("m_lableAttr/1"), string.Format(Language.Get("FormatChengZhang"), text("m_lableGrowUp/1")) };
			ClickGates();
			MoveTests.Click("makenewpanel/m_allPanels/5/m_buttonFuse");
			MoveTests.Click("messagebox/m_okButton");
			// The reply's list, after the wing's removal that comes first.
			MoveTests.Frames(() => bag.Count(11101) == 0 && list.childCount == 1);
			EngineLoop.Frame(0.05f);
			Assert.Equal(preview, new[] { text(strength), text("m_lableAttr/0"), text("m_lableGrowUp/0") });
		}
	}

	[Fact]
	public void MakeMenuOpensTheStrengthWindowWhenNothingCanBeStrengthened()
	{
		using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
		{
			gameServer.Start();
			MoveTests.EnterCity(gameServer, "poorsmith");
			// A new role's copper strengthens none of its worn items; the window opens all the same and says so.
			Assert.False(CGameWorld.MainRole().GetZhenServant(0).IsCanStrength());
			MoveTests.Click("cityui/m_shrinkMenu/m_buttons/2");
			MoveTests.Click("cityui/m_shrinkMenu/m_strengthFortyLvlParent/m_makeButtons/0");
			MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/makenewpanel/m_emptyLable") != null, "no make window");
			MoveTests.Click("makenewpanel/m_allButtons/6");
			MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/makenewpanel") == null && GameObject.Find("GameWorld/UI Root/cityui") != null, "not back in the city");
		}
	}

	[Fact]
	public void LotteryDrawTakesTheShownCostSoTheBornGemsAreRefusedAndItsCloseReturnsToTheCity()
	{
		using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
		{
			gameServer.Start();
			MoveTests.EnterCity(gameServer, "drawer");
			MoveTests.Frames(() => CGameWorld.MainRole().GetBackPack().GetItemCount() == 11 && CGameWorld.MainRole().GetVipMoney() == 100);
			MoveTests.Click("cityui/m_shrinkMenu/m_buttons/6");

			// The item page; one item's draw costs the 160 gems that the award panel shows for it: 100
			// are refused, which the award panel opens to tell.
			GameObject lottery = GameObject.Find("GameWorld/UI Root/lotterypanel");
			lottery.GetComponent<IcLotteryUI>().ShowItemUI();
			GameObject award = lottery.GetComponentInChildren<IcLotteryAwardUI>(true).gameObject;
			Assert.False(award.activeSelf);
			MoveTests.Click("lotterypanel/m_itemOne");
			MoveTests.Frames(() => award.activeSelf);
			Assert.Equal(100, CGameWorld.MainRole().GetVipMoney());
			Assert.Equal(11, CGameWorld.MainRole().GetBackPack().GetItemCount());

			// Its close gives the city back, with the joystick.
			MoveTests.Click("lotterypanel/m_closeButton");
			MoveTests.Frames(() => GameObject.Find("GameWorld/UI Root/lotterypanel") == null && GameObject.Find("GameWorld/UI Root/cityui") != null && GameObject.Find("GameWorld/UI Root/joystick") != null);
		}
	}
}
