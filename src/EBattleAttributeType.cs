/// <summary>
/// Element of a hero; BAT_TURTLE..BAT_SNAKE map by value minus one onto the four element attacks.
/// </summary>
public enum EBattleAttributeType
{
	BAT_TURTLE = 1,
	BAT_SNAKE = 4,
}
