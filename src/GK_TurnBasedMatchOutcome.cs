/// <summary>
/// Outcomes run from None, 0, to Fourth, 9; the placings First to Fourth take 6 to 9.
/// </summary>
public enum GK_TurnBasedMatchOutcome
{
	None,
	Quit,
	Won,
	Lost,
	Tied,
	TimeExpired,
	First,
	Second,
	Third,
	Fourth
}
