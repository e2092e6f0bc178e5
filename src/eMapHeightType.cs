/// <summary>
/// How a ground height is found for a map position: not at all, by a downward ray cast, or from
/// the map's height map.
/// </summary>
public enum eMapHeightType
{
    none = 0,
    raycast,
    heightMap,
}
