/// <summary>
/// Skill gesture kinds; SG_NUM equals 1, the number of gestures listed before it.
/// </summary>
public enum eSkillGestureType
{
	SingleTap = 0,
	SG_NUM,
}
