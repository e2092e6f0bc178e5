/// <summary>
/// One destination of a teleport NPC: the map it leads to and where to stand to use it.
/// </summary>
public struct stTransferData
{
    public int mapId;
    public int posX;
    public int posZ;
}
