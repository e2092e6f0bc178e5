/// <summary>
/// Carries one damage event: caster, target and skill names plus the damage amount.
/// </summary>
public class FightData
{
	public string casterName;
	public string targetName;
	public string skillName;
	public int damage;
}
