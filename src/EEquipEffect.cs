/// <summary>
/// Equipment effect slots; EE_Max is the last valid index.
/// </summary>
public enum EEquipEffect
{
	EE_None = 0,
	EE_Max = 5,
}
