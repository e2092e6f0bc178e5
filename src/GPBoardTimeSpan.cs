/// <summary>
/// Explicit values TODAY 0, WEEK 1 and ALL_TIME 2, the same numbering as GK_TimeSpan.
/// </summary>
public enum GPBoardTimeSpan {
	ALL_TIME = 2,
    WEEK = 1,
    TODAY = 0
};
