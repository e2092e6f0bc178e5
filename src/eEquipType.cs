/// <summary>
/// Equipment slots in order; Total is their count, seven.
/// </summary>
public enum eEquipType
{
	Weapon = 0,
	Shiled,
	Cloth,
	ShiZhuang,
	FaBao,
	Ride,
	Wing,
	Total,
}
