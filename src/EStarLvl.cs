/// <summary>
/// Star sprites of a hero.
/// </summary>
public enum EStarLvl
{
	Max = 5,
}
