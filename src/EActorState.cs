/// <summary>
/// Hidden-state bits of an actor; the code tests them as 1 << value.
/// </summary>
public enum EActorState
{
	EAS_STATE_NONE = 0,
	EAS_STATE_INVISIBLE,
	EAS_STATE_SLEEP,
}
