/// <summary>
/// What sets a trap off.
/// </summary>
public enum eTrapActivateType
{
	sightRange = 0,
}
