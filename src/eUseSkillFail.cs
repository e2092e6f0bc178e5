/// <summary>
/// Results of applying a buff besides the hit result: a missing target (CSkillDefine.UseKill_TargetNotFound), and the immune hit after which its effects are not applied (CmdDefine.HIT_IMMUNE).
/// </summary>
public enum eUseSkillFail
{
	USF_TARGET_UNAVAILABLE = CSkillDefine.UseKill_TargetNotFound,
	USF_IGNORE_NOCAUSE = CmdDefine.HIT_IMMUNE,
}
