/// <summary>
/// Equipment shown on a model.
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
