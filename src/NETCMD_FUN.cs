/// <summary>
/// A receive handler bound to a command id by CNet.BindCmd; the packet is positioned after the id.
/// </summary>
public delegate bool NETCMD_FUN(short cmdID, CG_CmdPacket pPacket);
