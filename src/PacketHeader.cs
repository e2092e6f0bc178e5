/// <summary>
/// Commands that the advance panel sends.
/// </summary>
public enum PacketHeader
{
    PH_G2M_Mapex = CmdDefine.c2r_do_item,
}
