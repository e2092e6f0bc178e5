/*
 * Holds one skill's static definition and its per-level numbers. Load reads one row of the skill
 * table field by field in a fixed column order, checks several values against their enum ranges,
 * and returns false at the first read that fails or value that is out of range. Per-attribute
 * numbers live in two arrays sized by EDA_TYPE_COUNT: m_newAttr is filled from outside by
 * CSkillManager.InitSkillLvl, and InitTmpAttr then derives m_newTmpAttr from it. GetLevelInfo
 * combines the two arrays, so InitTmpAttr must run after m_newAttr is filled and before any level
 * lookup.
 */
using System;

public class CSkillInfo
{
    /// <summary>
    /// Keeps the missile default only until Load parses column 47, which replaces it with the
    /// eActorNode member whose name matches the text.
    /// </summary>
    public eActorNode m_actorNode = eActorNode.missile;
    private string m_szSkillName;
    /// <summary>
    /// Private, and readable only through GetActionState; Load replaces the atk0 default by
    /// matching the column 42 text to an eAnimatorState member name.
    /// </summary>
    private eAnimatorState m_actionState = eAnimatorState.atk0;
    public string m_szIcon = string.Empty;
    public string m_szSkillInfo;
    public string m_szUseSkillSound;
    public string m_szSkillHitSound;
    public eAttackAttr m_eAttackAttr;
    public eEffectObject m_eEffectObject;
    public eEffectObjectClient m_eEffectObjectClient;
    public eSkillGestureType m_eSkillGesture;
    public eSkillEffectType m_eSkillEffectType;
    public float m_eEffectObjectClientParam;
    public int m_iTypeId;
    /// <summary>
    /// Load never assigns this, so every loaded skill keeps 85 unless other code changes it;
    /// CSkillManager.CheckSkill rejects a skill whose value is below 1.
    /// </summary>
    public int m_iMaxLevel = 85;
    public int m_iRoleAttr1;
    public int m_iRoleAttr2;
    public int m_iMetier;
    public int m_iQianTiSkillId;
    public int m_nMustState;
    public int m_nMustNotState;
    /// <summary>
    /// Declared as long but filled from a single int column in Load, so it only ever holds values
    /// in the int range.
    /// </summary>
    public long m_nAcceptState;
    public int m_iBufferGroup;
    public int m_iChouHenNum;
    public int m_iOtherEven;
    public bool m_bReserveOnDead = false;
    public int m_joystickState;
    public int m_iPotentiateId;

    /// <summary>
    /// Filled from column 12 and read back only through GetTransformHint.
    /// </summary>
    private int m_nattach;
    /// <summary>
    /// Used as a bit mask: IsEven reports whether any requested bit is set in it.
    /// </summary>
    public int m_nEvent;
    public eSkillCategroy m_eCategory;

    public int m_iAoYiRand;
    public bool m_bAddJianHpKangXing;
    public int m_iSkillEndDo;
    public int m_iClientStateAttr;
    public int m_iUesEdNeedTime;
    public bool m_bMyClear;
    public int m_iSkillLastTime;
    public int m_iJieSu;
    public int m_bNeedMianBan;
    public int m_iExtSkillId;
    public int m_cJuQi;
    public float m_flyColliderSize = 1f;

    /// <summary>
    /// Has four slots, while Load fills eActionState.EAS_SM_CD_NUM entries from columns 33-36, so
    /// that count must stay at or below 4 or Load throws IndexOutOfRangeException.
    /// </summary>
    public int[] m_iSmCdSkill = new int[4];
    public bool m_bChuDiaoMyType = false;
    
    public int m_iAttackBuf;
    public bool m_bNeedUseWuliDamage = false;

    /// <summary>
    /// One value per dynamic attribute. For the six attributes copied in InitTmpAttr, the matching
    /// *_TMP slot holds that attribute's per-level increment.
    /// </summary>
    public int[] m_newAttr = new int[(int)EDynamicActorAttriType.EDA_TYPE_COUNT];
    /// <summary>
    /// Derived data: after InitTmpAttr it is zero everywhere except the six attributes copied from
    /// their *_TMP slots in m_newAttr.
    /// </summary>
    public int[] m_newTmpAttr = new int[(int)EDynamicActorAttriType.EDA_TYPE_COUNT];

    public CSkillInfo()
    { }
    public string GetName()
    {
        return m_szSkillName;
    }
    public void SetName(string name)
    {
        m_szSkillName = name;
    }
    public eAnimatorState GetActionState()
    {
        return m_actionState;
    }

    /// <summary>
    /// Clearing first leaves every slot outside the six copies at zero. Those attributes then get
    /// no per-level increment in GetLevelInfo, even if this array held other values before a
    /// reload.
    /// </summary>
    public void InitTmpAttr()
    {
        Array.Clear(m_newTmpAttr, 0, m_newTmpAttr.Length);
        m_newTmpAttr[(int)EDynamicActorAttriType.HIT_COUNT] = m_newAttr[(int)EDynamicActorAttriType.HIT_COUNT_TMP];
        m_newTmpAttr[(int)EDynamicActorAttriType.DAMAGE_LOW] = m_newAttr[(int)EDynamicActorAttriType.DAMAGE_LOW_TMP];
        m_newTmpAttr[(int)EDynamicActorAttriType.FIGHTLIFE_DIRECT] = m_newAttr[(int)EDynamicActorAttriType.FIGHTLIFE_DIRECT_TMP];
        m_newTmpAttr[(int)EDynamicActorAttriType.FIGHTLIFE_STEAL] = m_newAttr[(int)EDynamicActorAttriType.FIGHTLIFE_STEAL_TMP];
        m_newTmpAttr[(int)EDynamicActorAttriType.FIGHTMANA_DIRECT] = m_newAttr[(int)EDynamicActorAttriType.FIGHTMANA_DIRECT_TMP];
        m_newTmpAttr[(int)EDynamicActorAttriType.FIGHTMANA_STEAL] = m_newAttr[(int)EDynamicActorAttriType.FIGHTMANA_STEAL_TMP];
    }

    /// <summary>
    /// Linear in level. For example, with DAMAGE_LOW at 100 and DAMAGE_LOW_TMP at 20, level 5 gives
    /// 100 + 20 * (5 - 1) = 180, and level 1 always gives the base value. A level outside
    /// 1..EBT_MAX_SKILL_LEVEL, or an attribute index outside the array, returns -1, which cannot be
    /// told apart from a stored value of -1.
    /// </summary>
    public int GetLevelInfo(int level, int attr)
    {
        if (level < 1 || level > (int)EBagTag.EBT_MAX_SKILL_LEVEL)
        {
            return -1;
        }
        if (attr < 0 || attr >= (int)EDynamicActorAttriType.EDA_TYPE_COUNT)
        {
            return -1;
        }
        return m_newAttr[attr] + m_newTmpAttr[attr] * (level - 1);
    }

    /// <summary>
    /// Exact equality on a single code, unlike IsEven, which tests bits. For example, with
    /// m_iOtherEven at 6, only v = 6 matches.
    /// </summary>
    public bool IsOtherEven(int v)
	{
        if (m_iOtherEven == v)
        {
            return true;
        }
		return false;
	}
    
    /// <summary>
    /// True when v and m_nEvent share at least one bit. For example, with m_nEvent at 6 (binary
    /// 110), v = 2 returns true and v = 1 returns false.
    /// </summary>
    public bool IsEven(int v)
    {
        if ((v & m_nEvent) != 0)
        {
            return true;
        }
        return false;
    }

    public int GetTransformHint()
    {
        return m_nattach;
    }

    /// <summary>
    /// Reads each column in fixed order, every call advancing with NEXTWORD, so column order must
    /// match the table exactly. On failure the fields read so far keep their new values, and moving
    /// to the next row is left to the caller. Numbers in the existing comments give the column
    /// positions.
    /// </summary>
    public bool Load(IcCSVFile csv, int iTypeId)
    {
        int d;
        // The id is stored before any column is read, so it is set even when the row later fails
        // to load.
        m_iTypeId = iTypeId;

        //1	训刀术	木刀攻击 
        string s = null;
        if (!csv.TextGetString(out s, IcCSVFile.NEXTWORD)) return false;
        m_szSkillName = s;

        //2	6	'6-单体攻击		3非攻击
        //  7	'目标,会改成下面的效果
        if (!csv.TextGetInt(out d, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        // Accepts 0 through EO_NUM - 1; the cast happens only after the range check passes.
        if (d < 0 || d >= (int)eEffectObject.EO_NUM)
        {
            IcLog.LogWarning(string.Format("EffectObject out of range, skillId={0} effectObject={1}", iTypeId,
                d), null);
            return false;
        }
        m_eEffectObject = (eEffectObject)d;

        //3	1	'1-物理伤害,2-攻击力+150%
        if (!csv.TextGetInt(out d, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_eAttackAttr = (eAttackAttr)d;
        // The accepted range is 0 through AA_NUM - 1; a rejected value fails the whole row.
        if (d < 0 || d >= (int)eAttackAttr.AA_NUM)
        {
            IcLog.LogWarning(string.Format("AttackAttr out of range, skillId={0} AttackAttr={1}", iTypeId,
                d), null);
            return false;
        }

        //4 //潜能id
        if (!csv.TextGetInt(out d, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_iPotentiateId = d;

        //5	6	'改变角色属性
        if (!csv.TextGetInt(out d, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_iRoleAttr1 = d;
        // Both role-attribute columns must lie in 0..51 and must not be KONG_GU_RENES; either
        // failure ends the load.
        if (m_iRoleAttr1 < 0 || m_iRoleAttr1 >= 52)
        {
            IcLog.LogWarning(string.Format("RoleAttr1 out of range, skillId={0}, roleAttr={1}", iTypeId, d), null);
            return false;
        }
        if (m_iRoleAttr1 == (int)EDynamicActorAttriType.KONG_GU_RENES)
        {
            IcLog.LogWarning(string.Format("RoleAttr1 cann't be {0}, skillId={1}", d, iTypeId), null);
            return false;
        }

        //6	0	'改变角色属性
        if (!csv.TextGetInt(out d, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_iRoleAttr2 = d;
        if (m_iRoleAttr2 < 0 || m_iRoleAttr2 >= 52)
        {
            IcLog.LogWarning(string.Format("RoleAttr2 out of range, skillId={0}, roleAttr={1}", iTypeId, d), null);
            return false;
        }
        if (m_iRoleAttr2 == (int)EDynamicActorAttriType.KONG_GU_RENES)
        {
            IcLog.LogWarning(string.Format("RoleAttr2 cann't be {0}, skillId={1}", d, iTypeId), null);
            return false;
        }

        // 7	0	'职业
        if (!csv.TextGetInt(out d, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_iMetier = d;

        // 8  '前缀技能
        if (!csv.TextGetInt(out d, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_iQianTiSkillId = d;

        // 9	0	'需要状态
        if (!csv.TextGetInt(out d, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_nMustState = d;

        // 10	0	'需要不能有的状态
        if (!csv.TextGetInt(out d, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_nMustNotState = d;

        // 11	0	'可接受状态
        if (!csv.TextGetInt(out d, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_nAcceptState = d;

        // 12	0	'需要武器-没处理
        if (!csv.TextGetInt(out d, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_nattach = d;

        // 13  //技能效果类型
        if (!csv.TextGetInt(out d, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_eSkillEffectType = (eSkillEffectType)d;

        // 14	15	'攻击时的效果
        if (!csv.TextGetInt(out d, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_nEvent = d;

        // 15	1
        if (!csv.TextGetInt(out d, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_eCategory = (eSkillCategroy)d;

        //16技能仇恨
        if (!csv.TextGetInt(out d, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        // Only an upper bound is enforced here: a value above 1000 ends the load.
        if (d > 1000)
        {
            IcLog.LogWarning(String.Format("chouhen={0} is too high, skillId={1}", d, iTypeId), null);
            return false;
        }
        m_iChouHenNum = d;

        //17奥义随机值
        if (!csv.TextGetInt(out d, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_iAoYiRand = d;

        //18其他效果
        if (!csv.TextGetInt(out d, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_iOtherEven = d;

        //19
        if (!csv.TextGetInt(out d, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        // Flag columns like this one set the field to true only when the value is exactly 1. Any
        // other value leaves the field as it was, so a row reloaded into the same object cannot
        // switch the flag back to false.
        if (d == 1)
        {
            m_bAddJianHpKangXing = true;
        }

        //20 0是不叠加 1是永久 2同级或5级叠加 3 10级叠加 4 15级叠加
        if (!csv.TextGetInt(out d, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_iBufferGroup = d;

        //21
        if (!csv.TextGetInt(out d, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_iSkillEndDo = d;

        //22
        if (!csv.TextGetInt(out d, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_iClientStateAttr = d;

        //23 需要使用的时间
        if (!csv.TextGetInt( out d, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_iUesEdNeedTime = d;

        //24 需要伤害不是真实伤害的时候才处刑
        if (!csv.TextGetInt(out d, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        if (d == 1)
        {
            m_bNeedUseWuliDamage = true;
        }

        //25 死亡清除
        if (!csv.TextGetInt(out d, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        if (d == 1)
        {
            m_bMyClear = true;
        }

        // 27保存到死亡
        if (!csv.TextGetInt(out d, IcCSVFile.NEXTWORD))
        {
            return false;
        }
		if (d == 1)
		{
			m_bReserveOnDead = true;
		}

        //28	持续时间
        if (!csv.TextGetInt( out d, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_iSkillLastTime = d;

        //29	2 死亡分解
        if (!csv.TextGetInt(out d, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_iJieSu = d;

        //30需要面板
        if (!csv.TextGetInt(out d, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_bNeedMianBan = d;

        //31延展技能
        if (!csv.TextGetInt(out d, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_iExtSkillId = d;

        //32聚气
        if (!csv.TextGetInt(out d, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_cJuQi = d;

        //33-36S玫瑰CD技能编号
        for (int i=0; i<(int)eActionState.EAS_SM_CD_NUM; i++)
        {
            if (!csv.TextGetInt(out d, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            m_iSmCdSkill[i] = d;
        }

        //37 驱散同类技能
        if (!csv.TextGetInt( out d, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        if (d == 1)
        {
            m_bChuDiaoMyType = true;
        }

        // 38攻击状态
        if (!csv.TextGetInt(out d, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_iAttackBuf = d;

        //39特效挂载点
        if (!csv.TextGetInt( out d, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        // The accepted range is 0 through EOC_NUM - 1.
        if (d < 0 || d >= (int)eEffectObjectClient.EOC_NUM)
        {
            IcLog.LogWarning(string.Format("EffectObjectClient out of range, skillId={0} effectObjectClient={1}", iTypeId,
                d), null);
            return false;
        }
        m_eEffectObjectClient = (eEffectObjectClient)d;

        //40技能手势
        if (!csv.TextGetInt( out d, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        // The accepted range is 0 through SG_NUM - 1.
        if (d < 0 || d >= (int)eSkillGestureType.SG_NUM)
        {
            IcLog.LogWarning(string.Format("SkillGesture out of range, skillId={0} skillGesture={1}", iTypeId,
                d), null);
            return false;
        }
        m_eSkillGesture = (eSkillGestureType)d;

        //41
        if (!csv.TextGetFloat( out m_eEffectObjectClientParam, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        //42  42	hit
        if (!csv.TextGetString(out s, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        // Enum.Parse matches the text to a member name and throws ArgumentException for an unknown
        // name instead of returning false, so a bad value here escapes Load and InitAll as an
        // exception.
        m_actionState = (eAnimatorState)Enum.Parse(typeof(eAnimatorState), s);

        //43 切换技能操纵杆状态 0-不能操作; 1-锁定方向瞄准目标; 2-不锁定方向在技能面板点击瞄准目标
        if (!csv.TextGetInt(out m_joystickState, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        // Both bounds are inclusive: SJT_NONE and SJT_MORE are themselves valid.
        if (m_joystickState < (int)eSkillJoystickType.SJT_NONE || m_joystickState > (int)eSkillJoystickType.SJT_MORE)
        {
            IcLog.LogWarning(string.Format("joystickState out of range, skillId={0} joystickState={1}", iTypeId,
                m_joystickState), null);
            return false;
        }

        //44	游戏中描述,可使用变量
        if (!csv.TextGetString(out s, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_szSkillInfo = s;
		                            //45 UseSkillSound 声音片  h5_skill
        if (!csv.TextGetString(out s, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_szUseSkillSound = s;
                                          //46 SkillHitSound 声音段
        if (!csv.TextGetString(out s, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_szSkillHitSound = s;
                                  //47 targetaction  target1
        if (!csv.TextGetString(out s, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        // Same name-based parse as column 42: unknown text throws rather than failing the row.
        m_actorNode = (eActorNode)Enum.Parse(typeof(eActorNode), s);
                          //48 SkillIcon   s_comm_001
        if (!csv.TextGetString(out s, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        m_szIcon = s;

        //49	
        if (!csv.TextGetFloat( out m_flyColliderSize, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Lets callers write if (info) or if (!info) as a null test. Any non-null instance converts to
    /// true.
    /// </summary>
    public static implicit operator bool(CSkillInfo skillInfo)
    {
        return (skillInfo == null ? false : true);
    }
}
