/// <summary>
/// Trigger region shapes: box is 0 and sphere is 1.
/// </summary>
public enum eTriggerRegionType
{
	box = 0,
	sphere,
}
