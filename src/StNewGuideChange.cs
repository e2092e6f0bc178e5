/// <summary>
/// Carries a new-guide step and whether that step changes position.
/// </summary>
public struct StNewGuideChange
{
	public bool bChangePos;
	public EGuideStep egs;

	public static readonly StNewGuideChange Default = new StNewGuideChange();
}
