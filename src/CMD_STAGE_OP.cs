/// <summary>
/// Stage sub-commands written as a byte.
/// </summary>
public enum CMD_STAGE_OP
{
	CMD_STAGE_GET = 0,
}
