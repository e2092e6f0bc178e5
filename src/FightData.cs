/// <summary>
/// 一次伤害统计：施法者、目标、技能、伤害
/// </summary>
public class FightData
{
	public string casterName;
	public string targetName;
	public string skillName;
	public int damage;
}
