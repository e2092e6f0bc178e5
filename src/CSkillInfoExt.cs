/// <summary>
/// Plain data holder with no methods, made of pre and ext fields; the defaults are
/// eAnimatorState.none, eActorNode.center, no follow and zero ext time.
/// </summary>
public class CSkillInfoExt
{
    public eAnimatorState m_preAnimatorState = eAnimatorState.none;
    public float m_preTime;
    public eRoleSkillExtAction m_preExtAction;
    public int m_preEffectId;
    public bool m_bPreEffectFollow = false;
    public eActorNode m_preEffectNode = eActorNode.center;

    public float m_extTime = 0f;
    public bool m_bExtUseTargetPosition = false;
    public eRoleSkillExtAction m_extAction;
}
