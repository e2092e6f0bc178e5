/// <summary>
/// How a dead role comes back.
/// </summary>
public enum EResurrectionMode
{
	EResurrectionMode_Local = 0,
	EResurrectionMode_BackToCity = 1,
}
