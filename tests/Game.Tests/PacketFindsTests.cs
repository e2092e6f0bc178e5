using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// Starts the game world for its main role, so it runs with the other engine tests.
[Collection("engine")]
public class PacketFindsTests
{
	// The map connection's handler of a command, as RegisterCmdFunction binds it.
	class MapNet : CMapNet
	{
		public NETCMD_FUN Handler(short cmdId)
		{
			RegisterCmdFunction();
			return m_Bind[cmdId];
		}
	}

	[Fact]
	public void StrengthenSuccessForAnItemNotHeldReadsTheWholeReply()
	{
		EngineLoop.Reset();
		new GameObject("GameWorld").AddComponent<CGameWorld>();
		EngineLoop.Frame(0.05f);
		CGameWorld.GetApp().InitMainRole(1);

		// Item 5 in the bag (servant 0), one level added, then the trailing count.
		CG_CmdPacket packet = new CG_CmdPacket();
		packet.BeginWrite();
		packet.WriteByte((sbyte)EItemContainer.ITEM_PACK);
		packet.WriteByte((sbyte)eStaticR2CItem.er2c_item_intensify_equip);
		packet.WriteInt(5);
		packet.WriteInt(0);
		packet.WriteByte((sbyte)1);
		packet.WriteByte((sbyte)0);
		packet.FromWrite2Read();

		Assert.True(new MapNet().Handler(1010)(1010, packet));
		Assert.Equal(packet.m_nLen, packet.m_nReadOffset);
	}

	[Fact]
	public void ItemReceivedWithNoMapLoadedStillGoesIntoTheBag()
	{
		EngineLoop.Reset();
		new GameObject("GameWorld").AddComponent<CGameWorld>();
		EngineLoop.Frame(0.05f);
		Assert.True(CGameWorld.GetApp().Init());
		Assert.Null(CGameWorld.GetMap());

		// The bag, data id 77, then item 20019's id, no mark, a count of 2 and 0.
		CG_CmdPacket packet = new CG_CmdPacket();
		packet.BeginWrite();
		packet.WriteByte((sbyte)EItemContainer.ITEM_PACK);
		packet.WriteInt(77);
		packet.WriteShort((short)20019);
		packet.WriteByte((sbyte)0);
		packet.WriteShort((short)2);
		packet.WriteShort((short)0);
		packet.FromWrite2Read();

		Assert.True(new MapNet().Handler(CmdDefine.r2c_add_item)(CmdDefine.r2c_add_item, packet));
		Assert.NotNull(CGameWorld.MainRole().GetBackPack().QueryItemId(77));
	}

	[Fact]
	public void GradeGuideRowsReadAsManyContentsAsTheirCount()
	{
		EngineLoop.Reset();
		new GameObject("GameWorld").AddComponent<CGameWorld>();
		EngineLoop.Frame(0.05f);

		// attrres/grade_guild.txt with two rows: level, panel, name, child, the count, then that many contents.
		string path = Path.Combine(AppContext.BaseDirectory, "Resources", "otherdata", "attrres", "grade_guild.txt");
		byte[] shipped = File.ReadAllBytes(path);
		try
		{
			File.WriteAllText(path, "dalratro\t2\n1\t17\tTask\t0\t2\t5\t3\n10\t18\tBag\t1\t0\n");
			CRoleManager roles = new CRoleManager();
			Assert.True((bool)typeof(CRoleManager).GetMethod("InitAllGradeGuild", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(roles, null));
			Assert.Equal(new[] { 5, 3 }, roles.m_oAllGradeGuild[0].iContents);
			Assert.Equal(10, roles.m_oAllGradeGuild[1].iLvl);
		}
		finally
		{
			File.WriteAllBytes(path, shipped);
		}
	}
}
