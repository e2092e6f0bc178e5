/// <summary>
/// Equipment parts of a shown model, in the SHOW_ order of CRoleDefine (the second weapon takes the shield's place). Ints, as callers pass
/// them to GetEquipment without a cast.
/// </summary>
public static class ISOEquipType
{
	public const int Weapon = CRoleDefine.SHOW_Weapon;
	public const int Weapon1 = CRoleDefine.SHOW_Shiled;
	public const int Mount = CRoleDefine.SHOW_Ride;
}
