/// <summary>
/// Kinds of object a slot can hold.
/// </summary>
public enum eSlotType
{
	Item = 0,
	IsObject,
	Wrapped,
	Hero,
	Role,
	Skill,
	Buf,
	Soldier,
}
