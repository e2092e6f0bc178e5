/// <summary>
/// Item sub-commands written as a byte.
/// </summary>
public enum EItemCmd
{
	EItemCmd_GetSaoDang = 0,
}
