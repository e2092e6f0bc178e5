/// <summary>
/// Sounds of a role.
/// </summary>
public enum eRoleAudio
{
	Talk = 0,
	Beaten,
}
