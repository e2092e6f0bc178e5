/// <summary>
/// Columns of a skill's level table.
/// </summary>
public enum EProp
{
	ECreatureProp_SkillMaxLevelMul = 4,
}
