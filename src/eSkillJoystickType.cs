/// <summary>
/// Skill joystick kinds: SJT_NONE is 0, SJT_ONE is 1, SJT_MORE is 2.
/// </summary>
public enum eSkillJoystickType
{
	SJT_NONE = 0,
	SJT_ONE,
	SJT_MORE,
}
