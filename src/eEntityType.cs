/// <summary>
/// Kinds of scene entity; each has its root object.
/// </summary>
public enum eEntityType
{
	none = 0,
	role,
	effect,
	eventTrigger,
	eEntityType_Role = 1,
}
