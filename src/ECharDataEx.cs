/// <summary>
/// Player variables (IcPlayer.GetPlayerVar) of the operating activities: bit n set when award tier n was taken.
/// </summary>
public enum ECharDataEx
{
	ECDE_OperationState = 16,
}
