/// <summary>
/// Entity kinds; eEntityType_Role is another name for role, both 1.
/// </summary>
public enum eEntityType
{
	none = 0,
	role,
	effect,
	eventTrigger,
	eEntityType_Role = 1,
}
