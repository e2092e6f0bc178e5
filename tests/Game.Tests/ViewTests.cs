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
	public void BagsGoldButtonShowsItsBuyTipThroughTheUiRootsTextEffects()
	{
		EngineLoop.Reset();
		new GameObject("GameWorld").AddComponent<CGameWorld>();
		EngineLoop.Frame(0.05f);
		Assert.True(CGameWorld.GetItemManager().InitAll() && CGameWorld.GetItemManager().InitAward());
		CGameWorld.GetUIManager().ChangeToMain(false);
		EngineLoop.Frame(0.05f);
		UICamera.Notify(GameObject.Find("GameWorld/UI Root/cityui/m_shrinkMenu/m_buttons/1"), "OnClick", null);
		EngineLoop.Frame(0.05f);
		EngineLoop.Frame(0.05f);
		UICamera.Notify(GameObject.Find("GameWorld/UI Root/equippanel/m_moneyInfo/m_buttonAddGold"), "OnClick", null);

		// The UI root's view holds the tips' object, which shows gem_buy.txt's gold row in its buy window.
		IcBuyTypeUI tip = GameObject.Find("GameWorld/UI Root/textEffect").GetComponentInChildren<IcBuyTypeUI>();
		Assert.Equal(CGameWorld.GetItemManager().FindGemBuyInfo(EGemBuyType.Gold).m_szName, tip.transform.Find("m_labelBuyType").GetComponent<UILabel>().text);
	}
}
