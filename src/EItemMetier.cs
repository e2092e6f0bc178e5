/// <summary>
/// Profession an item is meant for; none fits every profession.
/// </summary>
public enum EItemMetier
{
	EIM_none = 0,
	EIM_Knight,
	EIM_Ranger,
	EIM_Mage,
}
