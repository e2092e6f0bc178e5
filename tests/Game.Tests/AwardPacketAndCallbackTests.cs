/*
 * Covers stGetAward.ReadCmd reading typed award entries from a packet, and IcUIDataManager handing
 * arguments to its registered callbacks.
 */
using Xunit;

public class AwardPacketAndCallbackTests
{
	[Fact]
	public void AwardEntryOfTypeZeroKeepsTheNextEntryAligned()
	{
		CG_CmdPacket packet = new CG_CmdPacket();
		packet.BeginWrite();
		packet.WriteByte((sbyte)0);
		packet.WriteByte((sbyte)2);
		// An entry of type 0 with value 7 comes before the money entry; its int must still be
		// consumed so the money reads 500, and the asserts show type 0 is not stored.
		packet.WriteByte((sbyte)0);
		packet.WriteInt(7);
		packet.WriteByte((sbyte)EAwardType.eAward_Money);
		packet.WriteInt(500);
		packet.FromWrite2Read();

		stGetAward award = new stGetAward();
		Assert.True(award.ReadCmd(packet));
		Assert.Single(award.m_oValues);
		Assert.Equal(500, award.m_oValues[EAwardType.eAward_Money]);
	}

	[Fact]
	public void UiCallbackGetsTheArgumentsOfItsOwnCall()
	{
		IcUIDataManager ui = new IcUIDataManager();
		object got = null;
		// Each callback is fired right after it is added; got ends as 2, the argument of the
		// second call.
		ui.AddDelegate(args => got = args[0], Delegate_Type.DT_Normal);
		ui.OnCallBack(Delegate_Type.DT_Normal, 1);
		ui.AddDelegate(args => got = args[0], Delegate_Type.DT_Normal);
		ui.OnCallBack(Delegate_Type.DT_Normal, 2);
		Assert.Equal(2, got);

		// With no call arguments, the callback receives the value given to AddDelegate.
		ui.AddDelegate(args => got = args[0], Delegate_Type.DT_Normal, "registered");
		ui.OnCallBack(Delegate_Type.DT_Normal);
		Assert.Equal("registered", got);
	}
}
