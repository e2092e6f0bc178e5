/// <summary>
/// Kinds of HP change event, numbered from none at 0.
/// </summary>
public enum eHpEventType
{
	none = 0,
	main,
	vampire,
	fangshang,
	dixiao,
}
