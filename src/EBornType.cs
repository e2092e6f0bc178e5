/// <summary>
/// Born types of a monster (the role's born-type value).
/// </summary>
public enum EBornType
{
	EBT_Normal = 0,
	EBT_DayuBoss = 4,
}
