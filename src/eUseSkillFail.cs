/// <summary>
/// Why casting a skill failed; 0 is success.
/// </summary>
public enum eUseSkillFail
{
	USF_IGNORE_NOCAUSE = 0,
	USF_TARGET_UNAVAILABLE = 1,
}
