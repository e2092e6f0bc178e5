/// <summary>
/// CBaseSkill subclass with only an empty constructor and no added members.
/// </summary>
public class CBaseSummon : CBaseSkill
{
    public CBaseSummon()
    {
    }
}
