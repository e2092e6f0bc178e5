/// <summary>
/// Gestures that cast a skill.
/// </summary>
public enum eSkillGestureType
{
	SingleTap = 0,
	SG_NUM,
}
