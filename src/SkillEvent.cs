/// <summary>
/// 技能特殊事件值（技能表的 other event，见 eOSC）
/// </summary>
public static class SkillEvent
{
	public const int ESkill_Amend_Lianjie = (int)eOSC.OSC_CLONE_ROLE;     // 相连分身
}
