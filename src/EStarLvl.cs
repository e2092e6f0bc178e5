/// <summary>
/// Has one member, Max, with value five.
/// </summary>
public enum EStarLvl
{
	Max = 5,
}
