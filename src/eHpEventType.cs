/// <summary>
/// Where a change of hp comes from.
/// </summary>
public enum eHpEventType
{
	none = 0,
	main,
	vampire,
	fangshang,
	dixiao,
}
