/// <summary>
/// Phases of a role's fight AI, numbered 0 to 8 in order.
/// </summary>
public enum eRoleFightAIPhase
{
	idle = 0,
	findTarget,
	findingTarget,
	reachTarget,
	chasingTarget,
	selectSkill,
	useSkill,
	usingSkill,
	runToWavePosition,
}
