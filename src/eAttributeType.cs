/// <summary>
/// Attribute ids read from a servant's packet (see CRoleDefine).
/// </summary>
public enum eAttributeType
{
	MaxHp = 1,
	MiLV = 22,
	MiAttPoint = 2,
	Agility = 3,
	Wit = 4,
	MaxAgi = 5,
	MaxMp = 5,
	MaxPhysicDamage = 21,
	MaxMagicDamage = 13,
	MiPower = 20,
	MaPower = 35,
	Dodge = 3,
}
