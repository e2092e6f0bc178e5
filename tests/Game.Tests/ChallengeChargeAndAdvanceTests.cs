using System.Reflection;
using UnityEngine;
using Xunit;

// Starts the game world for its main role and tables, so it runs with the other engine tests.
[Collection("engine")]
public class ChallengeChargeAndAdvanceTests
{
	static IcRole Fighter(int dataId, int attack)
	{
		IcRole role = new IcRole();
		role.m_iDataId = dataId;
		role.SetAttr(CRoleDefine.ATTR_HP, 100);
		role.SetAttr(CRoleDefine.ATTR_FINAL_DAMAGE_MIN, attack);
		return role;
	}

	[Fact]
	public void ChallengeTimeoutIsWonByTheStrongerSide()
	{
		EngineLoop.Reset();
		new GameObject("GameWorld").AddComponent<CGameWorld>();
		EngineLoop.Frame(0.05f);
		Assert.True(CGameWorld.GetItemManager().InitAll());
		Assert.True(CGameWorld.GetRoleManager().InitAll());
		CGameWorld.GetApp().InitMainRole(1);
		MethodInfo timeOut = typeof(IcChallengeDataMange).GetMethod("TimeOutByFighting", BindingFlags.Instance | BindingFlags.NonPublic);

		IcChallengeDataMange manage = new IcChallengeDataMange();
		manage.m_pMyServant[0] = Fighter(11, 500);
		manage.m_pTarServant[0] = Fighter(12, 100);
		Assert.True(manage.m_pMyServant[0].GetZhanLi() > manage.m_pTarServant[0].GetZhanLi());
		timeOut.Invoke(manage, null);
		Assert.True(manage.IsFightWin(0));

		// Equal power counts as a loss for this client.
		manage = new IcChallengeDataMange();
		manage.m_pMyServant[0] = Fighter(11, 100);
		manage.m_pTarServant[0] = Fighter(12, 100);
		timeOut.Invoke(manage, null);
		Assert.False(manage.IsFightWin(0));
	}

	[Fact]
	public void HeroShortOfItsFirstMaterialCannotAdvanceThoughItHasTheSecond()
	{
		EngineLoop.Reset();
		new GameObject("GameWorld").AddComponent<CGameWorld>();
		EngineLoop.Frame(0.05f);
		Assert.True(CGameWorld.GetItemManager().InitAll());
		Assert.True(CGameWorld.GetRoleManager().InitAll());
		CGameWorld.GetApp().InitMainRole(1);
		// 30 of the guardian's souls (15001) held, no 13002.
		CG_CmdPacket debris = new CG_CmdPacket();
		debris.BeginWrite();
		debris.WriteShort(1);
		debris.WriteShort(15001);
		debris.WriteShort(30);
		debris.FromWrite2Read();
		CGameWorld.GetDebrisManage().ReceAllDebris(debris);

		// Quality 0's row asking for one 13002, then one soul.
		stQualityLvlInfo row = CGameWorld.GetRoleManager().GetQualityLvl(0);
		row.m_iItemId = new int[] { 13002, 15001 };
		row.m_iItemNum = new int[] { 1, 1 };
		Assert.False(new IcRole().IsCanAdvance());
	}

	[Fact]
	public void DailyChargeDigitsShowTheAmountStillNeeded()
	{
		IcDailyChargeAwardItem item = new GameObject("charge").AddComponent<IcDailyChargeAwardItem>();
		UISprite[] digits = new UISprite[5];
		for (int i = 0; i < digits.Length; i++)
		{
			digits[i] = new GameObject("digit" + i).AddComponent<UISprite>();
		}
		typeof(IcDailyChargeAwardItem).GetField("m_charges", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(item, digits);

		// 38 still to charge: the units digit shows 8, the tens 3, the higher digits are hidden.
		typeof(IcDailyChargeAwardItem).GetMethod("SetNeedCharge", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(item, new object[] { 38 });
		Assert.Equal("vip_3", digits[1].spriteName);
		Assert.Equal("vip_8", digits[0].spriteName);
		Assert.False(digits[2].enabled);
	}

	[Fact]
	public void ClosedAdvancePickerNoLongerHearsHeroSelection()
	{
		EngineLoop.Reset();
		new GameObject("ui").AddComponent<IcCommonUIManager>();
		IcCommonUIManager ui = IcCommonUIManager.Instance;
		ui.OnObjSel = null;
		GameObject picker = new GameObject("advanceSelect");
		picker.AddComponent<IcHeroAdvanceSelect>();
		EngineLoop.Frame(0.05f);
		Assert.NotNull(ui.OnObjSel);

		// Once the picker closes, selections made elsewhere must not reach it.
		Object.Destroy(picker);
		EngineLoop.Frame(0.05f);
		Assert.Null(ui.OnObjSel);
	}
}
