/// <summary>
/// GLOBAL is listed first, but the explicit values make FRIENDS 0 and GLOBAL 1.
/// </summary>
public enum GK_CollectionType
{
	GLOBAL = 1,
	FRIENDS = 0
}
