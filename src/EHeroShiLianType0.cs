/// <summary>
/// Slots of the courage buttons of the activity panel.
/// </summary>
public enum EHeroShiLianType0
{
	ETCourageSea = 0,
	ETArenaTower = 1,
}
