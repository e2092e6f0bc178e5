/// <summary>
/// 新手引导图标位置变化
/// </summary>
public struct StNewGuideChange
{
	public bool bChangePos;
	public EGuideStep egs;

	public static readonly StNewGuideChange Default = new StNewGuideChange();
}
