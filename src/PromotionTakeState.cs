/// <summary>
/// Whether a promotion reward has been taken: 0 means not taken.
/// </summary>
public enum PromotionTakeState
{
    PTS_NO_TAKE = 0,
    PTS_TAKE,
}
