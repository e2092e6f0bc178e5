/*
 * Loads and owns the skill templates, keyed by skill type id, and produces level-adjusted working
 * copies of them. InitAll runs four steps in a fixed order and stops at the first failure.
 * InitSkill creates the templates. InitSkillLvl fills their attribute arrays. CheckSkill validates
 * them. InitSkillExt attaches extension data. The level and ext tables look up skills made by
 * InitSkill, and CheckSkill reads level data, which is why the order matters. Each table is read
 * the same way: skip to the keyword "yinku", read a row count, then read that many rows.
 */
using System;
using System.Collections.Generic;

public class CSkillManager
{
    /// <summary>
    /// Templates keyed by m_iTypeId. A later row with an existing id reloads into the same object
    /// instead of adding a new one.
    /// </summary>
    private Dictionary<int, CBaseSkill> m_oSkill = new Dictionary<int, CBaseSkill>();
    
    public CSkillManager()
	{
	}

    /// <summary>
    /// Builds a new dictionary on each call by scanning every template and keeping those whose
    /// m_iMetier equals iMetier exactly. The values are the template objects themselves, not
    /// copies, and the result is empty when nothing matches.
    /// </summary>
    public Dictionary<int, CBaseSkill> GetRoleSkill(int iMetier)
    {
        Dictionary<int, CBaseSkill> findSkill = new Dictionary<int, CBaseSkill>();
        foreach (KeyValuePair<int, CBaseSkill> skill in m_oSkill)
        {
            if (skill.Value.m_pAttrInfo.m_iMetier == iMetier)
            {
                findSkill.Add(skill.Key, skill.Value);
            }
        }
        return findSkill;
    }
    
    /// <summary>
    /// Returns null for an unknown id, because TryGetValue leaves a reference-type out value at its
    /// default.
    /// </summary>
    public CBaseSkill FindSkill(int iTypeId)
    {
        CBaseSkill findSkill;
        m_oSkill.TryGetValue(iTypeId, out findSkill);
        return findSkill;
    }

    /// <summary>
    /// Each step logs which stage failed. An exception, such as an unknown enum name in a table,
    /// passes straight through instead of producing false.
    /// </summary>
    public bool InitAll()
    {
        if (!InitSkill())
        {
            IcLog.LogError("InitSkill error.");
            return false;
        }
        if (!InitSkillLvl())
        {
            IcLog.LogError("InitSkillLvl error.");
            return false;
        }
        if (!CheckSkill())
        {
            IcLog.LogError("CheckSkill error.");
            return false;
        }
        if (!InitSkillExt())
        {
            IcLog.LogError("InitSkillExt error.");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Each row starts with a class type and a skill id, and CSkillInfo.Load reads the rest. When
    /// the id already exists, its CBaseSkill and CSkillInfo are reused, and the class type is
    /// applied only when the skill is first created.
    /// </summary>
    private bool InitSkill()
    {
        string resName = "otherdata/attrres/skill/skill";
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile(resName);
        if (csv == null)
            return false;

        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
            return false;
        int totalNum;
        if (!csv.TextGetInt(out totalNum, IcCSVFile.NEXTLINE))
            return false;
        CBaseSkill pSkill = null;
        int i;
        for (i = 0; i < totalNum; i++)
        {
            int classType;
            int iTypeId;

            // 1.	1	1, '表示职业	
            csv.TextGetInt(out classType, IcCSVFile.NEXTWORD);

            //2	1000	'技能ID,同一技能等级在其他文件
            if (!csv.TextGetInt(out iTypeId, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            pSkill = FindSkill(iTypeId);
            if (pSkill == null)
            {
                pSkill = new CBaseSkill();
                pSkill.m_eClassType = (eClassType)classType;
            }
            if (pSkill == null)
            {
                IcLog.LogWarning(string.Format("Init Skill failed, typeId={0}", iTypeId), null);
                return false;
            }

            CSkillInfo pInfo = pSkill.m_pAttrInfo;
            if (pInfo == null)
            {
                pInfo = new CSkillInfo();
                pSkill.m_pAttrInfo = pInfo;
            }
            if (!pInfo.Load(csv, iTypeId))
            {
                IcLog.LogWarning(string.Format("Load skillinfo error, typeId={0}", iTypeId), null);
                return false;
            }

            pSkill.m_iTypeId = pInfo.m_iTypeId;
            // Stores the skill under the id set by Load, which equals iTypeId because Load assigns
            // it first.
            m_oSkill[pInfo.m_iTypeId] = pSkill;
            // Moves to the start of the next row so the next iteration reads its first column.
            csv.NextLine();
        }
        return i == totalNum;
    }

    /// <summary>
    /// Each row holds a skill id, a text column that is read and discarded, a level, and then one
    /// integer per dynamic attribute. m_newAttr has one slot per attribute, not one per level, so
    /// when several rows share a skill id each overwrites the last and only the final row's values
    /// remain. The level is only range-checked. InitTmpAttr then rebuilds the increment array after
    /// each row.
    /// </summary>
    private bool InitSkillLvl()
    {
        string resName = "otherdata/attrres/skill/skill_lvl";
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile(resName);
        if (csv == null)
            return false;

        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
            return false;

        int totalNum;
        if (!csv.TextGetInt(out totalNum, IcCSVFile.NEXTLINE))
            return false;

        int skillTypeId;
        int lastSkillTypeId = -1;
        CBaseSkill pSkill = null;
        string lineSection = null;
        int i;
        for (i = 0; i < totalNum; i++)
        {
            if (!csv.TextGetInt(out skillTypeId, IcCSVFile.NEXTWORD))
                return false;
            // Built from the id and a 1-based row number and passed to each attribute read. For
            // example, skill 1000 on the third row gives "skillId_1000_line_3".
            string csvSection = string.Format("skillId_{0}_line_{1}", skillTypeId, (i + 1));
            // The lookup is repeated only when the id changes, so consecutive rows for the same
            // skill reuse pSkill.
            if (skillTypeId != lastSkillTypeId)
            {
                pSkill = FindSkill(skillTypeId);
                lastSkillTypeId = skillTypeId;
            }

            if (pSkill == null || pSkill.m_pAttrInfo == null)
            {
                IcLog.LogWarning(string.Format("Load skill Level Data, skill not found, skillTypeId={0}.", skillTypeId), null);
                return false;
            }

            CSkillInfo pAttrInfo = pSkill.m_pAttrInfo;
            if (!csv.TextGetString(out lineSection, IcCSVFile.NEXTWORD))
                return false;
            int lvl;
            if (!csv.TextGetInt(out lvl, IcCSVFile.NEXTWORD))
                return false;
            if (lvl < 1 || lvl > (int)EBagTag.EBT_MAX_SKILL_LEVEL)
            {
                IcLog.LogWarning(string.Format("Load skill Level Data, lvl out of range, skillTypeId={0}, lvl={1}", skillTypeId, lvl), null);
                return false;
            }

            int attr = 0;         
            // Every attribute column must be present: a short row fails the whole table.
            for (int j = 0; j < (int)EDynamicActorAttriType.EDA_TYPE_COUNT; j++){
                attr = 0;
                if (!csv.TextGetInt(out attr, IcCSVFile.NEXTWORD, csvSection))
                    return false;
                pAttrInfo.m_newAttr[j] = attr;
            }

            pAttrInfo.InitTmpAttr();
            csv.NextLine();
        }
        return i == totalNum;
    }

    /// <summary>
    /// Each row creates a new CSkillInfoExt and replaces the skill's previous one. After the skill
    /// id and a discarded text column, the columns are: pre time, pre action, pre animator state
    /// name, pre effect id, follow flag, pre effect node name, ext time, target-position flag and
    /// ext action. Both flag columns treat any non-zero value as true.
    /// </summary>
    private bool InitSkillExt()
    {
        string resName = "otherdata/attrres/skill/skill_ext";
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile(resName);
        if (csv == null)
            return false;

        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
            return false;

        int totalNum;
        if (!csv.TextGetInt(out totalNum, IcCSVFile.NEXTLINE))
            return false;

        int skillTypeId;
        CBaseSkill pSkill = null;
        string s = null;
        int tmp;
        int i;
        for (i = 0; i < totalNum; i++)
        {
            if (!csv.TextGetInt(out skillTypeId, IcCSVFile.NEXTWORD))
                return false;
            string csvSection = string.Format("skillId_{0}_line_{1}", skillTypeId, (i + 1));

            pSkill = FindSkill(skillTypeId);
            if (pSkill == null || pSkill.m_pAttrInfo == null)
            {
                IcLog.LogWarning(string.Format("Load skill Ext Data, skill not found, skillTypeId={0}.", skillTypeId), null);
                return false;
            }

            CSkillInfoExt pInfoExt = new CSkillInfoExt();
            if (!csv.TextGetString(out s, IcCSVFile.NEXTWORD))
                return false;
            if (!csv.TextGetFloat(out pInfoExt.m_preTime, IcCSVFile.NEXTWORD))
                return false;
            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
                return false;
            pInfoExt.m_preExtAction = (eRoleSkillExtAction)tmp;
            if (!csv.TextGetString(out s, IcCSVFile.NEXTWORD))
                return false;
            pInfoExt.m_preAnimatorState = (eAnimatorState)Enum.Parse(typeof(eAnimatorState), s);
            if (!csv.TextGetInt(out pInfoExt.m_preEffectId, IcCSVFile.NEXTWORD))
                return false;
            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
                return false;
            if (tmp != 0)
                pInfoExt.m_bPreEffectFollow = true;
            if (!csv.TextGetString(out s, IcCSVFile.NEXTWORD))
                return false;
            pInfoExt.m_preEffectNode = (eActorNode)Enum.Parse(typeof(eActorNode), s);
            if (!csv.TextGetFloat(out pInfoExt.m_extTime, IcCSVFile.NEXTWORD))
                return false;
            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
                return false;
            if (tmp != 0)
                pInfoExt.m_bExtUseTargetPosition = true;
            if (!csv.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
                return false;
            pInfoExt.m_extAction = (eRoleSkillExtAction)tmp;


            pSkill.m_pInfoExt = pInfoExt;
            csv.NextLine();
        }
        return i == totalNum;
    }

    /// <summary>
    /// Fails on a null entry, a missing CSkillInfo, or m_iMaxLevel below 1. Every other template is
    /// set to level 1 through LevelUpToMon. A buff skill whose SKILL_LAST_TIME is 0 is only logged
    /// and does not fail the check.
    /// </summary>
    private bool CheckSkill()
    {
        foreach (CBaseSkill skill in m_oSkill.Values)
        {
            if (skill != null)
            {
                if (skill.m_pAttrInfo == null || skill.m_pAttrInfo.m_iMaxLevel < 1)
                {
                    IcLog.LogWarning(string.Format("check skill failed, skillId={0}, maxLevel<1", skill.m_iTypeId), null);
                    return false;
                }
                skill.LevelUpToMon(1);
                if (skill.IsBufSkill() && skill.GetAttr((int)EDynamicActorAttriType.SKILL_LAST_TIME) == 0)
                {
                    IcLog.LogError(string.Format("check skill failed, skillId={0}, lastTime=0", skill.m_iTypeId), null);
                }
            }
            else
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Looks up the template, gets an empty instance of the right class from the global skill
    /// manager, copies the template into it, then applies the level and experience. Returns null
    /// when the id is unknown, the class maps to no type, or Copy returns false.
    /// </summary>
    public CBaseSkill GetNewSkill(int iTypeId, int iLvl = 1, int iExp = 0)
    {
        CBaseSkill pOldSkill = this.FindSkill(iTypeId);
        if (!pOldSkill)
        {
            return null;
        }

        CBaseSkill pSkill = null;
        pSkill = CGameWorld.GetSkillManager().GetNewSkill(pOldSkill.m_eClassType, pOldSkill.IsPathSkill());

        if (pSkill == null || !pSkill.Copy(pOldSkill))
        {
            return null;
        }

        pSkill.LevelUp(iLvl);
        pSkill.SetExp(iExp);
        return pSkill;
    }

    /// <summary>
    /// The path flag decides first: it yields IcSkillPath whatever the class. CS_IMPACT and
    /// CS_EFFECT both map to IcSkillBuf. A class outside CS_NONE..CS_NUM, or one with no case,
    /// returns null.
    /// </summary>
    public CBaseSkill GetNewSkill(eClassType eClass, bool bIsPathSkill)
    {
        if ((int)eClass <= (int)eClassType.CS_NONE || (int)eClass >= (int)eClassType.CS_NUM)
        {
            return null;
        }
        CBaseSkill pSkill = null;
        
        if (bIsPathSkill)
        {
            pSkill = new IcSkillPath();
        }
        else
        {
            switch (eClass)
            {
                case eClassType.CS_MAGIC:  pSkill = new CBaseMagic();break;
                case eClassType.CS_IMPACT:
                case eClassType.CS_EFFECT: pSkill = new IcSkillBuf(); break;
                case eClassType.CS_SUMMON: pSkill = new CBaseSummon(); break;
                case eClassType.CS_POTENTIATE: pSkill = new CPotentiateAttr(); break;
                default: break;
            }
        }
        return pSkill;
    }
}
