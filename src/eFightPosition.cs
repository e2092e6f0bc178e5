/// <summary>
/// A hero's place in the formation; the text key is RoleHor_ and the value.
/// </summary>
public enum eFightPosition
{
	Tank = 0,
	DPS,
	Healer,
}
