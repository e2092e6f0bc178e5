/// <summary>
/// Header of a height-map file: world origin, extent, cell size and the number of points along x
/// and z.
/// </summary>
public struct IcHeightMapHeader
{
    public float beginx;
    public float beginz;
    public float boundx;
    public float boundz;
    public float resScale;
    public int xRes;
    public int zRes;
}
