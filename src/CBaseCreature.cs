/*
 * Models a game creature on the client: a fixed table of 52 integer attributes with a parallel
 * table of temporary bonuses, a bitmask of combat states, skills, buffs, pets, items, equipped
 * gems and helper servants. Server packets fill it through the Read* methods, which must consume
 * fields in exact wire order. Static data comes from an IcRoleInfo template through Init, and most
 * getters fall back to defaults when no template is set. Derived stats come from CountAttr, while
 * gem, servant and buff bonuses go into the temporary table, so a recount leaves those bonuses in
 * place. HP is kept in a string alongside the attribute table, and every HP read and write goes
 * through it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Also acts as a hero slot entry through IcSlotObject, and has an implicit bool conversion so `if
/// (!creature)` works as a null check.
/// </summary>
public class CBaseCreature : IcBaseEntity, IcSlotObject
{
	public long m_iId;

	protected int m_iTypeId;

	public int m_iBornTypeId;

	protected ERoleType m_PlayerType;

	public int m_iDataId;

	public int m_iHandleId;

	/// <summary>
	/// Base attribute values, indexed by the CRoleDefine.ATTR_* constants. The copy routines move
	/// 208 bytes, which is exactly these 52 ints at 4 bytes each, so the length must stay 52.
	/// </summary>
	protected int[] m_attr = new int[52];

	/// <summary>
	/// Temporary bonuses in the same index space as m_attr. GetValidAttr adds the two tables, so
	/// gems, helper servants and buffs can be removed later without touching the base values.
	/// </summary>
	protected int[] m_tmpAttr = new int[52];

	/// <summary>
	/// Bitmask of combat states. IsAttackState, IsMoveState and IsSkillState test it against fixed
	/// masks, and ReadSeeInfo and ReadChatInfo overwrite it with a whole server value.
	/// </summary>
	protected long m_StateAttr;

	/// <summary>
	/// Holds HP as text. GetAttr returns this parsed value for the HP index, not the m_attr slot,
	/// so the two must be updated together, as SetAttr, AddAttr and the copy routines do.
	/// </summary>
	protected string m_hpStr = "0";

	protected string m_name;

	public int m_iMapId;

	public Vector3 m_initPosition = Vector3.zero;

	public Vector3 m_cachedPosition = Vector3.zero;

	public Quaternion m_initRotation = Quaternion.identity;

	public int m_serverPositionX;

	public int m_serverPositionZ;

	/// <summary>
	/// Derived from the grid coordinates above by the scene manager. ReadSeeInfo sets both
	/// together, but ReadSnapShot updates only the grid coordinates.
	/// </summary>
	public Vector3 m_serverPosition = Vector3.zero;

	public int m_serverDestinationEndX;

	public int m_serverDestinationEndZ;

	public Vector3 m_serverDestinationEnd = Vector3.zero;

	/// <summary>
	/// Set by ReadSnapShot when the server destination differs from the previous one, so movement
	/// code can see that a new target arrived.
	/// </summary>
	protected bool m_bDestinationInit;

	protected IcRoleShowData m_roleShowData;

	protected IcRoleShowData m_modelShowData;

	protected string m_footStep;

	/// <summary>
	/// Multiplier shared by the speed, turn and attack-speed getters, so changing it scales all of
	/// them together.
	/// </summary>
	public float m_roleSpeedRate = 1f;

	/// <summary>
	/// Skills the creature uses in combat. They are filled from template copies in InitRoleSkill or
	/// from the learned born skills, and ChangeFightAttr rescales their levels.
	/// </summary>
	public List<CBaseSkill> m_oUseSkill = new List<CBaseSkill>();

	public List<stHpTriggerSkillInfo> m_pHpTriggerSkill = new List<stHpTriggerSkillInfo>();

	protected CBaseSkill m_pDeadSkill;

	protected CBaseSkill m_pReactSkill;

	protected CBaseSkill m_pImpactSkill;

	protected CIsContainer m_pBackPack;

	protected CIsEquipmentBox m_pEquipment;

	protected CSkillContainer m_pSkillpack;

	protected bool m_bAlreadyDead;

	public bool m_bServerDead;

	public bool m_bIsClientSummonRole;

	public long m_serverSummonRoleId;

	private List<IcRole> m_pets = new List<IcRole>();

	public int m_iGuildId;

	public int m_iEnemyGuildId;

	private string mGuildName;

	public int LookFightingCapacity;

	protected bool m_bControlledByAI;

	protected bool m_bLastControlledByAI;

	protected bool m_bAIInDrama;

	public float m_extraSpeed;

	public IcTeam m_team;

	/// <summary>
	/// Host that this creature helps. It is set by ChangeHelpServant and checked by LevelUp, which
	/// re-applies this creature's contribution to the host.
	/// </summary>
	public CBaseCreature m_pHoster;

	/// <summary>
	/// Defaults to -1 and is replaced by the server value in ReadServantAddInfo.
	/// </summary>
	public int m_iZhenIndex = -1;

	/// <summary>
	/// Pending HP changes that TryShowDamage replays on top of current HP to predict the shown
	/// value.
	/// </summary>
	protected List<IcHpEvent> m_hpEvents = new List<IcHpEvent>();

	public bool m_bSyncByBeginSee;

	public CBaseCreature m_killedBy;

	/// <summary>
	/// Effect skills keyed by int. RemoveEffectGroup scans both this dictionary and
	/// m_effectListNew.
	/// </summary>
	protected Dictionary<int, CBaseSkill> m_effectList = new Dictionary<int, CBaseSkill>();

	protected Dictionary<int, CBaseSkill> m_effectListNew = new Dictionary<int, CBaseSkill>();
    protected IcRoleInfo m_roleInfo;

	public int m_iVipLvl;

	/// <summary>
	/// Sent by the server as a signed byte. IsYuanZheng is true when this is zero or below.
	/// </summary>
	public sbyte m_iYzHpPercentage;

	public sbyte m_iZhuHunFail;

	public int m_iJunXianId;

	public int m_iChengHaoId;

	/// <summary>
	/// Created lazily by the gemInfo property, with one entry per equipment part.
	/// </summary>
	private Dictionary<EEquipPart, EquipPartGemInfo> m_gemInfo;

	/// <summary>
	/// Set after the first ReadServantGemSlotInfo, so later gem packets do not add gem bonuses a
	/// second time.
	/// </summary>
	private bool hasInitGemInfo;

	/// <summary>
	/// Slot index as a helper servant. ChangeHelpServant accepts only 0 to 2, and LevelUp treats
	/// any value of 0 or more as helping.
	/// </summary>
	public int m_iHelpIndex = -1;

	/// <summary>
	/// Bitmask tested and changed through IsDayState and SetDayState. It starts as -1, which has
	/// every bit set.
	/// </summary>
	public int m_iDayState = -1;

	public int m_iMonterIndex = -1;

    public CBaseCreature()
    {
    }

	public string IconSprite
	{
		get
		{
			return m_roleInfo.IconSprite;
		}
	}

	public string Text
	{
		get
		{
			return string.Empty;
		}
	}

	public eSlotType Type
	{
		get
		{
			return eSlotType.Hero;
		}
	}

    public long GetId()
	{
		return m_iId;
	}

	public void SetId(long id)
	{
		m_iId = id;
	}

	/// <summary>
	/// Reads the attribute at idx, except HP, which is parsed from m_hpStr. An index outside 0 to
	/// 51 throws from the array access.
	/// </summary>
	public int GetAttr(int idx)
	{
		int result = m_attr[idx];
		if (idx == CRoleDefine.ATTR_HP)
		{
			result = CUtil.ParseInt(m_hpStr);
		}
		return result;
	}

	/// <summary>
	/// Writes the slot and, for HP, the text copy as well, so GetAttr returns the new value.
	/// </summary>
	public void SetAttr(int idx, int value)
	{
		m_attr[idx] = value;
		if (idx == CRoleDefine.ATTR_HP)
		{
			m_hpStr = value.ToString();
		}
	}

	/// <summary>
	/// For HP, the new text is computed from the old text value (read before it is changed) plus
	/// add. Example: HP text "100" with add -30 yields "70", while the array slot also moves by
	/// -30.
	/// </summary>
	public void AddAttr(int idx, int add)
	{
		m_attr[idx] += add;
		if (idx == CRoleDefine.ATTR_HP)
		{
			int hp = GetAttr(idx);
			hp += add;
			m_hpStr = hp.ToString();
		}
	}

	public int GetTmpAttr(int idx)
	{
		return m_tmpAttr[idx];
	}

	public void SetTmpAttr(int idx, int value)
	{
		m_tmpAttr[idx] = value;
	}

	public void AddTmpAttr(int idx, int add)
	{
		m_tmpAttr[idx] += add;
	}

	/// <summary>
	/// The effective value used by most game logic: base plus temporary bonus. Example: base max HP
	/// 1000 with a gem bonus of 200 gives 1200.
	/// </summary>
	public int GetValidAttr(int attr)
	{
		return GetAttr(attr) + m_tmpAttr[attr];
	}

	/// <summary>
	/// Treats the attribute as a bit field and reports whether any bit in v is set. A zero
	/// attribute always gives false.
	/// </summary>
	public bool IsAttr(int index, int v)
	{
		int attr = GetAttr(index);
		if (attr == 0)
		{
			return false;
		}
		return (v & attr) != 0;
	}

	public bool IsTmpAttr(int index, int v)
	{
		int tmpAttr = GetTmpAttr(index);
		if (tmpAttr == 0)
		{
			return false;
		}
		return (v & tmpAttr) != 0;
	}

	public bool IsStateAttr(long v)
	{
		long bits = v & m_StateAttr;
		return bits != 0;
	}

	/// <summary>
	/// Sets the bits of v when bAdd is true and clears them otherwise. Example: state 0b1010 with v
	/// 0b0010 and bAdd false gives 0b1000.
	/// </summary>
	public void SetStateAttr(long v, bool bAdd)
	{
		if (bAdd)
		{
			m_StateAttr |= v;
		}
		else
		{
			v = ~v;
			m_StateAttr &= v;
		}
	}

	public void SetStateAttr(long v)
	{
		m_StateAttr = v;
	}

	public void ClearStateAttr()
	{
		m_StateAttr = 0L;
	}

	public long GetStateAttr()
	{
		return m_StateAttr;
	}

	/// <summary>
	/// Predicts the outcome of AddHp without changing anything. It returns 0 when a loss would take
	/// HP to zero or below, 1 when a gain would reach effective max HP, and 2 otherwise. num of
	/// zero takes the gain branch. Example: HP 50, max 100, num -60 gives 0, and num +60 gives 1.
	/// </summary>
	public int TryAddHp(int num)
	{
		int hp = GetAttr(CRoleDefine.ATTR_HP) + num;
		if (num < 0)
		{
			if (hp <= 0)
			{
				return 0;
			}
		}
		else if (hp >= GetValidAttr(CRoleDefine.ATTR_MAX_HP))
		{
			return 1;
		}
		return 2;
	}

	/// <summary>
	/// Applies the change, then clamps the result into 0..effective max HP. The return code matches
	/// TryAddHp: 0 means dead, 1 means full, 2 means in between.
	/// </summary>
	public int AddHp(int num)
	{
		AddAttr(CRoleDefine.ATTR_HP, num);
		int hp = GetAttr(CRoleDefine.ATTR_HP);
		if (num < 0)
		{
			if (hp <= 0)
			{
				SetAttr(CRoleDefine.ATTR_HP, 0);
				return 0;
			}
		}
		else if (hp >= GetValidAttr(CRoleDefine.ATTR_MAX_HP))
		{
			SetAttr(CRoleDefine.ATTR_HP, GetValidAttr(CRoleDefine.ATTR_MAX_HP));
			return 1;
		}
		return 2;
	}

	/// <summary>
	/// Levels are capped at 90. The check is made before adding, so an iAddlvl above 1 from level
	/// 89 can go past 90.
	/// </summary>
	public virtual bool LevelUp(int iAddlvl = 1)
	{
		if (GetAttr(CRoleDefine.ATTR_LEVEL_BASE) >= 90)
		{
			return false;
		}
		AddAttr(CRoleDefine.ATTR_LEVEL_BASE, iAddlvl);
		// A helping servant's stats are already added to its host's temporary bonuses. The old
		// contribution is removed before recounting and the new one added after, otherwise the
		// host would keep bonuses based on the old level.
		if (m_pHoster != null && m_iHelpIndex >= 0)
		{
			m_pHoster.AttachOrDetachServant(false, this);
			CountAttr();
			m_pHoster.AttachOrDetachServant(true, this);
		}
		else
		{
			CountAttr();
		}
		SetAttr(CRoleDefine.ATTR_EXP_BASE, 0);
		// Flags the UI level-up notice only for the main role's born servant.
		if (m_iDataId == CGameWorld.MainRole().m_iBornServantDataId)
		{
			IcCommonUIManager.Instance.IsRoleLevelUp = true;
		}
		return true;
	}

	/// <summary>
	/// Rebuilds the counted attributes from tables. It returns with nothing changed unless metier
	/// is 1 to 3 and level is 1 to 90. It finishes by setting HP to full effective max HP, so any
	/// call restores HP.
	/// </summary>
	public void CountAttr()
	{
		int metierIndex = GetAttr(CRoleDefine.ATTR_METIER_BASE) - 1;
		if (metierIndex < 0 || metierIndex >= 3)
		{
			return;
		}
		int levelIndex = GetAttr(CRoleDefine.ATTR_LEVEL_BASE) - 1;
		if (levelIndex < 0 || levelIndex >= 90)
		{
			return;
		}
		int star = GetAttr(CRoleDefine.ATTR_START_LVL);
		if (star < 0)
		{
			star = 0;
		}
		// Star scaling as a percentage. Example: 0 stars gives 100; 2 stars gives 100 + 5*2*10 =
		// 200, which doubles the level stats.
		int starRate = 100 + (star + 3) * star * 10;
		float qualityAddCoef = CRoleManager.GetQualityAddCoef(GetAttr(CRoleDefine.ATTR_QUALITY_LVL));
		int hiddenCoefficient = GetHiddenCoefficient();
		for (int i = 0; i < 7; i++)
		{
			SetAttr(CRoleDefine.g_iCountAttrIndex[i], CRoleManager.g_LevelAttr[metierIndex][levelIndex][i] * starRate / 100);
			// The quality bonus always scales row 29 of the metier's level table, whatever the
			// current level, using the coefficient as a percentage.
			AddAttr(CRoleDefine.g_iCountAttrIndex[i], (int)(CRoleManager.g_LevelAttr[metierIndex][29][i] * qualityAddCoef / 100f));
			if (hiddenCoefficient != 100)
			{
				// A hidden coefficient of 100 is neutral. Example: with 120, a stat of 500 gains
				// 500*20/100 = 100.
				AddAttr(CRoleDefine.g_iCountAttrIndex[i], GetAttr(CRoleDefine.g_iCountAttrIndex[i]) * (hiddenCoefficient - 100) / 100);
			}
		}
		// Max damage is copied from min damage after the loop, so the zhu hun bonus below adds to
		// both from the same base.
		SetAttr(CRoleDefine.ATTR_FINAL_DAMAGE_MAX, GetAttr(CRoleDefine.ATTR_FINAL_DAMAGE_MIN));
		int eleAtt = 0;
		int fireFastness = 0;
		int iceFastness = 0;
		int duFastness = 0;
		int leiFastness = 0;
		int favorLvl = GetAttr(CRoleDefine.ATTR_FAVOR_LVL);
		if (favorLvl > 0)
		{
			stAffect favorAffect = CGameWorld.GetAffectManger().GetFavorAffect(metierIndex + 1, favorLvl);
			stAffect prevFavorAffect = new stAffect();
			if (favorLvl > 1)
			{
				prevFavorAffect = CGameWorld.GetAffectManger().GetFavorAffect(metierIndex + 1, favorLvl - 1);
			}
			// prevFavorAffect is only looked up, never added. It just has to exist for the current
			// favor level's bonus to apply.
			if (favorAffect != null && prevFavorAffect != null)
			{
				eleAtt += favorAffect.iEleAtt;
				fireFastness += favorAffect.iFireFastness;
				iceFastness += favorAffect.iIceFastness;
				duFastness += favorAffect.iDuFastness;
				leiFastness += favorAffect.iLeiFastness;
			}
		}
		int zhuHun = GetAttr(CRoleDefine.ATTR_ZHUHUN);
		if (zhuHun > 0)
		{
			stAffect zhuHunAffect = CGameWorld.GetAffectManger().GetZhuHunAffect(metierIndex + 1, zhuHun);
			if (zhuHunAffect != null)
			{
				AddAttr(CRoleDefine.ATTR_FINAL_DAMAGE_MIN, zhuHunAffect.iAttackAugm);
				AddAttr(CRoleDefine.ATTR_FINAL_DAMAGE_MAX, zhuHunAffect.iAttackAugm);
				AddAttr(CRoleDefine.ATTR_RECOVERY, zhuHunAffect.iDefAugm);
				AddAttr(CRoleDefine.ATTR_MAGIC_RECOVERY, zhuHunAffect.iMagicDefen);
				AddAttr(CRoleDefine.ATTR_MAX_HP, zhuHunAffect.iHpAugm);
			}
		}
		// Elemental attack goes only into the slot for the creature's attack element. An index of
		// 0 from GetEleAttIndex means no slot, and the accumulated value is dropped.
		int attackElement = GetAttr(CRoleDefine.ATTR_ATTACK_ELEMENT);
		int eleAttIndex = CRoleDefine.GetEleAttIndex(attackElement);
		if (eleAttIndex != 0)
		{
			SetAttr(eleAttIndex, eleAtt);
		}
		SetAttr(CRoleDefine.ATTR_FIRE_FASTNESS, fireFastness);
		SetAttr(CRoleDefine.ATTR_ICE_FASTNESS, iceFastness);
		SetAttr(CRoleDefine.ATTR_DU_FASTNESS, duFastness);
		SetAttr(CRoleDefine.ATTR_LEI_FASTNESS, leiFastness);
		SetAttr(CRoleDefine.ATTR_HP, GetValidAttr(CRoleDefine.ATTR_MAX_HP));
	}

	/// <summary>
	/// Scales the counted stats, max damage and max HP in both tables by iMultiple, with every
	/// product truncated to int. Skill levels are scaled too, with a minimum of 1, and are
	/// re-learned at the new level.
	/// </summary>
	public void ChangeFightAttr(float iMultiple)
	{
		for (int i = 0; i < 7; i++)
		{
			SetAttr(CRoleDefine.g_iCountAttrIndex[i], (int)((float)GetAttr(CRoleDefine.g_iCountAttrIndex[i]) * iMultiple));
			SetTmpAttr(CRoleDefine.g_iCountAttrIndex[i], (int)((float)GetTmpAttr(CRoleDefine.g_iCountAttrIndex[i]) * iMultiple));
		}
		// Max damage is rebuilt from min damage times the multiplier, not from its own previous
		// value.
		SetAttr(CRoleDefine.ATTR_FINAL_DAMAGE_MAX, (int)((float)GetAttr(CRoleDefine.ATTR_FINAL_DAMAGE_MIN) * iMultiple));
		SetTmpAttr(CRoleDefine.ATTR_FINAL_DAMAGE_MAX, (int)((float)GetTmpAttr(CRoleDefine.ATTR_FINAL_DAMAGE_MIN) * iMultiple));
		SetAttr(CRoleDefine.ATTR_MAX_HP, (int)((float)GetAttr(CRoleDefine.ATTR_MAX_HP) * iMultiple));
		SetTmpAttr(CRoleDefine.ATTR_MAX_HP, (int)((float)GetTmpAttr(CRoleDefine.ATTR_MAX_HP) * iMultiple));
		// HP is refilled to at least 100, even when effective max HP is lower.
		SetAttr(CRoleDefine.ATTR_HP, Mathf.Max(100, GetValidAttr(CRoleDefine.ATTR_MAX_HP)));
		CBaseSkill cBaseSkill = null;
		for (int j = 0; j < m_oUseSkill.Count; j++)
		{
			cBaseSkill = m_oUseSkill[j];
			if (cBaseSkill != null)
			{
				cBaseSkill.m_iLevel = Mathf.Max((int)((float)cBaseSkill.m_iLevel * iMultiple), 1);
				LearnSkill(cBaseSkill.m_iTypeId, cBaseSkill.m_iLevel);
			}
		}
		IcServant icServant = this as IcServant;
		if (icServant != null)
		{
			icServant.SortActiveSkill();
		}
	}

	public void ShowChngeLog()
	{
	}

	/// <summary>
	/// Returns magic defence for metier 3 and physical defence for metiers 1 and 2. Any other
	/// metier gives 0.
	/// </summary>
	public int GetDefine()
	{
		int metier = GetAttr(CRoleDefine.ATTR_METIER_BASE);
		if (metier <= 0 || metier >= 4)
		{
			return 0;
		}
		if (3 == metier)
		{
			return GetValidAttr(CRoleDefine.ATTR_MAGIC_RECOVERY);
		}
		return GetValidAttr(CRoleDefine.ATTR_RECOVERY);
	}

	public string GetName()
	{
		return m_name;
	}

	public string Name
	{
		get
		{
			return m_name;
		}
	}

	public string QualityName
	{
		get
		{
			// Wraps the name in colour markup tags for rich-text labels.
			return string.Format("[00ffff]{0}[-]", m_name);
		}
	}

	public string BracketsName
	{
		get
		{
			return string.Format("[00ffff][{0}][-]", m_name);
		}
	}

	/// <summary>
	/// Also refreshes the head-up name when this creature is an IcRole with a HUD attached.
	/// </summary>
	public void SetName(string name)
	{
		m_name = name;
		IcRole icRole = this as IcRole;
		if (icRole != null && icRole.m_hud != null)
		{
			icRole.m_hud.ResetName();
		}
	}

	public string GetLogName()
	{
		return GetName();
	}

	/// <summary>
	/// Current HP as a whole percentage of effective max HP, truncated. Example: 250 of 1000 gives
	/// 25. A max of 0 or below gives 100.
	/// </summary>
	public int GetHpRate()
	{
		float rate = 100f;
		int validAttr = GetValidAttr(CRoleDefine.ATTR_MAX_HP);
		if (validAttr > 0)
		{
			rate = (float)GetAttr(CRoleDefine.ATTR_HP) / (float)validAttr * 100f;
		}
		return (int)rate;
	}

	public bool IsDeadSkill(int skillId)
	{
		return m_pDeadSkill != null && m_pDeadSkill.m_iTypeId == skillId;
	}

	/// <summary>
	/// Checks the template's three ordinary, three active and three passive skill slots. Ids below
	/// 1 never match.
	/// </summary>
	public bool IsServantSkill(int iId)
	{
		if (iId < 1)
		{
			return false;
		}
		for (int i = 0; i < 3; i++)
		{
			if (iId == GetOrdinarySkill(i) || iId == GetActiveSkill(i) || iId == GetPassiveSkill(i))
			{
				return true;
			}
		}
		return false;
	}

	public bool IsOrdinarySkill(int iSkillId)
	{
		for (int i = 0; i < 3; i++)
		{
			if (GetOrdinarySkill(i) != 0 && iSkillId == GetOrdinarySkill(i))
			{
				return true;
			}
		}
		return false;
	}

	public bool IsPassiveSkill(int iSkillId)
	{
		for (int i = 0; i < 3; i++)
		{
			if (GetPassiveSkill(i) != 0 && iSkillId == GetPassiveSkill(i))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the active slot 0 to 2 holding iSkillId, or -1. Empty slots with id 0 never match.
	/// </summary>
	public int GetActiveSkillIndex(int iSkillId)
	{
		for (int i = 0; i < 3; i++)
		{
			if (GetActiveSkill(i) != 0 && iSkillId == GetActiveSkill(i))
			{
				return i;
			}
		}
		return -1;
	}

	public void ClearAllSkill()
	{
		if (m_pSkillpack != null)
		{
			m_pSkillpack.Clear();
		}
		m_oUseSkill.Clear();
	}

	public CBaseSkill FindSkill(int id)
	{
		if (m_pSkillpack != null)
		{
			return m_pSkillpack.FindSkill(id);
		}
		return null;
	}

	/// <summary>
	/// Returns the skill template only when the creature's level meets the requirement, the metier
	/// matches (metier 0 accepts any), and any prerequisite skill is already learned. Otherwise it
	/// returns null.
	/// </summary>
	public CBaseSkill TryLearnSkill(int iId)
	{
		CBaseSkill cBaseSkill = CGameWorld.GetSkillManager().FindSkill(iId);
		if (cBaseSkill == null)
		{
			return null;
		}
		if (GetAttr(CRoleDefine.ATTR_LEVEL_BASE) < cBaseSkill.m_pAttrInfo.GetLevelInfo(1, 0))
		{
			return null;
		}
		if (cBaseSkill.m_pAttrInfo.m_iMetier != 0 && cBaseSkill.m_pAttrInfo.m_iMetier != GetAttr(CRoleDefine.ATTR_METIER_BASE))
		{
			return null;
		}
		int iQianTiSkillId = cBaseSkill.m_pAttrInfo.m_iQianTiSkillId;
		return (iQianTiSkillId == 0 || FindSkill(iQianTiSkillId) != null) ? cBaseSkill : null;
	}

	public IcAnimatorStateInfo GetAnimatorStateInfo(eAnimatorState eState)
	{
		if (m_roleInfo != null)
		{
			return m_roleInfo.GetAnimatorStateInfo(eState);
		}
		return null;
	}

	/// <summary>
	/// Re-initialises from the source's template, then copies its handle, state bits, both
	/// attribute tables and its name over the template values.
	/// </summary>
	public bool CopyRole(CBaseCreature pTmp)
	{
		if (!pTmp)
		{
			return false;
		}
		if (!Init(pTmp.GetRoleInfo()))
		{
			return false;
		}
		m_iHandleId = pTmp.m_iHandleId;
		m_StateAttr = pTmp.m_StateAttr;
		CopyAttr(pTmp);
		m_name = pTmp.GetName();
		return true;
	}

	/// <summary>
	/// Switches to another template but keeps race, born type id, name and player type across Init,
	/// which would otherwise overwrite them.
	/// </summary>
	public bool CopyChangeRole(IcRoleInfo pTmp)
	{
		if (!pTmp)
		{
			return false;
		}
		int phyle = GetAttr(CRoleDefine.ATTR_PHYLE_BASE);
		int bornTypeId = m_iBornTypeId;
		string name = m_name;
		ERoleType playerType = m_PlayerType;
		Init(pTmp);
		SetAttr(CRoleDefine.ATTR_PHYLE_BASE, phyle);
		m_iBornTypeId = bornTypeId;
		m_name = name;
		m_PlayerType = playerType;
		return true;
	}

	public bool CopyAttr(CBaseCreature pTmp)
	{
		if (!pTmp)
		{
			return false;
		}
		// 208 bytes is the full 52-int table. The HP text is copied too, because HP reads come
		// from it.
		Buffer.BlockCopy(pTmp.m_attr, 0, m_attr, 0, 208);
		Buffer.BlockCopy(pTmp.m_tmpAttr, 0, m_tmpAttr, 0, 208);
		m_hpStr = pTmp.m_hpStr;
		return true;
	}

	public bool CopyAttr(IcRoleInfo pTmp)
	{
		if (!pTmp)
		{
			return false;
		}
		Buffer.BlockCopy(pTmp.GetAttr(), 0, m_attr, 0, 208);
		Buffer.BlockCopy(pTmp.GetTmpAttr(), 0, m_tmpAttr, 0, 208);
		// Rebuilds the HP text from the copied array slot so GetAttr for HP matches the new table.
		m_hpStr = m_attr[CRoleDefine.ATTR_HP].ToString();
		return true;
	}

	public CIsContainer GetBackPack()
	{
		return m_pBackPack;
	}

	public CIsEquipmentBox GetEquipBox()
	{
		return m_pEquipment;
	}

	public CIsContainer GetItemContainer(EItemContainer con)
	{
		switch (con)
		{
		case EItemContainer.ITEM_EQUIP:
			return m_pEquipment;
		case EItemContainer.ITEM_PACK:
			return m_pBackPack;
		default:
			return null;
		}
	}

	/// <summary>
	/// Runs once: the skill pack being non-null marks the containers as already created. The
	/// backpack is optional.
	/// </summary>
	public void InitContainer(bool bAddBackPack = true)
	{
		if (m_pSkillpack == null)
		{
			if (bAddBackPack)
			{
				m_pBackPack = new CIsContainer(5, 20, this);
			}
			m_pEquipment = new CIsEquipmentBox(this);
			m_pSkillpack = new CSkillContainer((IcRole)this);
		}
	}

	/// <summary>
	/// Reads a container byte and an update-type byte, then lets the container parse the rest. An
	/// equipment change triggers CountAttr, which also refills HP. The method returns true even
	/// when the container byte matches no container.
	/// </summary>
	public bool UpdateItem(CG_CmdPacket pPacket)
	{
		if (pPacket == null)
		{
			return false;
		}
		int container = pPacket.ReadSByte();
		int type = pPacket.ReadSByte();
		CIsContainer itemContainer = GetItemContainer((EItemContainer)container);
		if (itemContainer != null)
		{
			itemContainer.ReadUpdate(type, pPacket);
			switch ((EItemContainer)container)
			{
			case EItemContainer.ITEM_EQUIP:
				CountAttr();
				break;
			case EItemContainer.ITEM_PACK:
			case EItemContainer.ITEM_SELL:
				break;
			}
		}
		return true;
	}

	/// <summary>
	/// ITEM_NULL counts as success without storing the item. Any other container must exist and
	/// accept the append.
	/// </summary>
	public bool AddItem(CIsObject item, EItemContainer con)
	{
		if (item == null || item.QueryItem() == null)
		{
			return false;
		}
		if (con == EItemContainer.ITEM_NULL)
		{
			return true;
		}
		CIsContainer itemContainer = GetItemContainer(con);
		if (itemContainer == null)
		{
			return false;
		}
		if (!itemContainer.Append(item))
		{
			return false;
		}
		return true;
	}

	public int GetEmptyItemCount()
	{
		if (m_pBackPack == null)
		{
			return 0;
		}
		return m_pBackPack.GetEmptyItemCount();
	}

	public CSkillContainer GetPSkill()
	{
		return m_pSkillpack;
	}

	public eGCError LearnSkill(int skillId)
	{
		return LearnSkill(skillId, 1);
	}

	/// <summary>
	/// Learns only when the skill pack allows it. On failure it logs a warning and returns
	/// egc_NULL. On success it refreshes the attribute panel if one is open.
	/// </summary>
	public eGCError LearnSkill(int skillId, int skillLvl)
	{
		bool learned = false;
		if (m_pSkillpack != null && m_pSkillpack.TryLearnSkill(skillId, skillLvl))
		{
			learned = m_pSkillpack.LearnSkill(skillId, skillLvl);
		}
		if (!learned)
		{
			IcLog.LogWarning(string.Format("{0} LearnSkill {1} failed.", GetLogName(), skillId), null);
			return eGCError.egc_NULL;
		}
		IcAttributePanelManage attributePanelManage = IcCommonUIManager.Instance.AttributePanelManage;
		if (attributePanelManage != null)
		{
			attributePanelManage.RefreshPlayerInfo();
			attributePanelManage.CloseWait();
			CGameWorld.GetUIDataManager().IsSkillUpSuccess = true;
		}
		return eGCError.egc_SUCCESS;
	}

	/// <summary>
	/// Clears learned and used skills, then learns the template's nine slot skills at level 1 and
	/// adds each found skill to m_oUseSkill.
	/// </summary>
	public void InitBornSkill()
	{
		ClearAllSkill();
		for (int i = 0; i < 3; i++)
		{
			AddBornUseSkill(GetOrdinarySkill(i));
			AddBornUseSkill(GetActiveSkill(i));
			AddBornUseSkill(GetPassiveSkill(i));
		}
	}

	/// <summary>
	/// Ids below 1 mark empty slots and are skipped. The skill is looked up after learning, so a
	/// failed learn adds nothing.
	/// </summary>
	private void AddBornUseSkill(int iSkillId)
	{
		if (iSkillId >= 1)
		{
			LearnSkill(iSkillId, 1);
			CBaseSkill cBaseSkill = FindSkill(iSkillId);
			if (cBaseSkill != null)
			{
				m_oUseSkill.Add(cBaseSkill);
			}
		}
	}

	public void AddBuf(CBaseSkill skill)
	{
		if (m_pSkillpack != null)
		{
			m_pSkillpack.AddBuf(skill);
		}
	}

	/// <summary>
	/// Builds a server-driven buff from the skill template, sets its level, remaining time,
	/// instance id and role state, then stores it in the skill pack. An unknown type id is ignored
	/// silently, while a failed creation is logged.
	/// </summary>
	public void AddServerBufSkill(int typeId, int lvl, int remainMilliSeconds, int skillId, int roleState)
	{
		CBaseSkill cBaseSkill = CGameWorld.GetSkillManager().FindSkill(typeId);
		if (cBaseSkill == null)
		{
			return;
		}
		IcSkillBufServer icSkillBufServer = cBaseSkill.CreateServerBufSkill(this as IcRole);
		if (icSkillBufServer != null)
		{
			icSkillBufServer.LevelUp(lvl);
			icSkillBufServer.m_remainMilliSeconds = remainMilliSeconds;
			icSkillBufServer.m_oId = skillId;
			icSkillBufServer.m_roleState = roleState;
			AddBuf(icSkillBufServer);
		}
		else
		{
			IcLog.LogError(string.Format("CreateServerBufSkill failed, skillTypeId = {0}.", typeId), null);
		}
	}

	public CBaseSkill[] SearchBufOfOtherEven(int otherEven)
	{
		if (m_pSkillpack != null)
		{
			return m_pSkillpack.SearchBufOfOtherEven(otherEven);
		}
		return null;
	}

	public CBaseSkill FindBuf(long iSkillId)
	{
		if (m_pSkillpack != null)
		{
			return m_pSkillpack.FindLoopSkill(iSkillId);
		}
		return null;
	}

	public CBaseSkill FindBufByTypeId(int iTypeId)
	{
		if (m_pSkillpack != null)
		{
			return m_pSkillpack.FindLoopSkillByTypeId(iTypeId);
		}
		return null;
	}

	public CBaseSkill FindBufByOtherEven(int otherEven)
	{
		if (m_pSkillpack != null)
		{
			return m_pSkillpack.FindLoopSkillByOtherEven(otherEven);
		}
		return null;
	}

	public CBaseSkill[] FindAllBufByOtherEven(int otherEven)
	{
		if (m_pSkillpack != null)
		{
			return m_pSkillpack.FindAllLoopSkillByOtherEven(otherEven);
		}
		return null;
	}

	public void DeleteBuf(long iSkillId)
	{
		if (m_pSkillpack != null)
		{
			m_pSkillpack.RemoveLoopSkill(iSkillId);
		}
	}

	public void ClearAttackedMe()
	{
	}

	public void ClearHideMoveBuf()
	{
		if (IsStateAttr(128L))
		{
		}
	}

	/// <summary>
	/// A set dead flag always means dead. An HP of zero or below counts only when offline or on a
	/// client dungeon map; online elsewhere, death comes from server flags.
	/// </summary>
	public bool IsAlive()
	{
		if (m_bAlreadyDead)
		{
			return false;
		}
		if ((!CGameWorld.IsGameOnline() || (CGameWorld.GetMap() != null && CGameWorld.GetMap().IsClientDungeonMap())) && GetAttr(CRoleDefine.ATTR_HP) <= 0)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Attacking is blocked by any bit in the fixed state mask, by client-side death or by the
	/// server dead flag.
	/// </summary>
	public bool IsAttackState()
	{
		if (IsStateAttr(155652L))
		{
			return false;
		}
		if (!IsAlive())
		{
			return false;
		}
		if (m_bServerDead)
		{
			return false;
		}
		return true;
	}

	protected bool DoseRoleTypeCanMove()
	{
		if (GetAttackMode() == EAttackModel.EAM_ATTACK_NOMOVE)
		{
			return false;
		}
		if (GetMoveModel() == EMoveModel.EMoveModel_Unable)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Like IsAttackState, but it also requires a template that allows movement, and it tests a
	/// different state mask.
	/// </summary>
	public bool IsMoveState()
	{
		if (!DoseRoleTypeCanMove())
		{
			return false;
		}
		if (IsStateAttr(319492L))
		{
			return false;
		}
		if (!IsAlive())
		{
			return false;
		}
		if (m_bServerDead)
		{
			return false;
		}
		return true;
	}

	public bool IsSkillState()
	{
		long stateAttr = 25092L;
		if (IsStateAttr(stateAttr))
		{
			return false;
		}
		if (!IsAlive())
		{
			return false;
		}
		if (m_bServerDead)
		{
			return false;
		}
		return true;
	}

	public IcRole CreatePet(int iRoleType, long iRoleId, bool servant = false)
	{
		IcRole icRole = CGameWorld.GetRoleManager().CreateRole(iRoleType, iRoleId, false, servant, true);
		if (icRole != null)
		{
			AddPet(icRole);
		}
		return icRole;
	}

	public void AddPet(IcRole role)
	{
		if (role != null)
		{
			m_pets.Add(role);
		}
	}

	/// <summary>
	/// Walks backwards so removals do not shift unvisited entries. The bounds check skips indexes
	/// left past the end if the list shrank by more than one during the loop.
	/// </summary>
	public void DeletePet(int iRoleType)
	{
		for (int i = m_pets.Count - 1; i >= 0; i--)
		{
			if (i >= m_pets.Count)
			{
				continue;
			}
			IcRole icRole = m_pets[i];
			if (icRole != null && icRole.GetTypeId() == iRoleType)
			{
				RemovePet(icRole);
				icRole.Dead(false);
			}
		}
	}

	public void RemovePet(IcRole role)
	{
		if (role != null)
		{
			m_pets.Remove(role);
		}
	}

	public List<IcRole> GetAllPets()
	{
		return m_pets;
	}

	/// <summary>
	/// Assigning an unchanged name does nothing. For a player, the current fight role's title is
	/// refreshed; for any other IcRole, its own title is.
	/// </summary>
	public string guildName
	{
		get
		{
			return mGuildName;
		}
		set
		{
			if (!(mGuildName == value))
			{
				mGuildName = value;
				if (this as IcPlayer != null)
				{
					IcRole icRole = CGameWorld.FightRole();
					if (icRole != null)
					{
						icRole.UpdateTitle();
					}
				}
				else
				{
					IcRole icRole = this as IcRole;
					if (icRole != null)
					{
						icRole.UpdateTitle();
					}
				}
			}
		}
	}

	/// <summary>
	/// Parses a see packet. Every read must stay in wire order, because an optional field depends
	/// on flags or on the creature's type and attack mode. The creature needs its template before
	/// this call, since GetAttackMode and GetPlayerType decide which fields are present.
	/// </summary>
	public bool ReadSeeInfo(CG_CmdPacket pPacket)
	{
		if (pPacket == null)
		{
			return false;
		}
		m_serverPositionX = pPacket.ReadShort();
		m_serverPositionZ = pPacket.ReadShort();
		m_initPosition = CGameWorld.GetSceneManager().GetPosition(m_serverPositionX, m_serverPositionZ);
		// A position within 1 unit of the origin is logged as an error, but it is still used.
		if ((m_initPosition - Vector3.zero).sqrMagnitude < 1f)
		{
			IcLog.LogError(string.Format("role {0} initPosition = {1}, in ReadSeeInfo.", GetLogName(), m_initPosition), null);
		}
		// The destination starts equal to the current position, so a later snapshot with a new
		// destination sets m_bDestinationInit.
		m_serverPosition = m_initPosition;
		m_serverDestinationEndX = m_serverPositionX;
		m_serverDestinationEndZ = m_serverPositionZ;
		int value = pPacket.ReadSByte();
		SetAttr(CRoleDefine.ATTR_PHYLE_BASE, value);
		value = pPacket.ReadInt();
		SetAttr(CRoleDefine.ATTR_MAX_HP, value);
		int flags = pPacket.ReadSByte();
		// Bits in flags say which optional fields follow. The value under bit 16 is read only
		// to advance the stream.
		if (CUtil.IsBitSet(flags, 4))
		{
			value = pPacket.ReadSByte();
			SetTmpAttr(CRoleDefine.ATTR_LEVEL_BASE, value);
		}
		if (CUtil.IsBitSet(flags, 16))
		{
			value = pPacket.ReadShort();
		}
		if (CUtil.IsBitSet(flags, 32))
		{
			// The handle looks up map entity data. Role entities whose template counts as a
			// monster (collectables excluded) are registered with the map.
			m_iHandleId = pPacket.ReadShort();
			CBaseMap map = CGameWorld.GetMap();
			if (map != null)
			{
				m_extraData = map.GetEntityData(m_iHandleId);
				if (m_extraData != null && m_extraData.entityType == eEntityType.role)
				{
					IcRoleInfo icRoleInfo = CGameWorld.GetRoleManager().FindCreatureTP(m_extraData.roleTypeId);
					if (icRoleInfo != null && icRoleInfo.IsMonster(false))
					{
						map.AddMonster(m_iId);
					}
				}
			}
		}
		// Patrol creatures carry two extra bytes, which are skipped.
		if (GetAttackMode() == EAttackModel.EAM_XUNLUO)
		{
			pPacket.ReadSByte();
			pPacket.ReadSByte();
		}
		// Every type except players carries a second flag byte for guild ids.
		if (GetPlayerType() != ERoleType.EROLE_PLAYER)
		{
			flags = pPacket.ReadSByte();
			if (CUtil.IsBitSet(flags, 2))
			{
				m_iGuildId = pPacket.ReadInt();
			}
			if (CUtil.IsBitSet(flags, 8))
			{
				m_iEnemyGuildId = pPacket.ReadInt();
			}
		}
		switch (GetPlayerType())
		{
		case ERoleType.EROLE_PET:
		{
			// Pets get their level here and recount their stats from it.
			int level = pPacket.ReadShort();
			SetAttr(CRoleDefine.ATTR_LEVEL_BASE, level);
			CountAttr();
			break;
		}
		case ERoleType.EROLE_SERVANT:
			IcLog.LogWarning("TODO : ReadSeeInfo for EROLE_SERVANT", null);
			break;
		case ERoleType.EROLE_NPC:
		{
			int angle = pPacket.ReadShort();
			m_initRotation = Quaternion.AngleAxis(angle, Vector3.up);
			switch (GetAttackMode())
			{
			case EAttackModel.EAM_XINYANG_JUDIAN:
				guildName = pPacket.ReadString();
				m_name = string.Format("{0}:{1}", Language.Get("GuildDuoChengShuiJing"), guildName);
				m_iGuildId = pPacket.ReadInt();
				if (IcCommonUIManager.Instance.FightUIMessageManage != null)
				{
					IcCommonUIManager.Instance.FightUIMessageManage.InitBossInfo(this);
				}
				break;
			case EAttackModel.EAM_TASK:
				guildName = pPacket.ReadString();
				break;
			case EAttackModel.EAM_LIUYAN:
			case EAttackModel.EAM_UNION_DOOR:
			case EAttackModel.EAM_GUILD_QIZHI:
				guildName = pPacket.ReadString();
				break;
			case EAttackModel.EAM_XUNLUO:
				if (IsNpcDoType(1024))
				{
					guildName = pPacket.ReadString();
				}
				break;
			}
			if (IsServantBot())
			{
				ReadServantBotSeeInfo(pPacket);
			}
			break;
		}
		case ERoleType.EROLE_BOSS:
			ReadBossSeeInfo(pPacket);
			break;
		}
		// The full state bitmask comes after the type-specific block, followed by two buff lists
		// of the same layout: type short, level byte, remaining milliseconds, instance id and role
		// state.
		m_StateAttr = pPacket.ReadInt();
		int count = pPacket.ReadSByte();
		for (int i = 0; i < count; i++)
		{
			int typeId = pPacket.ReadShort();
			int lvl = pPacket.ReadSByte();
			int remainMilliSeconds = pPacket.ReadInt();
			int skillId = pPacket.ReadInt();
			int roleState = pPacket.ReadInt();
			AddServerBufSkill(typeId, lvl, remainMilliSeconds, skillId, roleState);
		}
		count = pPacket.ReadSByte();
		for (int j = 0; j < count; j++)
		{
			int typeId = pPacket.ReadShort();
			int lvl = pPacket.ReadSByte();
			int remainMilliSeconds = pPacket.ReadInt();
			int skillId = pPacket.ReadInt();
			int roleState = pPacket.ReadInt();
			AddServerBufSkill(typeId, lvl, remainMilliSeconds, skillId, roleState);
		}
		return true;
	}

	private bool ReadBossSeeInfo(CG_CmdPacket pPacket)
	{
		if (pPacket == null)
		{
			return false;
		}
		// Kind 1 carries a short, seven short/byte pairs and an attack range; only the range is
		// kept. Kind 2 carries one short, which is skipped. Other kinds carry nothing.
		int kind = pPacket.ReadSByte();
		if (kind == 1)
		{
			pPacket.ReadShort();
			for (int i = 0; i < 7; i++)
			{
				pPacket.ReadShort();
				pPacket.ReadSByte();
			}
			int range = pPacket.ReadShort();
			SetAttr(CRoleDefine.ATTR_ATTACK_RANGE, range);
		}
		else if (kind == 2)
		{
			pPacket.ReadShort();
		}
		return true;
	}

	/// <summary>
	/// Fills the shown stats of another player's inspected character. GetEquipBox must return a box
	/// here, so InitContainer has to have run first.
	/// </summary>
	public bool ReadLookItem(CG_CmdPacket pPacket)
	{
		m_name = pPacket.ReadString();
		SetAttr(CRoleDefine.ATTR_LEVEL_BASE, pPacket.ReadSByte());
		SetAttr(CRoleDefine.ATTR_FINAL_DAMAGE_MIN, pPacket.ReadInt());
		SetAttr(CRoleDefine.ATTR_RECOVERY, pPacket.ReadInt());
		SetAttr(CRoleDefine.ATTR_MAX_HP, pPacket.ReadInt());
		SetAttr(CRoleDefine.ATTR_QUALITY_LVL, pPacket.ReadSByte());
		SetAttr(CRoleDefine.ATTR_START_LVL, pPacket.ReadSByte());
		LookFightingCapacity = pPacket.ReadInt();
		GetEquipBox().ReadLookItem(pPacket);
		return true;
	}

	/// <summary>
	/// Recounts from level first, then overwrites attributes 0 to 15 and the damage pair, base and
	/// temporary, with server values. The server therefore wins over the table stats for those
	/// slots.
	/// </summary>
	private bool ReadServantBotSeeInfo(CG_CmdPacket pPacket)
	{
		if (pPacket == null)
		{
			return false;
		}
		string name = pPacket.ReadString();
		SetName(name);
		int level = pPacket.ReadSByte();
		SetAttr(CRoleDefine.ATTR_LEVEL_BASE, level);
		CountAttr();
		for (int i = 0; i <= 15; i++)
		{
			SetAttr(i, pPacket.ReadInt());
			SetTmpAttr(i, pPacket.ReadInt());
		}
		SetAttr(CRoleDefine.ATTR_FINAL_DAMAGE_MIN, pPacket.ReadInt());
		SetTmpAttr(CRoleDefine.ATTR_FINAL_DAMAGE_MIN, pPacket.ReadInt());
		SetAttr(CRoleDefine.ATTR_FINAL_DAMAGE_MAX, pPacket.ReadInt());
		SetTmpAttr(CRoleDefine.ATTR_FINAL_DAMAGE_MAX, pPacket.ReadInt());
		return true;
	}

	private bool CopyAttrJiQiRen(CBaseCreature pTmp)
	{
		if (pTmp == null)
		{
			return false;
		}
		for (int i = 0; i <= 15; i++)
		{
			SetAttr(i, pTmp.GetAttr(i));
			SetTmpAttr(i, pTmp.GetTmpAttr(i));
		}
		SetAttr(CRoleDefine.ATTR_FINAL_DAMAGE_MIN, pTmp.GetAttr(CRoleDefine.ATTR_FINAL_DAMAGE_MIN));
		SetTmpAttr(CRoleDefine.ATTR_FINAL_DAMAGE_MIN, pTmp.GetTmpAttr(CRoleDefine.ATTR_FINAL_DAMAGE_MIN));
		SetAttr(CRoleDefine.ATTR_FINAL_DAMAGE_MAX, pTmp.GetAttr(CRoleDefine.ATTR_FINAL_DAMAGE_MAX));
		SetTmpAttr(CRoleDefine.ATTR_FINAL_DAMAGE_MAX, pTmp.GetTmpAttr(CRoleDefine.ATTR_FINAL_DAMAGE_MAX));
		return true;
	}

	/// <summary>
	/// Parses the servant details in fixed order. On reconnect, skills are not cleared or
	/// re-learned, and the HP saved before parsing is restored instead of refilling to max.
	/// </summary>
	public bool ReadServantAddInfo(CG_CmdPacket pPacket, bool bReconnect)
	{
		if (pPacket == null)
		{
			return false;
		}
		int hp = GetAttr(CRoleDefine.ATTR_HP);
		m_name = pPacket.ReadString();
		SetAttr(CRoleDefine.ATTR_EXP_BASE, pPacket.ReadInt());
		SetAttr(CRoleDefine.ATTR_LEVEL_BASE, pPacket.ReadShort());
		SetAttr(CRoleDefine.ATTR_PHYLE_BASE, pPacket.ReadByte());
		SetAttr(CRoleDefine.ATTR_QUALITY_LVL, pPacket.ReadShort());
		SetAttr(CRoleDefine.ATTR_START_LVL, pPacket.ReadShort());
		SetAttr(CRoleDefine.ATTR_FAVOR_LVL, pPacket.ReadShort());
		SetAttr(CRoleDefine.ATTR_FAVOR_EXP, pPacket.ReadInt());
		SetAttr(CRoleDefine.ATTR_ZHUHUN, pPacket.ReadShort());
		m_iZhenIndex = pPacket.ReadSByte();
		m_iHelpIndex = pPacket.ReadSByte();
		m_iDayState = pPacket.ReadInt();
		m_iYzHpPercentage = pPacket.ReadSByte();
		m_iZhuHunFail = pPacket.ReadSByte();
		// Recounting here rebuilds stats from the new level, star, quality, favour and zhu hun
		// values before equipment and gems add their bonuses.
		CountAttr();
		if (!bReconnect)
		{
			ClearAllSkill();
		}
		int count = pPacket.ReadSByte();
		for (int i = 0; i < count; i++)
		{
			int skillId = pPacket.ReadShort();
			int iLevel = pPacket.ReadSByte();
			if (skillId != 0 && !bReconnect)
			{
				LearnSkill(skillId, iLevel);
			}
		}
		if (m_pEquipment != null)
		{
			m_pEquipment.ReadServantEquipInfo(pPacket, bReconnect);
		}
		ReadServantGemSlotInfo(pPacket, bReconnect);
		if (!bReconnect)
		{
			SetAttr(CRoleDefine.ATTR_HP, GetValidAttr(CRoleDefine.ATTR_MAX_HP));
		}
		else
		{
			SetAttr(CRoleDefine.ATTR_HP, hp);
		}
		return true;
	}

	/// <summary>
	/// Reads 9 parts with 4 slots each, every slot as a gem id short plus an ignored byte. An id
	/// below 1 is stored as the slot state, and a positive id marks the slot equipped with that
	/// gem.
	/// </summary>
	public bool ReadServantGemSlotInfo(CG_CmdPacket pPacket, bool bReconnect)
	{
		for (int i = 0; i < 9; i++)
		{
			EquipPartGemInfo value;
			gemInfo.TryGetValue((EEquipPart)i, out value);
			for (int j = 0; j < 4; j++)
			{
				int gemId = pPacket.ReadShort();
				pPacket.ReadSByte();
				if (gemId < 1)
				{
					gemInfo[(EEquipPart)i].equipInfo[j].state = (GemSlotState)gemId;
					continue;
				}
				gemInfo[(EEquipPart)i].equipInfo[j].state = GemSlotState.GemSlotState_equipped;
				gemInfo[(EEquipPart)i].equipInfo[j].gemID = gemId;
				CIsItem cIsItem = CGameWorld.GetItemManager().Search(gemId);
				// Gem bonuses go into the temporary table only on the first read. Later reads
				// update slot data without stacking bonuses again.
				if (cIsItem != null && !hasInitGemInfo)
				{
					if (cIsItem.m_iVNum1 == CRoleDefine.ATTR_FINAL_DAMAGE_MIN || cIsItem.m_iVNum1 == CRoleDefine.ATTR_FINAL_DAMAGE_MAX)
					{
						AddTmpAttr(CRoleDefine.ATTR_FINAL_DAMAGE_MAX, cIsItem.m_iVNum2);
						AddTmpAttr(CRoleDefine.ATTR_FINAL_DAMAGE_MIN, cIsItem.m_iVNum2);
					}
					else
					{
						AddTmpAttr(cIsItem.m_iVNum1, cIsItem.m_iVNum2);
					}
				}
			}
		}
		// The set bonus from the lowest gem level is also applied only once, on the first read.
		if (!hasInitGemInfo)
		{
			updateAddAttr(true);
		}
		SetAttr(CRoleDefine.ATTR_HP, GetValidAttr(CRoleDefine.ATTR_MAX_HP));
		hasInitGemInfo = true;
		return true;
	}

	public EEquipPart GetItemUsePort(CIsObject pObj)
	{
		if (m_pEquipment != null)
		{
			return m_pEquipment.GetItemUsePort(pObj);
		}
		return EEquipPart.EEP_NULL;
	}

	/// <summary>
	/// Predicts the HP to display by applying pending HP events in order without changing state.
	/// Overheal is clamped to max and the loop continues, while reaching zero stops it. Example: HP
	/// 100, max 150, events +80 then -200 gives 150, then 0.
	/// </summary>
	public int TryShowDamage()
	{
		int hp = GetAttr(CRoleDefine.ATTR_HP);
		int validAttr = GetValidAttr(CRoleDefine.ATTR_MAX_HP);
		for (int i = 0; i < m_hpEvents.Count; i++)
		{
			IcHpEvent icHpEvent = m_hpEvents[i];
			if (icHpEvent != null)
			{
				int delta = icHpEvent.num;
				hp += delta;
				if (hp > validAttr)
				{
					hp = validAttr;
					continue;
				}
				if (hp <= 0)
				{
					hp = 0;
					break;
				}
			}
		}
		return hp;
	}

	/// <summary>
	/// Reads current HP, then optional move speed, attack speed and max HP into the temporary
	/// table, tested in bit order 2, 4, 1, 8. Bit 8's int is skipped. Positions and destination
	/// follow.
	/// </summary>
	public bool ReadSnapShot(CG_CmdPacket pPacket)
	{
		if (pPacket == null)
		{
			return false;
		}
		int value = pPacket.ReadInt();
		SetAttr(CRoleDefine.ATTR_HP, value);
		int flags = pPacket.ReadSByte();
		if (CUtil.IsBitSet(flags, 2))
		{
			value = pPacket.ReadShort();
			SetTmpAttr(CRoleDefine.ATTR_MOVE_SPEED, value);
		}
		if (CUtil.IsBitSet(flags, 4))
		{
			value = pPacket.ReadShort();
			SetTmpAttr(CRoleDefine.ATTR_ATTACK_SPEED, value);
		}
		if (CUtil.IsBitSet(flags, 1))
		{
			value = pPacket.ReadInt();
			SetTmpAttr(CRoleDefine.ATTR_MAX_HP, value);
		}
		if (CUtil.IsBitSet(flags, 8))
		{
			pPacket.ReadInt();
		}
		m_serverPositionX = pPacket.ReadShort();
		m_serverPositionZ = pPacket.ReadShort();
		int serverDestinationEndX = m_serverDestinationEndX;
		int serverDestinationEndZ = m_serverDestinationEndZ;
		m_serverDestinationEndX = pPacket.ReadShort();
		m_serverDestinationEndZ = pPacket.ReadShort();
		if (m_serverDestinationEndX != serverDestinationEndX || m_serverDestinationEndZ != serverDestinationEndZ)
		{
			m_bDestinationInit = true;
		}
		return true;
	}

	public bool IsControlledByAI()
	{
		return m_bControlledByAI;
	}

	/// <summary>
	/// Remembers only the previous value, so RestoreControlledByAI undoes just the last change.
	/// </summary>
	public void SetControlledByAI(bool bControlledByAI)
	{
		m_bLastControlledByAI = m_bControlledByAI;
		m_bControlledByAI = bControlledByAI;
	}

	public void RestoreControlledByAI()
	{
		m_bControlledByAI = m_bLastControlledByAI;
	}

	public bool IsAIInDrama()
	{
		return m_bAIInDrama;
	}

	public void SetAIInDrama(bool bAIInDrama)
	{
		m_bAIInDrama = bAIInDrama;
	}

	/// <summary>
	/// Move speed is stored times 100. Example: 350 gives 3.5, times the speed rate, plus the extra
	/// speed.
	/// </summary>
	public float GetActualSpeed()
	{
		float speed = (float)GetValidAttr(CRoleDefine.ATTR_MOVE_SPEED) / 100f;
		return speed * m_roleSpeedRate + m_extraSpeed;
	}

	public float GetSpeed()
	{
		float speed = (float)GetValidAttr(CRoleDefine.ATTR_MOVE_SPEED) / 100f;
		return speed * m_roleSpeedRate;
	}

	public void AddSpeedBase(float diff)
	{
		// Converts back to the stored scale, truncating. Example: diff 0.257 adds 25.
		AddTmpAttr(CRoleDefine.ATTR_MOVE_SPEED, (int)(diff * 100f));
	}

	/// <summary>
	/// Defaults to 12 per second. Otherwise it is the inverse of the run turn time, so 0.1 seconds
	/// gives 10, and the result is then scaled by the speed rate.
	/// </summary>
	public float GetTurningSpeedRun()
	{
		float speed = 12f;
		if (GetRoleShowData() != null)
		{
			float runTurnTime = GetRoleShowData().runTurnTime;
			if (runTurnTime > 0f)
			{
				speed = 1f / runTurnTime;
			}
		}
		speed *= m_roleSpeedRate;
		return speed;
	}

	/// <summary>
	/// Defaults to 0.05 seconds without show data. The result is multiplied, not divided, by the
	/// speed rate.
	/// </summary>
	public float GetTurningTimeAttack()
	{
		float time = 0.05f;
		if (GetRoleShowData() != null)
		{
			time = GetRoleShowData().attackTurnTime;
		}
		time *= m_roleSpeedRate;
		return time;
	}

	/// <summary>
	/// The skill speed attribute is treated as thousandths. Example: 1500 gives 1.5.
	/// </summary>
	protected float GetCoolDown()
	{
		int validAttr = GetValidAttr(CRoleDefine.ATTR_SKILL_SPEED);
		float coolDown = (float)validAttr / 1000f;
		return coolDown;
	}

	/// <summary>
	/// Attack speed is stored as a percentage. Example: animation rate 1.0 with attack speed 120
	/// and speed rate 1 gives 1.2.
	/// </summary>
	public float GetAttackSpeed()
	{
		float speed = 1f;
		if (GetRoleShowData() != null)
		{
			speed = GetRoleShowData().animationSpeedRate;
		}
		int validAttr = GetValidAttr(CRoleDefine.ATTR_ATTACK_SPEED);
		float rate = (float)validAttr / 100f;
		speed *= rate;
		speed *= m_roleSpeedRate;
		return speed;
	}

	public float GetDefaultAnimationSpeed()
	{
		float result = 1f;
		if (GetRoleShowData() != null)
		{
			result = GetRoleShowData().animationSpeedRate;
		}
		return result;
	}

	/// <summary>
	/// Copies this creature's effective stats into the summon's base table and zeroes the summon's
	/// temporary slots, so the summon keeps a fixed snapshot. The attack-add rate instead goes into
	/// the temporary table.
	/// </summary>
	public void CopyDataToSummonRole(CBaseCreature role)
	{
		if (role == null)
		{
			return;
		}
		role.SetAttr(CRoleDefine.ATTR_PHYLE_BASE, GetAttr(CRoleDefine.ATTR_PHYLE_BASE));
		role.SetAttr(CRoleDefine.ATTR_FINAL_DAMAGE_MIN, GetValidAttr(CRoleDefine.ATTR_FINAL_DAMAGE_MIN));
		role.SetTmpAttr(CRoleDefine.ATTR_FINAL_DAMAGE_MIN, 0);
		role.SetAttr(CRoleDefine.ATTR_FINAL_DAMAGE_MAX, GetValidAttr(CRoleDefine.ATTR_FINAL_DAMAGE_MAX));
		role.SetTmpAttr(CRoleDefine.ATTR_FINAL_DAMAGE_MAX, 0);
		for (int i = 10; i <= 13; i++)
		{
			role.SetAttr(i, GetValidAttr(i));
			role.SetTmpAttr(i, 0);
		}
		role.SetAttr(CRoleDefine.ATTR_ATTACK_ZHIMING, GetValidAttr(CRoleDefine.ATTR_ATTACK_ZHIMING));
		role.SetTmpAttr(CRoleDefine.ATTR_ATTACK_ZHIMING, 0);
		role.SetTmpAttr(CRoleDefine.ATTR_GONGJI_ADD_RATE, GetTmpAttr(CRoleDefine.ATTR_GONGJI_ADD_RATE));
		role.SetAttr(CRoleDefine.ATTR_LEVEL_BASE, GetAttr(CRoleDefine.ATTR_LEVEL_BASE));
		role.SetAttr(CRoleDefine.ATTR_NICETY, GetValidAttr(CRoleDefine.ATTR_NICETY));
		role.SetTmpAttr(CRoleDefine.ATTR_NICETY, 0);
		role.SetAttr(CRoleDefine.ATTR_MAX_HP, GetValidAttr(CRoleDefine.ATTR_MAX_HP));
		// The HP value used is GetValidAttr of HP, so any temporary HP entry is included.
		role.SetAttr(CRoleDefine.ATTR_HP, GetValidAttr(CRoleDefine.ATTR_HP));
	}

	/// <summary>
	/// Restarts the timing of every effect skill in the given group by zeroing its start time.
	/// Group ids below 1 are ignored.
	/// </summary>
	public void RemoveEffectGroup(int iBigGroup)
	{
		if (iBigGroup < 1)
		{
			return;
		}
		foreach (CBaseSkill skill in m_effectList.Values)
		{
			if (skill != null && skill.IsInGroup(iBigGroup))
			{
				skill.SetSkill_StartTime(0f);
			}
		}
		foreach (CBaseSkill skill in m_effectListNew.Values)
		{
			if (skill != null && skill.IsInGroup(iBigGroup))
			{
				skill.SetSkill_StartTime(0f);
			}
		}
	}

	public void WriteChatInfo(CG_CmdPacket cmd)
	{
		cmd.WriteByte(1);
		// The 64-bit id is truncated to int on the wire, and ReadChatInfo reads it back as an int.
		cmd.WriteInt((int)m_iId);
	}

	/// <summary>
	/// Reads identity, all 52 base/temporary attribute pairs and the state bitmask. The 52 must
	/// match the attribute table size.
	/// </summary>
	public bool ReadChatInfo(CG_CmdPacket pPacket)
	{
		if (pPacket == null)
		{
			return false;
		}
		m_iId = pPacket.ReadInt();
		m_iDataId = pPacket.ReadInt();
		m_iTypeId = pPacket.ReadShort();
		m_name = pPacket.ReadString();
		for (int i = 0; i < 52; i++)
		{
			int value = pPacket.ReadInt();
			int tmpValue = pPacket.ReadInt();
			SetAttr(i, value);
			SetTmpAttr(i, tmpValue);
		}
		m_StateAttr = pPacket.ReadInt();
		return true;
	}

	/// <summary>
	/// All team requests share command 1105 and differ by the sub-code byte. Create is sent only
	/// when not already in a team.
	/// </summary>
	public void SendCreateTeam()
	{
		if (m_team == null)
		{
			CNet loginNet = CGameWorld.GetApp().LoginNet;
			if (loginNet != null)
			{
				CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
				if (cG_CmdPacket != null)
				{
					cG_CmdPacket.WriteShort(1105);
					cG_CmdPacket.WriteByte(1);
					loginNet.Send(cG_CmdPacket);
				}
			}
		}
	}

	/// <summary>
	/// After the member id, two zero ints are written, one for each remaining member position.
	/// </summary>
	public void SendCreateTeamWithMember(int memberId)
	{
		if (m_team == null)
		{
			CNet loginNet = CGameWorld.GetApp().LoginNet;
			if (loginNet != null)
			{
				CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
				if (cG_CmdPacket != null)
				{
					cG_CmdPacket.WriteShort(1105);
					cG_CmdPacket.WriteByte(45);
					cG_CmdPacket.WriteInt(memberId);
					for (int i = 1; i < 3; i++)
					{
						cG_CmdPacket.WriteInt(0);
					}
					loginNet.Send(cG_CmdPacket);
				}
			}
		}
	}

	/// <summary>
	/// Only the team leader may send the delete request.
	/// </summary>
	public void SendDeleteTeam()
	{
		if (m_team != null && m_team.IsLeader(m_iDataId))
		{
			CNet loginNet = CGameWorld.GetApp().LoginNet;
			if (loginNet != null)
			{
				CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
				if (cG_CmdPacket != null)
				{
					cG_CmdPacket.WriteShort(1105);
					cG_CmdPacket.WriteByte(7);
					loginNet.Send(cG_CmdPacket);
				}
			}
		}
	}

	public void SendLeaveTeam()
	{
		if (m_team != null)
		{
			CNet loginNet = CGameWorld.GetApp().LoginNet;
			if (loginNet != null)
			{
				CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
				if (cG_CmdPacket != null)
				{
					cG_CmdPacket.WriteShort(1105);
					cG_CmdPacket.WriteByte(5);
					loginNet.Send(cG_CmdPacket);
				}
			}
		}
	}

	/// <summary>
	/// Weights each positive effective attribute and divides by 10, then adds the skill pack's
	/// score. Example: attribute 500 with weight 3 adds 150.
	/// </summary>
	public int GetZhanLi()
	{
		int zhanLi = 0;
		int attr = 0;
		for (int i = 0; i < 52; i++)
		{
			attr = GetValidAttr(i);
			if (attr > 0)
			{
				int part = attr * CRoleManager.g_oZhanLiFen[i] / 10;
				zhanLi += part;
			}
		}
		if (m_pSkillpack != null)
		{
			zhanLi += m_pSkillpack.GetZhanLi();
		}
		return zhanLi;
	}

	/// <summary>
	/// Adds or removes a share of the servant's effective stats to this host's temporary table. The
	/// shares are percentages from the servant's template: index 0 for max HP, 1 for both defences,
	/// and 2 for damage.
	/// </summary>
	public bool AttachOrDetachServant(bool bAdd, CBaseCreature pServant)
	{
		if (pServant == null)
		{
			return false;
		}
		if (bAdd)
		{
			int newEvenNum = pServant.GetNewEvenNum(0);
			AddTmpAttr(CRoleDefine.ATTR_MAX_HP, pServant.GetValidAttr(CRoleDefine.ATTR_MAX_HP) * newEvenNum / 100);
			newEvenNum = pServant.GetNewEvenNum(1);
			AddTmpAttr(CRoleDefine.ATTR_RECOVERY, pServant.GetValidAttr(CRoleDefine.ATTR_RECOVERY) * newEvenNum / 100);
			AddTmpAttr(CRoleDefine.ATTR_MAGIC_RECOVERY, pServant.GetValidAttr(CRoleDefine.ATTR_MAGIC_RECOVERY) * newEvenNum / 100);
			newEvenNum = pServant.GetNewEvenNum(2);
			AddTmpAttr(CRoleDefine.ATTR_FINAL_DAMAGE_MIN, pServant.GetValidAttr(CRoleDefine.ATTR_FINAL_DAMAGE_MIN) * newEvenNum / 100);
			AddTmpAttr(CRoleDefine.ATTR_FINAL_DAMAGE_MAX, pServant.GetValidAttr(CRoleDefine.ATTR_FINAL_DAMAGE_MAX) * newEvenNum / 100);
		}
		else
		{
			int newEvenNum = pServant.GetNewEvenNum(0);
			// The product is negated before dividing, so truncation gives the same size as when
			// adding and an attach followed by a detach cancels out. Example: 1234*15/100 = 185
			// both ways. This holds only if the servant's stats are unchanged in between.
			AddTmpAttr(CRoleDefine.ATTR_MAX_HP, -(pServant.GetValidAttr(CRoleDefine.ATTR_MAX_HP) * newEvenNum) / 100);
			newEvenNum = pServant.GetNewEvenNum(1);
			AddTmpAttr(CRoleDefine.ATTR_RECOVERY, -(pServant.GetValidAttr(CRoleDefine.ATTR_RECOVERY) * newEvenNum) / 100);
			AddTmpAttr(CRoleDefine.ATTR_MAGIC_RECOVERY, -(pServant.GetValidAttr(CRoleDefine.ATTR_MAGIC_RECOVERY) * newEvenNum) / 100);
			newEvenNum = pServant.GetNewEvenNum(2);
			AddTmpAttr(CRoleDefine.ATTR_FINAL_DAMAGE_MIN, -(pServant.GetValidAttr(CRoleDefine.ATTR_FINAL_DAMAGE_MIN) * newEvenNum) / 100);
			AddTmpAttr(CRoleDefine.ATTR_FINAL_DAMAGE_MAX, -(pServant.GetValidAttr(CRoleDefine.ATTR_FINAL_DAMAGE_MAX) * newEvenNum) / 100);
		}
		return true;
	}

	/// <summary>
	/// Only help slots 0 to 2 are accepted. The host link is set on attach and cleared on detach,
	/// after the stat change succeeds.
	/// </summary>
	public bool ChangeHelpServant(CBaseCreature pServant, bool bAdd)
	{
		if (pServant == null)
		{
			return false;
		}
		int iHelpIndex = pServant.m_iHelpIndex;
		if (iHelpIndex < 0 || iHelpIndex >= 3)
		{
			return false;
		}
		if (!AttachOrDetachServant(bAdd, pServant))
		{
			return false;
		}
		pServant.m_pHoster = ((!bAdd) ? null : this);
		return true;
	}

	/// <summary>
	/// Type ids 1501 to 1999 inclusive count as servant bots, and ReadSeeInfo then reads their
	/// extra stat block.
	/// </summary>
	public bool IsServantBot()
	{
		return m_iTypeId > 1500 && m_iTypeId < 2000;
	}

	/// <summary>
	/// Adds the same value to the temporary slots at indices 6 to 9.
	/// </summary>
	public void AddFastaness(int iValue)
	{
		for (int i = 6; i <= 9; i++)
		{
			AddTmpAttr(i, iValue);
		}
	}

	public bool IsServantModelRole()
	{
		return m_iTypeId < 2000;
	}

	public bool IsControllSkillImm()
	{
		return GetPlayerType() == ERoleType.EROLE_BOSS || GetPlayerType() == ERoleType.EROLE_MONSTER_ELITE;
	}

	/// <summary>
	/// Items need a show index from 0 to 6. Mounts and special armour must match the metier. A pet
	/// egg is judged by the mount it gives. Normal armour is hidden while special armour is
	/// equipped. Anything else shows only for the main role or its born servant.
	/// </summary>
	public bool IsCanShowItem(CIsItem pItem, bool bMainRole = false)
	{
		if (pItem == null)
		{
			return false;
		}
		if (pItem.m_iShowIndex < 0 || pItem.m_iShowIndex >= 7)
		{
			return false;
		}
		if (pItem.m_eType == EIsType.EIS_Ride || pItem.m_eType == EIsType.EIS_SZ_Armor)
		{
			return CItemManager.IsRoleMetier(pItem, m_iTypeId);
		}
		if (pItem.m_eType == EIsType.EIS_PET_EGG)
		{
			CIsItem cIsItem = CGameWorld.GetItemManager().FindRideIdByEgg(m_iTypeId, (EPetEggIndex)pItem.m_iVNum0);
			if (cIsItem == null)
			{
				return false;
			}
			if (cIsItem.m_eType == EIsType.EIS_Ride)
			{
				return CItemManager.IsRoleMetier(cIsItem, m_iTypeId);
			}
			return false;
		}
		if (pItem.m_eType == EIsType.EIS_Armor && GetEquipBox().FindPetItemByPort(EEquipPart.EEP_SZ_Armor) != null)
		{
			return false;
		}
		return bMainRole || m_iDataId == CGameWorld.MainRole().m_iBornServantDataId;
	}

	/// <summary>
	/// Checks all 9 equipment slots for any item.
	/// </summary>
	public bool IsHaveItem()
	{
		if (m_pEquipment == null)
		{
			return false;
		}
		for (int i = 0; i < 9; i++)
		{
			if (m_pEquipment.m_PetItem[i] != null)
			{
				return true;
			}
		}
		return false;
	}

	public bool IsStrengthItem()
	{
		if (m_pEquipment == null)
		{
			return false;
		}
		for (int i = 0; i < 9; i++)
		{
			if (m_pEquipment.m_PetItem[i] != null && m_pEquipment.m_PetItem[i].QueryData() != null && m_pEquipment.m_PetItem[i].QueryData().GetAttr(1) > 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Formats "(have/need)" from the backpack count. Green is used only when the count exceeds the
	/// need; for example, 3 of 3 shows red. Ids or counts below 1 give an empty string.
	/// </summary>
	public string GetItemNeedInfo(int iItemId, int iNeedNum = 1)
	{
		if (iItemId < 1 || iNeedNum < 1)
		{
			return string.Empty;
		}
		int count = GetBackPack().Count(iItemId);
		string text = string.Format("({0}/{1})", count, iNeedNum);
		return (count > iNeedNum) ? IcColorDB.GetColorFormatStr(IcColorDB.green, text) : IcColorDB.GetColorFormatStr(IcColorDB.red, text);
	}

	public void SendYinDaoData(int iNum)
	{
		CNet mapNet = CGameWorld.GetApp().MapNet;
		if (mapNet != null)
		{
			CG_CmdPacket cG_CmdPacket = mapNet.BeginWrite();
			if (cG_CmdPacket != null)
			{
				cG_CmdPacket.WriteShort(1030);
				cG_CmdPacket.WriteByte(94);
				cG_CmdPacket.WriteInt(iNum);
				mapNet.Send(cG_CmdPacket);
			}
		}
	}

	/// <summary>
	/// Each enum value is a bit in m_iDayState. Values outside the enum's first-to-last range
	/// return false.
	/// </summary>
	public bool IsDayState(EServantDayState iType)
	{
		if (iType < EServantDayState.StateDelayMapSynchronize || iType > EServantDayState.StateServantSkillInteractive)
		{
			return false;
		}
		int bit = (int)iType;
		return 0 != (bit & m_iDayState);
	}

	public void SetDayState(int iNum)
	{
		m_iDayState = iNum;
	}

	/// <summary>
	/// bClear removes the bit and false sets it. Out-of-range values leave the state unchanged and
	/// return false.
	/// </summary>
	public bool SetDayState(EServantDayState iType, bool bClear)
	{
		if (iType < EServantDayState.StateDelayMapSynchronize || iType > EServantDayState.StateServantSkillInteractive)
		{
			return false;
		}
		int bit = (int)iType;
		if (bClear)
		{
			int mask = ~bit;
			m_iDayState &= mask;
		}
		else
		{
			m_iDayState |= bit;
		}
		return true;
	}

	public ERoleType GetPlayerType()
	{
		return m_PlayerType;
	}

	public void SetPlayerType(ERoleType type)
	{
		m_PlayerType = type;
	}

	public IcRoleShowData GetRoleShowData()
	{
		return m_roleShowData;
	}

	public IcRoleShowData GetModelShowData()
	{
		return m_modelShowData;
	}

	public string GetFootStep()
	{
		return m_footStep;
	}

	public IcRoleInfo GetRoleInfo()
	{
		return m_roleInfo;
	}

	/// <summary>
	/// Resets identity, type, name, show data and both attribute tables from the template. The born
	/// type id is reset too, which is why CopyChangeRole saves it first.
	/// </summary>
	public bool Init(IcRoleInfo info)
	{
		if (info == null)
		{
			return false;
		}
		m_roleInfo = info;
		m_iTypeId = info.GetTypeId();
		m_iBornTypeId = m_iTypeId;
		m_PlayerType = info.GetPlayerType();
		m_name = info.GetName();
		m_roleShowData = info.GetRoleShowData();
		m_modelShowData = info.GetModelShowData();
		m_footStep = info.GetFootStep();
		Buffer.BlockCopy(info.GetAttr(), 0, m_attr, 0, 208);
		Buffer.BlockCopy(info.GetTmpAttr(), 0, m_tmpAttr, 0, 208);
		m_hpStr = m_attr[CRoleDefine.ATTR_HP].ToString();
		return true;
	}

	public bool Init(int iRoleType)
	{
		IcRoleInfo roleInfo = CGameWorld.GetRoleManager().FindCreatureTP(iRoleType);
		return Init(roleInfo);
	}

	/// <summary>
	/// Uses copies of the template's use skills when it has any; otherwise it learns the born slot
	/// skills. HP-trigger, dead, react and impact skills are also copied, so each creature owns its
	/// own instances.
	/// </summary>
	public bool InitRoleSkill()
	{
		if (m_roleInfo == null)
		{
			return false;
		}
		int useSkillCount = m_roleInfo.GetUseSkillCount();
		if (useSkillCount > 0)
		{
			m_oUseSkill.Clear();
			for (int i = 0; i < useSkillCount; i++)
			{
				CBaseSkill cBaseSkill = m_roleInfo.GetUseSkill(i);
				if (cBaseSkill != null)
				{
					CBaseSkill copy = cBaseSkill.CreateCopy();
					if (copy != null)
					{
						m_oUseSkill.Add(copy);
					}
				}
			}
		}
		else
		{
			InitBornSkill();
		}
		useSkillCount = m_roleInfo.GetHpTriggerSkillCount();
		m_pHpTriggerSkill.Clear();
		for (int j = 0; j < useSkillCount; j++)
		{
			stHpTriggerSkillInfo hpTriggerSkill = m_roleInfo.GetHpTriggerSkill(j);
			if (hpTriggerSkill != null && hpTriggerSkill.skill != null)
			{
				stHpTriggerSkillInfo stHpTriggerSkillInfo = new stHpTriggerSkillInfo(hpTriggerSkill.skill, hpTriggerSkill.triggerRate, hpTriggerSkill.hpRate);
				stHpTriggerSkillInfo.skill = stHpTriggerSkillInfo.skill.CreateCopy();
				m_pHpTriggerSkill.Add(stHpTriggerSkillInfo);
			}
		}
		m_pDeadSkill = null;
		if (m_roleInfo.GetDeadSkill() != null)
		{
			m_pDeadSkill = m_roleInfo.GetDeadSkill().CreateCopy();
		}
		m_pReactSkill = null;
		if (m_roleInfo.GetReactSkill() != null)
		{
			m_pReactSkill = m_roleInfo.GetReactSkill().CreateCopy();
		}
		m_pImpactSkill = null;
		if (m_roleInfo.GetImpactSkill() != null)
		{
			m_pImpactSkill = m_roleInfo.GetImpactSkill().CreateCopy();
		}
		return true;
	}

	public int GetTypeId()
	{
		return m_iTypeId;
	}

	/// <summary>
	/// Type ids 1001 to 1003 map to 1211 to 1213. Other ids are returned unchanged.
	/// </summary>
	public int GetServantTypeId()
	{
		int typeId = m_iTypeId;
		if (m_iTypeId >= 1001 && m_iTypeId <= 1003)
		{
			typeId += 210;
		}
		return typeId;
	}

	public eFightPosition GetFightPosition()
	{
		if (m_roleInfo != null)
		{
			return m_roleInfo.GetFightPosition();
		}
		return eFightPosition.DPS;
	}

	public bool IsWorldBoss()
	{
		if (m_roleInfo != null)
		{
			return m_roleInfo.IsWorldBoss();
		}
		return false;
	}

	public string GetTopInfo()
	{
		if (m_roleInfo != null)
		{
			return m_roleInfo.GetTopInfo();
		}
		return string.Empty;
	}

	public string GetDialogAudio()
	{
		if (m_roleInfo != null)
		{
			return m_roleInfo.GetDialogAudio();
		}
		return null;
	}

	/// <summary>
	/// Like the getters around it, this forwards to the template and returns a fixed default when
	/// none is set.
	/// </summary>
	public EAttackModel GetAttackMode()
	{
		if (m_roleInfo != null)
		{
			return m_roleInfo.GetAttackMode();
		}
		return EAttackModel.EAM_ATTACK;
	}

	public EBeatenModel GetBeatenModel()
	{
		if (m_roleInfo != null)
		{
			return m_roleInfo.GetBeatenModel();
		}
		return EBeatenModel.EBeatenModel_OK;
	}

	public EMoveModel GetMoveModel()
	{
		if (m_roleInfo != null)
		{
			return m_roleInfo.GetMoveModel();
		}
		return EMoveModel.EMoveModel_Able;
	}

	public eTrapActivateType GetTrapActivateType()
	{
		if (m_roleInfo != null)
		{
			return m_roleInfo.GetTrapActivateType();
		}
		return eTrapActivateType.sightRange;
	}

	public int GetStateEffectId()
	{
		if (m_roleInfo != null)
		{
			return m_roleInfo.GetStateEffectId();
		}
		return 0;
	}

	public int GetCommandOnDead()
	{
		if (m_roleInfo != null)
		{
			return m_roleInfo.GetCommandOnDead();
		}
		return 0;
	}

	public float GetRunBackLimit()
	{
		if (m_roleInfo != null)
		{
			return m_roleInfo.GetRunBackLimit();
		}
		return 0f;
	}

	public float GetClimbSpeed()
	{
		if (m_roleInfo != null)
		{
			return m_roleInfo.GetClimbSpeed();
		}
		return 0f;
	}

	public int GetPathId()
	{
		if (m_roleInfo != null)
		{
			return m_roleInfo.GetPathId();
		}
		return 0;
	}

	public int GetAccumulationSkillInterval()
	{
		if (m_roleInfo != null)
		{
			return m_roleInfo.GetAccumulationSkillInterval();
		}
		return 0;
	}

	public int GetMonlvlIndex()
	{
		if (m_roleInfo != null)
		{
			return m_roleInfo.GetMonlvlIndex();
		}
		return -1;
	}

	public string GetDesc()
	{
		if (m_roleInfo != null)
		{
			return m_roleInfo.GetDesc();
		}
		return string.Empty;
	}

	public int getHpSliderNum()
	{
		if (m_roleInfo != null)
		{
			return m_roleInfo.getHpSliderNum();
		}
		return 0;
	}

	public bool IsDungeonClear()
	{
		if (m_roleInfo != null)
		{
			return m_roleInfo.IsDungeonClear();
		}
		return true;
	}

	public bool IsNpcDoType(int itype)
	{
		if (m_roleInfo != null)
		{
			return m_roleInfo.IsNpcDoType(itype);
		}
		return false;
	}

	public int GetBornType()
	{
		if (m_roleInfo != null)
		{
			return m_roleInfo.GetBornType();
		}
		return 0;
	}

	public int GetDieType()
	{
		if (m_roleInfo != null)
		{
			return m_roleInfo.GetDieType();
		}
		return 0;
	}

	/// <summary>
	/// Without a template, the relive time defaults to 5.
	/// </summary>
	public float GetReliveTime()
	{
		if (m_roleInfo != null)
		{
			return m_roleInfo.GetReliveTime();
		}
		return 5f;
	}

	public int GetNewEvenNum(int idx)
	{
		if (m_roleInfo != null)
		{
			return m_roleInfo.GetNewEvenNum(idx);
		}
		return 0;
	}

	public int GetOrdinarySkill(int idx)
	{
		if (m_roleInfo != null)
		{
			return m_roleInfo.GetOrdinarySkill(idx);
		}
		return 0;
	}

	public int GetActiveSkill(int idx)
	{
		if (m_roleInfo != null)
		{
			return m_roleInfo.GetActiveSkill(idx);
		}
		return 0;
	}

	public int GetPassiveSkill(int idx)
	{
		if (m_roleInfo != null)
		{
			return m_roleInfo.GetPassiveSkill(idx);
		}
		return 0;
	}

	public bool GetMagicDamage()
	{
		if (m_roleInfo != null)
		{
			return m_roleInfo.GetMagicDamage();
		}
		return false;
	}

	public float GetFov()
	{
		if (m_roleInfo != null)
		{
			return m_roleInfo.GetFov();
		}
		return 0f;
	}

	public int GetNeedDebrisTypeId()
	{
		if (m_roleInfo != null)
		{
			return m_roleInfo.GetNeedDebrisTypeId();
		}
		return 0;
	}

	public bool IsMonster(bool collectIncluded = true)
	{
		if (m_roleInfo != null)
		{
			return m_roleInfo.IsMonster(collectIncluded);
		}
		return false;
	}

	public bool IsTrap()
	{
		if (m_roleInfo != null)
		{
			return m_roleInfo.IsTrap();
		}
		return false;
	}

	public bool IsPathNpc()
	{
		if (m_roleInfo != null)
		{
			return m_roleInfo.IsPathNpc();
		}
		return false;
	}

	public bool IsJianXian()
	{
		if (m_roleInfo != null)
		{
			return m_roleInfo.IsJianXian();
		}
		return false;
	}

	public bool IsPlayerType()
	{
		if (m_roleInfo != null)
		{
			return m_roleInfo.IsPlayerType();
		}
		return false;
	}

	/// <summary>
	/// Without a template this is 0, not the neutral 100, so CountAttr would subtract the full
	/// counted stat.
	/// </summary>
	public int GetHiddenCoefficient()
	{
		if (m_roleInfo != null)
		{
			return m_roleInfo.GetHiddenCoefficient();
		}
		return 0;
	}

	public stRoleEffectData GetStaticEffectData()
	{
		if (m_roleInfo != null)
		{
			return m_roleInfo.GetStaticEffectData();
		}
		return null;
	}

	public string IconHorSprite
	{
		get
		{
			if (m_roleInfo != null)
			{
				return m_roleInfo.IconHorSprite;
			}
			return string.Empty;
		}
	}

	public string GetRelativeResourcePath()
	{
		string result = string.Empty;
		if (m_roleShowData != null && m_roleShowData.model != null)
		{
			result = string.Format("{0}{1}", m_roleShowData.model.path, m_roleShowData.model.modelName);
			return result;
		}
		return string.Empty;
	}

	/// <summary>
	/// The last digit of the quality level is the shown tier, plus 10 when quality has reached the
	/// next star's threshold. Example: quality 23 with 1 star gives 3 + 10 = 13.
	/// </summary>
	public int GetShowQuality()
	{
		int qualityLvl = GetAttr(CRoleDefine.ATTR_QUALITY_LVL);
		int star = GetAttr(CRoleDefine.ATTR_START_LVL);
		int quality = qualityLvl % 10;
		if (qualityLvl >= (star + 1) * 10)
		{
			return quality + 10;
		}
		return quality;
	}

	/// <summary>
	/// Ratio of owned fragments to the number needed, with star -1 passed to the template. Example:
	/// 30 owned of 60 needed gives 0.5.
	/// </summary>
	public float GetCompoundNum()
	{
		int debrisCount = CGameWorld.GetDebrisManage().GetDebrisCount(GetNeedDebrisTypeId());
		return (float)debrisCount / (float)GetNeedDebrisNumByStar(false);
	}

	/// <summary>
	/// bHave false passes -1 to the template; true passes the current star. Without a template the
	/// huge result drives GetCompoundNum towards 0.
	/// </summary>
	public int GetNeedDebrisNumByStar(bool bHave = false)
	{
		if (m_roleInfo != null)
		{
			return m_roleInfo.GetNeedDebrisNumByStar((!bHave) ? (-1) : GetAttr(CRoleDefine.ATTR_START_LVL));
		}
		return 999999999;
	}

	/// <summary>
	/// Requires that the main role owns this servant type, that enough fragments exist for the
	/// current star, that the star is below 4, and that quality has reached (star+1)*10.
	/// </summary>
	public bool IsCanLvlUpStar()
	{
		if (CGameWorld.MainRole().FindServantByTypeId(m_iTypeId) == null)
		{
			return false;
		}
		if (CGameWorld.GetDebrisManage().GetDebrisCount(GetNeedDebrisTypeId()) < GetNeedDebrisNumByStar(true))
		{
			return false;
		}
		if (GetAttr(CRoleDefine.ATTR_START_LVL) >= 4)
		{
			return false;
		}
		if (GetAttr(CRoleDefine.ATTR_QUALITY_LVL) < (GetAttr(CRoleDefine.ATTR_START_LVL) + 1) * 10)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Stars of 5 or more are ignored. Accepted stars trigger CountAttr, which also refills HP.
	/// </summary>
	public void SetStar(int iStar)
	{
		if (iStar < 5)
		{
			SetAttr(CRoleDefine.ATTR_START_LVL, iStar);
			CountAttr();
		}
	}

	/// <summary>
	/// Needs 4 or more stars and a zhu hun level below the character level. Fragments must meet the
	/// requirement, while coins must be strictly greater than the cost.
	/// </summary>
	public bool IsCanZhuHun()
	{
		int star = GetAttr(CRoleDefine.ATTR_START_LVL);
		if (star < 4)
		{
			return false;
		}
		int zhuHun = GetAttr(CRoleDefine.ATTR_ZHUHUN);
		if (zhuHun >= GetAttr(CRoleDefine.ATTR_LEVEL_BASE))
		{
			return false;
		}
		int debrisCount = CGameWorld.GetDebrisManage().GetDebrisCount(GetRoleInfo().GetNeedDebrisTypeId());
		int zhuHunNeedCount = CGameWorld.GetAffectManger().GetZhuHunNeedCount(zhuHun);
		if (debrisCount < zhuHunNeedCount)
		{
			return false;
		}
		debrisCount = CGameWorld.MainRole().GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI);
		zhuHunNeedCount = CGameWorld.GetAffectManger().GetZhuHunNeedMoney(zhuHun);
		return debrisCount > zhuHunNeedCount;
	}

	public int GetVipLv()
	{
		return m_iVipLvl;
	}

	public bool IsYuanZheng
	{
		get
		{
			return m_iYzHpPercentage <= 0;
		}
	}

	/// <summary>
	/// Sets the level, then copies the ten stats listed in g_iFuBenMonAttrIndex from the matching
	/// level template and refills HP. With no matching template only the level changes.
	/// </summary>
	public void SetMonAttrByLvl(int iLvl)
	{
		SetAttr(CRoleDefine.ATTR_LEVEL_BASE, iLvl);
		IcRoleInfo monLvl = CGameWorld.GetRoleManager().GetMonLvl(GetMonlvlIndex(), iLvl);
		if (monLvl != null)
		{
			int i = 0;
			while (i < 10)
			{
				int attr = CRoleDefine.g_iFuBenMonAttrIndex[i];
				SetAttr(attr, monLvl.GetAttr(attr));
				i++;
			}
			SetAttr(CRoleDefine.ATTR_HP, GetValidAttr(CRoleDefine.ATTR_MAX_HP));
		}
	}

	public int CourageFightingCapacity { get; set; }

	/// <summary>
	/// Created on first access with one entry per part 0 to 8, each tagged with the m_iDataId
	/// current at that moment.
	/// </summary>
	public Dictionary<EEquipPart, EquipPartGemInfo> gemInfo
	{
		get
		{
			if (m_gemInfo == null)
			{
				m_gemInfo = new Dictionary<EEquipPart, EquipPartGemInfo>();
				for (int i = 0; i < 9; i++)
				{
					m_gemInfo.Add((EEquipPart)i, new EquipPartGemInfo(m_iDataId, (EEquipPart)i));
				}
			}
			return m_gemInfo;
		}
	}

	/// <summary>
	/// Returns the lowest smithing level over all gem slots, starting from 10, or 0 as soon as any
	/// slot has no gem. Slots whose item is not found leave the minimum unchanged.
	/// </summary>
	public int getGemAverageLevel()
	{
		int minLevel = 10;
		foreach (EquipPartGemInfo part in gemInfo.Values)
		{
			foreach (RoleGemSlotInfo slot in part.equipInfo.Values)
			{
				if (slot.gemID <= 0)
				{
					return 0;
				}
				CIsItem cIsItem = CGameWorld.GetItemManager().Search(slot.gemID);
				if (cIsItem != null && cIsItem.m_iSmithingLvl < minLevel)
				{
					minLevel = cIsItem.m_iSmithingLvl;
				}
			}
		}
		return minLevel;
	}

	/// <summary>
	/// The order matters: the set bonus depends on the lowest gem level, so it is removed at the
	/// old level, the gem is swapped, and it is re-added at the new level. An id of 0 or below
	/// empties the slot. Unopened or missing slots are refused. HP is refilled afterwards.
	/// </summary>
	public bool EquipGem(EEquipPart part, int index, int id)
	{
		EquipPartGemInfo value;
		gemInfo.TryGetValue(part, out value);
		if (value == null)
		{
			return false;
		}
		if (!value.equipInfo.ContainsKey(index) || value.equipInfo[index].state == GemSlotState.GemSlotState_unOpen)
		{
			return false;
		}
		updateAddAttr(false);
		if (value.equipInfo[index].gemID > 0)
		{
			updateGemAttr(value.equipInfo[index].gemID, false);
		}
		value.equipInfo[index].gemID = id;
		if (id <= 0)
		{
			value.equipInfo[index].state = GemSlotState.GemSlotState_Open;
		}
		else
		{
			value.equipInfo[index].state = GemSlotState.GemSlotState_equipped;
			updateGemAttr(value.equipInfo[index].gemID, true);
		}
		updateAddAttr(true);
		SetAttr(CRoleDefine.ATTR_HP, GetValidAttr(CRoleDefine.ATTR_MAX_HP));
		return true;
	}

	/// <summary>
	/// Every set-bonus entry whose required level is at most the current gem level is applied, so
	/// several entries can stack. false subtracts the same amounts. Damage bonuses go to both min
	/// and max.
	/// </summary>
	private void updateAddAttr(bool addorsub)
	{
		int gemTier = getGemAverageLevel();
		List<stGemExtraAttr> sortExtraList = CGameWorld.GetItemManager().getSortExtraList();
		int sign = (!addorsub) ? (-1) : 1;
		for (int i = sortExtraList.Count - 1; i >= 0; i--)
		{
			if (gemTier < sortExtraList[i].neeedlvl)
			{
				continue;
			}
			foreach (int key in sortExtraList[i].addAttr.Keys)
			{
				if (key == CRoleDefine.ATTR_FINAL_DAMAGE_MIN || key == CRoleDefine.ATTR_FINAL_DAMAGE_MAX)
				{
					AddTmpAttr(CRoleDefine.ATTR_FINAL_DAMAGE_MAX, sortExtraList[i].addAttr[key] * sign);
					AddTmpAttr(CRoleDefine.ATTR_FINAL_DAMAGE_MIN, sortExtraList[i].addAttr[key] * sign);
				}
				else
				{
					AddTmpAttr(key, sortExtraList[i].addAttr[key] * sign);
				}
			}
		}
	}

	/// <summary>
	/// Adds or removes one gem's bonus. The first item value picks the attribute and the second the
	/// amount, and damage applies to both min and max.
	/// </summary>
	private void updateGemAttr(int itemid, bool addOrSub)
	{
		CIsItem cIsItem = CGameWorld.GetItemManager().Search(itemid);
		if (cIsItem != null)
		{
			int value = (!addOrSub) ? (-cIsItem.m_iVNum2) : cIsItem.m_iVNum2;
			if (cIsItem.m_iVNum1 == CRoleDefine.ATTR_FINAL_DAMAGE_MIN || cIsItem.m_iVNum1 == CRoleDefine.ATTR_FINAL_DAMAGE_MAX)
			{
				AddTmpAttr(CRoleDefine.ATTR_FINAL_DAMAGE_MAX, value);
				AddTmpAttr(CRoleDefine.ATTR_FINAL_DAMAGE_MIN, value);
			}
			else
			{
				AddTmpAttr(cIsItem.m_iVNum1, value);
			}
		}
	}

	/// <summary>
	/// Only an unopened slot can be opened. Any other state, or a missing slot, returns false.
	/// </summary>
	public bool OpenGemSlot(EEquipPart part, int index)
	{
		EquipPartGemInfo value;
		gemInfo.TryGetValue(part, out value);
		if (value == null)
		{
			return false;
		}
		if (!value.equipInfo.ContainsKey(index) || value.equipInfo[index].state != GemSlotState.GemSlotState_unOpen)
		{
			return false;
		}
		value.equipInfo[index].state = GemSlotState.GemSlotState_Open;
		return true;
	}

	/// <summary>
	/// Lets a creature reference be used in boolean tests, such as the `!pTmp` checks in CopyRole
	/// and CopyAttr.
	/// </summary>
	public static implicit operator bool(CBaseCreature role)
	{
		return role != null;
	}
}
