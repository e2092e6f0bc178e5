using System;
using System.IO;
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

	[Fact]
	public void ATableTheUpdateCachedIsReadFromItsBundle()
	{
		EngineLoop.Reset();
		new GameObject("GameWorld").AddComponent<CGameWorld>();
		EngineLoop.Frame(0.05f);
		string table = "otherdata/test-" + Guid.NewGuid().ToString("N");
		string file = Path.Combine(Application.temporaryCachePath, table + ".unity3d");
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllText(file, "yinku\t2\n9001\t0\t7\thello\t-\t-\n9001\t1\t2\t-\t-\t-\n");
		try
		{
			Assert.True(IcCmdDatabase.instance.Load(table));
		}
		finally
		{
			File.Delete(file);
		}
		IcStatement first = IcCmdDatabase.instance.QueryCmd(9001).firstStatement;
		Assert.Equal("hello", first.parameter[1]);
		Assert.Equal(IcStatement.Semantic.MonsterWave, first.next.semantic);
		Assert.Equal(2, first.next.parameter[0]);
	}
}
