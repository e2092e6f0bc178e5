/// <summary>
/// Trap activation kinds; sightRange, at 0, is the only member and the default.
/// </summary>
public enum eTrapActivateType
{
	sightRange = 0,
}
