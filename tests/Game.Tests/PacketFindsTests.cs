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
}
