/// <summary>
/// Slot content kinds, from Item at 0 through Soldier at 7.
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
