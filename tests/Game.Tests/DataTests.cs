using UnityEngine;
using Xunit;

// The start loads the tables shipped in Resources/otherdata; it runs the engine loop like the other engine tests.
[Collection("engine")]
public class DataTests
{
	[Fact]
	public void TheStartLoadsEveryShippedTable()
	{
		EngineLoop.Reset();
		new GameObject("GameWorld").AddComponent<CGameWorld>();
		EngineLoop.Frame(0.05f);

		Assert.True(CGameWorld.GetApp().Init());
		// The guild city siege, which the common UI looks up every few seconds, has a city map for a new role's level.
		stTuanZhanInfo siege = CGameWorld.GetSceneManager().FindTuanZhanInfo(CMapDefine.TUANZHAN_ACRIVITY_DUOCHENG);
		Assert.NotNull(siege);
		Assert.Equal(eMapType.eMapType_City, siege.mapSetting[siege.GetIndex(1)].mapType);
		IcRoleInfo knight = CGameWorld.GetRoleManager().FindCreatureTP(CRoleDefine.CONST_BASE_KNIGHT);
		Assert.Equal(CRoleDefine.METIER_KNIGHT, knight.GetAttr(CRoleDefine.ATTR_METIER_BASE));
	}
}
