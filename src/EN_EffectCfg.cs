/// <summary>
/// Effect ids of the effect table (otherdata/attrres/effect) that the code names.
/// </summary>
public class EN_EffectCfg
{
    public enum IncName
    {
        GUIDE_TO_PATH = 70,         // 寻路指引箭头
        TEAM_GUIDE_TRAIL = 71,      // 队友方向指引
    }
}
