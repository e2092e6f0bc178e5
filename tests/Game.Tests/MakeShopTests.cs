extern alias server;
using UnityEngine;
using Xunit;

// Making, items and shops through the city's windows against the stand-in server.
public class MakeShopTests
{
	/// <summary>
	/// Prefix for direct GameObject.Find calls only; MoveTests.Click already searches under UI Root
	/// and takes paths without it.
	/// </summary>
	const string Root = "GameWorld/UI Root/";

	// The shop's row N bought once.
	static void Buy(int row)
	{
		// The frame after opening the shop lets its panel start before rows are clicked. The "#" +
		// row segment picks the row-th active clone, counting from 0, so Buy(7) clicks the eighth
		// row.
		MoveTests.Click("cityui/m_shrinkMenu/m_buttons/4");
		EngineLoop.Frame(0.05f);
		ViewTests.ClickGates();
		MoveTests.Click("shoppanel/m_allShopItems/m_shopItemTemplate(Clone)#" + row + "/m_BuyButton");
		ViewTests.ClickGates();
		MoveTests.Click("shoppanel/m_BuySelect/m_buyButtons/4");
	}

	[Fact]
	public void MakeButtonShowsItsHiddenGroupWhoseMenuAdvancesTheWornNecklace()
	{
		// The using block disposes the server when the test ends, including when an assertion
		// fails, so its ports are not left open for later tests.
		using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
		{
			gameServer.Start();
			MoveTests.EnterCity(gameServer, "advancer");
			IcPlayer player = CGameWorld.MainRole();
			IcRole servant = player.GetZhenServant(0);
			// The shop's necklace (10 gems), worn from the bag's accessory tab.
			Buy(7);
			// The shop is closed only after the necklace is in the bag; closing earlier could drop
			// the purchase's reply before it is drawn.
			MoveTests.Frames(() => player.GetBackPack().Count(11201) == 1);
			MoveTests.Click("shoppanel/m_closeButton");
			MoveTests.Click("cityui/m_shrinkMenu/m_buttons/1");
			MoveTests.Click("equippanel/m_itemOperateButtons/1");
			ViewTests.ClickGates();
			MoveTests.Click("equippanel/m_itemsParent/m_itemTemplate(Clone)#0/m_operateButton");
			// Equipping is confirmed from the servant's equip box rather than from the panel,
			// which may redraw first.
			MoveTests.Frames(() => servant.GetEquipBox().FindPetItemByPort(EEquipPart.EEP_Necklace) != null);
			GameObject.Find(Root + "equippanel").SendMessage("ClosePanel");

			// The make buttons stay hidden in their group until the make button shows it.
			string group = "cityui/m_shrinkMenu/m_strengthFortyLvlParent";
			// Unity's GameObject.Find returns null for inactive objects, so this checks that the
			// group is hidden, not that it is missing.
			Assert.Null(GameObject.Find(Root + group));
			MoveTests.Click("cityui/m_shrinkMenu/m_buttons/2");
			MoveTests.Click(group + "/m_makeButtons/0");
			MoveTests.Click("makenewpanel/m_allButtons/3");
			// Before the advance, the label shows the quality name of item 11202, the next step.
			Assert.Equal(CGameWorld.GetItemManager().Search(11202).QualityName, GameObject.Find(Root + "makenewpanel/m_allPanels/3/m_lableNameAfter").GetComponent<UILabel>().text);
			ViewTests.ClickGates();
			MoveTests.Click("makenewpanel/m_allPanels/3/m_advanceBtn");
			// evolutionitem's row: three iron ores and 100 gold.
			MoveTests.Frames(() => servant.GetEquipBox().FindPetItemByPort(EEquipPart.EEP_Necklace).QueryItem().m_iItemID == 11202 && player.GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI) == 50);
			Assert.Equal(2, player.GetBackPack().Count(13001));
			// Once the necklace is 11202, the label shows the full-advance text instead of a next
			// item's name.
			Assert.Equal(Language.Get("TextIsAdvanceFull"), GameObject.Find(Root + "makenewpanel/m_allPanels/3/m_lableNameAfter").GetComponent<UILabel>().text);
			// The success effect stays on through the refreshes that follow the reply.
			Assert.NotNull(GameObject.Find(Root + "makenewpanel/m_allPanels/3/m_Effect"));
		}
	}

	[Fact]
	public void FragmentTabCompoundsTheBornSwordFragmentsIntoASword()
	{
		using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
		{
			gameServer.Start();
			MoveTests.EnterCity(gameServer, "compounder");
			MoveTests.Click("cityui/m_shrinkMenu/m_buttons/1");
			MoveTests.Click("equippanel/m_itemOperateButtons/4");
			ViewTests.ClickGates();
			MoveTests.Click("equippanel/m_itemsParent/m_itemTemplate(Clone)#0/m_operateButton");
			// Two 10001 swords and no 15101 fragments mean the compound used up every fragment.
			MoveTests.Frames(() => CGameWorld.MainRole().GetBackPack().Count(10001) == 2 && CGameWorld.GetDebrisManage().GetDebrisCount(15101) == 0);
			// The wait closed, the tab redrawn without the fragments.
			MoveTests.Frames(() => GameObject.Find(Root + "equippanel/m_itemsParent/m_itemTemplate(Clone)") == null);
		}
	}

	[Fact]
	public void GemSlotOpensForItsGemsAtItsLevelAndIsRefusedWithTooFew()
	{
		// The fourth argument matches the role name, and that role sends the /exp chat command
		// below.
		using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort(), "opener"))
		{
			gameServer.Start();
			MoveTests.EnterCity(gameServer, "opener");
			IcPlayer player = CGameWorld.MainRole();
			IcRole servant = player.GetServantByDataId(player.m_iBornServantDataId);
			CGameWorld.GetGameHandler().SendChat((sbyte)EMChatChannel.C_Channel_System, "/exp 13000");
			// Waiting for level 20 reaches slot 2's level, so its refusal below can only come from
			// too few gems.
			MoveTests.Frames(() => servant.GetAttr(CRoleDefine.ATTR_LEVEL_BASE) >= 20);
			MoveTests.Click("cityui/m_shrinkMenu/m_buttons/1");
			MoveTests.Click("equippanel/m_itemOperateButtons/5");
			MoveTests.Click("equippanel/m_heroItem/m_gemView/0");
			string panel = "equippanel/m_levelTwoParent/gemEquipPrefab(Clone)/";
			// The dictionary is read live in the waits below; it is keyed by slot number 1 and 2.
			System.Collections.Generic.Dictionary<int, RoleGemSlotInfo> slots = servant.gemInfo[EEquipPart.EEP_Weapon].equipInfo;
			// Slot 1 (level 10) for 100 gems, the born role's; slot 2 (level 20, 200 gems) is refused.
			string few = Language.GetToClientMsg(EToClientMsg.Msg_Err_Gem);
			for (int i = 1; i < 3; i++)
			{
				Assert.Equal(GemSlotState.GemSlotState_unOpen, slots[i].state);
				ViewTests.ClickGates();
				MoveTests.Click(panel + "slotItems/" + i);
				MoveTests.Click("messagebox/m_okButton");
				// Only slot 1 is waited on here. Slot 2's refusal is checked after the loop
				// through the message queue.
				if (i == 1) MoveTests.Frames(() => slots[1].state == GemSlotState.GemSlotState_Open && player.GetVipMoney() == 0);
			}
			MoveTests.Frames(() => System.Array.Exists(GameObject.Find(Root + "messagequeue").GetComponentsInChildren<UILabel>(), l => l.text == few), "no " + few);
			Assert.Equal(GemSlotState.GemSlotState_unOpen, slots[2].state);
		}
	}

	[Fact]
	public void VipGiftIsBoughtOnceForGemsAndTheRenameCardRenamesTheRoleToAFreeName()
	{
		using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
		{
			gameServer.Start();
			MoveTests.EnterCity(gameServer, "vipper");
			IcPlayer player = CGameWorld.MainRole();
			// VIP 0's gift: 50 gems for 1000 gold and two gold bags, once.
			MoveTests.Click("cityui/m_dynamicMenu/m_allOthersButtons/4");
			MoveTests.Click("chargepanel/m_classifyButtons/1");
			// The second pass expects the same totals as the first: gems, gold and bags unchanged
			// show that the gift pays out only once.
			for (int i = 0; i < 2; i++)
			{
				ViewTests.ClickGates();
				MoveTests.Click("chargepanel/m_vipItems/m_vipItemTemplate(Clone)#0/m_buttonGo");
				MoveTests.Click("messagebox/m_okButton");
				MoveTests.Frames(() => player.IsVipAward(0) && player.GetVipMoney() == 50 && player.GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI) == 1150 && player.GetBackPack().Count(12001) == 5);
			}
			// The clicked button is the one that the bought gift turns off.
			Assert.False(GameObject.Find(Root + "chargepanel/m_vipItems/m_vipItemTemplate(Clone)/m_buttonGo").GetComponent<UIButton>().isEnabled);
			MoveTests.Click("chargepanel/m_closeButton");

			// The shop's rename card (50 gems), used from the bag's item tab: the settings' rename.
			Buy(6);
			MoveTests.Frames(() => player.GetBackPack().Count(23214) == 1);
			MoveTests.Click("shoppanel/m_closeButton");
			// The role's own name is refused before the request, the card kept; a new one renames it.
			foreach (string name in new[] { "vipper", "Renamed" })
			{
				MoveTests.Click("cityui/m_shrinkMenu/m_buttons/1");
				MoveTests.Click("equippanel/m_itemOperateButtons/3");
				ViewTests.ClickGates();
				Transform rows = GameObject.Find(Root + "equippanel/m_itemsParent").transform;
				int card = 0;
				while (!rows.GetChild(card).Find("m_itemName").GetComponent<UILabel>().text.Contains("改名卡")) card++;
				// Notify is called directly since the row is found at run time, not by a path that
				// Click can follow.
				UICamera.Notify(rows.GetChild(card).Find("m_operateButton").gameObject, "OnClick", null);
				MoveTests.Click("systempanel/m_renamePanel/m_changeNameBtn");
				GameObject.Find(Root + "systempanel/m_renamePanel/m_input").GetComponent<UIInput>().text = name;
				MoveTests.Click("systempanel/m_renamePanel/m_sureChangeBtn");
				// No message box appears for the role's own name. The system panel is closed so
				// that the next pass starts again from the bag.
				if (name == "vipper")
				{
					Assert.Null(GameObject.Find(Root + "messagebox"));
					MoveTests.Click("systempanel/m_closeMe");
					continue;
				}
				MoveTests.Click("messagebox/m_okButton");
			}
			// The new name as typed, in the city's label and over the role.
			MoveTests.Frames(() => player.GetName() == "Renamed" && player.GetBackPack().Count(23214) == 0);
			MoveTests.Click("systempanel/m_closeMe");
			MoveTests.Frames(() => GameObject.Find(Root + "cityui/m_heroName").GetComponent<UILabel>().text == "Renamed");
			// The HUD node keeps the old name "vipper" as its object name, while its title text
			// shows the new one.
			Assert.Contains("Renamed", GameObject.Find("GameWorld/Managers/m_hudRoot/vipper/title/hudTitle(Clone)").GetComponent<IcRichText>().text);
		}
	}
}
