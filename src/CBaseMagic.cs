/*
 * Applies a magic skill to one target: when check 35 holds, it revives a dead target with a
 * per-mille share of its attribute 1; otherwise it deals skill damage.
 */
using UnityEngine;

public class CBaseMagic : CBaseSkill
{
    public override int UseSkillTaget(IcRole pCaster, IcRole pTaget, bool bHost = false)
    {
        bool bOtherEven = IsOtherEven(35);        
        // A null caster always fails with -1, but a dead caster may still act if IsDeadSkill
        // allows this skill or check 35 holds.
        if (pCaster == null || (!pCaster.IsAlive() && !pCaster.IsDeadSkill(m_iTypeId) && !(bOtherEven)))
        {
            return -1;
        }
        if(bOtherEven)
        {
            if(pTaget.IsAlive())
            {
                return -1;
            }
            int lifePercentage = GetValidAttr(9);
            // Per mille with integer division: attribute 1 of 2000 and a value of 500 gives 1000.
            int nRestLife = pTaget.GetAttr(1) * lifePercentage/1000;
            pTaget.Resurrect();
            pTaget.SetAttr(14, nRestLife);
        }
        else
        {
            int ret = SkillDamage(pCaster, pTaget, true);
            // A result of 3 returns before any HP event or AddLifeMpFirst call.
            if (ret == 3)
            {
                return 0;
            }
            else if (ret == 0)
            {
                pTaget.AddHpEvent(eHpEventType.none, ret, 0, 0f, pCaster, this);
            }
            AddLifeMpFirst(pCaster, pTaget);
        }
        return 0;
    }
}
