/// <summary>
/// Client-to-server commands written as a short.
/// </summary>
public enum CS_Command
{
	CMD_CS_VISIT = 1,
}
