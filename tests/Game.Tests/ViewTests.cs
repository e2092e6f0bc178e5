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
}
