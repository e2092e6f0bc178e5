/// <summary>
/// LevelUp refuses a failed TryLevelUp or a lower level, calls DecRoleAttr on the old values,
/// zeroes experience, reloads every SATTR index for the new level, then calls ChangeRoleAttr.
/// </summary>
public class CPotentiateAttr : CBaseSkill
{
    public CPotentiateAttr()
    {
    }

    public override bool LevelUp(int iLevel)
    {
        if (!TryLevelUp(iLevel, m_owner))
            return false;

        if (iLevel < m_iLevel)
            return false;

        DecRoleAttr(null);

        m_iLevel = iLevel;
        SetExp(0);

        for (int i = CSkillDefine.SATTR_ROLE_LEVEL; i < CSkillDefine.SATTR_MAX; i++)
            SetAttr(i, m_pAttrInfo.GetLevelInfo(iLevel, i));

        ChangeRoleAttr(null);

        return true;
    }
}
