/*
 * Keeps one role's skills in two separate groups: learned skills in a dictionary keyed by type id,
 * and a list of running loop skills such as path skills and effect or impact buffs. Learned skills
 * are per-role instances copied from the skill manager's templates and hosted by this role.
 * Gesture slots and the AI combo list point at dictionary entries, and Remove clears all three.
 * Loop skills are appended in order and searched newest first. Update ticks them and drops deleted
 * ones.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class CSkillContainer
{
    /// <summary>
    /// Set by the constructor; it becomes the host of copied and loop skills and is the role given
    /// to the learn and level checks.
    /// </summary>
    private IcRole m_pPlayer = null;
    /// <summary>
    /// Holds one skill per type id; adding an existing id returns false instead of replacing the
    /// entry.
    /// </summary>
    private readonly Dictionary<int, CBaseSkill> m_oSkill = new Dictionary<int, CBaseSkill>();

    /// <summary>
    /// Indexed by (int)eSkillGestureType; GetGestureSkill indexes directly, so a value outside 0 to
    /// 5 throws IndexOutOfRangeException.
    /// </summary>
    public CBaseSkill[] m_skillOfGesture = new CBaseSkill[6];

    /// <summary>
    /// SelectSkillByAI takes the first entry and GetDefaultComboSkill the first match; adding
    /// doesn't check for duplicates, and removal takes out only the first match.
    /// </summary>
    private List<CBaseSkill> m_defaultCombo = new List<CBaseSkill>();

    /// <summary>
    /// Holds instances handed in by callers, separate from m_oSkill; removing a non-null one always
    /// goes with a Clear call on it.
    /// </summary>
    private List<CBaseSkill> m_loopSkill = new List<CBaseSkill>();

    public CSkillContainer(IcRole pPlayer)
    {
        m_pPlayer = pPlayer;
    }

    public int GetSkillCount()
    {
        return m_oSkill.Count;
    }

    /// <summary>
    /// Checks in order that the template exists, that the template's TryLearnSkill accepts this
    /// role, and that the id isn't learned yet; it changes nothing.
    /// </summary>
    private bool TryAppend(int iTypeId)
    {
        CBaseSkill pSkill = CGameWorld.GetSkillManager().FindSkill(iTypeId);
        if (!pSkill)
            return false;

        if (!pSkill.TryLearnSkill(m_pPlayer))
            return false;

        if (m_oSkill.ContainsKey(iTypeId))
            return false;

        return true;
    }

    /// <summary>
    /// Stores the instance itself, uncopied; UpdateValues runs only when the id was new.
    /// </summary>
    private bool Append(CBaseSkill pSkill)
    {
        if (!pSkill)
            return false;

        if (m_oSkill.ContainsKey(pSkill.m_iTypeId))
            return false;

        m_oSkill[pSkill.m_iTypeId] = pSkill;
        pSkill.UpdateValues();

        return true;
    }

    public CBaseSkill FindSkill(int iTypeId)
    {
        CBaseSkill skill;
        m_oSkill.TryGetValue(iTypeId, out skill);

        return skill;
    }

    /// <summary>
    /// Sums SATTR_ZHANLI times level over learned skills; e.g. a value of 30 at level 2 plus a
    /// value of 10 at level 5 gives 110. Loop skills don't count.
    /// </summary>
    public int GetZhanLi()
    {
        int zhanli = 0;
        foreach (var skill in m_oSkill.Values)
        {
            if (skill != null)
                zhanli += skill.GetAttr(CSkillDefine.SATTR_ZHANLI) * skill.m_iLevel;
        }
        return zhanli;
    }

    /// <summary>
    /// DecRoleAttr runs while the skill is still held, then its gesture slot, first combo entry and
    /// dictionary entry are removed. Loop skills stay, and an unknown id does nothing.
    /// </summary>
    public void Remove(int iSkillId)
    {
        CBaseSkill skill = FindSkill(iSkillId);
        if (skill != null)
        {
            skill.DecRoleAttr(null);
            RemoveGestureSkill(iSkillId);
            RemoveDefaultComboSkill(iSkillId);
            m_oSkill.Remove(iSkillId);
        }
    }


    /// <summary>
    /// Inserts nothing: a held skill is checked with TryLevelUp and its own m_owner, while a new
    /// one must pass TryAppend and then the template's TryLevelUp with this role.
    /// </summary>
    public bool TryLearnSkill(int iSkillId, int iSkillLvl)
    {
        bool bResult = false;
        CBaseSkill pThisSkill = FindSkill(iSkillId);
        if (pThisSkill)
        {
            bResult = pThisSkill.TryLevelUp(iSkillLvl, pThisSkill.m_owner);
        }
        else
        {
            if (TryAppend(iSkillId))
            {
                CBaseSkill skill = CGameWorld.GetSkillManager().FindSkill(iSkillId);
                bResult = skill.TryLevelUp(iSkillLvl, m_pPlayer);
            }
        }

        return bResult;
    }

    /// <summary>
    /// For a held skill, calls LevelUp on the copy; otherwise adds a copy at that level with zero
    /// experience, without TryAppend's checks.
    /// </summary>
    public bool LearnSkill(int iSkillId, int iSkillLvl)
    {
        CBaseSkill pThisSkill = FindSkill(iSkillId);
        if (pThisSkill)
        {
            return pThisSkill.LevelUp(iSkillLvl);
        }
        else
        {
            return Append(iSkillId, iSkillLvl, 0);
        }
    }

    /// <summary>
    /// Copies the template into a new instance of its class and inserts it via Append(CBaseSkill),
    /// then sets host, level and experience, so UpdateValues runs before those are set. LevelUp's
    /// result isn't checked, so true means the copy was stored.
    /// </summary>
    public bool Append(int iTypeId, int ilevel, int iexp)
    {
        CBaseSkill pSkill = CGameWorld.GetSkillManager().FindSkill(iTypeId);
        if (!pSkill)
            return false;

        CBaseSkill pThisSkill = null;
        pThisSkill = CGameWorld.GetSkillManager().GetNewSkill(pSkill.m_eClassType, pSkill.IsPathSkill());
        if (pThisSkill == null || !pThisSkill.Copy(pSkill))
            return false;

        if (!Append(pThisSkill))
            return false;

        pThisSkill.SetHost(m_pPlayer);
        pThisSkill.LevelUp(ilevel);
        pThisSkill.SetExp(iexp);
        return true;
    }

    /// <summary>
    /// Same steps as Append(int, int, int), but writes the dictionary itself, so UpdateValues is
    /// skipped; a CS_POTENTIATE copy then also gets ChangeRoleAttr.
    /// </summary>
    public bool AppendDirectly(int iTypeId, int ilevel, int iexp)
    {
        CBaseSkill pSkill = CGameWorld.GetSkillManager().FindSkill(iTypeId);
        if (!pSkill)
            return false;

        CBaseSkill pThisSkill = null;
        pThisSkill = CGameWorld.GetSkillManager().GetNewSkill(pSkill.m_eClassType, pSkill.IsPathSkill());
        if (pThisSkill == null || !pThisSkill.Copy(pSkill))
            return false;

        if (m_oSkill.ContainsKey(pThisSkill.m_iTypeId))
            return false;
        m_oSkill[pThisSkill.m_iTypeId] = pThisSkill;

        pThisSkill.SetHost(m_pPlayer);
        pThisSkill.LevelUp(ilevel);
        pThisSkill.SetExp(iexp);

        if (pThisSkill.m_eClassType == eClassType.CS_POTENTIATE)
            pThisSkill.ChangeRoleAttr(null);

        return true;
    }

    /// <summary>
    /// Returns null, not an empty array, when nothing is learned; element order follows dictionary
    /// enumeration.
    /// </summary>
    public CBaseSkill[] ToArray()
    {
        int count = GetSkillCount();
        if (count < 1)
            return null;

        CBaseSkill[] skillArray = new CBaseSkill[count];
        m_oSkill.Values.CopyTo(skillArray, 0);

        return skillArray;
    }

    /// <summary>
    /// Empties only the dictionary: gesture slots and the combo list keep their references, and
    /// DecRoleAttr isn't called.
    /// </summary>
    public void Clear()
    {
        m_oSkill.Clear();
    }


    public CBaseSkill GetGestureSkill(eSkillGestureType eGesture)
    {
        return m_skillOfGesture[(int)eGesture];
    }

    /// <summary>
    /// An unknown id or a mismatched gesture only logs a warning and leaves the slot as it was.
    /// </summary>
    public void SetGestureSkill(eSkillGestureType eGesture, int typeId)
    {
        CBaseSkill skill = FindSkill(typeId);
        if ( skill != null)
        {
            if (eGesture == skill.GetSkillGesture())
                m_skillOfGesture[(int)eGesture] = skill;
            else
                IcLog.LogWarning(string.Format("skill {0}'s gesture is {1}, not {2}.", typeId, skill.GetSkillGesture(), eGesture));
        }
        else
            IcLog.LogWarning(string.Format("skill {0} not learned.", typeId));
    }

    void RemoveGestureSkill(int typeId)
    {
        for (int i = 0; i < m_skillOfGesture.Length; i++)
            if (m_skillOfGesture[i] != null && m_skillOfGesture[i].m_iTypeId == typeId)
            {
                m_skillOfGesture[i] = null;
                break;
            }
    }

    /// <summary>
    /// Returns the first learned skill, in dictionary enumeration order, whose action state equals
    /// eState, or null.
    /// </summary>
    public CBaseSkill GetQTESkill(eAnimatorState eState)
    {
        foreach (var skill in m_oSkill.Values)
        {
            if (skill != null && skill.GetActionState() == eState)
                return skill;
        }
        return null;
    }

    #region for AI

    public void AddDefaultComboSkill(int skillId)
    {
        var skill = FindSkill(skillId);
        if (skill != null)
            m_defaultCombo.Add(skill);
    }

    public void RemoveDefaultComboSkill(int skillId)
    {
        for (int i = 0; i < m_defaultCombo.Count; i++)
        {
            if (m_defaultCombo[i] != null && m_defaultCombo[i].m_iTypeId == skillId)
            {
                m_defaultCombo.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// Returns the first combo skill, in list order, whose action state is in states; e.g. combo
    /// [A, B] with only B's state listed gives B. Null or empty input gives null.
    /// </summary>
    public CBaseSkill GetDefaultComboSkill(List<eAnimatorState> states)
    {
        CBaseSkill skill = null;
        if (states != null && states.Count > 0 && m_defaultCombo.Count > 0)
        {
            for (int i = 0; i < m_defaultCombo.Count; i++)
            {
                var sk = m_defaultCombo[i];
                if (sk != null && states.Contains(sk.GetActionState()))
                {
                    skill = sk;
                    break;
                }
            }
        }
        return skill;
    }

    public CBaseSkill SelectSkillByAI()
    {
        if (m_defaultCombo.Count > 0)
            return m_defaultCombo[0];
        else
            return null;
    }

    #endregion

    public void ClearCoolDown()
    {
        foreach (var skill in m_oSkill.Values)
        {
            if (skill != null)
                skill.ClearCoolDown();
        }
    }

    #region Looped Skill

    /// <summary>
    /// Ignores null and non-path skills; others get this role as host and Init, then are appended
    /// without a duplicate check.
    /// </summary>
    public void AddPathSkill(CBaseSkill skill)
    {
        if (skill != null && skill.IsPathSkill())
        {
            skill.SetHost(m_pPlayer);
            skill.Init();
            m_loopSkill.Add(skill);
        }
    }

    /// <summary>
    /// Accepts only CS_EFFECT and CS_IMPACT. An impact replaces every loop skill sharing its type
    /// id, while an effect replaces only the entry with its own m_oId. If its
    /// SATTR_JIDA_TAGET_EFFECT_ID is above zero, RemoveFollowOwnerEffect runs on every skill
    /// already listed before the new one is set up and appended.
    /// </summary>
    public void AddBuf(CBaseSkill skill)
    {
        if (skill != null)
        {
            if (skill.m_eClassType == eClassType.CS_EFFECT || skill.m_eClassType == eClassType.CS_IMPACT)
            {
                if (skill.m_eClassType == eClassType.CS_IMPACT)
                {
                    RemoveLoopSkillByTypeId(skill.m_iTypeId);
                }
                else if (skill.m_eClassType == eClassType.CS_EFFECT)
                {
                    RemoveLoopSkill(skill.m_oId);
                }
                int effectId = skill.GetAttr(CSkillDefine.SATTR_JIDA_TAGET_EFFECT_ID);
                if (effectId > 0) 
                {
                    ClearBufSkillFollowOwnerEffect();
                }

                skill.SetHost(m_pPlayer);
                skill.Init();
                m_loopSkill.Add(skill);
            }
        }
    }

    /// <summary>
    /// Matches the instance id m_oId, scanning from the end so the newest entry wins.
    /// </summary>
    public CBaseSkill FindLoopSkill(long skillId)
    {
        for (int i = m_loopSkill.Count - 1; i >= 0; i--)
        {
            CBaseSkill skill = m_loopSkill[i];
            if (skill != null && skill.m_oId == skillId)
                return skill;
        }
        return null;
    }

    public CBaseSkill FindLoopSkillByTypeId(int typeId)
    {
        for (int i = m_loopSkill.Count - 1; i >= 0; i--)
        {
            CBaseSkill skill = m_loopSkill[i];
            if (skill != null && skill.m_iTypeId == typeId)
                return skill;
        }
        return null;
    }

    public CBaseSkill FindLoopSkillByOtherEven(int otherEven)
    {
        for (int i = m_loopSkill.Count - 1; i >= 0; i--)
        {
            CBaseSkill skill = m_loopSkill[i];
            // Matches the newest loop skill carrying the requested flag.
            if (skill != null && skill.IsOtherEven(otherEven))
                return skill;
        }
        return null;
    }

    /// <summary>
    /// Collects matches newest first and returns null instead of an empty array when none match.
    /// </summary>
    public CBaseSkill[] FindAllLoopSkillByOtherEven(int otherEven)
    {
        List<CBaseSkill> array = null;
        for (int i = m_loopSkill.Count - 1; i >= 0; i--)
        {
            CBaseSkill skill = m_loopSkill[i];
            if (skill != null && skill.IsOtherEven(otherEven))
            {
                if (array == null)
                    array = new List<CBaseSkill>();
                array.Add(skill);
            }
        }
        return (array != null)? array.ToArray() : null;
    }

    /// <summary>
    /// Removes only the newest entry with that instance id, then calls Clear on it.
    /// </summary>
    public void RemoveLoopSkill(long skillId)
    {
        for (int i = m_loopSkill.Count - 1; i >= 0; i--)
        {
            CBaseSkill skill = m_loopSkill[i];
            if (skill != null && skill.m_oId == skillId)
            {
                m_loopSkill.RemoveAt(i);
                skill.Clear();
                break;
            }
        }
    }

    /// <summary>
    /// Removes and clears every path skill and leaves buffs; the backward loop keeps RemoveAt from
    /// skipping entries.
    /// </summary>
    public void ClearPathSkill()
    {
        for (int i = m_loopSkill.Count - 1; i >= 0; i--)
        {
            CBaseSkill skill = m_loopSkill[i];
            if (skill != null && skill.IsPathSkill())
            {
                m_loopSkill.RemoveAt(i);
                skill.Clear();
            }
        }
    }

    public void ClearLoopSkill()
    {
        for (int i = m_loopSkill.Count - 1; i >= 0; i--)
        {
            CBaseSkill skill = m_loopSkill[i];
            if (skill != null)
            {
                skill.Clear();
            }
        }
        m_loopSkill.Clear();
    }

    /// <summary>
    /// Removes nothing; it only calls RemoveFollowOwnerEffect on each loop skill.
    /// </summary>
    public void ClearBufSkillFollowOwnerEffect()
    {
        for (int i = m_loopSkill.Count - 1; i >= 0; i--)
        {
            CBaseSkill skill = m_loopSkill[i];
            if (skill != null)
            {
                skill.RemoveFollowOwnerEffect();
            }
        }
    }

    /// <summary>
    /// Unlike RemoveLoopSkill, removes and clears every entry with the type id.
    /// </summary>
    public void RemoveLoopSkillByTypeId(int skillType)
    {
        for (int i = m_loopSkill.Count - 1; i >= 0; i--)
        {
            CBaseSkill skill = m_loopSkill[i];
            if (skill != null && skill.m_iTypeId == skillType)
            {
                m_loopSkill.RemoveAt(i);
                skill.Clear();
            }
        }
    }

    /// <summary>
    /// Checks the loop list only, not learned skills.
    /// </summary>
    public bool HasBuf(int skillType)
    {
        bool hasBuf = false;
        for (int i = m_loopSkill.Count - 1; i >= 0; i--)
        {
            CBaseSkill skill = m_loopSkill[i];
            if (skill != null && skill.m_iTypeId == skillType)
            {
                hasBuf = true;
                break;
            }
        }
        return hasBuf;
    }

    /// <summary>
    /// Like FindAllLoopSkillByOtherEven, but returns null at once for an empty list or an otherEven
    /// below 1.
    /// </summary>
    public CBaseSkill[] SearchBufOfOtherEven(int otherEven)
    {
        if (m_loopSkill.Count == 0 || otherEven < 1)
            return null;

        List<CBaseSkill> buf = null;
        for (int i = m_loopSkill.Count - 1; i >= 0; i--)
        {
            CBaseSkill skill = m_loopSkill[i];
            if (skill != null && skill.IsOtherEven(otherEven))
            {
                if (buf == null)
                    buf = new List<CBaseSkill>();
                buf.Add(skill);
            }
        }

        return buf != null? buf.ToArray() : null;
    }

    #endregion

    /// <summary>
    /// Runs backwards so RemoveAt(i) only shifts entries already visited. Null entries are dropped,
    /// IsDelete skills are cleared and dropped, and the rest get Update.
    /// </summary>
    public void Update()
    {
        for (int i = m_loopSkill.Count - 1; i >= 0; i--)
        {
            CBaseSkill skill = m_loopSkill[i];
            if (skill == null)
            {
                m_loopSkill.RemoveAt(i);
            }
            else if (skill.IsDelete())
            {
                skill.Clear();
                m_loopSkill.RemoveAt(i);
            }
            else
            {
                skill.Update();
            }
        }
    }

    /// <summary>
    /// Writes one line per effect or impact loop skill, oldest first: its name and remaining time
    /// to one decimal, e.g. 2.46 prints as 2.5.
    /// </summary>
    public void LogBufDebug(StringBuilder sBuilder)
    {
        if (sBuilder == null)
            return;

        for (int i = 0; i < m_loopSkill.Count; i++)
        {
            CBaseSkill skill = m_loopSkill[i];
            if (skill != null)
            {
                if (skill.m_eClassType == eClassType.CS_EFFECT || skill.m_eClassType == eClassType.CS_IMPACT)
                {
                    sBuilder.Append(string.Format("\n{0}, {1} ", skill.GetName(), skill.GetRemainTime().ToString("0.0")));
                }
            }
        }
    }
}
