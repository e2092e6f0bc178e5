/// <summary>
/// Marker effects that the world map puts on a land or a level node.
/// </summary>
public enum wnEffect
{
    TargetLand = 0,     // 陆地跳板
    TargetLevel,        // 关卡跳板
}
