/// <summary>
/// Decimal digit positions inside a player variable.
/// </summary>
public enum EVarPlayerDecIndex
{
	EVarPlayer_0 = 0,
	EVarPlayer_1,
	EVarPlayer_2,
	EVarPlayer_3,
	EVarPlayer_4,
	EVarPlayer_5,
	EVarPlayer_6,
	EVarPlayer_7,
	EVarPlayer_8,
	EVarPlayer_Max,
}
