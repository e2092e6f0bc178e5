/// <summary>
/// Card slots of the sea of courage.
/// </summary>
public enum EMaxSeaCard
{
	EMaxSeaCard_Num = 3,
}
