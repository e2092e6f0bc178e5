/// <summary>
/// Results of IcRole.TryChangeState: no transition, transition accepted, already in the new state.
/// </summary>
public enum eStateStatus
{
	State_Fail = -1,
	State_Transition = 0,
	State_EnterSlot = 1,
}
