using UnityEngine;
using Xunit;

// Item data read from the server's packets against the item manager's attribute tables; it starts the game world.
[Collection("engine")]
public class ItemDataFindsTests
{
	[Fact]
	public void NegativeAttributeIdMarksTheItemsSlotAndLeavesTheSharedAttributeAlone()
	{
		EngineLoop.Reset();
		new GameObject("GameWorld").AddComponent<CGameWorld>();
		EngineLoop.Frame(0.05f);
		Assert.True(CGameWorld.GetItemManager().InitAll());
		CIsObjectAttr first = CGameWorld.GetItemManager().m_ObjectAttr.Values[0];
		CIsObjectAttr second = CGameWorld.GetItemManager().m_ObjectAttr.Values[1];
		short firstId = first.m_iId, secondId = second.m_iId;

		// An equipment's item info with one extra attribute, marked negative; two items read as the bag reads them.
		CG_CmdPacket packet = new CG_CmdPacket();
		packet.BeginWrite();
		for (int n = 0; n < 2; ++n)
		{
			packet.WriteByte((sbyte)CIsData.ItemInfo_BASE_END_ATTR);
			packet.WriteByte((sbyte)1);
			packet.WriteShort(900);
			packet.WriteShort(0);
			packet.WriteByte((sbyte)0);
			for (int i = (int)Macros.ItemAttribute.ATTR_SLOTNUM; i < (int)Macros.ItemAttribute.ITEM_ATTR_Max; ++i)
			{
				packet.WriteInt(0);
			}
			packet.WriteShort((short)-firstId);
			packet.WriteShort(30);
		}
		// The database form: a negative extra attribute and a negative inlay one.
		packet.WriteShort(0);
		packet.WriteInt(0);
		packet.WriteInt(1);
		for (int i = 0; i < (int)Macros.ItemAttribute.ITEM_ATTR_Max; ++i)
		{
			packet.WriteInt(0);
		}
		packet.WriteShort((short)-firstId);
		packet.WriteShort(40);
		packet.WriteShort(0);
		packet.WriteShort((short)-secondId);
		packet.WriteShort(50);
		packet.WriteShort(0);
		packet.WriteShort(0);
		packet.WriteByte((sbyte)0);
		packet.FromWrite2Read();

		CIsData sword = new CIsData(), axe = new CIsData(), ring = new CIsData();
		Assert.True(sword.ReadDataInfo(packet, 0));
		Assert.True(axe.ReadDataInfo(packet, 0));
		Assert.True(ring.ReadDBData(packet));

		Assert.Equal(firstId, first.m_iId);
		Assert.Equal(secondId, second.m_iId);
		Assert.Equal(-firstId, sword.m_endAttr[0].m_iId);
		Assert.Equal(-firstId, axe.m_endAttr[0].m_iId);
		Assert.Equal(30, axe.m_endAttr[0].m_iValid);
		Assert.Equal(-firstId, ring.m_endAttr[0].m_iId);
		Assert.Equal(-secondId, ring.m_inlayAttr[0].m_iId);
	}
}
