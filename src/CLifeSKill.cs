/// <summary>
/// Another CBaseSkill subclass that adds nothing beyond an empty constructor.
/// </summary>
public class CLifeSkill : CBaseSkill
{
    public CLifeSkill()
    {
    }
}
