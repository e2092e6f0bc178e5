/// <summary>
/// Player variables (IcPlayer.GetPlayerVar): the accumulated consumption.
/// </summary>
public enum EUInt32VarIndex
{
	EPIVI_Vip = 15,
}
