/// <summary>
/// Pairs a CBaseSkill with two int rates; the constructor stores all three arguments unchanged.
/// </summary>
public class stHpTriggerSkillInfo
{
    public CBaseSkill skill;
    public int triggerRate;
    public int hpRate;

    public stHpTriggerSkillInfo(CBaseSkill skill, int triggerRate, int hpRate)
    {
        this.skill = skill;
        this.triggerRate = triggerRate;
        this.hpRate = hpRate;
    }
}
