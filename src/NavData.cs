/// <summary>
/// One waypoint of an IcNavigationSystem route: a map and a point on its ground plane.
/// </summary>
public struct NavData
{
    public int mapId;
    public float posX;
    public float posZ;
}
