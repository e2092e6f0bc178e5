/*
 * Represents one skill instance: its level, experience, owner, cooldown timing and two per-level
 * attribute arrays, plus the combat logic shared by the skill subclasses. LevelUp and LevelUpToMon
 * load every eBufferAttr entry from the CSkillInfo level table into m_attr, and UpdateValues then
 * pushes derived values onto the owner. GetValidAttr, the sum of m_attr and m_tmpAttr, feeds the
 * range, timing, target and damage code. Hits go through SkillDamage, or through AddLifeMp using
 * caster values that AddLifeMpFirst captured earlier; both report to the target's AddHpEvent and
 * leave their result in m_losehp and m_nhitstate. CalcTargets and CalcLinkTargets refill the
 * single shared list m_skillTargets on each call. Copy and the Create*Copy methods clone the
 * configuration into new skill objects and then reload the level table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 技能基类
/// </summary>
public class CBaseSkill: IcSlotObject
{
	/// <summary>
	/// Not copied by Copy; CreateCopy assigns a fresh id from the app, and DeleteBuf on the
	/// zhangzhen buff is keyed by this value.
	/// </summary>
	public long     m_oId;                          // 对象标识符
	public eClassType     m_eClassType;				// 对象类型
	public int		m_iTypeId;						//技能类别数据ID
	public int		m_iLevel = 1;					//技能等级
	public int		m_iExp;							//技能经验值
    public IcRole        m_owner;                        //所属人物对象
	public CSkillInfo m_pAttrInfo;  //!< 技能静态属性
	protected bool			m_bEffectWork;			// 状态修改是否正常执行
		
	/// <summary>
	/// Indexed by eBufferAttr like m_attr. The level-change methods never write it, so values added
	/// here survive level changes and are still summed in by GetValidAttr.
	/// </summary>
	private int[] m_tmpAttr = new int[(int)eBufferAttr.EBUFFERATTRMAX];		// 临时属性增加(有些技能防御百分比增加)
	/// <summary>
	/// Each entry is overwritten from the level table row in LevelUp and LevelUpToMon, so values
	/// set here by hand last only until the next level load.
	/// </summary>
	private int[] m_attr = new int[(int)eBufferAttr.EBUFFERATTRMAX];		// 存盘属性增加
	
	/// <summary>
	/// SkillDamage applies this only when it is below 1, then raises the result back to at least 1.
	/// A factor of 0.5 halves a 400 hit to 200, a factor of 0 still leaves 1, and a factor above 1
	/// has no effect.
	/// </summary>
	public float m_skillDamageFactor = 1.0f;		// 目标技能效果系数
	
	/// <summary>
	/// Set only through SetSkillDamageOrder, which clamps it. In SkillDamage each order step adds
	/// BUFFER_NEW_MIRROR_ATTRRATE percent of the running damage.
	/// </summary>
	private int     m_iSkillDamageOrder;            //技能攻击序号（在一个技能攻击中，该序列号决定了扣血时的修正）
	/// <summary>
	/// AddLifeMpFirst snapshots the caster's combined minimum and maximum attack here, so later
	/// AddLifeMp ticks roll between the values of that moment and need no live caster.
	/// </summary>
	private int     m_iPlayerDamageMin;             //施法角色最小伤害
	private int     m_iPlayerDamageMax;             //施法角色最大伤害
	private ERoleType m_ePlayerType;					//施法角色类型
    private int m_iPlayerLevel = 1;                 //施法角色等级
	/// <summary>
	/// Integer copy of m_eAttackAttr taken in AddLifeMpFirst; GetShuXingDamageSkill applies
	/// elemental resistance only when it lies in 1..4.
	/// </summary>
	private int m_iAttackShuXi;						//施法角色将被增加或者返回伤害的属性	
	/// <summary>
	/// Caster's combined CA_GW_ATTACK value for the element above. It is refreshed only when the
	/// element is in 1..4; otherwise it keeps whatever it held before.
	/// </summary>
	private int m_iAttackShuXiNum;					//属性数值	
	private int m_iGongJiRate;						//施法角色攻击力减免或者增加属性	
	/// <summary>
	/// When true, UseSkill adds 1 to the owner's temporary CA_TRIGGING_SKILL_NUM. Copy carries the
	/// flag over.
	/// </summary>
	public bool m_bHpTriggerSkill;					//是否是HP触发的技能

	public int m_iNewRate;
	/// <summary>
	/// Amount ChangeRoleAttr added to the role for m_iRoleAttr1. DecRoleAttr subtracts the same
	/// number, so it must not change between the two calls. For camp conversion it holds the role's
	/// previous camp instead.
	/// </summary>
	public int m_nvalue1;
	/// <summary>
	/// Counterpart of m_nvalue1 for m_iRoleAttr2, removed again by DecRoleAttr.
	/// </summary>
	public int m_nvalue2;
	/// <summary>
	/// State bits that ChangeRoleState actually switched on, or -1 when it switched on none.
	/// DecRoleState clears exactly these bits, and SureHitState uses a value other than -1 to
	/// upgrade hit states to their stun variants.
	/// </summary>
	public long m_nchangestate;
	/// <summary>
	/// Last HP amount produced by SkillDamage or AddLifeMp, read back through GetLoseHp.
	/// </summary>
	public int m_losehp;
	/// <summary>
	/// Last hit state produced by SkillDamage, AddLifeMp or SureHitState, read back through
	/// GetHitState.
	/// </summary>
	public int m_nhitstate;
	public Vector3 mPosition;
	public long mEffectId;
	public bool m_bDoEndDisplacement;
	public Vector3 m_casterEndPosition;
	/// <summary>
	/// Only a marker: Delete sets it and IsDelete reports it, and nothing in this class frees
	/// anything.
	/// </summary>
	private bool m_bDelete;
	/// <summary>
	/// Effect id removed by RemoveFollowOwnerEffect; 0 or below means there is nothing to remove.
	/// </summary>
	public long m_followOwnerEffectId;
	/// <summary>
	/// When set, GetCachedTarget and GetCachedTargets ask this object instead of resolving
	/// mTargetIds.
	/// </summary>
	public IcFightData mFightData;
	public int mHitIndex;
	/// <summary>
	/// Role id resolved by GetCaster; 0 means no caster. ChangeRoleAttr reads that caster's camp.
	/// </summary>
	public long mCasterId;
	public CSkillInfoExt m_pInfoExt;

    //计时
    public float m_skillStartTime = -86400.0f;		//使用技能的开始时间
    /// <summary>
    /// m_skillStartTime above starts at the same -86400. With Time.time at 5, IsInCoolDown sees 5 -
    /// (-86400) = 86405 seconds elapsed, so a new skill is ready unless its cooldown exceeds that.
    /// ClearCoolDown restores this value.
    /// </summary>
    public float m_iSkillSpaceTime = -86400.0f;		//技能连击的开始时间
    /// <summary>
    /// Reciprocal stored by ChangeModelScale so that InvertChangeModelScale undoes the same factor;
    /// the two calls have to be paired.
    /// </summary>
    private float m_invertModelScale = 1.0f;
    /// <summary>
    /// Single list reused by CalcTargets and CalcLinkTargets: each call clears it and returns it,
    /// so a caller that keeps a result across calls must copy it first.
    /// </summary>
    private List<IcRole>	 m_skillTargets = new List<IcRole>();
	/// <summary>
	/// Role ids stored by CacheTargets and CacheTarget, resolved again through the role manager on
	/// each read.
	/// </summary>
	public List<long> mTargetIds = new List<long>();
	
    /// <summary>
    /// Returns the saved value only. Use GetValidAttr for the value that includes m_tmpAttr. The
    /// index is an eBufferAttr cast, and anything outside 0..EBUFFERATTRMAX-1 throws
    /// IndexOutOfRangeException.
    /// </summary>
    public int GetAttr(int idx)
    {
        return m_attr[idx];
    }

    public void SetAttr(int idx, int value)
    {
        this.m_attr[idx] = value;
    }
    public void AddAttr(int idx, int add)
    {
        m_attr[idx] += add;
    }

    public int GetTmpAttr(int idx)
    {
        return m_tmpAttr[idx];
    }

    public void SetTmpAttr(int idx, int value)
    {
        this.m_tmpAttr[idx] = value;
    }
    public void AddTmpAttr(int idx, int add)
    {
        m_tmpAttr[idx] += add;
    }

    /**
     * @brief 获取动态增加属性值
     *
     * @param attr 要获取属性的索引. 参见 enum eBufferAttr
     *
     * @return 动态增加的属性值
     */
    public int GetValidAttr(int attr)
    {
        // Example: a saved 120 plus a temporary -20 gives 100.
        return m_attr[attr] + m_tmpAttr[attr];
    }
	
	public IcAudioSource attackAudio { get; set; }
	
	/// <summary>
	/// Only stops the source; the property keeps its reference, so a later call stops the same
	/// source again.
	/// </summary>
	public void CancelAttackAudio()
	{
		if (attackAudio != null)
		{
			attackAudio.Stop();
		}
	}
	
	public IcAudioSource hitAudio { get; set; }

	public void CancelHitAudio()
	{
		if (hitAudio != null)
		{
			hitAudio.Stop();
		}
	}
	
	/// <summary>
	/// Both flag tests return false when no skill info is set, so an unconfigured skill matches no
	/// flag and every branch guarded by these tests is skipped.
	/// </summary>
	public bool IsEven(int v)
	{
		if (m_pAttrInfo != null)
		{
			return m_pAttrInfo.IsEven(v);
		}
		return false;
	}
	
	public bool IsOtherEven(int v)
	{
		if (m_pAttrInfo != null)
		{
			return m_pAttrInfo.IsOtherEven(v);
		}
		return false;
	}
	
	/// <summary>
	/// Returns 0 when there is no skill info.
	/// </summary>
	public int GetEndDo()
	{
		if (m_pAttrInfo != null)
		{
			return m_pAttrInfo.m_iSkillEndDo;
		}
		return 0;
	}
	
    /// <summary>
    /// Bitmask overlap test. With iGroup 6 (binary 110), a buffer group of 2 matches and a group of
    /// 1 does not; a group of 0 or below never matches.
    /// </summary>
    public bool IsInGroup(int iGroup)
    {
        if (m_pAttrInfo != null)
        {
            if (m_pAttrInfo.m_iBufferGroup > 0)
            {
                if ((iGroup & m_pAttrInfo.m_iBufferGroup) != 0)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public bool Copy(CBaseSkill pSrc)
    {
        // The checks go through the implicit bool operators, so null sources or missing info
        // return false before anything is copied.
        if (!pSrc || !pSrc.m_pAttrInfo)
        {
            return false;
        }

		m_eClassType		= pSrc.m_eClassType;
        // The type id comes from the source's skill info, not from pSrc.m_iTypeId.
        m_iTypeId			= pSrc.m_pAttrInfo.m_iTypeId;
		m_iLevel			= pSrc.m_iLevel;
        m_pAttrInfo         = pSrc.m_pAttrInfo;
		m_pInfoExt			= pSrc.m_pInfoExt;
		
        // BlockCopy counts bytes, so length * 4 covers every 4-byte int. Both arrays are sized
        // EBUFFERATTRMAX. Id, owner, experience, timers and targets are not copied, which is why
        // the Create* methods set the id and host afterwards.
        System.Buffer.BlockCopy(pSrc.m_attr, 0, m_attr, 0, m_attr.Length * 4);
		System.Buffer.BlockCopy(pSrc.m_tmpAttr, 0, m_tmpAttr, 0, m_tmpAttr.Length * 4);
		
		m_nvalue1			= pSrc.m_nvalue1;
		m_nvalue2			= pSrc.m_nvalue2;
		m_nchangestate		= pSrc.m_nchangestate;
		
		m_bHpTriggerSkill	= pSrc.m_bHpTriggerSkill;

        return true;
    }

    /// <summary>
    /// Falls back to "ERROR" without skill info. GetLogName below turns type 1001 and name "Fire"
    /// into "1001-Fire".
    /// </summary>
    public string GetName()
    {
        if (m_pAttrInfo != null)
        {
            return m_pAttrInfo.GetName();
        }
        return "ERROR";
    }

    /// <summary>
    /// 获取日志名称
    /// </summary>
    /// <returns></returns>
    public string GetLogName() { return string.Format("{0}-{1}", m_iTypeId, GetName()); }

    public void SetExp(int iNum) { m_iExp = iNum; }
	
    public int GetExp() { return m_iExp; }

    /// <summary>
    /// A null player is ignored, so the previous owner stays in place.
    /// </summary>
    public void SetHost(IcRole pPlayer)
    {
        if (pPlayer == null)
        {
            return;
        }
		
        m_owner = pPlayer;
    }
	
    public CSkillInfo GetSkillInfo() { return m_pAttrInfo; }
	
    public void SetSkillInfo(CSkillInfo info) { m_pAttrInfo = info; }
	
    /// <summary>
    /// The level argument is not read; the result is the same as GetName.
    /// </summary>
    public string GetDescription(int ilevel) { return GetName(); }

    public string GetCurInfo() { return GetSkillCurInfoByLvl(m_iLevel); }

    public string GetNextInfo() { return GetSkillCurInfoByLvl(m_iLevel + 1); }
	
    public string GetSkillCurInfoByLvl(int iLvl)
    {
        // An empty result means there is no template text to fill in.
        if (m_pAttrInfo == null || string.IsNullOrEmpty(m_pAttrInfo.m_szSkillInfo))
        {
            return string.Empty;
        }
		
		string szRet = m_pAttrInfo.m_szSkillInfo;
		
		string szAttr = string.Empty;
		
		float v = 0;
		
        // The template holds literal placeholders "GetAttr(0)" through "GetAttr(N-1)". Each one is
        // replaced by the absolute level value for that index after the scaling below. The closing
        // parenthesis keeps "GetAttr(1)" from matching inside "GetAttr(10)".
        for (int i = 0; i < (int)eBufferAttr.EBUFFERATTRMAX; i++)
        {
			szAttr = string.Format("GetAttr({0})", i);
			v = m_pAttrInfo.GetLevelInfo(iLvl, i);
			v = Mathf.Abs(v);
			
			// Min and max values in the percentage form used by ChangeRoleAttr are shown as
			// magnitudes: 90050 shows 50, and 91030 becomes 1030 and then 30. The text never shows
			// the negative sign that ChangeRoleAttr applies above 1000.
			if(i == (int)eBufferAttr.BUFFER_MIN_VALUE || i == (int)eBufferAttr.BUFFER_MAX_VALUE){
                if (v >= 90000)
                {
                    v -= 90000;
                    if (v > 1000)
                    {
                        v -= 1000;
                    }
                }
				
				// At most one division by ten applies. It happens when the matching role attribute
				// (attr1 for min, attr2 for max) is in 6..13, or in 30..36 but not CA_HIT_RECOVER,
				// or when one of the listed OSC flags is set or the type is SBDT_POWER. For
				// SBDT_ZHANGZHEN it applies to the max value only. Example: 125 becomes 12.5.
				if(i==(int)eBufferAttr.BUFFER_MIN_VALUE && 6<=m_pAttrInfo.m_iRoleAttr1 && 13 >= m_pAttrInfo.m_iRoleAttr1
					|| i==(int)eBufferAttr.BUFFER_MAX_VALUE && 6<=m_pAttrInfo.m_iRoleAttr2 && 13>=m_pAttrInfo.m_iRoleAttr2)
				{
					v/=10;
				}
				else if(i==(int)eBufferAttr.BUFFER_MIN_VALUE && (int)eCharacterAttr.CA_HIT_RECOVER!=m_pAttrInfo.m_iRoleAttr1 && 30<=m_pAttrInfo.m_iRoleAttr1 && 36>=m_pAttrInfo.m_iRoleAttr1 
                    || i==(int)eBufferAttr.BUFFER_MAX_VALUE && (int)eCharacterAttr.CA_HIT_RECOVER!=m_pAttrInfo.m_iRoleAttr2 && 30<=m_pAttrInfo.m_iRoleAttr2 && 36>=m_pAttrInfo.m_iRoleAttr2)
				{
					v/=10;	
				}
                else if (IsOtherEven((int)eOSC.OSC_PER_VALUE) ||m_iTypeId== (int)GameConstant.SkillTypeID.SBDT_POWER ||IsOtherEven((int)eOSC.OSC_HITRATE_RATE) 
					|| IsOtherEven((int)eOSC.OSC_CURE_ATTACK)|| m_iTypeId == (int)GameConstant.SkillTypeID.SBDT_ZHANGZHEN && i==(int)eBufferAttr.BUFFER_MAX_VALUE)
				{
					v/=10;	
				}
				
			}
			else if(i==(int)eBufferAttr.BUFFER_AVULSION_RATE)
			{
				// Lifesteal rate is shown divided by ten, so 150 is shown as 15.
				v/=10;	
			}
			else if(i==(int)eBufferAttr.BUFFER_DURATION || i==(int)eBufferAttr.BUFFER_INTERVAL_TIME)
			{
				// Divided by 1000, the same scaling GetLastTime and GetIntervalTime apply, so 2500
				// shows as 2.5.
				v/=1000;	
			}

			// Replaces every occurrence, so a placeholder used twice in the template gets the same
			// value both times.
			szRet = szRet.Replace(szAttr, v.ToString("G"));
		}
        
		return szRet;
    }

    public string Name{
		get {
			return GetName();
		}
	}

    /// <summary>
    /// Wraps the name in the colour prefix [00ffff] and the closing [-] tag.
    /// </summary>
    public string QualityName{
		get {
			return string.Format("[00ffff]{0}[-]", GetName());
		}
	}

    public string IconSprite{
		get {
			return string.Empty;
		}
	}

    /// <summary>
    /// Example: level 3 shows "Lv3".
    /// </summary>
    public string Text{
		get {
			return string.Format("Lv{0}", m_iLevel);
		}
	}

    /// <summary>
    /// Every CBaseSkill reports the Skill slot type.
    /// </summary>
    public eSlotType Type{
		get {
			return eSlotType.Skill;
		}
	}

    /// <summary>
    /// 测试是否可以学习技能
    /// </summary>
    /// <param name="pPlayer"></param>
    /// <returns></returns>
    public virtual bool TryLearnSkill(CBaseCreature pPlayer)
    {
        // Checks run in order: max level, role level, profession (only while unlearned) and
        // prerequisite skill. The first failure returns false.
        if (!pPlayer || !m_pAttrInfo)
        {
            return false;
        }

        //校验技能等级
        if (m_iLevel > m_pAttrInfo.m_iMaxLevel)
        {
            return false;
        }

        //校验等级限制
        if (pPlayer.GetAttr((int)eCharacterAttr.CA_ROLELEVEL) < m_pAttrInfo.GetLevelInfo(1, (int)eBufferAttr.BUFFER_LEVEL))
        {
            // The role level is compared with the level-1 requirement, whatever the current skill
            // level is.
            return false;
        }
		
		// The profession check applies only while m_iLevel is 0; a m_iMetier of 0 accepts any
		// value.
		if (m_iLevel == 0)
		{
            //技能职业限制
            if(m_pAttrInfo.m_iMetier != 0 && m_pAttrInfo.m_iMetier != pPlayer.GetAttr((int)eCharacterAttr.CA_LEVEL))		
			{
				return false;
			}
		}
		
		// The prerequisite only has to be present in the skill container; its level is not
		// checked.
		int iHoldSkillId = m_pAttrInfo.m_iQianTiSkillId;
		if(iHoldSkillId!=0)
		{
			CSkillContainer pSkillContainer = pPlayer.GetPSkill();
			if(pSkillContainer == null)
			{
				return false;
			}
			
			CBaseSkill pBaseSkill = pSkillContainer.FindSkill(m_pAttrInfo.m_iQianTiSkillId);
			if(!pBaseSkill)
			{
				return false;
			}
		}

        return true;
    }

    /// <summary>
    /// 是否可以升级技能
    /// </summary>
    /// <param name="role"></param>
    /// <returns></returns>
    public bool TryLevelUp(CBaseCreature role)
    {
        // Tests the next level, so a skill at max level always fails here.
        return TryLevelUp(m_iLevel+1, role);
    }
	
    /// <summary>
    /// 是否可以升级技能
    /// </summary>
    /// <param name="iLevel"></param>
    /// <param name="role"></param>
    /// <returns></returns>
	public bool TryLevelUp(int iLevel, CBaseCreature role)
	{
        // Allowed target levels are 0..m_iMaxLevel inclusive; the role must meet that level's
        // BUFFER_LEVEL requirement.
        if (!role || !m_pAttrInfo)
        {
            return false;
        }

        if (iLevel < 0 || iLevel > m_pAttrInfo.m_iMaxLevel)
        {
            return false;
        }

        // The role level is checked against the requirement of the target level iLevel.
        if (role.GetAttr((int)eCharacterAttr.CA_ROLELEVEL) < m_pAttrInfo.GetLevelInfo(iLevel, (int)eBufferAttr.BUFFER_LEVEL))
        {
            return false;
        }

        return true;
	}
	
    /// <summary>
    /// 技能升级
    /// </summary>
    /// <param name="iLevel"></param>
    /// <returns></returns>
    public virtual bool LevelUp(int iLevel)
    {
        // Validation runs against m_owner, so SetHost must be called first. On success experience
        // resets to 0, every m_attr entry is replaced by the new level row, m_tmpAttr is left
        // alone, and UpdateValues re-applies values derived for the owner.
        if (!TryLevelUp(iLevel, (CBaseCreature)m_owner))
        {
            return false;
        }

        m_iLevel = iLevel;

        SetExp(0);

        //修改攻击，伤害，距离，冷却时间，等属性
        for (int i = 0; i < (int)eBufferAttr.EBUFFERATTRMAX; i++)
        {
			SetAttr(i, m_pAttrInfo.GetLevelInfo(iLevel, i));
		}

		UpdateValues();

        return true;
    }
	
	/// <summary>
	/// Only SBDT_POWER skills with an owner do anything here. The min value goes to the owner's
	/// temporary CA_DISHANG_RATE as an HP threshold, and the max value to the saved one as a
	/// per-mille reflect rate. Example: min 300 and max 200; when an attacker hits this owner and
	/// GetHpRate()*10 is at most 300, SkillDamage reflects 20% of the hit.
	/// </summary>
	public virtual void UpdateValues()
	{
		if(m_iTypeId == (int)GameConstant.SkillTypeID.SBDT_POWER && m_owner != null)
		{
			int iValue1	= GetValidAttr((int)eBufferAttr.BUFFER_MIN_VALUE);
			int iValue2	= GetValidAttr((int)eBufferAttr.BUFFER_MAX_VALUE);
			
			m_owner.SetTmpAttr((int)eCharacterAttr.CA_DISHANG_RATE,iValue1);
			m_owner.SetAttr((int)eCharacterAttr.CA_DISHANG_RATE,iValue2);
		}
	}

    /// <summary>
    /// 技能升级
    /// </summary>
    /// <param name="iLevel"></param>
    /// <returns></returns>
    public virtual bool LevelUpToMon(int iLevel)
    {
        // Requires m_pAttrInfo. Unlike LevelUp there is no owner or role-level check and
        // experience is kept. Equal levels pass, which lets the copy methods reload the table at
        // the copied level; lower levels are rejected.
        if (iLevel < 0 || iLevel > m_pAttrInfo.m_iMaxLevel)
        {
            return false;
        }

        if (iLevel < m_iLevel)
        {
            return false;
        }

        m_iLevel = iLevel;

        //修改攻击，伤害，距离，冷却时间，等属性
        for (int i = 0; i < (int)eBufferAttr.EBUFFERATTRMAX; i++)
        {
            SetAttr(i, m_pAttrInfo.GetLevelInfo(iLevel, i));
        }

        UpdateValues();

        return true;
    }
	
    /// <summary>
    /// 将技能自带的角色属性加入角色身上	
    /// </summary>
    /// <param name="pRole">角色</param>
    public void ChangeRoleAttr(IcRole pRole = null)
    {
		// 副本使用
		if(pRole==null)pRole= m_owner;
		
		// With no role argument the owner is used. Both role attributes are handled the same way,
		// and the amounts are stored in m_nvalue1 and m_nvalue2 so DecRoleAttr can take back
		// exactly what was added.
		if(m_pAttrInfo==null || pRole==null)return;
		
		int iRoleAttr = 0;
		int iAttrNum  = 0;
				
		iRoleAttr  = m_pAttrInfo.m_iRoleAttr1;
		iAttrNum   = GetValidAttr((int)eBufferAttr.BUFFER_MIN_VALUE);
		m_nvalue1 = iAttrNum;
		
		// Values of 90000 and up mean a percentage of the role's current value. 90020 gives +20%,
		// so a value of 500 gains 500*20/100 = 100. 91030 goes to 1030, which is over 1000, so it
		// becomes -30 and gives 500*-30/100 = -150.
		if (iAttrNum >= 90000)
		{
			// The role's combined value is read before this skill adds to it, so the percentage
			// applies to the value without this contribution.
			int iRoleAttrNum = pRole.GetValidAttr(iRoleAttr);
			iAttrNum -= 90000;
			
			if(iAttrNum > 1000)
			{
				iAttrNum -= 1000;
				iAttrNum = -iAttrNum;
			}
			
			// Integer division truncates toward zero: 333 at 10% gives 33.
			m_nvalue1 = (int)(iRoleAttrNum*iAttrNum/100);
		}
		
		// The amount is always added to the temporary attribute; the camp, HP and shield handling
		// below comes on top of that.
		pRole.AddTmpAttr(iRoleAttr, m_nvalue1);
		
        // Camp conversion needs m_bEffectWork and a role that is not immune to control. The role
        // takes the caster's camp, or camp 1 when no caster is found, and the title and HP colour
        // are refreshed.
        if ( (int)eCharacterAttr.CA_CAMP == iRoleAttr && m_bEffectWork && !pRole.IsControllSkillImm() )
        {
			int iCamp = 1;
			
            IcRole caster = GetCaster();

            if (caster != null)
			{
				iCamp = caster.GetAttr((int)eCharacterAttr.CA_CAMP);
            }
			
			// m_nvalue1 is replaced by the role's previous camp so DecRoleAttr can write it back.
			m_nvalue1 = pRole.GetAttr((int)eCharacterAttr.CA_CAMP);
			
			pRole.SetAttr(iRoleAttr, iCamp);
			
			pRole.UpdateTitle();
			
			pRole.UpdateHpColor();
        }
		
		// For HP_TOP with OSC_HIT_RECOVER the role also gains current HP equal to the raise, so
		// the raise does not show up as missing HP.
		if ( IsOtherEven((int)eOSC.OSC_HIT_RECOVER) && (int)eCharacterAttr.CA_HP_TOP == iRoleAttr )
		{	
			pRole.AddHp(m_nvalue1);
		}
		
		// A shield also sets the saved value to the amount. DecRoleAttr later zeroes both the
		// saved and the temporary shield.
		if( (int)eCharacterAttr.CA_SHIELD_VALUE == iRoleAttr)
		{
			pRole.SetAttr(iRoleAttr,m_nvalue1);
		}
		
		// Same steps for m_iRoleAttr2 using the max value; camp and HP recovery are not handled
		// for this attribute.
		iRoleAttr  = m_pAttrInfo.m_iRoleAttr2;
		iAttrNum   = GetValidAttr((int)eBufferAttr.BUFFER_MAX_VALUE);
		m_nvalue2 = iAttrNum;
		
		if (iAttrNum >= 90000)
		{
			int iRoleAttrNum = pRole.GetValidAttr(iRoleAttr);
			iAttrNum -= 90000;
			
			if(iAttrNum > 1000)
			{
				iAttrNum -= 1000;
				iAttrNum = -iAttrNum;
			}
			
			m_nvalue2 = (int)(iRoleAttrNum*iAttrNum/100);
		}
		
		pRole.AddTmpAttr(iRoleAttr, m_nvalue2);
		
		if( (int)eCharacterAttr.CA_SHIELD_VALUE == iRoleAttr )
		{
			pRole.SetAttr(iRoleAttr, m_nvalue2);
		}
    }

    /// <summary>
    /// 将技能自带的角色属性从角色身上去除
    /// </summary>
    /// <param name="pRole"></param>
    public void DecRoleAttr(IcRole pRole = null)
    {
		// 副本使用
		if(pRole==null)pRole= m_owner;
		
		// Reverses ChangeRoleAttr using the stored amounts, so it must run with the same skill
		// values and role. A zero amount or an attribute index of 0 or below is skipped.
		if(m_pAttrInfo==null || pRole==null)return;
		
        int iRoleAttr = m_pAttrInfo.m_iRoleAttr1;
		
        if (m_nvalue1 != 0 && iRoleAttr > 0 )
        {
            pRole.AddTmpAttr(iRoleAttr, -m_nvalue1);
            // After removing an HP_TOP raise, current HP is clamped down to the new maximum.
            // Example: max 1200 drops to 1000 while HP is 1100, so HP becomes 1000.
            if ( (int)eCharacterAttr.CA_HP_TOP == iRoleAttr)
            {
                int iMaxHp = pRole.GetValidAttr((int)eCharacterAttr.CA_HP_TOP);

                if (pRole.GetAttr((int)eCharacterAttr.CA_HP) > iMaxHp)
                {
                    pRole.SetAttr((int)eCharacterAttr.CA_HP, iMaxHp);
                }
            }
			else if( (int)eCharacterAttr.CA_SHIELD_VALUE == iRoleAttr)
			{
				// Shield removal clears both saved and temporary values, not just this skill's
				// share.
				pRole.SetAttr(iRoleAttr,0);
				pRole.SetTmpAttr(iRoleAttr,0);
			}
        }
		
        // Same guard as in ChangeRoleAttr, so the camp is only written back when it was changed.
        if ( (int)eCharacterAttr.CA_CAMP == iRoleAttr && m_bEffectWork && !pRole.IsControllSkillImm())
        {
            pRole.SetAttr(iRoleAttr, m_nvalue1);
			pRole.UpdateTitle();
			pRole.UpdateHpColor();
        }
		
        iRoleAttr = m_pAttrInfo.m_iRoleAttr2;
        if (m_nvalue2 != 0 && iRoleAttr > 0)
        {
            pRole.AddTmpAttr(iRoleAttr, -m_nvalue2);
            if ( (int)eCharacterAttr.CA_HP_TOP == iRoleAttr)
            {
                int iMaxHp = pRole.GetValidAttr((int)eCharacterAttr.CA_HP_TOP);

                if (pRole.GetAttr((int)eCharacterAttr.CA_HP) > iMaxHp)
                {
                    pRole.SetAttr((int)eCharacterAttr.CA_HP, iMaxHp);
                }
            }
			if((int)eCharacterAttr.CA_SHIELD_VALUE == iRoleAttr)
			{
				pRole.SetAttr(iRoleAttr,0);
				pRole.SetTmpAttr(iRoleAttr,0);
			}
        }
    }

    /// <summary>
    /// 技能带的装态
    /// </summary>
    /// <param name="caster"></param>
    public int ChangeRoleState(IcRole caster)
	{
		// Returns 2 when the skill affects no state, 3 when a control-immune owner blocks a
		// dizziness state, and 1 otherwise, including when the state was already present and
		// nothing changed.
		if (m_owner == null || GetSkillInfo() == null)
        {
            return 2;
        }

        // -1 means nothing was set. DecRoleState then leaves alone states this skill did not
        // switch on, such as ones already present.
        m_nchangestate = -1;

        // 技能施放者是否接受技能
		long lStateAcceptState = GetSkillInfo().m_nAcceptState;
        // -1 means the skill affects no state at all.
        if (lStateAcceptState == -1) // 技能不影响周围环境
        {
            //表示都不影响
            return 2;
        }

        // 技能分组
        if (GetSkillInfo().IsEven( (int)eOSC.OSC_SELECT_ENEMY) && m_owner == caster)
        {
            // A skill flagged OSC_SELECT_ENEMY never puts its state on its own caster.
            m_nchangestate = -1;
            return 2;
        }

        // 角色控制类技能抵消
        if (m_owner.IsControllSkillImm() && CUtil.IsBitSet(lStateAcceptState, (long)eCharacterState.CHARACTERSTATE_DIZZINESS))
        {
            // Immunity is checked only for the dizziness bit; other bits in the same mask are not
            // applied either, since the method returns here.
            return 3;
        }

        // 技能改变的状态
		if (lStateAcceptState > 0 && !m_owner.IsStateAttr(lStateAcceptState))
        {
			// States are only switched on when at least one of the bits is not yet set on the
			// owner.
			m_owner.SetStateAttr(lStateAcceptState, true );

            m_nchangestate = lStateAcceptState;

            // 最小值和最大值状态互斥
            if (CUtil.IsBitSet(lStateAcceptState, (long)eCharacterState.CHARACTERSTATE_MINBUFFVALUE) && m_owner.IsStateAttr((long)eCharacterState.CHARACTERSTATE_MAXBUFFVALUE))
            {
                // Min-buff and max-buff states exclude each other; setting one clears the other so
                // that the damage rolls read an unambiguous state.
                m_owner.SetStateAttr((long)eCharacterState.CHARACTERSTATE_MAXBUFFVALUE, false);
            }
            else if (CUtil.IsBitSet(lStateAcceptState, (long)eCharacterState.CHARACTERSTATE_MAXBUFFVALUE) && m_owner.IsStateAttr((long)eCharacterState.CHARACTERSTATE_MINBUFFVALUE))
            {
                m_owner.SetStateAttr((long)eCharacterState.CHARACTERSTATE_MINBUFFVALUE, false);
			}
			
			// Movement is kept when the owner's current state carries a motion distance; otherwise
			// any of the listed control bits stops the owner.
			IcStateParam p = m_owner.GetCurrentStateParam();
			if(p == null || p.mMotionDistance == 0.0f)
			{// 有动作的不会结束移动
				// 混乱,晕或者睡眠和定身和定点和恐惧和发光都终止移动
				if (CUtil.IsBitSet(lStateAcceptState, (long)eCharacterState.CHARACTERSTATE_DIZZINESS) || CUtil.IsBitSet(lStateAcceptState, (long)eCharacterState.CHARACTERSTATE_DISABLE_MOVE) || CUtil.IsBitSet(lStateAcceptState, (long)eCharacterState.CHARACTERSTATE_STONE) || CUtil.IsBitSet(lStateAcceptState, (long)eCharacterState.CHARACTERSTATE_FEAR) || CUtil.IsBitSet(lStateAcceptState, (long)eCharacterState.CHARACTERSTATE_GLOW))
				{
					m_owner.StopMove();
				}
			}
        }
		
		return 1;
    }

    //去除人物技能带的状态
    public void DecRoleState()
    {
        // Does nothing when ChangeRoleState set no bits or there is no owner.
        if (m_owner == null || m_nchangestate == -1)
        {
            return;
        }

        m_owner.SetStateAttr(m_nchangestate, false);
    }
	
	/// <summary>
	/// 技能攻击准备
	/// </summary>
	/// <param name="pCaster">技能施放者</param>
	/// <param name="pTaget">技能目标对象</param>
	/// <param name="bHost">是否是主要目标，而非附加目标</param>
	/// <returns>技能命中状态</returns>
    public virtual int UseSkillTaget(IcRole pCaster, IcRole pTaget, bool bHost = false)
	{
		// The base class reports -1; subclasses override this with their own targeting and hit
		// logic.
		return -1;
	}
	
	/// <summary>
	/// 扣除目标血量且被目标致死后触发转向伤害
	/// </summary>
	/// <param name="pCaster">发起攻击者</param>
	/// <param name="pTarget">被攻击目标</param>
	/// <param name="damage">总伤害</param>
	private void EliminateOnDead(IcRole pCaster, IcRole pTarget, int damage)
	{
		// Spreads part of a killing blow to roles around the victim. It requires a positive damage
		// value, the OSC_DIE_ELIMINATE flag, and a victim whose combined HP is no more than the
		// damage.
		if (pCaster == null || pTarget == null || damage < 1)
		{
			return;
		}
        // 没有该属性则不进行转向伤害
        if (!IsOtherEven((int)eOSC.OSC_DIE_ELIMINATE))
        {
            return;
        }
		// 技能扣血没有导致被攻击目标致死则不触发转向伤害
        if (pTarget.GetValidAttr((int)eCharacterAttr.CA_HP) > damage)
        {
            return;
        }
		// 播放被攻击目标被致死的特效
        int deadEffect = GetAttr((int)eBufferAttr.BUFFER_KILL_EFFECTID);
		// Raw BUFFER_KILL_EFFECTID; a value of 0 or below means no death effect.
		if (deadEffect > 0)
		{
			CGameWorld.GetEffectManager().AddEffectPosition(deadEffect, pTarget.GetPosition());
		}
		float attackDis = GetDamageRange();
		Vector3 forward = pCaster.GetForward();
        int attackCount = GetValidAttr((int)eBufferAttr.BUFFER_MAX_ATTACK_NUM);
		// Search centre is the victim, with radius GetDamageRange(), a full circle and at most
		// BUFFER_MAX_ATTACK_NUM roles.
		List<IcRole> targets = CGameWorld.GetRoleManager().GetTargetsInRange(pTarget.GetPosition(), attackDis, 
                                                                             IcSkillConstant.SKILL_USE_ANGLE_360, 
                                                                             forward, attackCount, 
                                                                             m_pAttrInfo.m_eSkillEffectType, pCaster);
        if (targets != null && targets.Count > 0)
        {
			int stateId = GetAttr((int)eBufferAttr.BUFFER_RANK);        		// 技能带的特效
			// Example: min value 50 and a 1000 killing blow give 500 to each role found.
			float dmgRate = GetAttr((int)eBufferAttr.BUFFER_MIN_VALUE) / 100f;  // 转向伤害比例
			int dmgEliminate = (int)(dmgRate * damage);                                //转向伤害值
			// 将技能带的触发的状态赋值给其他怪物
			for (int i = 0, count = targets.Count; i < count; ++i)
			{
				IcRole player = targets[i];
				if (player == null)
				{
					continue;
				}
				if (stateId > 0)
				{
					CGameWorld.GetEffectManager().AddEffectFollow(stateId, player.GetNode(eActorNode.blood), player, 0.0f);
				}
				// The state is Hit_Dead when the spread amount is at least the role's combined HP.
				int nhitstate = (dmgEliminate >= player.GetValidAttr((int)eCharacterAttr.CA_HP)) ? (int)IcSkillConstant.NHitState.Hit_Dead : (int)IcSkillConstant.NHitState.Hit_Normal;
				player.AddHpEvent(eHpEventType.main, nhitstate, -dmgEliminate, 0.0f, pCaster, this);
			}
        }
	}

	/// <summary>
	/// Example: with BUFFER_MAX_ATTACK_NUM 3 the range is 0..2, so 5 becomes 2 and -1 becomes 0; a
	/// count of 0 or 1 pins the order to 0.
	/// </summary>
	public void SetSkillDamageOrder(int order)
	{
		int maxOrder = Mathf.Max(0, GetValidAttr((int)eBufferAttr.BUFFER_MAX_ATTACK_NUM) - 1);
		m_iSkillDamageOrder = Mathf.Clamp(order, 0, maxOrder);
	}

    /// <summary>
    /// 克隆目标
    /// </summary>
    /// <param name="pCaster"></param>
    /// <param name="pTarget"></param>
    /// <returns></returns>
    private bool NewMirrorOnDamage(IcRole pCaster, IcRole pTarget)
    {
        // Returns true only when the clone flag is set but cloning is refused (immune target, or
        // target more than 4 levels above the caster: 30 against 25 refuses). It returns false
        // when a clone is created and when the flag is not set. SkillDamage doubles the hit
        // whenever this is true.
        if (pCaster == null || pTarget == null)
        {
            return false;
        }

        if (IsOtherEven((int)eOSC.OSC_CLONE_ROLE))
        {

            if (pTarget.IsControllSkillImm() || pTarget.GetAttr((int)eCharacterAttr.CA_ROLELEVEL) - pCaster.GetAttr((int)eCharacterAttr.CA_ROLELEVEL) > 4)
            {
                return true;
            }

            int rid = pTarget.GetTypeId();
            // Percentage applied to clone attack and lifetime, but only when a player is cloned.
            float cloneAttrRate = GetAttr((int)eBufferAttr.BUFFER_NEW_MIRROR_ATTRRATE);
            long newId = CGameWorld.GetApp().CreateId();

            // The clone is created from the target's type id with a new app id; the fourth
            // argument records whether the caster is a servant.
            IcRole newRole = CGameWorld.GetRoleManager().CreateRole(rid, newId, false, pCaster is IcServant, true);
            bool isClonedByPlayer = (pTarget.GetPlayerType() == ERoleType.EROLE_PLAYER);
            if (newRole != null)
            {
                newRole.m_initPosition = pTarget.CalcSummonPosition(2.0f);
                newRole.m_initRotation = pCaster.GetRotation();

                pCaster.CopyDataToSummonRole(newRole);
                // The follow target is set in the load callback, so it is applied once the clone
                // has finished loading.
                IcRole.OnLoaded load = (r) => { r.SetFollowTarget(pCaster); };
                newRole.OnRoleLoaded += load;
	            
                newRole.SetPlayerType(ERoleType.EROLE_CLONE);
                // The clone starts with the target's current HP, not its maximum.
                int iHp = pTarget.GetAttr((int)eCharacterAttr.CA_HP);
                newRole.SetAttr((int)eCharacterAttr.CA_HP, iHp);
                // Clone attack comes from the min value. Example for a player target: 800 at rate
                // 50 gives 400. SkillDamage later multiplies the clone's hits by this value /
                // 1000.
                int iValueRate = GetValidAttr((int)eBufferAttr.BUFFER_MIN_VALUE);  //攻击力
                if (isClonedByPlayer)
                {
                    iValueRate = (int)(cloneAttrRate * iValueRate / 100.0f);
                }
                newRole.SetAttr((int)eCharacterAttr.CA_CLONE_DAMAGE, iValueRate);

                iValueRate = GetValidAttr((int)eBufferAttr.BUFFER_MAX_VALUE);    //生命
                // SkillDamage scales damage taken by a clone by CA_CLONE_LIFE / 1000, so 1000
                // leaves incoming damage unchanged and the floor keeps a 0 from zeroing every hit.
                iValueRate = Mathf.Max(1000, iValueRate);                // 避免技能配置错误，导致克隆体血量为0
                newRole.SetAttr((int)eCharacterAttr.CA_CLONE_LIFE, iValueRate);

                if (isClonedByPlayer)
                {//玩家克隆玩家
                    // Player clones relearn the target's skills at their current levels, except
                    // those flagged OSC_PER_VALUE or OSC_HITRATE_RATE.
                    CSkillContainer sksContainer = pTarget.GetPSkill();
                    if (sksContainer != null)
                    {
                        CBaseSkill[] sks = sksContainer.ToArray();
                        if (sks != null)
                        {
                            for (int i = 0; i < sks.Length; i++)
                            {
                                CBaseSkill sk = sks[i];
                                if (sk != null && !sk.IsOtherEven((int)eOSC.OSC_PER_VALUE) && !sk.IsOtherEven((int)eOSC.OSC_HITRATE_RATE))
                                {
                                    newRole.LearnSkill(sk.m_iTypeId, sk.m_iLevel);
                                }
                            }
                        }
                    }
                }
                else
                {//玩家克隆怪物
                    // Monster clones first build their AI skill list and then relearn each listed
                    // skill at level 1.
                    newRole.InitAI();
                    for (int i = 0; i < newRole.m_oUseSkill.Count; i++)
                    {
                        CBaseSkill bs = newRole.m_oUseSkill[i];
                        if (bs != null)
                        {
                            newRole.LearnSkill(bs.m_iTypeId, 1);
                        }
                    }
                }
                newRole.SetAutoFight(true);

                IcServant pvtMonster = newRole as IcServant;
                if (pvtMonster != null)
                {
                    pvtMonster.SortActiveSkill();
                }

                // The duration is stored in milliseconds here. Example: 20000 gives 20, and at
                // rate 50 a player clone lives 10.
                float iDuringTime = GetAttr((int)eBufferAttr.BUFFER_DURATION) / 1000.0f;
                if (isClonedByPlayer)
                {
                    // For player clones, the duration is also scaled by the percentage in
                    // cloneAttrRate. The attack value is scaled by the same percentage.
                    iDuringTime = iDuringTime * cloneAttrRate / 100.0f;
                }

                newRole.SetLiveTime(iDuringTime);
            }
        }
        return false;
    }
	
	/// <summary>
	/// 技能伤害计算
	/// </summary>
	/// <param name="pCaster">施法者</param>
	/// <param name="pTaget">目标</param>
	/// <param name="bFirst">是否为瞬时伤害</param>
	protected int SkillDamage(IcRole pCaster, IcRole pTaget, bool bFirst = false)
	{	
		// Hit_Null is what every early exit returns. Steps run in this order: clone check, cure,
		// PvP attack filters, rest check, hit roll, damage roll, resistances, multipliers, special
		// attack types, crit, shield, reflect, and finally the event and death spread.
		m_nhitstate = (int)IcSkillConstant.NHitState.Hit_Null;
		
		if(pTaget == null || pCaster==null || m_pAttrInfo==null)return m_nhitstate;
		
		int iValue1		= 0;				//伤害伤害最小值
		int iValue2		= 0;				//伤害伤害最大值
		int iMPValue1	= 0;				//施法者最小攻击
		int iMPValue2	= 0;				//施法者最大攻击
        int HDValue1    = 0;                //抗性伤害

        // Runs before the cure and filter checks, so a clone can be spawned by a hit that later
        // deals no damage.
        bool bClonedByMirror = NewMirrorOnDamage(pCaster, pTaget);

		// The cure path adds no HP here. It only revives dead targets for OSC_CURE_ATTACK skills
		// and reports Hit_Cure.
		if(IsPureCure() || (IsDoubleEdge() && pTaget.CanCureBy(pCaster)))
		{//纯治疗技能
			m_losehp = 0;
			m_nhitstate = (int)IcSkillConstant.NHitState.Hit_Cure;
            if (IsOtherEven((int)eOSC.OSC_CURE_ATTACK) && !pTaget.IsAlive())
            {//复活
                int deadEffect = GetAttr((int)eBufferAttr.BUFFER_DEAD_EFFECTID);
                if (deadEffect > 0)
                {
                    CGameWorld.GetEffectManager().AddEffectFollow(deadEffect, pTaget.GetNode(eActorNode.blood), pTaget, 0.0f);
                }
                pTaget.Resurrect();
                // Revived HP is min value / 1000 of max HP: 300 against 2000 max gives 600.
                float fAtkPer = (GetAttr((int)eBufferAttr.BUFFER_MIN_VALUE) / 1000.0f);
                float fHp = pTaget.GetAttr((int) eCharacterAttr.CA_HP_TOP);
                pTaget.SetAttr((int) eCharacterAttr.CA_HP, (int) (fHp*fAtkPer));
            }
            return m_nhitstate;
		}
		
		// 设置成对玩家的伤害效果是玩家自己
		int iTargetPlayerAttack = pTaget.GetValidAttr((int)eCharacterAttr.CA_PVP_ATTACK);
		// CA_PVP_ATTACK values 3, 1 and 2 each end the hit with a zero-damage event under their
		// own hit state; 1 and 2 depend on whether the skill is physical.
		if(iTargetPlayerAttack==3)
		{
			m_losehp	=	0;
			m_nhitstate	=	(int)IcSkillConstant.NHitState.Hit_Buduidi;
			pTaget.AddHpEvent(eHpEventType.main, m_nhitstate, 0, 0.0f, pCaster, this);
			return m_nhitstate;
		}
		
		// 设置成对玩家的伤害只有武力伤害
		if(iTargetPlayerAttack==1 && m_pAttrInfo.m_bNeedUseWuliDamage)
		{
			m_losehp	=	0;
			m_nhitstate	=	(int)IcSkillConstant.NHitState.Hit_Buduiwu;
			pTaget.AddHpEvent(eHpEventType.main, m_nhitstate, 0, 0.0f, pCaster, this);
			return m_nhitstate;	
		}

		// 设置成对玩家的伤害只有魔法伤害
		if(iTargetPlayerAttack == 2 && !m_pAttrInfo.m_bNeedUseWuliDamage)
		{
			m_losehp	=	0;
			m_nhitstate	=	(int)IcSkillConstant.NHitState.Hit_Buduimf;
			pTaget.AddHpEvent(eHpEventType.main, m_nhitstate, 0, 0.0f, pCaster, this);
			return m_nhitstate;		
		}

        //致死型攻击技能不对已调休玩家造成伤害
        if (IsOtherEven((int) eOSC.OSC_NOT_DMG_RESTPLAYER)
            && pTaget.GetAttr((int) eCharacterAttr.CA_LEVEL)
            == (int) IcSkillConstant.RoleLevelType.RESTED)
        {
			m_losehp	=	0;
			m_nhitstate	=	(int)IcSkillConstant.NHitState.Hit_Null;
			return m_nhitstate;		            
        }

		//攻击命中概率计算		
		m_losehp = 0;
		// Hit chance is 90 + diff*100/(|diff|+500), where diff is hit minus non-negative dodge.
		// Hit 600 against dodge 400 gives 90+200*100/700 = 118, a certain hit. 400 against 600
		// gives 90-28 = 62. The floor is 33.
		int iPlayerHitRate	=	pCaster.GetValidAttr((int)eCharacterAttr.CA_HIT_RATE);	// 自己命中值
		int iGDHitRate		=	pTaget.GetValidAttr((int)eCharacterAttr.CA_DODGE_RATE);	// 目标的闪灵	
		if(iGDHitRate<0)iGDHitRate=0;
		int iFactoryHitRate	=	iPlayerHitRate - iGDHitRate;								// 战斗力相差

		if(iFactoryHitRate<0)
		{
			iFactoryHitRate=-iFactoryHitRate;
		}

		iFactoryHitRate = iFactoryHitRate + 500;
		
		iPlayerHitRate	=	90 + (iPlayerHitRate - iGDHitRate)*100/iFactoryHitRate;
		
		if(iPlayerHitRate <  33)iPlayerHitRate = 33;

		// Range(0,100) yields 0..99, so a rate of 62 hits on 0..62 (63 of 100). A miss returns
		// Hit_Null without an HP event.
		if (UnityEngine.Random.Range(0, 100) > iPlayerHitRate)
        {
            return m_nhitstate;
        }
		
        //技能伤害计算
        iValue1 = GetValidAttr((int)eBufferAttr.BUFFER_MIN_DAMAGE);
        // A skill whose max damage is below 1 deals nothing and reports Hit_Null.
        iValue2 = GetValidAttr((int)eBufferAttr.BUFFER_MAX_DAMAGE);

        if (iValue2 < 1)
        {
        	m_nhitstate = (int)IcSkillConstant.NHitState.Hit_Null;
            return m_nhitstate;
        }

        m_nhitstate = (int)IcSkillConstant.NHitState.Hit_Normal;
        int iPlayerDamage   = 0;
        int iMPDamage       = 0;
		
		// 查看施放者是否带了最小值或最大值状态
        bool bPlayerMin = pCaster.IsStateAttr((long)eCharacterState.CHARACTERSTATE_MINBUFFVALUE);
        // A caster in the min-buff or max-buff state takes the low or high end of both rolls;
        // otherwise each is rolled between its bounds.
        bool bPlayerMax = pCaster.IsStateAttr((long)eCharacterState.CHARACTERSTATE_MAXBUFFVALUE);
		
		if (bPlayerMin)
		{
			iPlayerDamage = iValue1;
		}
		else if (bPlayerMax)
		{
			iPlayerDamage = iValue2;
		}
		else
		{
			iPlayerDamage = CUtil.RandMid(iValue1, iValue2);
		}

        iMPValue1 = pCaster.GetValidAttr((int)eCharacterAttr.CA_MIN_ATTACK);
        iMPValue2 = pCaster.GetValidAttr((int)eCharacterAttr.CA_MAX_ATTACK);
		
		if (bPlayerMin)
		{
			iMPDamage = iMPValue1;
		}
		else if (bPlayerMax)
		{
			iMPDamage = iMPValue2;
		}
		else
		{
			iMPDamage = CUtil.RandMid(iMPValue1, iMPValue2);
		}
		
        // BUFFER_POMP is the percentage applied to the caster's attack roll at the next step after
        // elements; BUFFER_MAGIC_POMP derives a separate elemental amount from the same roll.
        int iDamageRate = GetValidAttr((int)eBufferAttr.BUFFER_POMP);
		int iMDamage = iMPDamage * GetValidAttr((int)eBufferAttr.BUFFER_MAGIC_POMP) / 100;

		// 属性伤害
		if((int)m_pAttrInfo.m_eAttackAttr >= 1 && (int)m_pAttrInfo.m_eAttackAttr <= 4)
		{
			// Element index 0..3 selects matching resistance and attack slots that follow
			// CA_GW_RATE and CA_GW_ATTACK.
			int iIndex = (int)m_pAttrInfo.m_eAttackAttr-1;
			// Net resistance is target resistance minus caster attack in that element. It is
			// capped at 750 but has no lower bound, so a negative net raises the amount.
			int iRate = pTaget.GetValidAttr(iIndex+(int)eCharacterAttr.CA_GW_RATE) - pCaster.GetValidAttr(iIndex + (int)eCharacterAttr.CA_GW_ATTACK);
			if(iRate > 750)
			{
				iRate = 750;
			}
			
			// Per-mille reduction: 200 at net 250 gives 150, and at net -500 gives 300.
			iMDamage = iMDamage * (1000 - iRate) / 1000;

			// The elemental amount goes out as its own HP event coloured by element and is not
			// added to iPlayerDamage.
			if (iMDamage > 0)
			{
				// 根据攻击属性计算属性颜色
				int iAttackShuXi = (int)IcSkillConstant.NHitState.Hit_JinDun + iIndex;
				pTaget.AddHpEvent(eHpEventType.main, iAttackShuXi, -iMDamage, 0.0f, pCaster, this);
			}
		}

		// Example: an attack roll of 400 with BUFFER_POMP 150 becomes 600.
		iMPDamage = iMPDamage * iDamageRate / 100;

        // 伤害抗性计算
	    if (m_pAttrInfo.m_bNeedUseWuliDamage)
	    {
		    // Physical skills use armor and other skills use CA_MISS as the resisting value.
		    HDValue1	=	pTaget.GetValidAttr((int)eCharacterAttr.CA_ARMOR);
	    }
	    else
	    {
		    HDValue1 =	pTaget.GetValidAttr((int)eCharacterAttr.CA_MISS);
	    }

        // iHostLevel holds the target's level and iTargetLevel the caster's; both are at least 1.
        int iHostLevel = pTaget.GetAttr((int)eCharacterAttr.CA_ROLELEVEL);				// 目标等级
        if (iHostLevel < 1)
        {
            iHostLevel = 1;
        }
        int iTargetLevel = pCaster.GetValidAttr((int)eCharacterAttr.CA_ROLELEVEL);			// 施放者等级
        if (iTargetLevel < 1)
        {
            iTargetLevel = 1;
        }

        // Divisor is |resist| + HD_Factory_N * caster level, at least 1.
        int itmpValue   = Mathf.Abs(HDValue1) + ((int)IcSkillConstant.CaculateConstant.HD_Factory_N * iTargetLevel);
        if (itmpValue < 1)
        {
            itmpValue = 1;
        }
	
        // Multiplier is 1000 - resist*1000/divisor. If resist is 500 and the divisor 1000 it is
        // 500, halving the attack part; negative resist pushes it above 1000 before the clamp.
        itmpValue   = 1000 - (HDValue1 * 1000) / itmpValue;
        // Example: 100 becomes 200 and 1500 becomes 1200.
        itmpValue = Mathf.Clamp(itmpValue, 200, 1200); // 控制在20%~120%之间
	    iMPDamage = iMPDamage * itmpValue / 1000;

		//伤害 = 攻击力 +  技能基本伤害 - 抗性敌方抗性 
		iPlayerDamage = iPlayerDamage + iMPDamage;
		
        // 计算施放者分阶段加成比例
        if (m_iSkillDamageOrder > 0)
        {
			// Example: rate 10 at order 2 adds 10*2/100 = 20%, so 500 becomes 600.
			float rate = GetValidAttr((int)eBufferAttr.BUFFER_NEW_MIRROR_ATTRRATE);
			if (rate > 0f)
			{
				iPlayerDamage += (int)(iPlayerDamage * (rate * m_iSkillDamageOrder / 100f));
			}
        }
		
		// 玩家攻击提升
		if(pCaster.GetTmpAttr((int)eCharacterAttr.CA_PLAYER_ATTACK_ADD) != 0)
		{
			// Per-mille boost from the caster's temporary attack add: 100 turns 500 into 550.
			iPlayerDamage = iPlayerDamage*(1000 + pCaster.GetTmpAttr((int)eCharacterAttr.CA_PLAYER_ATTACK_ADD))/1000;
		}
		
		// The chance is capped at 500 per mille. On success damage halves and the state becomes
		// Hit_Normal_Damage.
		int iAvoidDmgRate = pTaget.GetValidAttr((int)eCharacterAttr.CA_AVOID_DMG_RATE);	// 本机减伤率

        // 减伤
        if (iAvoidDmgRate > 0)
        {
            if (iAvoidDmgRate  > 500)
            {
                iAvoidDmgRate  = 500;
            }
			
            if (UnityEngine.Random.Range(0, 1000) < iAvoidDmgRate)
            {
                iPlayerDamage /= 2;
                m_nhitstate = (int)IcSkillConstant.NHitState.Hit_Normal_Damage;
            }
        }
		
		int diffRoleLevel = 0;
		// Positive when the caster outranks the target; lower-level casters get no penalty.
		diffRoleLevel = iTargetLevel - iHostLevel;
		
		//  等级差加成
		if (diffRoleLevel > 0)
		{
			// Skipped when both sides are players. A monster or trap more than 5 levels above a
			// player adds diff/20 (diff 10: +50%); other cases add diff/50 (diff 10: +20%).
			if(!(pTaget.IsPlayerType() && pCaster.IsPlayerType()))
			{//非玩家打玩家
				if(diffRoleLevel > 5 && pTaget.IsPlayerType() && (pCaster.IsMonster(true) || pCaster.IsTrap()))
				{
					iPlayerDamage += iPlayerDamage * diffRoleLevel / 20;
				}
				else
				{
					iPlayerDamage += iPlayerDamage * diffRoleLevel / 50;
				}
			}
		}

        // Player against player halves the total after the level bonus.
        if (pTaget.IsPlayerType() && pCaster.IsPlayerType())
        {//玩家打玩家的伤害减半
            iPlayerDamage /= 2;
        }

        // 目标法术易伤
		int iFaShuYiShang = pTaget.GetTmpAttr((int)eCharacterAttr.CA_FA_DM_TIMES);
		// Clamped to -750..750 per mille. Positive values reduce damage (250 leaves 75%) and
		// negative ones raise it (-250 gives 125%).
		if(iFaShuYiShang!=0)
		{
			if (iFaShuYiShang  > 750)
			{
				iFaShuYiShang = 750;
			}
			else if (iFaShuYiShang  < -750)
			{
				iFaShuYiShang = -750;
			}
			iPlayerDamage = iPlayerDamage*(1000 - iFaShuYiShang)/1000;
		}

        // Every hit that got this far deals at least 1 before the special attack types.
        if (iPlayerDamage < 1)
        {
            iPlayerDamage = 1;
        }

		switch(m_pAttrInfo.m_eAttackAttr)
		{
			case eAttackAttr.ATTACK_ATTR_PHYSICS_HPTOHP:
            {//扣自己伤害
                // Self-cost type: the caster loses min value percent of its current saved HP, that
                // loss becomes the damage, and processing continues. Example: 800 HP at 25 gives
                // 200.
                iPlayerDamage = pCaster.GetAttr((int)eCharacterAttr.CA_HP) * GetAttr((int)eBufferAttr.BUFFER_MIN_VALUE) / 100;
				int iHitState	=	0;
				if(pCaster.TryAddHp(-iPlayerDamage) < 1)
				{
					iHitState	=	(int)IcSkillConstant.NHitState.Hit_Dead;
				}
				else
				{
					iHitState	=	(int)IcSkillConstant.NHitState.Hit_Normal;
				}
				
				pCaster.AddHpEvent(eHpEventType.none, iHitState, -iPlayerDamage, 0.0f, pTaget, this);
				
                } break;
			case eAttackAttr.ATTACK_ATTR_PHYSICS_MPTOHP:
				break;
            case eAttackAttr.ATTACK_ATTR_SY_HP_TO_HP:
				break;
			case eAttackAttr.ATTACK_ATTR_PHYSICS_HPRATE:
            {//扣目标当前血
				// Current-HP type: the target loses min value percent of its current HP. The
				// method returns here, so crit, shield and reflect are skipped; a kill triggers
				// the death spread first.
				iPlayerDamage = pTaget.GetAttr((int)eCharacterAttr.CA_HP) * GetAttr((int)eBufferAttr.BUFFER_MIN_VALUE) / 100;
				int iEvent		=	0;
				if(pTaget.TryAddHp(-iPlayerDamage) < 1)
				{
                    EliminateOnDead(pCaster, pTaget, iPlayerDamage);
					iEvent	=	(int)IcSkillConstant.NHitState.Hit_Dead;
				}
				else
				{
					iEvent	=	(int)IcSkillConstant.NHitState.Hit_Normal;
				}

				pTaget.AddHpEvent(eHpEventType.none, iEvent, -iPlayerDamage, 0.0f, pCaster, this);
				m_losehp	=	iPlayerDamage;
				return iEvent;
			}
			case eAttackAttr.ATTACK_ATTR_PHYSICS_MPRATE:
				// This type reports 1 lost HP and sends no HP event.
				m_losehp	= 1;
				return m_nhitstate;
		}
		
		// 暴击
		int iShJianMian = pCaster.GetValidAttr((int)eCharacterAttr.CA_SH_JiANMIAN_RATE);
        // Crit chance is capped at 500 per mille; a crit multiplies by 15/10, so 400 becomes 600.
        if (iShJianMian > 500)
		{
			iShJianMian = 500;
		}
		
        if (UnityEngine.Random.Range(0, 1000) < iShJianMian)
        {
            iPlayerDamage = iPlayerDamage*15/10;
            m_nhitstate = (int)IcSkillConstant.NHitState.Hit_Critical;
        }
			
		// Below min value percent HP the damage is scaled by max value percent. Min 30 and max 200
		// double hits on targets under 30%.
		if(IsEven((int)eOSC.OSC_FIXED_ATTACK_CURRENT_LIFE))
		{
			int iHitValue		= GetValidAttr((int)eBufferAttr.BUFFER_MIN_VALUE);
			int iCurrLifeRate	= pTaget.GetHpRate();
			if(iCurrLifeRate < iHitValue)
			{
				int iCurDamageRate	= GetValidAttr((int)eBufferAttr.BUFFER_MAX_VALUE);
				iPlayerDamage = iPlayerDamage * iCurDamageRate / 100;
			}
		}
		
		// Here the min value is read as state bits on the target; if they are present the max
		// value percent applies.
		if(IsEven((int)eOSC.OSC_MARKED_FIGURE_ATTACK_DMG_ADD))
		{
			int iHitValue = GetValidAttr((int)eBufferAttr.BUFFER_MIN_VALUE);
			if(pTaget.IsStateAttr(iHitValue))
			{
				int iCurDamageRate = GetValidAttr((int)eBufferAttr.BUFFER_MAX_VALUE);
				iPlayerDamage = iPlayerDamage * iCurDamageRate / 100;
			}
		}

        // Damage is replaced by min value percent of the caster's missing HP, at least 1. Max 1000
        // and HP 400 at 50% gives 300. This ignores every earlier modifier.
        if (m_pAttrInfo.m_eAttackAttr == eAttackAttr.ATTACK_ATTR_SY_HP_TO_HP)
        {
            int _tmpHp = pCaster.GetValidAttr((int)eCharacterAttr.CA_HP_TOP) - pCaster.GetAttr((int)eCharacterAttr.CA_HP);
		    if(_tmpHp > 0)
		    {
                _tmpHp = _tmpHp * GetAttr((int)eBufferAttr.BUFFER_MIN_VALUE )/ 100;
		    }
		    if(_tmpHp < 1)
		    {
			    _tmpHp = 1;
		    }
		    iPlayerDamage = _tmpHp;
        }

        if (m_skillDamageFactor < 1.0f)
        {
            iPlayerDamage = (int) (iPlayerDamage * m_skillDamageFactor);
        }
        if (iPlayerDamage < 1)
        {
            iPlayerDamage = 1;
        }

		m_losehp = iPlayerDamage;

        if (iPlayerDamage < 1)
        {
            iPlayerDamage = 0;
            m_losehp = 0;
			m_nhitstate = (int)IcSkillConstant.NHitState.Hit_Null; //类型为 0，不显示
            return m_nhitstate;
        }

        // Lifesteal and reflection run for non-effect skills, and for effect skills only on their
        // first, instant hit.
        if (m_eClassType != eClassType.CS_EFFECT || bFirst)
        {
            // 技能吸血
            if (GetValidAttr((int)eBufferAttr.BUFFER_AVULSION_RATE) > 0)
            {
                // Per mille capped at 1000, at least 1: 200 of a 500 hit heals 100.
                int iAvulsion = GetValidAttr((int)eBufferAttr.BUFFER_AVULSION_RATE);
                if (iAvulsion > 1000)
                {
                    iAvulsion = 1000;
                }

                iAvulsion = iAvulsion * iPlayerDamage / 1000;
                if(iAvulsion < 1)
                {
                    iAvulsion = 1;
                }
                pCaster.AddHpEvent(eHpEventType.vampire, 0, iAvulsion, 0.0f, pTaget, this);
            }
			
			// The caster's temporary life-steal rate is capped at 200 per mille: 150 of 500 heals
			// 75.
			if(pCaster.GetTmpAttr((int)eCharacterAttr.CA_AILIFE_RATE)>0)
			{
				int iAvulsion = pCaster.GetTmpAttr((int)eCharacterAttr.CA_AILIFE_RATE);
				if(iAvulsion > 200)
				{
					iAvulsion = 200;
				}
				
				iAvulsion = iAvulsion * iPlayerDamage/ 1000;
				
				if(iAvulsion < 1)
				{
					iAvulsion = 1;
				}
				pCaster.AddHpEvent(eHpEventType.vampire, 0, iAvulsion, 0.0f, pTaget, this);
			}
			

            // 玩家反伤增加
            int iDefRate = pTaget.GetValidAttr((int)eCharacterAttr.CA_PLAYER_DEFENSE_ADD);
            // Per-mille reflect. If it exceeds the caster's current HP it is cut to HP - 1: 80
            // against 50 HP becomes 49.
            if (iDefRate > 0)
            {
                iDefRate = iPlayerDamage * iDefRate/1000;
                if(pCaster.GetAttr((int)eCharacterAttr.CA_HP) < iDefRate)
                {
                    iDefRate = pCaster.GetAttr((int)eCharacterAttr.CA_HP)-1;
                }
                else if(iDefRate<1)
                {
                    iDefRate = 1;
                }
                pCaster.AddHpEvent(eHpEventType.fangshang, 0, -iDefRate, 0.0f, pTaget, this);
            }
            // 目标掉血后死亡 (the hits of this frame not yet shown counted)
            if (pTaget.TryShowDamage() <= iPlayerDamage)
            {
                m_nhitstate = (int)IcSkillConstant.NHitState.Hit_Dead;
            }
            else
            {
                pTaget.ClearAttackedMe();
            }
        }
        else
        {
            if (pTaget.TryShowDamage() <= iPlayerDamage)
            {
                m_nhitstate = (int)IcSkillConstant.NHitState.Hit_Dead;
            }
            else
            {
                pTaget.ClearAttackedMe();
            }
        }
		
        // Clone scaling happens after the death check, so it changes the amount dealt but not
        // Hit_Dead. CA_CLONE_DAMAGE 400 turns 500 into 200.
        if (pCaster.GetPlayerType()==ERoleType.EROLE_CLONE)
        {	//克隆体攻击
            int j = pCaster.GetValidAttr((int)eCharacterAttr.CA_CLONE_DAMAGE);
            iPlayerDamage = j * iPlayerDamage / 1000;
        }
        if(pTaget.GetPlayerType() == ERoleType.EROLE_CLONE)
        {
            int j = pTaget.GetValidAttr((int)eCharacterAttr.CA_CLONE_LIFE);
            iPlayerDamage = j * iPlayerDamage / 1000;
        }

		// 护盾值
        int iShieldValue = pTaget.GetAttr((int)eCharacterAttr.CA_SHIELD_VALUE);
        if (m_nhitstate != (int)IcSkillConstant.NHitState.Hit_Dead && iShieldValue > 0 )
        {
            iShieldValue -= iPlayerDamage;
            if (iShieldValue < 1)
            {
				// When the shield breaks and the target carries a zhangzhen buff, the buff bursts
				// on roles around it and is removed.
				CBaseSkill pZhangZhen = pTaget.FindBufByTypeId((int)GameConstant.SkillTypeID.SBDT_ZHANGZHEN);
				if(pZhangZhen!=null)
				{
					int iZhangZhenRate	=	pTaget.GetTmpAttr((int)eCharacterAttr.CA_SHIELD_VALUE);
					
                    int effectid = pZhangZhen.GetAttr((int)eBufferAttr.BUFFER_RANK);
                    if (effectid > 0)
                    {
                        CGameWorld.GetEffectManager().AddEffectPosition(effectid, pTaget.GetPosition());
                    }
					
					eEffectObject eEffectObjectOld = pZhangZhen.GetEffectObject();
					eSkillEffectType eEffectTypeOld = pZhangZhen.GetEffectType();
					
					// 设置成瞬时伤害
					pZhangZhen.GetSkillInfo().m_eEffectObject		=	eEffectObject.EFFECT_CENTER;
					// The skill info object is shared by reference with other copies of the buff,
					// so this temporary switch to centre damage is seen by them too. The restore
					// must stay directly after CalcTargets.
					pZhangZhen.GetSkillInfo().m_eSkillEffectType	=	eSkillEffectType.Damage;
                    List<IcRole> pAllTgt = pZhangZhen.CalcTargets();
					// 设置回某种持续性伤害
					pZhangZhen.GetSkillInfo().m_eEffectObject		=	eEffectObjectOld;
					pZhangZhen.GetSkillInfo().m_eSkillEffectType	=	eEffectTypeOld;					
					if ((pAllTgt != null) && (pAllTgt.Count > 0))
					{
						int iCurHpValue	=	pZhangZhen.GetValidAttr((int)eBufferAttr.BUFFER_MAX_VALUE);
						// Burst per role is the buff's max value times the target's temporary
						// shield value / 1000: 500 and 400 give 200.
						int iHpValue	=	(int)(iCurHpValue*iZhangZhenRate/1000.0f);
						
						// 反伤特效
						int effect = pZhangZhen.GetAttr((int)eBufferAttr.BUFFER_DEAD_EFFECTID);
						
						for (int i = 0; i < pAllTgt.Count; i++)
						{
							IcRole tagetTemp = pAllTgt[i];
							if (tagetTemp != null)
							{
								if (effect > 0)
								{
									CGameWorld.GetEffectManager().AddEffectFollow(effect, tagetTemp.GetNode(eActorNode.blood), tagetTemp, 0.0f);
								}
								
								int iReflectHitState = (iHpValue>=tagetTemp.GetValidAttr((int)eCharacterAttr.CA_HP) ? (int)IcSkillConstant.NHitState.Hit_Dead : (int)IcSkillConstant.NHitState.Hit_Normal);
								
								tagetTemp.AddHpEvent(eHpEventType.fangshang, iReflectHitState, -iHpValue, 0.0f, pTaget, pZhangZhen);
                                
								// 强制怪物被玩家砍中后响应。
								if(tagetTemp.TryChangeState(eAnimatorState.beaten, false) == 1)
								{
									tagetTemp.ChangeState(eAnimatorState.beaten);
								}
							}
						}
					}
					
					pTaget.DeleteBuf(pZhangZhen.m_oId);
				}
				
                iPlayerDamage = -iShieldValue;
            }
            else
            {
                iPlayerDamage = 0;
				m_losehp = 0;
				m_nhitstate = (int)IcSkillConstant.NHitState.Hit_Zhangzhen;
            }

            pTaget.SetAttr((int)eCharacterAttr.CA_SHIELD_VALUE, iShieldValue);
        }
		
		if(m_nhitstate != (int)IcSkillConstant.NHitState.Hit_Dead && iPlayerDamage>0)
		{
			// 增加，攻击者减血时反伤
			int diShang = pTaget.GetAttr((int)eCharacterAttr.CA_DISHANG_RATE);
			// Uses the values UpdateValues wrote for SBDT_POWER. At a temporary threshold of 300,
			// a target at 25 percent HP (250) reflects diShang per mille of the hit, cut to the
			// caster's HP - 1.
			if(diShang>0)
			{
				int curHp = pTaget.GetHpRate()*10;
				int iManaAttackCD = pTaget.GetTmpAttr((int)eCharacterAttr.CA_DISHANG_RATE);	
				
				if(curHp<=iManaAttackCD)
				{
					int iDamage = (int)(iPlayerDamage*diShang/1000.0f);
					// 反伤
					if(pCaster.GetAttr((int)eCharacterAttr.CA_HP)<iDamage)
					{
						iDamage = pCaster.GetAttr((int)eCharacterAttr.CA_HP)-1;
					}
					else if(iDamage<1)
					{
						iDamage=1;
					}
					pCaster.AddHpEvent(eHpEventType.fangshang, 0, -iDamage, 0.0f, pTaget, this);
				}
			}
		}

        // m_losehp set here is overwritten just below; only the Hit_FixedNormal state carries on.
        if (IsOtherEven((int)eOSC.OSC_FIXED_ATTACK_NO_CRITICAL_OR_DODGE))
        {//必须造成伤害
            m_losehp = iPlayerDamage;
			m_nhitstate = (int)IcSkillConstant.NHitState.Hit_FixedNormal;
        }

        // Doubling comes after shield and reflect, so the shield was charged the undoubled value.
        if (bClonedByMirror)
        {//镜像状态伤害加倍
            iPlayerDamage <<= 1;
        }
		
        m_losehp = iPlayerDamage;

        pTaget.AddHpEvent(eHpEventType.main, m_nhitstate, -iPlayerDamage, 0.0f, pCaster, this);

        // The death spread uses the final, possibly doubled amount.
        if (m_nhitstate == (int)IcSkillConstant.NHitState.Hit_Dead)
        {
            EliminateOnDead(pCaster, pTaget, iPlayerDamage);
        }

        return m_nhitstate;
	}
	
	
	/// <summary>
	/// Must run before AddLifeMp, and before GetShuXingDamageSkill, on a skill that ticks later: it
	/// snapshots the caster's attack range, type, element, attack boost and level. Cure-type skills
	/// apply their first heal at once.
	/// </summary>
	protected void AddLifeMpFirst(IcRole pPlayer, IcRole pTagetPlayer)
	{
		if (m_pAttrInfo == null || pPlayer == null)
        {
            return;
        }
		
		m_iPlayerDamageMin	=	pPlayer.GetValidAttr((int)eCharacterAttr.CA_MIN_ATTACK);				// 伤害伤害最小值
		m_iPlayerDamageMax	=	pPlayer.GetValidAttr((int)eCharacterAttr.CA_MAX_ATTACK);				// 伤害伤害最大值
        m_ePlayerType		=	pPlayer.GetPlayerType();

        m_iAttackShuXi		=	(int)m_pAttrInfo.m_eAttackAttr;
		if(m_iAttackShuXi >= 1 && m_iAttackShuXi <= 4)
		{
            int iIndex = (int)m_pAttrInfo.m_eAttackAttr - 1;          
			m_iAttackShuXiNum   =   pPlayer.GetValidAttr(iIndex + (int)eCharacterAttr.CA_GW_ATTACK);  
		}
		
		m_iGongJiRate		=	pPlayer.GetTmpAttr((int)eCharacterAttr.CA_PLAYER_ATTACK_ADD);	//增加玩家攻击力
		
        m_iPlayerLevel		=	pPlayer.GetValidAttr((int)eCharacterAttr.CA_ROLELEVEL);

		if(IsPureCure() ||(IsDoubleEdge() && pTagetPlayer.CanCureBy(pPlayer)))
		{//纯治疗技能
			AddLifeMp(pTagetPlayer, pPlayer);
		}
	}
	
    /// <summary>
    /// Works only on living targets (saved HP 1 or more). Returns true whenever either SP value is
    /// positive, including when a PvP filter blocked the damage, and false when both are 0 or
    /// below.
    /// </summary>
    protected bool AddLifeMp(IcRole pTagetPlayer, IcRole pPlayerCaster = null)
	{
		if (m_pAttrInfo == null || pTagetPlayer == null)
        {
            return false;
        }

        // Targets at 0 HP are left alone; reviving is handled in SkillDamage.
        if (pTagetPlayer.GetAttr((int)eCharacterAttr.CA_HP) < 1)
        {
            return false;
        }

		bool bAddLifeMp	= false;
		
		int iValue1	=	GetValidAttr((int)eBufferAttr.BUFFER_MIN_SP_VALUE);
		int iValue2	=	GetValidAttr((int)eBufferAttr.BUFFER_MAX_SP_VALUE);
        if (iValue1 > 0 || iValue2 > 0)
        {
			bool bPlayerMin = false;
			bool bPlayerMax = false;
			
			if (pPlayerCaster != null)
			{
				bPlayerMin = pPlayerCaster.IsStateAttr((long)eCharacterState.CHARACTERSTATE_MINBUFFVALUE);
				bPlayerMax = pPlayerCaster.IsStateAttr((long)eCharacterState.CHARACTERSTATE_MAXBUFFVALUE);
			}
			
			int iDamage = 0;
			
			if (bPlayerMin)
			{
				iDamage = iValue1;
			}
			else if (bPlayerMax)
			{
				iDamage = iValue2;
			}
			else
			{
				iDamage = CUtil.RandMid(iValue1, iValue2);
			}

			int iPlayerDamage = 0;
			
			if (bPlayerMin)
			{
				iPlayerDamage = m_iPlayerDamageMin;
			}
			else if (bPlayerMax)
			{
				iPlayerDamage = m_iPlayerDamageMax;
			}
			else
			{
				iPlayerDamage = CUtil.RandMid(m_iPlayerDamageMin, m_iPlayerDamageMax);
			}

            int iPlayerDamageOrigin = iPlayerDamage; //玩家伤害原值-没加减成前
            // BUFFER_MULTIPLE is the percentage applied to the snapshot attack roll.
            int fixPer = GetValidAttr((int)eBufferAttr.BUFFER_MULTIPLE);
			
			// With OSC_JIANTIANFUCHU the amount becomes a share of the target's max HP, replacing
			// the SP roll: 5000 at 10 gives 500.
			if(IsEven((int)eOSC.OSC_JIANTIANFUCHU))
			{
				iDamage = pTagetPlayer.GetValidAttr((int)eCharacterAttr.CA_HP_TOP) * fixPer / 100;
			}
			else
			{
				iPlayerDamage = iPlayerDamage*fixPer/100;

                // The optional resistance factor uses the snapshot caster level, clamped to
                // 200..1200 per mille like SkillDamage.
                if (m_pAttrInfo.m_bAddJianHpKangXing)
                {
			        int iShuZhuanHua=0;
			        if (m_pAttrInfo.m_bNeedUseWuliDamage)
			        {
				        iShuZhuanHua	=	pTagetPlayer.GetValidAttr((int)eCharacterAttr.CA_ARMOR);
			        }
			        else
			        {
				        iShuZhuanHua =	pTagetPlayer.GetValidAttr((int)eCharacterAttr.CA_MISS);
			        }

                    int itmpValue = Mathf.Abs(iShuZhuanHua) + ((int)IcSkillConstant.CaculateConstant.HD_Factory_N * m_iPlayerLevel);
                    if (itmpValue < 1)
                    {
                        itmpValue = 1;
                    }

                    itmpValue = 1000 - (iShuZhuanHua * 1000) / itmpValue;
                    itmpValue = Mathf.Clamp(itmpValue, 200, 1200); // 控制在20%~120%之间
                    iPlayerDamage = iPlayerDamage * itmpValue / 1000;
                }

				// The amount now holds SP roll plus scaled attack; the damage branch below adds
				// another attack part on top.
				iDamage = iDamage + iPlayerDamage;
			}
			
			
			// Healing path: at least 1, state Hit_Cure.
			if(IsPureCure() ||(IsDoubleEdge() && pTagetPlayer.CanCureBy(pPlayerCaster)))
			{// 加血
                if(iDamage<1)
				{
					iDamage = 1;
				}
				m_nhitstate = (int)IcSkillConstant.NHitState.Hit_Cure;
				
				if(pPlayerCaster)
				{//暴击
					// 技能攻击暴击增加
					int iShJianMian		=	pPlayerCaster.GetAttr((int)eCharacterAttr.CA_SH_JiANMIAN_RATE);
					// Crit chance here is a percentage capped at 50, unlike the per-mille cap in
					// SkillDamage: 30 means a 30% chance of ×1.5.
					if (iShJianMian  > 50)
					{
						iShJianMian = 50;
					}
					
					if(UnityEngine.Random.Range(0, 100) < iShJianMian)
					{
						iDamage = iDamage*15/10;
						m_nhitstate = (int)IcSkillConstant.NHitState.Hit_Cure_Critical;
					}
				}
				
				if(IsDoubleEdge())
				{
					// Double-edge skills scale the amount by BUFFER_SELF_HURT_RATE percent: 80
					// turns 1000 into 800.
					int iRadio = GetValidAttr((int)eBufferAttr.BUFFER_SELF_HURT_RATE);	// 自残修正比例
					iDamage = iDamage*iRadio/100;
				}
				
				m_losehp = iDamage;
				// Healing is sent as a positive amount with no caster attached.
				pTagetPlayer.AddHpEvent(eHpEventType.main, m_nhitstate, m_losehp, 0.0f, null, this);
			}
			else 
			{// 减血
				// 设置成对玩家的伤害效果是玩家自己
				int iTargetPlayerAttack = pTagetPlayer.GetValidAttr((int)eCharacterAttr.CA_PVP_ATTACK);
				if(iTargetPlayerAttack==3)
				{
					m_losehp	=	0;
					m_nhitstate	=	(int)IcSkillConstant.NHitState.Hit_Buduidi;
					pTagetPlayer.AddHpEvent(eHpEventType.main, m_nhitstate, 0, 0.0f, pPlayerCaster, this);
					return true;
				}
				
				// 设置成对玩家的伤害只有武力伤害
				if(iTargetPlayerAttack==1 && m_pAttrInfo.m_bNeedUseWuliDamage)
				{
					m_losehp	=	0;
					m_nhitstate	=	(int)IcSkillConstant.NHitState.Hit_Buduiwu;
					pTagetPlayer.AddHpEvent(eHpEventType.main, m_nhitstate, 0, 0.0f, pPlayerCaster, this);
					return true;	
				}
		
				// 设置成对玩家的伤害只有魔法伤害
				if(iTargetPlayerAttack == 2 && !m_pAttrInfo.m_bNeedUseWuliDamage)
				{
					m_losehp	=	0;
					m_nhitstate	=	(int)IcSkillConstant.NHitState.Hit_Buduimf;
					pTagetPlayer.AddHpEvent(eHpEventType.main, m_nhitstate, 0, 0.0f, pPlayerCaster, this);
					return true;		
				}

				// The extra attack part restarts from the unscaled snapshot roll times
				// BUFFER_MAGIC_POMP percent. Example: SP 100, roll 400, multiple 50 and magic 25
				// give 100+200+100 = 400 before the element step.
				int iMul = GetValidAttr((int)eBufferAttr.BUFFER_MAGIC_POMP);
				iPlayerDamage = iPlayerDamageOrigin * iMul / 100;
				
				// Only the magic part passes through elemental resistance, which can also fire its
				// own coloured event.
				GetShuXingDamageSkill(pTagetPlayer, pPlayerCaster, ref iPlayerDamage);
				
                // 伤害计算
                iDamage = iDamage + iPlayerDamage;
                if (iDamage < 1)
                {
                    iDamage = 1;
                }

				// Clone scaling works as in SkillDamage, but here before the shield.
				if(pPlayerCaster != null && pPlayerCaster.GetPlayerType() == ERoleType.EROLE_CLONE)
				{//克隆体攻击
					int j = pPlayerCaster.GetValidAttr((int)eCharacterAttr.CA_CLONE_DAMAGE);
					iDamage = j * iDamage / 1000;
				}
                if (pTagetPlayer.GetPlayerType() == ERoleType.EROLE_CLONE)
                {
                    int j = pTagetPlayer.GetValidAttr((int)eCharacterAttr.CA_CLONE_LIFE);
                    iDamage = j * iDamage / 1000;
                }

				// 护盾值
                int iShieldValue = pTagetPlayer.GetAttr((int)eCharacterAttr.CA_SHIELD_VALUE);
                // The Hit_Dead test reads m_nhitstate as it was left earlier; this path has not
                // set it yet.
                if (m_nhitstate != (int)IcSkillConstant.NHitState.Hit_Dead && iShieldValue > 0 )
                {
                    iShieldValue -= iDamage;
                    if (iShieldValue < 1)
                    {
						//伤害反射-----------

						CBaseSkill pZhangZhen = pTagetPlayer.FindBufByTypeId((int)GameConstant.SkillTypeID.SBDT_ZHANGZHEN);
						// Same zhangzhen burst as in SkillDamage, including the temporary switch
						// of the shared skill info, but without the hit-state and beaten-animation
						// handling.
						if(pZhangZhen!=null)
						{
							int iZhangZhenRate = pTagetPlayer.GetTmpAttr((int)eCharacterAttr.CA_SHIELD_VALUE);

                            int effectid = pZhangZhen.GetAttr((int)eBufferAttr.BUFFER_RANK);
                            if (effectid > 0)
                            {
                                CGameWorld.GetEffectManager().AddEffectPosition(effectid, pTagetPlayer.GetPosition());
                            }

							eEffectObject eEffectTargetOld = pZhangZhen.GetEffectObject();
							eSkillEffectType eEffectObjectOld = pZhangZhen.GetEffectType();
							
							// 设置成瞬时伤害
							pZhangZhen.GetSkillInfo().m_eEffectObject	=	eEffectObject.EFFECT_CENTER;
							pZhangZhen.GetSkillInfo().m_eSkillEffectType		=	eSkillEffectType.Damage;
                            List<IcRole> pAllTgt = pZhangZhen.CalcTargets();
							// 设置回某种持续性伤害
							pZhangZhen.GetSkillInfo().m_eEffectObject	=	eEffectTargetOld;
							pZhangZhen.GetSkillInfo().m_eSkillEffectType		=	eEffectObjectOld;
							if ((pAllTgt != null) && (pAllTgt.Count > 0))
							{
								int iCurHpValue	=	pZhangZhen.GetValidAttr((int)eBufferAttr.BUFFER_MAX_VALUE);
								int iHpValue	=	(int)(iCurHpValue*iZhangZhenRate/1000.0f);
								
								// 反伤特效
								int effect = pZhangZhen.GetAttr((int)eBufferAttr.BUFFER_DEAD_EFFECTID);
								
								for (int i = 0; i < pAllTgt.Count; i++)
								{
									IcRole tagetTemp = pAllTgt[i];
									if (tagetTemp != null)
									{
										if (effect > 0)
										{
											CGameWorld.GetEffectManager().AddEffectFollow(effect, tagetTemp.GetNode(eActorNode.blood), tagetTemp, 0.0f);
										}
										
										tagetTemp.AddHpEvent(eHpEventType.fangshang, 1, -iHpValue, 0.0f, pTagetPlayer, pZhangZhen);
									}
								}
							}

							// 去除技能效果
							pTagetPlayer.DeleteBuf(pZhangZhen.m_oId);
						}
						// 伤害反射-----------
						
                        iDamage = -iShieldValue;
                    }
                    else
                    {
                        iDamage = 0;
						m_losehp = 0;
						m_nhitstate = (int)IcSkillConstant.NHitState.Hit_Zhangzhen;
                    }

                    pTagetPlayer.SetAttr((int)eCharacterAttr.CA_SHIELD_VALUE, iShieldValue);
                }
				
				// 增加，攻击者减血时反伤
				if(m_nhitstate != (int)IcSkillConstant.NHitState.Hit_Dead && iDamage>0 && pPlayerCaster!=null)
				{
					// Same low-HP reflect as SkillDamage, only when a caster is known.
					int diShang = pTagetPlayer.GetAttr((int)eCharacterAttr.CA_DISHANG_RATE);
					if(diShang>0)
					{
						int curHp			=	pTagetPlayer.GetHpRate()*10;
						int iManaAttackCD	=	pTagetPlayer.GetTmpAttr((int)eCharacterAttr.CA_DISHANG_RATE);	
						
						if(curHp<=iManaAttackCD)
						{
							int iHurtDamage = (int)(iDamage*diShang/1000.0f);
							// 反伤
							if(pPlayerCaster.GetAttr((int)eCharacterAttr.CA_HP)<iHurtDamage)
							{
								iHurtDamage = pPlayerCaster.GetAttr((int)eCharacterAttr.CA_HP)-1;
							}
							else if(iHurtDamage<1)
							{
								iHurtDamage=1;
							}
							pPlayerCaster.AddHpEvent(eHpEventType.fangshang, 0, -iHurtDamage, 0.0f, pTagetPlayer, this);
						}
					}
				}
				m_losehp = iDamage;
               // 扣血
                if (pTagetPlayer.TryAddHp(-iDamage) < 1)
                {
                   // The final state depends on whether the HP change would bring the target below
                   // 1.
                   m_nhitstate = (int)IcSkillConstant.NHitState.Hit_Dead;
                }
                else
                {
                    m_nhitstate = (int)IcSkillConstant.NHitState.Hit_Normal;
                }
				
                pTagetPlayer.AddHpEvent(eHpEventType.main, m_nhitstate, -m_losehp, 0.0f, null, this);

			}
			
			bAddLifeMp = true;
		}

		return bAddLifeMp;
	}
	/// <summary>
	/// Reads the element snapshot taken in AddLifeMpFirst, not the current caster. The cure test
	/// checks the owner, not the caster.
	/// </summary>
	private void GetShuXingDamageSkill(IcRole pEnemyCre, IcRole pCaster, ref int iShuZhuanHua)
	{
		if (pEnemyCre == null || m_pAttrInfo==null)
		{
			return;
		}
		// 加血不算抗性，(吸血返回为负，如果自残返回为正)
		if(IsPureCure() || (IsDoubleEdge() && pEnemyCre.CanCureBy(m_owner)))
		{
			return;
		}

		// 魔法抗性减免
		if(m_iAttackShuXi >= 1 && m_iAttackShuXi <= 4)
		{
            int iIndex      = m_iAttackShuXi - 1;
			int iRate = pEnemyCre.GetValidAttr((int)eCharacterAttr.CA_GW_RATE+iIndex) - m_iAttackShuXiNum;
			if(iRate > 750)
			{
				iRate = 750;
			}
			
			// Same per-mille formula as SkillDamage: 400 at net 250 becomes 300.
			iShuZhuanHua = iShuZhuanHua * (1000 - iRate) / 1000;

			if (iShuZhuanHua > 0)
            {
				// 根据攻击属性计算属性颜色
                int iAttackShuXi = (int)IcSkillConstant.NHitState.Hit_JinDun + iIndex;
				pEnemyCre.AddHpEvent(eHpEventType.main, iAttackShuXi, -iShuZhuanHua, 0.0f, pCaster, this);
			}
		}
	}
	
	/// <summary>
	/// 是否是魔法攻击
	/// </summary>
	public bool IsMagic()
	{	
		// Any category other than Ordinary counts as magic; without skill info the category is
		// Ordinary.
		return GetCategory() == eSkillCategroy.Ordinary ? false : true;
	}

    /// <summary>
    /// 技能类别
    /// </summary>
    public eSkillCategroy GetCategory()
    {
        return GetSkillInfo() != null ? GetSkillInfo().m_eCategory : eSkillCategroy.Ordinary;
    }
    /// <summary>
    /// 确定最终的命中状态
    /// </summary>
    protected void SureHitState()
    {
        // Call after both damage and ChangeRoleState: a critical or normal hit becomes its stun
        // variant when ChangeRoleState set a state.
        if (m_nhitstate == (int)IcSkillConstant.NHitState.Hit_Critical)
        {
            if (m_nchangestate != -1)
            {
                m_nhitstate = (int)IcSkillConstant.NHitState.Hit_Critical_Stun;
            }
        }
        else if (m_nhitstate == (int)IcSkillConstant.NHitState.Hit_Normal)
        {
            if (m_nchangestate != -1)
            {
                m_nhitstate = (int)IcSkillConstant.NHitState.Hit_Normal_Stun;
            }
        }
    }

	/// <summary>
	/// 检测技能是否冷却
	/// </summary>
	public int TryUseSkill(bool bTip = true)
	{
		// Checks run in order: owner, info, potentiate class (logged and refused), cooldown.
		if (m_owner == null)
        {
            return (int)IcSkillConstant.NSkillCheck.STATION_NULL;
        }

        if (GetSkillInfo() == null)
        {
            return -1;
        }

		if (m_eClassType == eClassType.CS_POTENTIATE)
		{
			IcLog.PushMessage("try use potentiate skill.");
			return (int)IcSkillConstant.NSkillCheck.STATION_NONE;
		}

        if (IsInCoolDown())
        {
            return (int)IcSkillConstant.NSkillCheck.STATION_NOT_COOL;
        }

        return (int)IcSkillConstant.NSkillCheck.STATION_OK;
    }

    /// <summary>
    /// Example: 10 s cooldown used 4 s ago gives 6 s left and rate 0.6. Returns false, with zeros,
    /// when there is no cooldown or it has run out.
    /// </summary>
    public bool GetCoolDownState(out float remainCooldownRate, out float remainCooldownTime)
    {
        remainCooldownRate = 0.0f;
        remainCooldownTime = 0.0f;
        float coolDown = GetCoolDown();
        if (coolDown <= 0.0f)
        {
            return false;
        }
        var diffTime = Time.time - m_skillStartTime;
        if (diffTime >= coolDown)
        {
            return false;
        }
        remainCooldownTime = coolDown - diffTime;
        remainCooldownRate = remainCooldownTime / coolDown;
        return true;
    }

    /// <summary>
    /// 检查技能是否在冷却阶段
    /// </summary>
    /// <returns></returns>
    public bool IsInCoolDown()
    {
        // Same test as GetCoolDownState; a cooldown of 0 or below never blocks.
        float coolDown = GetCoolDown();

        if (coolDown <= 0.0f)
        {
            return false;
        }

        float diffTime = Time.time - m_skillStartTime;

        if (diffTime >= coolDown)
        {
            return false;
        }

        return true;
    }
	
	/// <summary>
    /// 检测技能是否可以使用的条件（技能基本条件，如距离）
    /// </summary>
	public bool TryUseSkillTarget(IcRole pTarget)
    {
        // A null target passes, so untargeted use is allowed.
        if (m_pAttrInfo == null || m_owner == null)
        {
            return false;
        }

        eSkillEffectType nEffectType = m_pAttrInfo.m_eSkillEffectType;
        if (pTarget != null)
        {
            if (!pTarget.IsExist())
            {
                return false;
            }

            // Revive skills decide by CanReviveBy alone, before the effect-type tests.
            if (IsOtherEven((int)eOSC.OSC_CURE_ATTACK))
            { //复活类型
                return pTarget.CanReviveBy(m_owner);
            }

            if (nEffectType == eSkillEffectType.Cure && !pTarget.CanCureBy(m_owner))
            { //治疗型技能， 目标不能被m_owner对象治疗
                return false;
            }

            if (nEffectType == eSkillEffectType.Damage && !pTarget.CanAttackBy(m_owner, false))
            { //伤害型技能， 目标不能被m_owner对象伤害
                return false;
            }

            // Double-edge skills accept a target that can be either cured or attacked.
            if (nEffectType == eSkillEffectType.DoubleEdge && !pTarget.CanCureBy(m_owner) && !pTarget.CanAttackBy(m_owner, false))
            { //双刃型技能， 目标既不能被m_owner对象治疗，又不能被m_owner对象伤害
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// 使用技能
    /// </summary>
	public void UseSkill()
	{
		// Starts the cooldown clock; IsInCoolDown and GetRemainTime measure from this time.
		m_skillStartTime = Time.time;

        if (m_owner != null)
        {
            if (m_bHpTriggerSkill)
            {//触发状态的技能，存储触发到了第几个，用于判断HP触发是否成功
				m_owner.AddTmpAttr((int)eCharacterAttr.CA_TRIGGING_SKILL_NUM, 1);
            }
        }
	}

	/// <summary>
	/// Adds the caster's attack to the values passed in, then scales by BUFFER_POMP percent: 0 +
	/// 100 at 150 gives 150. The elemental outputs are overwritten, not added to.
	/// </summary>
	public void GetAttackNum(CBaseCreature pSelf, ref int iMin, ref int iMax, ref int iShuXingMin, ref int iShuXingMax, bool bBase, int level)
	{
		if (!(bool)pSelf || !(bool)m_pAttrInfo) return;
		
		iMin   = iMin + pSelf.GetValidAttr((int)eCharacterAttr.CA_MIN_ATTACK);
		iMax   = iMax + pSelf.GetValidAttr((int)eCharacterAttr.CA_MAX_ATTACK);
		
		int wuLiRate = GetValidAttr((int)eBufferAttr.BUFFER_POMP);
		
		iMin = iMin * wuLiRate / 100;
		iMax = iMax * wuLiRate / 100;
		
		iShuXingMin = GetValidAttr((int)eBufferAttr.BUFFER_MIN_DAMAGE);
		iShuXingMax = GetValidAttr((int)eBufferAttr.BUFFER_MAX_DAMAGE);
	}
	
	/// <summary>
	/// Same as GetAttackNum but scaled by BUFFER_MULTIPLE; the elemental outputs take the SP
	/// values.
	/// </summary>
	public void GetHpNum(CBaseCreature pSelf, ref int iMin, ref int iMax, ref int iShuXingMin, ref int iShuXingMax, bool bBase, int level)
	{
		if (!(bool)pSelf || !(bool)m_pAttrInfo) return;
		
		iShuXingMin 	= GetValidAttr((int)eBufferAttr.BUFFER_MIN_SP_VALUE);
		iShuXingMax 	= GetValidAttr((int)eBufferAttr.BUFFER_MAX_SP_VALUE);
		
		int iMagicNum	= 0;
		
		iMin = iMin + pSelf.GetValidAttr((int)eCharacterAttr.CA_MIN_ATTACK);
		iMax = iMax + pSelf.GetValidAttr((int)eCharacterAttr.CA_MAX_ATTACK);
		
		int wuLiRate = GetValidAttr((int)eBufferAttr.BUFFER_MULTIPLE);
		
		iMin = iMin * wuLiRate / 100;
		iMax = iMax * wuLiRate / 100;
	}

    public float GetSkill_StartTime() { return m_skillStartTime; }
    public float GetSkill_SpaceTime() { return m_iSkillSpaceTime; }
    /// <summary>
    /// Sets both clocks, so the combo interval restarts with the cast time.
    /// </summary>
    public void SetSkill_StartTime(float itime) 
    {
        m_skillStartTime = itime;
        m_iSkillSpaceTime = itime;
    }
    public void SetSkill_SpaceTime(float itime){ m_iSkillSpaceTime = itime; }
    
    /// <summary>
    /// Negative once the duration is over: started at 10 with 5 s duration and read at 17 gives -2.
    /// </summary>
    public float GetRemainTime()
    {
        return m_skillStartTime + GetLastTime() - Time.time;
    }
    public float GetRemainSpaceTime()
    {
        return m_iSkillSpaceTime + GetIntervalTime() - Time.time;
    }
    /// <summary>
    /// Moves the start so that the given time remains: a 10 s duration with 4 left starts 6 s ago.
    /// </summary>
    public void SetRemainTime(float remainTime)
    {
        SetSkill_StartTime(Time.time + remainTime - GetLastTime());
    }
    public int GetLoseHp() { return m_losehp; }
    public int GetHitState() {   return m_nhitstate; }

    /// <summary>
    /// 是否是治疗技能
    /// </summary>
    public bool IsCureAddHpSkill()
    {
        // Summon-class skills never count, and at least one SP value has to be positive.
        if (IsPureCure() || IsDoubleEdge())
        {
            if (m_eClassType != eClassType.CS_SUMMON)
            {
                int val1    =   GetValidAttr((int)eBufferAttr.BUFFER_MIN_SP_VALUE);
		        int val2	=	GetValidAttr((int)eBufferAttr.BUFFER_MAX_SP_VALUE);
                if (val1 > 0 || val2 > 0)
                {
                    return true;
                }
            }
        }
		
		return false;
    }
	
    #region ImplantedMethod
    /// <summary>
    /// The getters in this region return the listed defaults when there is no skill info.
    /// </summary>
    public eAnimatorState GetActionState(){
		return m_pAttrInfo!=null ? m_pAttrInfo.GetActionState() : eAnimatorState.atk0;
	}
	
	public int GetJoystickState(){
		return m_pAttrInfo!=null ? m_pAttrInfo.m_joystickState : 0;
	}
	
	public float GetFlyColliderSize(){
		return m_pAttrInfo!=null ? m_pAttrInfo.m_flyColliderSize : 1.0f;
	}
	
	/// <summary>
	/// 获取技能攻击范围
	/// </summary>
	/// <returns>攻击范围</returns>
	public float GetAttackRange()
	{
		// Stored in hundredths: 350 gives 3.5.
		int iRange 			= GetValidAttr((int)eBufferAttr.BUFFER_MAX_DISTANCE);
		return iRange/100.0f;
	}

    /// <summary>
    /// Radius used around a chosen point, such as the self-centred storm, dart impact points, chain
    /// hops and the death spread.
    /// </summary>
    public float GetDamageRange()
    {
        int iRange = GetValidAttr((int)eBufferAttr.BUFFER_MIN_DISTANCE);
        return iRange / 100.0f;
    }
	
    /// <summary>
    /// The angle is read from BUFFER_MIN_ATTACK_NUM whatever bAuto is.
    /// </summary>
    public float GetAttackAngle(bool bAuto)
    {
        return GetValidAttr((int)eBufferAttr.BUFFER_MIN_ATTACK_NUM);
    }

    /// <summary>
    /// Stored in thousandths: 1500 gives 1.5 s.
    /// </summary>
    public float GetCoolDown()
    {
        int iCoolDown = GetValidAttr((int)eBufferAttr.BUFFER_RESTORE_TIME);
        return iCoolDown / 1000.0f;
    }

    public float GetLastTime()
    {
        int iLastTime = GetValidAttr((int)eBufferAttr.BUFFER_DURATION);
        return iLastTime / 1000.0f;
    }
	
	public float GetIntervalTime()
	{
        int iIntervalTime = GetValidAttr((int)eBufferAttr.BUFFER_INTERVAL_TIME);
		return iIntervalTime / 1000.0f;
	}
	
    /// <summary>
    /// 获取飞行速度
    /// </summary>
    public float GetFlySpeed()
    {
		// Travel speed is damage range over fly time: a range of 10 and a fly time of 0.5 give 20,
		// times the owner's speed rate. A stored 0 divides by zero, giving Infinity, or NaN when
		// the range is also 0.
		int iFlySpeed = GetValidAttr((int)eBufferAttr.BUFFER_SPEED);
        float fFlySpeed = iFlySpeed / 1000.0f;
		float fTruSpeed = GetDamageRange()/fFlySpeed;
        if (m_owner != null)
        {
            fTruSpeed *= m_owner.m_roleSpeedRate;
        }
		return fTruSpeed;
    }
	
    /// <summary>
    /// 获取飞行时间
    /// </summary>
    public float GetFlyTime()
    {
		// Reads the same stored value as GetFlySpeed, as time.
		int iFlySpeed = GetValidAttr((int)eBufferAttr.BUFFER_SPEED);
		return iFlySpeed / 1000.0f;
    }

	/// <summary>
	/// Stored in hundredths: 150 gives 1.5.
	/// </summary>
	private float GetModelScale()
	{
        int iScale = GetValidAttr((int)eBufferAttr.BUFFER_CHANGE_SCALE);
		return iScale / 100.0f;
	}

    public int GetTransformHint()
    {
        if (m_pAttrInfo != null)
        {
            return m_pAttrInfo.GetTransformHint();
        }
        return 0;
    }

    /// <summary>
    /// 改变角色的模型缩放比例
    /// </summary>
    protected void ChangeModelScale()
    {
        // The factor is floored at 0.1 and its reciprocal stored. 2.0 doubles the owner's scale
        // and the later invert halves it. A second call before the invert replaces the stored
        // reciprocal.
        if (m_owner == null)
            return;

        float modelScale = GetModelScale();
        if (modelScale < 0.1f)
        {
            modelScale = 0.1f;
        }
        m_invertModelScale = 1.0f / modelScale;
        m_owner.m_modelScale *= modelScale;
    }

    protected void InvertChangeModelScale()
    {
        if (m_owner == null)
            return;
        m_owner.m_modelScale *= m_invertModelScale;
    }

    /// <summary>
    /// 改变角色的外貌
    /// </summary>
    protected void ChangeApearance()
    {
		// Appearance changes are guarded by the same OSC_FIXED_ATTACK_NO_CRITICAL_OR_DODGE flag
		// that widens targeting elsewhere, and are skipped for control-immune owners.
		if(IsOtherEven((int)eOSC.OSC_FIXED_ATTACK_NO_CRITICAL_OR_DODGE))
		{
	        if (m_owner == null)
            {
	            return;
            }
			if(m_owner.IsControllSkillImm())
			{
				return;
			}
			int appearance = GetAttr((int)eBufferAttr.BUFFER_SKILL_TYPEID);

			// A type id of 0, or the owner's own type, changes nothing.
			if (appearance > 0 && appearance != m_owner.GetTypeId()) // 0为恢复原始外貌
			{
				m_owner.ChangeAppearance(appearance);

                IcRole.OnLoaded l = (IcRole role) =>
                {
					    role.Hide(false);

                        // When the model loads, the role is unhidden and each hide state is
                        // cleared unless this skill's own accepted state includes it.
                        long stateValue = GetSkillInfo().m_nAcceptState;
                        
                        if((stateValue&(long)eCharacterState.CHARACTERSTATE_FAKEHIDE) == 0)
                        {
                            role.SetStateAttr((long)eCharacterState.CHARACTERSTATE_FAKEHIDE, false);
                        }
                        if((stateValue&(long)eCharacterState.CHARACTERSTATE_HIDE) == 0)
                        {
                            role.SetStateAttr((long)eCharacterState.CHARACTERSTATE_HIDE, false);
                        }
                    
                };

				// Each call adds another load handler to the owner.
				m_owner.OnRoleLoaded += l;
			}
		}
    }

    /// <summary>
    /// Uses the same guards as ChangeApearance so that only owners that were changed are restored.
    /// </summary>
    protected void RestoreAppearance()
    {
		if(IsOtherEven((int)eOSC.OSC_FIXED_ATTACK_NO_CRITICAL_OR_DODGE))
		{
            if (m_owner == null)
            {
                return;
            }
            if(m_owner.IsControllSkillImm())
            {
                return;
            }
            m_owner.RestoreAppearance(null);
		}
    }
    #endregion
	
    public eEffectObject GetEffectObject(){
		return m_pAttrInfo!=null ? m_pAttrInfo.m_eEffectObject : eEffectObject.EFFECT_SELF;
	}
	
    public eSkillEffectType GetEffectType() {
		return (m_pAttrInfo!=null) ? m_pAttrInfo.m_eSkillEffectType : eSkillEffectType.Damage;
	}
	
    public eSkillGestureType GetSkillGesture() {
        return (m_pAttrInfo != null) ? m_pAttrInfo.m_eSkillGesture : eSkillGestureType.SingleTap;
    }

    public float GetEffectObjectClientParam()
    {
        return (m_pAttrInfo != null) ? m_pAttrInfo.m_eEffectObjectClientParam : 0.0f;
    }

	public bool IsPureCure()
	{
		return m_pAttrInfo!=null ? m_pAttrInfo.m_eSkillEffectType==eSkillEffectType.Cure: false;
	}
	public bool IsPureDamage()
	{
		return m_pAttrInfo!=null ? m_pAttrInfo.m_eSkillEffectType==eSkillEffectType.Damage: false;
	}
	public bool IsDoubleEdge()
	{
		return m_pAttrInfo!=null ? m_pAttrInfo.m_eSkillEffectType==eSkillEffectType.DoubleEdge: false;
	}
	
	/// <summary>
	/// True for both cure and double-edge skills, while IsPureCure excludes double edge.
	/// </summary>
	public bool IsCure()
	{
		return m_pAttrInfo!=null ? m_pAttrInfo.m_eSkillEffectType==eSkillEffectType.Cure || m_pAttrInfo.m_eSkillEffectType==eSkillEffectType.DoubleEdge: false;
	}
	
	/// <summary>
    /// 主角对象模型动作(客户端)
    /// </summary>
    public eEffectObjectClient GetEffectObjectClient()
	{
		return m_pAttrInfo!=null ? m_pAttrInfo.m_eEffectObjectClient : eEffectObjectClient.EFFECT_NONE;
	}
	
	/// <summary>
	/// Any client effect other than none or target centre counts as a path skill, which also
	/// selects the copy type in CreateCopy.
	/// </summary>
	public bool IsPathSkill()
	{
		if(GetEffectObjectClient()!=eEffectObjectClient.EFFECT_NONE && GetEffectObjectClient()!=eEffectObjectClient.EFFECT_TARGET_CENTER)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Only impact and effect classes count; these are the classes CreateBufSkill and
	/// CreateServerBufSkill accept.
	/// </summary>
	public bool IsBufSkill()
	{
		if(m_eClassType==eClassType.CS_IMPACT || m_eClassType==eClassType.CS_EFFECT)
		{
			return true;
		}
		
		return false;
	}
	
	public void ClearCoolDown()
	{
		m_skillStartTime = -86400.0f;
    }
    /// <summary>
    /// 检测技能是否对非目标需要转向
    /// </summary>
    public bool NeedTurn()
    {
        // True only for single-target kinds: enemy, host, pet or single friend.
        eEffectObject eSkillTargetType = GetEffectObject();
		if(eSkillTargetType==eEffectObject.EFFECT_ENEMY || eSkillTargetType==eEffectObject.EFFECT_HOST ||eSkillTargetType==eEffectObject.EFFECT_PET||eSkillTargetType==eEffectObject.EFFECT_SINGLE_FRIEND)
        {
            return true;
        }

        return false;
    }
	
	
	/// <summary>
	/// 检测一个目标是否在施放范围。
	/// </summary>
	/// <param name="pTarget">需要检测的目标</param>
	/// <param name="myPos">施放者位置</param>
	private bool IsTargetInAttackRange(IcRole pTarget, Vector3 myPos, float radius, float angle, Vector3 myForward, bool ignoreAngle)
	{
		// Distance is horizontal and measured to the target's edge: a target 5 away with radius 1
		// is at 4. Squared, 16 is within a 4.5 radius (20.25). Anything whose edge is within 1
		// unit always counts.
		if (m_pAttrInfo == null || m_owner == null || pTarget == null)
		{
			return false;
		}
		
		eSkillEffectType skillEffectType = m_pAttrInfo.m_eSkillEffectType;
        // Double-edge skills never count their own owner.
        if (skillEffectType == eSkillEffectType.DoubleEdge && pTarget == m_owner)
        {// 残余技能不能对施放这自己造成伤害
            return false;
        }

        // Angles are kept in (0, 360]: 0 or below means a full circle.
        if (angle <= 0)
        {
            angle = 360.0f;
        }
		
		if(angle > 360)
		{
			angle = 360;
		}
        float	halfAngle	=	angle/2;
		
		Vector3 tagPos = pTarget.GetPosition();
        Vector3 toTgt = tagPos - myPos;
        toTgt.y = 0.0f;
        float relative = toTgt.sqrMagnitude;
        float bslen = pTarget.GetBRadius();
		
        // When the caster stands inside the target's radius the distance is treated as 0.
        if(bslen * bslen >= relative)
		{			
			relative = 0.0f;
		}
		else
		{
			Vector3 targetPosMin = toTgt - toTgt.normalized * bslen;
			relative = targetPosMin.sqrMagnitude;
		}

		// 技能攻击范围
		float attackRange = radius*radius;
		
        if(relative < 1)
		{
			return true;
		}

		if (relative < attackRange)
		{
			if (ignoreAngle)
			{
				return true;
			}
			
			// The angle is measured from the forward vector to the flattened direction and
			// compared with half the cone.
			float fAngle = Vector3.Angle(myForward, toTgt);

			if (fAngle <= halfAngle)
			{
				return true;
			}
		}
		
		return false;
	}
	
	public bool IsTargetInAttackRange(IcRole pTarget, bool useParamForward, Vector3 paramForward)
	{
        if (pTarget == null)
        {
            return false;
        }

        if (m_pAttrInfo == null || m_owner == null)
        {
            return false;
        }

		// A self skill always reaches its owner.
		if(m_pAttrInfo.m_eEffectObject==eEffectObject.EFFECT_SELF && pTarget == m_owner)
        {
            return true;
        }

        eSkillEffectType skillEffectType = m_pAttrInfo.m_eSkillEffectType;
        Vector3 myForward = m_owner.GetForward();

        if(useParamForward){
            myForward = paramForward;
        }

        // Every call below passes ignoreAngle = true, so distance alone decides; the angle
        // adjustments only change the value handed along.
        float angle = GetAttackAngle(m_owner.IsControlledByAI());
        float radius = GetAttackRange();

        bool bFinded = false;
		
		// 暴风技能攻击范围为360度
		if (m_pAttrInfo.m_eEffectObject == eEffectObject.EFFECT_CENTER)
		{
			angle = 360.0f;
			
            bFinded = IsTargetInAttackRange(pTarget, m_owner.GetPosition(), radius, angle, myForward, true);

            return bFinded;
		}

        if (IsOtherEven((int)eOSC.OSC_FIXED_ATTACK_NO_CRITICAL_OR_DODGE))
		{
			angle = 360.0f;
			
            bFinded = IsTargetInAttackRange(pTarget, m_owner.GetPosition(), radius, angle, myForward, true);

            return bFinded;
		}
		
		// 飞行技能
		if(IsPathSkill())
		{
			if(GetEffectObjectClient() == eEffectObjectClient.EFFECT_MISSILE || GetEffectObjectClient() == eEffectObjectClient.EFFECT_NORMAL)
			{
				angle = 30.0f;
			}
		}

        bFinded = IsTargetInAttackRange(pTarget, m_owner.GetPosition(), radius, angle, myForward, true);

        return bFinded;
    }
	
    //////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// 获取技能目标
	/// </summary>
    public List<IcRole> CalcTargets()
    {
        // Uses the owner's own facing.
        return CalcTargets(false, Vector3.zero);
    }
	
    public List<IcRole> CalcTargets(bool useParamForward, Vector3 paramForward)
	{
		// Branch order matters; the first matching case returns: self, revive, centre, line,
		// host-and-pets, fixed flag, then the general cone search with path adjustments.
		m_skillTargets.Clear();
		
        List<IcRole> targets = null;
        if (m_pAttrInfo == null || m_owner == null)
        {
            return m_skillTargets;
        }

        // Self skills skip the range search entirely.
        if (m_pAttrInfo.m_eEffectObject == eEffectObject.EFFECT_SELF)
		{//对自己施放
            m_skillTargets.Add(m_owner);
            DrawTargets(m_skillTargets);
            return m_skillTargets;
        }

        Vector3 myForward = m_owner.GetForward();

        if(useParamForward){
            myForward = paramForward;
        }

        int attackCount = GetValidAttr((int)eBufferAttr.BUFFER_MAX_ATTACK_NUM);
        float angle = GetAttackAngle(m_owner.IsControlledByAI());
        float radius = GetAttackRange();
		
        if (IsOtherEven((int)eOSC.OSC_CURE_ATTACK)) //复活技能
		{
			// Revive targets are searched in the attack cone and capped at BUFFER_MAX_ATTACK_NUM.
			targets = CGameWorld.GetRoleManager().GetReviveTargetsInRange(m_owner.GetPosition(), 
                                                                      radius, angle, myForward, attackCount, m_owner);
			m_skillTargets.AddRange(targets);
            DrawTargets(m_skillTargets);
            return m_skillTargets; 
		}
		
		if (m_pAttrInfo.m_eEffectObject == eEffectObject.EFFECT_CENTER)//暴风
		{
            IcRole player = m_owner;
			angle = IcSkillConstant.SKILL_USE_ANGLE_360;
            attackCount = GetValidAttr((int)eBufferAttr.BUFFER_MAX_ATTACK_NUM);

            // Centre skills use the damage range, not the attack range, around the owner.
            float damageRange = GetDamageRange();
            if (IsDrawDebug())
            {
                IcDebugGizmos.DrawCircle(player.GetPosition(), damageRange, IcColorDB.blue, 1.0f, 1.0f);
            }

			targets = CGameWorld.GetRoleManager().GetTargetsInRange(player.GetPosition(),
                                                                    damageRange, IcSkillConstant.SKILL_USE_ANGLE_360, myForward, attackCount,
                                                                    m_pAttrInfo.m_eSkillEffectType, m_owner);
			
			m_skillTargets.AddRange(targets);

            return m_skillTargets;
		}
		
		if (m_pAttrInfo.m_eEffectObject == eEffectObject.EFFECT_LINE)//直线
		{
            // A rectangle is searched using both attack and damage range along the facing.
            targets = CGameWorld.GetRoleManager().GetTargetsInRectRange(m_owner.GetPosition(),
                                                                    GetAttackRange(), GetDamageRange(), myForward, attackCount,
                                                                    GetEffectType(), m_owner);
			
			m_skillTargets.AddRange(targets);
            return m_skillTargets;
		}
		
		if (m_pAttrInfo.m_eEffectObject == eEffectObject.EFFECT_HOSTANDPETS) //光环
		{
			targets	= m_owner.GetAllPets();
			// The owner is appended after the pets.
			targets.Add(m_owner);
			
			m_skillTargets.AddRange(targets);
            return m_skillTargets;
		}
		
		// This flag turns the search into a full circle at attack range.
		if(IsOtherEven((int)eOSC.OSC_FIXED_ATTACK_NO_CRITICAL_OR_DODGE))
		{
            IcRole player = m_owner;
            angle = IcSkillConstant.SKILL_USE_ANGLE_360;
            attackCount = GetValidAttr((int)eBufferAttr.BUFFER_MAX_ATTACK_NUM);
			
			targets = CGameWorld.GetRoleManager().GetTargetsInRange(player.GetPosition(),
                                                                    radius, IcSkillConstant.SKILL_USE_ANGLE_360, myForward, attackCount,
                                                                    m_pAttrInfo.m_eSkillEffectType, m_owner);
			
			m_skillTargets.AddRange(targets);

            return m_skillTargets;
		}
		
		int maxPathSkillsCount = 3;
        if (IsPathSkill())
		{
			// Missiles and normal projectiles take one target in a 30-degree cone; chase and
			// rotate skills are capped at the owner's sword count.
			if(GetEffectObjectClient() == eEffectObjectClient.EFFECT_MISSILE || GetEffectObjectClient() == eEffectObjectClient.EFFECT_NORMAL)
			{
				attackCount 	= 1;
				angle 			= 30.0f;
			}else if(GetEffectObjectClient() == eEffectObjectClient.EFFECT_LINEAR_CHASE || GetEffectObjectClient() == eEffectObjectClient.EFFECT_ROTATE_AROUND)
			{
				maxPathSkillsCount = m_owner.GetSwordsCount();
				if(attackCount > maxPathSkillsCount){
					attackCount = maxPathSkillsCount;
				}
			}
		}

		// Darts, throws and delayed scene skills take one primary target.
		if(GetEffectObjectClient() == eEffectObjectClient.EFFECT_TARGET_CENTER || GetEffectObjectClient()==eEffectObjectClient.EFFECT_THROW_AT || (GetEffectObject()==eEffectObject.EFFECT_SCENE && IsOtherEven((int)eOSC.OSC_DELAY)))
        {//飞镖
            attackCount = 1;
        }

        if (IsDrawDebug())
        {
            if (angle >= 360.0f)
            {
                IcDebugGizmos.DrawCircle(m_owner.GetPosition(), radius);
            }
            else
            {
                IcDebugGizmos.DrawArc(m_owner.GetPosition(), myForward, radius, angle);
            }
        }

        targets = CGameWorld.GetRoleManager().GetTargetsInRange(m_owner.GetPosition(),
                                                                radius, angle, myForward, attackCount,
                                                                m_pAttrInfo.m_eSkillEffectType, m_owner);
        
		// Pads with random repeats so each sword has a target: 3 swords and [A] give [A, A, A],
		// and [A, B] gives [A, B, A or B]. No targets leaves the list empty.
		if(GetEffectObjectClient() == eEffectObjectClient.EFFECT_LINEAR_CHASE || GetEffectObjectClient() == eEffectObjectClient.EFFECT_ROTATE_AROUND)
		{ // 直线追踪或旋转追踪保证目标数量和剩余飞镖数相等，可以重复（否则某个飞镖没有目标，人物无法移动）
			int i = 0;
			for (i=0; i < targets.Count && i< maxPathSkillsCount; ++i)
			{
				m_skillTargets.Add(targets[i]);
			}
			int validTargets = (int)m_skillTargets.Count;

			if (validTargets>0 && validTargets < maxPathSkillsCount)
			{
				for (i=validTargets; i < maxPathSkillsCount; ++i)
				{
					int index = UnityEngine.Random.Range(0, validTargets);
					m_skillTargets.Add(targets[index]);
				}
			}
        }
		else if(GetEffectObjectClient() == eEffectObjectClient.EFFECT_TARGET_CENTER || (GetEffectObject()==eEffectObject.EFFECT_SCENE && IsOtherEven((int)eOSC.OSC_DELAY)))
		{//飞镖
            // The first target found becomes the centre of a second, full-circle search at damage
            // range, which replaces the single target.
            if (targets.Count > 0 && targets[0] != null)
            {
                IcRole tgt = targets[0];
                angle = IcSkillConstant.SKILL_USE_ANGLE_360;
                float damageRange = GetDamageRange(); 
                attackCount = GetValidAttr((int)eBufferAttr.BUFFER_MAX_ATTACK_NUM);

                if (IsDrawDebug())
                {
                    IcDebugGizmos.DrawCircle(tgt.GetPosition(), damageRange, IcColorDB.blue, 1.0f, 1.0f);
                }

                targets = CGameWorld.GetRoleManager().GetTargetsInRange(tgt.GetPosition(),
                                                                        damageRange, angle, myForward, attackCount,
                                                                        m_pAttrInfo.m_eSkillEffectType, m_owner);
				m_skillTargets.AddRange(targets);
			}
        }
        else
        {
            m_skillTargets.AddRange(targets);
        }

        DrawTargets(m_skillTargets);
        return m_skillTargets;
	}
	
    /// <summary>
    /// 取得一个水平距离最近并满足技能攻击属性的敌人
    /// </summary>
    /// <returns></returns>
	public IcRole CalcTarget()
	{
        // Takes the first result; with OSC_SUPPORT a healer wins at once, otherwise a DPS beats a
        // non-DPS pick. [Tank, DPS, Healer] gives Healer and [Tank, DPS] gives DPS.
        List<IcRole> enemys = CalcTargets();
        if (enemys != null && enemys.Count > 0)
        {
            IcRole pEnemy = enemys[0];

            // 优先选择治疗和输出目标
            if (IsOtherEven((int)eOSC.OSC_SUPPORT))
            {
                for (int i = 0, count = enemys.Count; i < count; ++i)
                {
                    IcRole isResetTarget = enemys[i];
                    if (isResetTarget != null)
                    {
                        if (isResetTarget.GetFightPosition() == eFightPosition.Healer)
                        {
                            pEnemy = isResetTarget;
                            break;
                        }
                        else if(isResetTarget.GetFightPosition() == eFightPosition.DPS && pEnemy.GetFightPosition() != eFightPosition.DPS)
                        {
                            pEnemy = isResetTarget;
                        }
                    }
                }
            }
            return pEnemy;
        }
        return null;
	}

    public List<IcRole> CalcLinkTargets(bool useParamForward, Vector3 paramForward)
    {
		// Chains through targets. The first comes from the attack cone; each hop searches damage
		// range around the last added role and picks the first not yet in the list.
		m_skillTargets.Clear();
		
        List<IcRole> targets = null;
        if (m_pAttrInfo == null || m_owner == null)
        {
            return m_skillTargets;
        }
		
        Vector3 myForward = m_owner.GetForward();
        if(useParamForward){
            myForward = paramForward;
        }

        int attackCount = GetValidAttr((int)eBufferAttr.BUFFER_MAX_ATTACK_NUM);
        float angle = GetAttackAngle(m_owner.IsControlledByAI());

        IcRole player = m_owner;
        attackCount = GetValidAttr((int)eBufferAttr.BUFFER_MAX_ATTACK_NUM);
        float attackRange = GetAttackRange();
        float damageRange = GetDamageRange();

        if (IsDrawDebug())
        {
            IcDebugGizmos.DrawCircle(player.GetPosition(), attackRange, IcColorDB.blue, 1.0f, 1.0f);
        }

        targets = CGameWorld.GetRoleManager().GetTargetsInRange(player.GetPosition(),
                                                                attackRange, angle, myForward, attackCount,
                                                                m_pAttrInfo.m_eSkillEffectType, m_owner);

        if(targets != null && targets.Count > 0)
        {
            IcRole mainTarget = targets[0];

            m_skillTargets.Add(mainTarget);

            // Up to attackCount hops follow the first target, so 3 allows 4 entries. The chain
            // stops early when a hop finds nothing new.
            for(int i = 0; i < attackCount; ++i)
            {
                targets = CGameWorld.GetRoleManager().GetTargetsInRange(mainTarget.GetPosition(),
                                                                        damageRange, IcSkillConstant.SKILL_USE_ANGLE_360, myForward, attackCount,
                                                                        m_pAttrInfo.m_eSkillEffectType, m_owner);

                if (targets == null || targets.Count == 0)
                {
                    break;
                }

                mainTarget = null;
                for(int j = 0; j < targets.Count; ++j)
                {
                    IcRole target = targets[j];
                    if (!m_skillTargets.Contains(target))
                    {
                        mainTarget = target;
                        m_skillTargets.Add(mainTarget);
                        break;
                    }
                }

                if (mainTarget == null)
                {
                    break;
                }
            }
        }

        DrawTargets(m_skillTargets);
        return m_skillTargets;
    }
	
    /// <summary>
    /// Debug marker: the first target is drawn red and the rest brown.
    /// </summary>
    protected void DrawTargets(List<IcRole> targets)
    {
        if (IsDrawDebug())
        {
            for (int i = 0; i < targets.Count; ++i)
            {
                IcRole player = targets[i];
                if (player != null)
                {
                    Color c = IcColorDB.brown;
                    if (i == 0)
                    {
                        c = IcColorDB.red;
                    }
                    IcDebugGizmos.DrawCircle(player.GetPosition(), 1.0f, c, 0.5f, 2.0f);
                }
            }
        }
    }

    protected bool IsDrawDebug()
    {
        return CGameWorld.GetDebugGizmos().m_drawSkill;
    }
	
	/// <summary>
	/// Takes a pooled instance from the skill manager, gives it a new id, copies configuration,
	/// takes this owner and reloads the level table, which also re-runs UpdateValues on the owner.
	/// </summary>
	public CBaseSkill CreateCopy()
	{
		CBaseSkill skillCopy = CGameWorld.GetSkillManager().GetNewSkill(m_eClassType, IsPathSkill());
		if (skillCopy != null)
        {
            skillCopy.m_oId = CGameWorld.GetApp().CreateId();
			skillCopy.Copy(this);
			skillCopy.SetHost(m_owner);
			skillCopy.LevelUpToMon(skillCopy.m_iLevel);
		}
		return skillCopy;
	}
	
	/// <summary>
	/// A plain CBaseSkill with id 0. LevelUpToMon rejects a level below the copied one, leaving the
	/// copy at the copied level.
	/// </summary>
	public CBaseSkill CreateTmpCopy(int skillLvl)
	{
		CBaseSkill skillCopy = new CBaseSkill();
		skillCopy.Copy(this);
		skillCopy.SetHost(m_owner);
		skillCopy.LevelUpToMon(skillLvl);
		return skillCopy;
	}
	
	/// <summary>
	/// Returns null for classes other than impact and effect; the copy belongs to the given role.
	/// </summary>
	public IcSkillBufServer CreateServerBufSkill(IcRole role)
	{
		IcSkillBufServer pSkillCopy = null;

		if(m_eClassType==eClassType.CS_IMPACT
			||m_eClassType==eClassType.CS_EFFECT )
		{
			pSkillCopy = new IcSkillBufServer();
            if (pSkillCopy != null)
            {//技能拷贝服务端
                pSkillCopy.Copy(this);
				pSkillCopy.SetHost(role);
                pSkillCopy.LevelUpToMon(pSkillCopy.m_iLevel);
            }
        }
		
		return pSkillCopy;
    }
	
	public IcSkillBuf CreateBufSkill()
	{
		IcSkillBuf pSkillCopy = null;

		if(m_eClassType==eClassType.CS_IMPACT
			||m_eClassType==eClassType.CS_EFFECT )
		{
			pSkillCopy = new IcSkillBuf();
            if (pSkillCopy != null)
            {
                pSkillCopy.Copy(this);
                pSkillCopy.SetHost(m_owner);
                pSkillCopy.LevelUpToMon(pSkillCopy.m_iLevel);
            }
        }
		
		return pSkillCopy;
	}
	
	/// <summary>
	/// Only effect-class skills produce a scene copy; other classes return null.
	/// </summary>
	public IcSkillScene CreateSceneSkill()
	{
		IcSkillScene pSkillCopy = null;

		if(m_eClassType==eClassType.CS_EFFECT )
		{
			pSkillCopy = new IcSkillScene();
            if (pSkillCopy != null)
            {
                pSkillCopy.Copy(this);
                pSkillCopy.SetHost(m_owner);
                pSkillCopy.LevelUpToMon(pSkillCopy.m_iLevel);
            }
        }

		return pSkillCopy;
	}

    public virtual void Delete()
    {
        m_bDelete = true;
    }

    public bool IsDelete()
    {
        return m_bDelete;
    }
	#region FollowOwnerEffect
	/// <summary>
	/// Removes through the owner when there is one, otherwise through the global effect manager,
	/// then resets the id so a repeat call does nothing.
	/// </summary>
	public void RemoveFollowOwnerEffect()
	{
		if(m_followOwnerEffectId>0)
		{
			if(m_owner!=null)
			{
				m_owner.RemoveEffect(m_followOwnerEffectId);
			}
			else
			{
				CGameWorld.GetEffectManager().RemoveEffect(m_followOwnerEffectId);
			}
			m_followOwnerEffectId = 0;
		}
	}
	#endregion

	/// <summary>
    /// 技能初始化
    /// </summary>
	public virtual void Init()
	{
	}
	
	/// <summary>
	/// 技能清除
	/// </summary>
	public virtual void Clear()
	{
	}
	
	/// <summary>
	/// 技能更新
	/// </summary>
	public virtual void Update()
	{
	}

    /// <summary>
    /// Replaces the cache; null roles are skipped and a null list just clears it.
    /// </summary>
    public void CacheTargets(List<IcRole> roles)
    {
        mTargetIds.Clear();
        if (roles == null)
        {
            return;
        }
        foreach(var role in roles)
        {
            if (role != null)
            {
                mTargetIds.Add(role.GetId());
            }
        }
    }
    public void CacheTarget(IcRole role)
    {
        mTargetIds.Clear();
        if (role == null)
        {
            return;
        }
        mTargetIds.Add(role.GetId());
    }
    /// <summary>
    /// Fight data takes priority even when it returns no target. Otherwise the first cached id is
    /// looked up, and roles that no longer exist give null.
    /// </summary>
    public IcRole GetCachedTarget()
    {
        if (mFightData != null)
        {
            return mFightData.GetTarget();
        }
        else if(mTargetIds.Count > 0)
        {
            var role = CGameWorld.GetRoleManager().GetRole(mTargetIds[0]);
            if (role != null)
            {
                return role;
            }
        }
        return null;
    }
    /// <summary>
    /// The id path builds a new list on each call and drops roles that can no longer be found.
    /// </summary>
    public List<IcRole> GetCachedTargets()
    {
        if (mFightData != null)
        {
            return mFightData.GetTargets();
        }
        else
        {
            var targets = new List<IcRole>();
            foreach(var id in mTargetIds)
            {
                var role = CGameWorld.GetRoleManager().GetRole(id);
                if (role != null)
                {
                    targets.Add(role);
                }
            }
            return targets;
        }
    }

    public IcRole GetCaster()
    {
        IcRole caster = null;
        if (mCasterId != 0)
        {
            caster = CGameWorld.GetRoleManager().GetRole(mCasterId);
        }
        return caster;
    }

    public bool IsExtSkill()
    {
        return (m_pInfoExt != null);
    }

    /// <summary>
    /// Only null converts to false, which lets code use checks such as !pSrc.
    /// </summary>
    public static implicit operator bool(CBaseSkill skill)
    {
        if (skill == null)
        {
            return false;
        }
        return true;
    }
}
