/// <summary>
/// Plunder kinds numbered from 0: Cheap, Normal and Victory.
/// </summary>
public enum eFortunePlunderType
{
	eFPT_Cheap = 0,
	eFPT_Normal,
	eFPT_Victory,
}
