/// <summary>
/// Days of the week, numbered as System.DayOfWeek (Sunday is 0).
/// </summary>
public enum EWeekDay
{
	EWD_Sunday = 0,
	EWD_Moday,
	EWD_Tuesday,
	EWD_Wednesday,
	EWD_Thursday,
	EWD_Friday,
	EWD_Saturday,
}
