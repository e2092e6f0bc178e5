/// <summary>
/// State of one soul-infusion level in the hero panel.
/// </summary>
public enum eDisplayStatus
{
    Locked = 0,
    InActivated,
    Activated,
    Unopened,
}
