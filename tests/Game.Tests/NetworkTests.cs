using System;
using System.Text;
using Xunit;

public class NetworkTests
{
    public NetworkTests()
    {
        // The GBK code page that Unity's runtime gives the game.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
    }

    [Fact]
    public void CommandPacketCarriesAGbkStringThroughTheNetFrame()
    {
        CG_CmdPacket cmd = new CG_CmdPacket();
        cmd.BeginWrite();
        cmd.WriteShort(1100);
        cmd.WriteString("勇者abc");
        cmd.WriteRawString("user");
        cmd.WriteInt(-7);
        // On the wire the string is GBK, its length counting the terminator.
        Assert.Equal(Encoding.GetEncoding(936).GetByteCount("勇者abc") + 1, BitConverter.ToInt16(cmd.GetData(), 2));

        CG_NetPacket sent = new CG_NetPacket();
        sent.AddCmdPacket(cmd);
        CG_NetPacket received = new CG_NetPacket();
        Assert.Equal(0, received.BeginRead(sent.GetBuffer(), 0, sent.GetTotalSize() - 1));
        Assert.Equal(sent.GetTotalSize(), received.BeginRead(sent.GetBuffer(), 0, sent.GetTotalSize()));

        CG_CmdPacket read = new CG_CmdPacket();
        received.AttachCmdPacket(read);
        Assert.Equal(1100, read.ReadShort());
        Assert.Equal("勇者abc", read.ReadString());
        Assert.Equal("user", read.ReadRawString());
        Assert.Equal(-7, read.ReadInt());
    }
}
