/// <summary>
/// Config sub-commands written as a byte.
/// </summary>
public enum EConfigCmd
{
	EConfigCmd_LookPlayer = 0,
}
