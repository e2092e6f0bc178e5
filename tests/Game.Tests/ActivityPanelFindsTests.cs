using UnityEngine;
using Xunit;

[Collection("engine")]
public class ActivityPanelFindsTests
{
	[Fact]
	public void FightSuccessPanelOfAWinWithNoAwardsSaysSoInItsTip()
	{
		EngineLoop.Reset();
		new GameObject("GameWorld").AddComponent<CGameWorld>();
		EngineLoop.Frame(0.05f);
		// A secret realm's win that paid no copper, exp or item: its award list is empty.
		CGameWorld.GetArenaDataManage().m_pMiJingAward.Clear();
		IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_MiJingAward;
		IcCommonUIManager.Instance.ShowWindow("fightSuccessPanel", EWindowOpenType.EWT_None, false);
		EngineLoop.Frame(0.05f);
		Assert.Equal(Language.Get("AwardNoItems"), GameObject.Find("GameWorld/UI Root/fightSuccessPanel/m_tip").GetComponent<UILabel>().text);
	}
}
