/// <summary>
/// Client-to-game command groups written as a short.
/// </summary>
public enum ECGType
{
	ECG_NONE = 0,
	ECG_PET = 1,
}
