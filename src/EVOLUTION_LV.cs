/// <summary>
/// Evolution stages of a hero (AttributeID.ATTR_EVOLUTION).
/// </summary>
public enum EVOLUTION_LV
{
	EVOLV_NONE = 0,
	EVOLV_JUNIOR,
	EVOLV_SENIOR,
}
