/// <summary>
/// Columns of a passive skill's level table that hold its upgrade conditions (below eBufferAttr.EBUFFERATTRMAX).
/// </summary>
public enum ValueName
{
	PASSIVE0_CONDITION_VAL0 = 20,
	PASSIVE0_CONDITION_VAL1,
	PASSIVE0_CONDITION_VAL2,
	PASSIVE0_CONDITION_VAL3,
	PASSIVE0_CONDITION_VAL4,
}
