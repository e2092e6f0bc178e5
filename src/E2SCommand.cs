/// <summary>
/// Client-to-server commands written as a short.
/// </summary>
public enum E2SCommand
{
	CMD_Find = 1,
}
