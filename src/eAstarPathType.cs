/// <summary>
/// Search kind of an IcGridPath: A* to one tile, or Dijkstra (no heuristic) to the nearest of
/// several targets.
/// </summary>
public enum eAstarPathType
{
    Astar = 0,
    Dijkstra,
}
