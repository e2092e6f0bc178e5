using UnityEngine;
using Xunit;

[Collection("engine")]
public class UiTests
{
	// The city's window shown, with no server.
	static IcUIManager City()
	{
		EngineLoop.Reset();
		GameObject root = new GameObject("GameWorld");
		root.AddComponent<CGameWorld>();
		EngineLoop.Frame(0.05f);
		IcUIManager ui = CGameWorld.GetUIManager();
		ui.ChangeToMain(false);
		EngineLoop.Frame(0.05f);
		return ui;
	}

	[Fact]
	public void PanelOpenedFromTheCityGivesTheCityBackWhenClosed()
	{
		IcUIManager ui = City();
		// What the city menu's system button does, then the panel's own close button.
		IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
		IcCommonUIManager.Instance.ShowWindow("systempanel", EWindowOpenType.EWT_None);
		EngineLoop.Frame(0.05f);
		Assert.False(ui.IsWindowShow("cityui"));
		GameObject.Find("GameWorld/UI Root/systempanel").SendMessage("OnClickClose", null);

		Assert.False(ui.IsHasWindow("systempanel"));
		Assert.True(ui.IsWindowShow("cityui"));

		// The guild button's list, for a role in no guild, and its close button.
		IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
		IcCommonUIManager.Instance.ShowWindow("guildpanel", EWindowOpenType.EWT_None, false);
		MoveTests.Click("guildpanel/m_closeButton");
		Assert.False(ui.IsHasWindow("guildpanel"));
		Assert.True(ui.IsWindowShow("cityui"));
	}

	[Fact]
	public void RenameRefusesATooShortAndAForbiddenNameWithTheirOwnTexts()
	{
		City();
		CForbidName.InitAll();
		// What the bag's rename card does.
		IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_SystemReName;
		IcCommonUIManager.Instance.ShowWindow("systempanel");
		foreach (string[] refused in new[] { new[] { "ab", "角色名长度须为4-12个字符" }, new[] { "客服01", "角色名含有不可用的字" } })
		{
			MoveTests.Click("systempanel/m_renamePanel/m_changeNameBtn");
			GameObject.Find("GameWorld/UI Root/systempanel/m_renamePanel/m_input").GetComponent<UIInput>().text = refused[0];
			MoveTests.Click("systempanel/m_renamePanel/m_sureChangeBtn");
			MoveTests.Frames(() => System.Array.Exists(GameObject.Find("GameWorld/UI Root/messagequeue").GetComponentsInChildren<UILabel>(), l => l.text == refused[1]), "no " + refused[1]);
		}
	}

	[Fact]
	public void ChatLineHidesEveryForbiddenWordItHolds()
	{
		City();
		CForbidChat.InitAll();
		// What SendChat does to the typed line: each word of attrres/forbid_chat.txt replaced.
		Assert.Equal("$%^!^@? and $%^!^@?", CForbidChat.CheckForbidChat("fuck and shit"));
	}

	[Fact]
	public void ChatNameMenuIsShownOnceForTheLastNameClicked()
	{
		City();
		IcCommonUIManager.Instance.ShowWindow("citychat", EWindowOpenType.EWT_None);
		MoveTests.Frames(() => IcCommonUIManager.Instance.ChatUIManage != null);
		// Two names clicked, as two lines' senders: one menu, the second name's.
		IcCommonUIManager.Instance.ChatUIManage.ShowChatOperate(1, "First01");
		IcCommonUIManager.Instance.ChatUIManage.ShowChatOperate(2, "Second01");
		EngineLoop.Frame(0.05f);

		IcShowChatOperateUI[] menus = System.Array.FindAll(GameObject.Find("GameWorld/UI Root/citychat").GetComponentsInChildren<IcShowChatOperateUI>(), m => m.gameObject.activeSelf);
		Assert.Single(menus);
		Assert.Equal("Second01", typeof(IcShowChatOperateUI).GetField("m_strName", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(menus[0]));
	}
}
