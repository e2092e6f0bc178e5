/// <summary>
/// System commands of the operating activities.
/// </summary>
public enum IC_CMD_ID
{
	IC_CMD_SYSTEM_0x03 = 0x03,
	IC_CMD_SYSTEM_0x13 = 0x13,
}
