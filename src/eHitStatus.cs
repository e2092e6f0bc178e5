/// <summary>
/// Bits of a creature's state mask (IsStateAttr) that keep it from being struck: hidden (the same
/// bit as eCharacterState.CHARACTERSTATE_HIDE) and in the air.
/// </summary>
public static class eHitStatus
{
	public const long LS_STATUS_HIDE = 0x80;
	public const long LS_STATUS_JUMP = 0x2000;
}
