/// <summary>
/// Shape of an event trigger's region.
/// </summary>
public enum eTriggerRegionType
{
	box = 0,
	sphere,
}
