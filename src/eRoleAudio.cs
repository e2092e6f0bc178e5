/// <summary>
/// Role sound kinds: Talk is 0 and Beaten follows as 1.
/// </summary>
public enum eRoleAudio
{
	Talk = 0,
	Beaten,
}
