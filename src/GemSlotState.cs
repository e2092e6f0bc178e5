/// <summary>
/// State of a gem slot, as the server sends it.
/// </summary>
public enum GemSlotState
{
    GemSlotState_unOpen = 0,
    GemSlotState_Open,
    GemSlotState_equipped,
}
