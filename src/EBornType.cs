/// <summary>
/// Only 0 and 4 are named; other integers cast to this type have no name.
/// </summary>
public enum EBornType
{
	EBT_Normal = 0,
	EBT_DayuBoss = 4,
}
