/// <summary>
/// Animation states of a role. The value is what the animator's "state" integer is set to, and the
/// member name is the state's tag in the animator and its name in the model tables (Enum.Parse).
/// </summary>
public enum eAnimatorState
{
	none = 0,
	born,
	wait,
	await,
	walk,
	run,
	arun,
	atk0,
	atk1,
	atk2,
	atk3,
	skl0,
	skl1,
	skl2,
	skl3,
	skl4,
	skl5,
	skl6,
	beaten,
	parry,
	fall_s,
	fall,
	fall_e,
	up,
	roll,
	die,
	appear,
	climb,
	climbEnd,
	self,
	global,
	TRAN,
}
