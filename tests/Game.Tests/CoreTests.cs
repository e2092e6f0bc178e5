using UnityEngine;
using Xunit;

// Tests that touch the engine loop run one at a time.
[Collection("engine")]
public class CoreTests
{
	[Fact]
	public void TheStartOpensTheResourceUpdateWindow()
	{
		EngineLoop.Reset();
		new GameObject("GameWorld").AddComponent<CGameWorld>();
		for (int i = 0; i < 5; ++i)
		{
			EngineLoop.Frame(0.05f);
		}

		GameObject window = CGameWorld.GetUIManager().GetWindow(IcUIDefine.RESOURCE_UPDATE_PANEL);
		Assert.NotNull(window);
		Assert.NotNull(window.GetComponent<IcUpdateAssistant>());
		Assert.Same(window, GameObject.Find("GameWorld/UI Root/resourceUpdatePanel"));
		Assert.Equal(EGameStatusType.EGameStatusNone, CGameWorld.GetApp().CurrentGameStatus);
	}

	[Fact]
	public void CsvTableIsWalkedCellByCellAndRowByRow()
	{
		IcCSVFile csv = new IcCSVFile("name\tcount\nyinku\t2\n101\tsword\t3\textra\n102\tshield\t5\n");
		int count, id, lvl;
		string name;
		Assert.True(csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD));
		Assert.True(csv.TextGetInt(out count, IcCSVFile.NEXTLINE));
		Assert.Equal(2, count);

		Assert.True(csv.TextGetInt(out id, IcCSVFile.NEXTWORD));
		Assert.True(csv.TextGetString(out name, IcCSVFile.NEXTWORD));
		Assert.True(csv.TextGetInt(out lvl, IcCSVFile.NEXTWORD));
		csv.NextLine();
		Assert.Equal(101, id);
		Assert.Equal("sword", name);
		Assert.Equal(3, lvl);

		Assert.True(csv.TextGetInt(out id, IcCSVFile.NEXTWORD));
		Assert.True(csv.TextGetString(out name, IcCSVFile.NEXTWORD));
		Assert.Equal(102, id);
		Assert.Equal("shield", name);
	}

	[Fact]
	public void RowCutShortOrWrongCellStopsTheRead()
	{
		IcCSVFile csv = new IcCSVFile("yinku,1\n7,axe\n");
		int count, id, lvl;
		string name;
		Assert.True(csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD));
		Assert.True(csv.TextGetInt(out count, IcCSVFile.NEXTLINE));
		Assert.True(csv.TextGetInt(out id, IcCSVFile.NEXTWORD));
		Assert.True(csv.TextGetString(out name, IcCSVFile.NEXTWORD));
		Assert.False(csv.TextGetInt(out lvl, IcCSVFile.NEXTWORD));

		IcCSVFile bad = new IcCSVFile("yinku,x\n");
		Assert.True(bad.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD));
		Assert.False(bad.TextGetInt(out count, IcCSVFile.NEXTLINE));
		Assert.False(new IcCSVFile("a,b\n").SkipToKeyWord("yinku", IcCSVFile.NEXTWORD));
	}
}
