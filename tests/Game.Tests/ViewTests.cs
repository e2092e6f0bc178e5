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
