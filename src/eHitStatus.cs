/// <summary>
/// Local states a hit can put a role in.
/// </summary>
public enum eHitStatus
{
	LS_STATUS_NONE = 0,
	LS_STATUS_HIDE,
	LS_STATUS_JUMP,
}
