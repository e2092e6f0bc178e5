/// <summary>
/// Whether an invitation award is taken.
/// </summary>
public enum PromotionTakeState
{
    PTS_NO_TAKE = 0,
    PTS_TAKE,
}
