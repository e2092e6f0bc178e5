/// <summary>
/// Kind of a node on an NPC's patrol path, as stored with the path.
/// </summary>
public enum eNPCPathNodeType
{
}
