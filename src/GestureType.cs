/// <summary>
/// Six gesture kinds numbered zero to five in declaration order.
/// </summary>
public enum GestureType
{
	Tap_Ground = 0,
	Tap_Role,
	DBTap_Ground,
	Swipe,
	LongPress_ShowHint,
	LongPress_ReleaseSkill,
}
