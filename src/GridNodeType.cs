/// <summary>
/// Kinds of node in the grid graph.
/// </summary>
public enum GridNodeType
{
	Walkable = 0,
	Rocks = 1,
}
