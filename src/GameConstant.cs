public static class GameConstant
{
	/// <summary>
	/// Skill type ids that the skill code treats apart: the power buff and the shield (zhang zhen).
	/// </summary>
	public enum SkillTypeID
	{
		SBDT_POWER = 1,
		SBDT_ZHANGZHEN = 2,
	}
}
