/// <summary>
/// Sub-commands of IC_CMD_ID, sent as a byte.
/// </summary>
public enum IC_CMD_ID_CHILD
{
	IC_CMD_SYSTEM_0x03_CONSUME_AWARD = 0,
	IC_CMD_SYSTEM_0x13_HERO_HUOYUE_GET_AWARD = 0,
}
