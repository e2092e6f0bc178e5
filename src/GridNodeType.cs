/// <summary>
/// Grid node kinds: Walkable is zero and Rocks is one.
/// </summary>
public enum GridNodeType
{
	Walkable = 0,
	Rocks = 1,
}
