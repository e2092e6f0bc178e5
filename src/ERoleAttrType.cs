/// <summary>
/// Flags of ERoleAttr.ERA_ATTR.
/// </summary>
public enum ERoleAttrType
{
	ERAT_FLAGS_ATTACK = 1,
}
