/// <summary>
/// Standard achievements are 0 and incremental ones are 1.
/// </summary>
public enum GPAchievementType {
	TYPE_STANDARD,
    TYPE_INCREMENTAL
};
