/// <summary>
/// Equipment parts of a shown model.
/// </summary>
public enum ISOEquipType
{
	Weapon = 0,
	Weapon1,
	Mount,
}
