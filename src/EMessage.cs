/// <summary>
/// Client messages of the activity panels.
/// </summary>
public enum EMessage
{
	EM_C_BACKCALLYUANZHENG = 1124,
	EM_C_RESUFFEREDIE = 1125,
}
