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
	public void BagGemRowOpensTheCombinePanelWhoseButtonMakesTheNextGem()
	{
		EngineLoop.Reset();
		using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
		{
			gameServer.Start();
			CGameWorld world = NetworkTests.Login(gameServer, "combiner");
			NetworkTests.Pump(world, () => CGameWorld.GetGemsManage().GetItemGemsList().Count == 2);
			IcCommonUIManager.Instance.ShowWindow("equippanel", EWindowOpenType.EWT_None, false);
			EngineLoop.Frame(0.05f);
			string bag = "GameWorld/UI Root/equippanel/";
			GameObject combine = GameObject.Find(bag).transform.Find("m_gemCombinepanel").gameObject;
			Assert.False(combine.activeSelf);

			// The gem tab's first row, the five rubies: its button is the combine, which the panel sends.
			UICamera.Notify(GameObject.Find(bag + "m_itemOperateButtons/5"), "OnClick", null);
			EngineLoop.Frame(0.05f);
			UICamera.Notify(GameObject.Find(bag + "m_itemsParent/m_itemTemplate(Clone)/m_operateButton"), "OnClick", null);
			EngineLoop.Frame(0.05f);
			Assert.True(combine.activeSelf);
			Assert.Equal("5/5", GameObject.Find(bag + "m_gemCombinepanel/m_hasNum").GetComponent<UILabel>().text);
			UICamera.Notify(GameObject.Find(bag + "m_gemCombinepanel/m_combineBtn"), "OnClick", null);
			NetworkTests.Pump(world, () => CGameWorld.GetGemsManage().GetItemGemsList().Count == 1);
			Assert.Equal(2, CGameWorld.GetGemsManage().GetItemGemsList()[0].QueryData().GetAttr(0));
		}
	}

	[Fact]
	public void PolishTabShowsTheWornSwordsExtraAttributeAndPolishesWithTheChosenStone()
	{
		EngineLoop.Reset();
		using (server::GameServer.StandInServer gameServer = new server::GameServer.StandInServer(NetworkTests.FreePort(), NetworkTests.FreePort(), NetworkTests.FreePort()))
		{
			gameServer.Start();
			CGameWorld world = NetworkTests.Login(gameServer, "polisher");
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
			UICamera.Notify(GameObject.Find("GameWorld/UI Root/makenewpanel/m_allButtons/1"), "OnClick", null);
			EngineLoop.Frame(0.05f);
			string polish = "GameWorld/UI Root/makenewpanel/m_allPanels/1/";
			Assert.Equal(CRoleDefine.GetRoleAttrString(20) + ":10    [00ffff]MAX 100[-]", GameObject.Find(polish + "m_oRoleAttr/0").GetComponent<UILabel>().text);

			// One stone chosen (25 exp of the bar's 1000) and polished: the stone is spent, the exp kept.
			UICamera.Notify(GameObject.Find(polish + "m_allButtons/1"), "OnClick", null);
			UICamera.Notify(GameObject.Find(polish + "m_allButtons/0"), "OnClick", null);
			NetworkTests.Pump(world, () => sword.QueryData().GetAttr(6) == 25 && bag.Count(13002) == 3);
			Assert.Equal("25/1000", GameObject.Find(polish + "m_polishedExp").GetComponent<UILabel>().text);
		}
	}
}
