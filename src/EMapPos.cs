/// <summary>
/// Point of the city where a role returns after the world boss.
/// </summary>
public enum EMapPos
{
	EMP_CITYPOINT_X = 0,
	EMP_CITYPOINT_Y = 0,
}
