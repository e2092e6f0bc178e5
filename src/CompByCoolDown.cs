/*
 * Sorts skills by cooldown, longest first, with null skills placed after all others.
 */
using System.Collections.Generic;

public class CompByCoolDown : IComparer<CBaseSkill>
{
    public int Compare(CBaseSkill a, CBaseSkill b)
    {
        if (a == null)
        {
            return b == null ? 0 : 1;
        }
        else if (b == null)
        {
            return -1;
        }
        return -a.GetCoolDown().CompareTo(b.GetCoolDown());
    }
}
