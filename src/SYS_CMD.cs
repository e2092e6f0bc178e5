/// <summary>
/// Commands of the system packets that CG_TCPSession sends and answers itself (seed, keep-alive);
/// the numbers are CG_NetPacket's SYS_PACKET_ values.
/// </summary>
public enum SYS_CMD
{
    SEED = CG_NetPacket.SYS_PACKET_SET_SEED,
    KEEPALIVE = CG_NetPacket.SYS_PACKET_KEEP_ALIVE,
    KEEPALIVE_RESPONSE = CG_NetPacket.SYS_PACKET_ALIVE_ACK,
}
