/*
 * Builds one role definition from a row of a CSV table and answers queries about it. Load reads
 * the row's columns in a fixed order into named fields, two 52-slot attribute arrays and the skill
 * id arrays. It resolves skill copies through CGameWorld's skill manager and show data through its
 * role manager. LoadMonLvlInfo reads a shorter per-level row, and SetMonAttrByLvl later copies
 * selected slots from such a row into a role. Most other members are getters over this loaded
 * state; effective attributes, the GetZhanLi score and debris counts are computed on each call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IcRoleInfo : IcSlotObject
{
	private int m_iTypeId;

	private string m_name;

	private string m_topInfo;

	private ERoleType m_PlayerType;

	private eFightPosition m_fightPosition;

	private bool m_bWorldBoss;

	private int m_iHiddenCoefficient;

	/// <summary>
	/// Base attribute values, indexed by slot number; Load and SetMonAttrByLvl write them, and
	/// GetValidAttr adds the matching m_tmpAttr slot.
	/// </summary>
	private int[] m_attr = new int[52];

	/// <summary>
	/// Extra attribute values kept apart from m_attr; Load writes only slot 19 here, and every
	/// effective value read through GetValidAttr is the sum of both arrays.
	/// </summary>
	private int[] m_tmpAttr = new int[52];

	private IcRoleShowData m_roleShowData;

	private IcRoleShowData m_modelShowData;

	private string m_footStep;

	private string m_dialogAudio;

	private EAttackModel m_eAttackMode;

	private EBeatenModel m_eBeatenModel;

	private EMoveModel m_eMoveModel;

	private eTrapActivateType m_eTrapActivateType;

	private int m_stateEffectId;

	private int m_commandOnDead;

	private float m_runBackLimit;

	private float m_climbSpeed;

	private int m_pathId;

	private int m_iAccumulationSkillInterval;

	/// <summary>
	/// Stays -1 until Load reads the column; SetMonAttrByLvl passes it to GetMonLvl to pick the
	/// level table.
	/// </summary>
	private int m_iMonlvlIndex = -1;

	private int m_iHpSliderNum;

	private int m_iNpcDoType;

	private string m_strDesc = string.Empty;

	/// <summary>
	/// Starts true; Load only ever sets it to false (column value 0) and never back to true.
	/// </summary>
	private bool m_bDungeonClear = true;

	private int m_bornType;

	private int m_dieType;

	private CBaseSkill m_pDeadSkill;

	private CBaseSkill m_pReactSkill;

	private CBaseSkill m_pImpactSkill;

	private bool m_bMagicDamage;

	/// <summary>
	/// Cosine of half the view angle, computed in Load from attribute slot 40, so callers can
	/// compare it against a dot product without recomputing.
	/// </summary>
	private float m_fovCache;

	private stRoleEffectData m_staticEffectData;

	private int m_iNeedDebrisTypeId;

	/// <summary>
	/// Default of 5 applies only until Load overwrites it from the table as a whole number.
	/// </summary>
	private float m_ReliveTime = 5f;

	private int[] m_iNewEvenNum = new int[5];

	/// <summary>
	/// Level-specific skill copies built by Load from up to three id/level pairs; Load appends to
	/// this list and does not clear it.
	/// </summary>
	private List<CBaseSkill> m_oUseSkill = new List<CBaseSkill>();

	/// <summary>
	/// HP-trigger entries built by Load from up to two column groups, appended in the same way as
	/// m_oUseSkill.
	/// </summary>
	private List<stHpTriggerSkillInfo> m_pHpTriggerSkill = new List<stHpTriggerSkillInfo>();

	private int[] m_oOrdinarySkill = new int[3];

	private int[] m_oActiveSkill = new int[3];

	private int[] m_oPassiveSkill = new int[3];

	/// <summary>
	/// Debris counts by explicit star index 0..3, used by GetNeedDebrisNumByStar when a star is
	/// passed in.
	/// </summary>
	private static int[] g_needStarNum = new int[]
	{
		20,
		60,
		180,
		360
	};

	/// <summary>
	/// Debris counts used by GetNeedDebrisNumByStar when no star is passed and the role's own slot
	/// 43 picks the entry.
	/// </summary>
	private static int[] g_zhaoStarNum = new int[]
	{
		10,
		30,
		90,
		270,
		630
	};

	/// <summary>
	/// Falls back to the string "0" when the show data or its model is missing, so callers always
	/// receive a non-null sprite name.
	/// </summary>
	public string IconSprite
	{
		get
		{
			if (this.m_roleShowData != null && this.m_roleShowData.model != null)
			{
				return this.m_roleShowData.model.icon;
			}
			return "0";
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
			return eSlotType.Role;
		}
	}

	private void SetFov(float val)
	{
		this.m_fovCache = val;
	}

	public stRoleEffectData GetStaticEffectData()
	{
		return this.m_staticEffectData;
	}

	public void SetStaticEffectData(stRoleEffectData val)
	{
		this.m_staticEffectData = val;
	}

	public int GetNeedDebrisTypeId()
	{
		return this.m_iNeedDebrisTypeId;
	}

	public void SetNeedDebrisTypeId(int val)
	{
		this.m_iNeedDebrisTypeId = val;
	}

	public int GetAttr(int idx)
	{
		return this.m_attr[idx];
	}

	private void SetAttr(int idx, int value)
	{
		this.m_attr[idx] = value;
	}

	private void AddAttr(int idx, int add)
	{
		this.m_attr[idx] += add;
	}

	public int GetTmpAttr(int idx)
	{
		return this.m_tmpAttr[idx];
	}

	private void SetTmpAttr(int idx, int value)
	{
		this.m_tmpAttr[idx] = value;
	}

	private void AddTmpAttr(int idx, int add)
	{
		this.m_tmpAttr[idx] += add;
	}

	/// <summary>
	/// Effective value of a slot: base plus temporary, e.g. m_attr[19]=40 and m_tmpAttr[19]=5 give
	/// 45. The index is not range-checked.
	/// </summary>
	public int GetValidAttr(int attr)
	{
		return this.m_attr[attr] + this.m_tmpAttr[attr];
	}

	/// <summary>
	/// Returns the live array, not a copy, so a caller's writes change this role's attributes
	/// directly.
	/// </summary>
	public int[] GetAttr()
	{
		return this.m_attr;
	}

	public int[] GetTmpAttr()
	{
		return this.m_tmpAttr;
	}

	/// <summary>
	/// With collectIncluded false, EROLE_COLLECTION roles no longer count; the boss, monster, elite
	/// and underling types count in both cases.
	/// </summary>
	public bool IsMonster(bool collectIncluded = true)
	{
		return (collectIncluded && this.m_PlayerType == ERoleType.EROLE_COLLECTION) || this.m_PlayerType == ERoleType.EROLE_BOSS || this.m_PlayerType == ERoleType.EROLE_MONSTER || this.m_PlayerType == ERoleType.EROLE_MONSTER_ELITE || this.m_PlayerType == ERoleType.EROLE_MONSTER_UNDERLING;
	}

	public bool IsTrap()
	{
		return this.m_PlayerType == ERoleType.EROLE_TRAP;
	}

	/// <summary>
	/// True only for an NPC whose attack mode is EAM_XUNLUO; other NPCs and other role types with
	/// that mode give false.
	/// </summary>
	public bool IsPathNpc()
	{
		return this.m_PlayerType == ERoleType.EROLE_NPC && this.m_eAttackMode == EAttackModel.EAM_XUNLUO;
	}

	/// <summary>
	/// Matches the role's type id against a fixed set of six ids.
	/// </summary>
	public bool IsJianXian()
	{
		return this.m_iTypeId == 1002 || this.m_iTypeId == 1212 || this.m_iTypeId == 1502 || this.m_iTypeId == 6033 || this.m_iTypeId == 6133 || this.m_iTypeId == 1005;
	}

	public bool IsPlayerType()
	{
		return this.m_PlayerType == ERoleType.EROLE_PLAYER || this.m_PlayerType == ERoleType.EROLE_SERVANT;
	}

	public string GetName()
	{
		return this.m_name;
	}

	public int GetTypeId()
	{
		return this.m_iTypeId;
	}

	public ERoleType GetPlayerType()
	{
		return this.m_PlayerType;
	}

	public eFightPosition GetFightPosition()
	{
		return this.m_fightPosition;
	}

	public bool IsWorldBoss()
	{
		return this.m_bWorldBoss;
	}

	public string GetTopInfo()
	{
		return this.m_topInfo;
	}

	public IcRoleShowData GetRoleShowData()
	{
		return this.m_roleShowData;
	}

	public IcRoleShowData GetModelShowData()
	{
		return this.m_modelShowData;
	}

	public string GetFootStep()
	{
		return this.m_footStep;
	}

	public string GetDialogAudio()
	{
		return this.m_dialogAudio;
	}

	public EAttackModel GetAttackMode()
	{
		return this.m_eAttackMode;
	}

	public EBeatenModel GetBeatenModel()
	{
		return this.m_eBeatenModel;
	}

	public EMoveModel GetMoveModel()
	{
		return this.m_eMoveModel;
	}

	public eTrapActivateType GetTrapActivateType()
	{
		return this.m_eTrapActivateType;
	}

	public int GetStateEffectId()
	{
		return this.m_stateEffectId;
	}

	public int GetCommandOnDead()
	{
		return this.m_commandOnDead;
	}

	public float GetRunBackLimit()
	{
		return this.m_runBackLimit;
	}

	public float GetClimbSpeed()
	{
		return this.m_climbSpeed;
	}

	public int GetPathId()
	{
		return this.m_pathId;
	}

	public int GetAccumulationSkillInterval()
	{
		return this.m_iAccumulationSkillInterval;
	}

	public int GetMonlvlIndex()
	{
		return this.m_iMonlvlIndex;
	}

	public string GetDesc()
	{
		return this.m_strDesc;
	}

	public int getHpSliderNum()
	{
		return this.m_iHpSliderNum;
	}

	public bool IsDungeonClear()
	{
		return this.m_bDungeonClear;
	}

	/// <summary>
	/// Treats m_iNpcDoType as a bit mask. With m_iNpcDoType = 5, itype 4 gives true and itype 2
	/// gives false; itype 0 always gives false.
	/// </summary>
	public bool IsNpcDoType(int itype)
	{
		if ((this.m_iNpcDoType & itype) != 0)
		{
			return true;
		}
		return false;
	}

	public int GetBornType()
	{
		return this.m_bornType;
	}

	public int GetDieType()
	{
		return this.m_dieType;
	}

	public float GetReliveTime()
	{
		return this.m_ReliveTime;
	}

	/// <summary>
	/// The indexed getters return 0 for an out-of-range index instead of throwing, so callers can
	/// loop past the array end without guards.
	/// </summary>
	public int GetNewEvenNum(int idx)
	{
		if (idx < 0 || idx >= 5)
		{
			return 0;
		}
		return this.m_iNewEvenNum[idx];
	}

	public int GetOrdinarySkill(int idx)
	{
		if (idx < 0 || idx >= 3)
		{
			return 0;
		}
		return this.m_oOrdinarySkill[idx];
	}

	public int GetActiveSkill(int idx)
	{
		if (idx < 0 || idx >= 3)
		{
			return 0;
		}
		return this.m_oActiveSkill[idx];
	}

	/// <summary>
	/// Builds a new list on each call: active skills first, then passive ones. Ids below 1 and ids
	/// the skill manager cannot find are skipped, so the list may hold fewer than six entries or
	/// none.
	/// </summary>
	public List<CBaseSkill> GetSkillList()
	{
		CBaseSkill baseSkill = null;
		List<CBaseSkill> list = new List<CBaseSkill>();
		CSkillManager skillManager = CGameWorld.GetSkillManager();
		for (int i = 0; i < 3; i++)
		{
			if (this.m_oActiveSkill[i] >= 1)
			{
				baseSkill = skillManager.FindSkill(this.m_oActiveSkill[i]);
				if (baseSkill != null)
				{
					list.Add(baseSkill);
				}
			}
		}
		for (int j = 0; j < 3; j++)
		{
			if (this.m_oPassiveSkill[j] >= 1)
			{
				baseSkill = skillManager.FindSkill(this.m_oPassiveSkill[j]);
				if (baseSkill != null)
				{
					list.Add(baseSkill);
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Zero slots are skipped explicitly, so asking about id 0 returns false even when passive
	/// slots are empty.
	/// </summary>
	public bool IsPassiveSkill(int iSkillId)
	{
		for (int i = 0; i < 3; i++)
		{
			if (this.m_oPassiveSkill[i] != 0 && iSkillId == this.m_oPassiveSkill[i])
			{
				return true;
			}
		}
		return false;
	}

	public int GetPassiveSkill(int idx)
	{
		if (idx < 0 || idx >= 3)
		{
			return 0;
		}
		return this.m_oPassiveSkill[idx];
	}

	public bool GetMagicDamage()
	{
		return this.m_bMagicDamage;
	}

	public float GetFov()
	{
		return this.m_fovCache;
	}

	public int GetHiddenCoefficient()
	{
		return this.m_iHiddenCoefficient;
	}

	public List<CBaseSkill> GetUseSkill()
	{
		return this.m_oUseSkill;
	}

	public int GetUseSkillCount()
	{
		return this.m_oUseSkill.Count;
	}

	/// <summary>
	/// Returns null rather than throwing when idx is outside the list.
	/// </summary>
	public CBaseSkill GetUseSkill(int idx)
	{
		if (idx < 0 || idx >= this.GetUseSkillCount())
		{
			return null;
		}
		return this.m_oUseSkill[idx];
	}

	public List<stHpTriggerSkillInfo> GetHpTriggerSkill()
	{
		return this.m_pHpTriggerSkill;
	}

	public int GetHpTriggerSkillCount()
	{
		return this.m_pHpTriggerSkill.Count;
	}

	/// <summary>
	/// Returns null rather than throwing when idx is outside the list.
	/// </summary>
	public stHpTriggerSkillInfo GetHpTriggerSkill(int idx)
	{
		if (idx < 0 || idx >= this.GetHpTriggerSkillCount())
		{
			return null;
		}
		return this.m_pHpTriggerSkill[idx];
	}

	public CBaseSkill GetDeadSkill()
	{
		return this.m_pDeadSkill;
	}

	public CBaseSkill GetReactSkill()
	{
		return this.m_pReactSkill;
	}

	public CBaseSkill GetImpactSkill()
	{
		return this.m_pImpactSkill;
	}

	/// <summary>
	/// Reads one role row column by column; each read advances with NEXTWORD, so the statements'
	/// order must match the table's column order exactly. Any read or validation failure returns
	/// false at once, and fields already set keep the values read so far. A true result needs every
	/// column read and both show-data ids resolved; the result is the outcome of reading the final
	/// column.
	/// </summary>
	public bool Load(IcCSVFile csv)
	{
		if (csv == null)
		{
			return false;
		}
		int value = 0;
		string text = string.Empty;
		if (!csv.TextGetString(out text, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.m_name = text;
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.m_iTypeId = value;
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.m_eAttackMode = (EAttackModel)value;
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.m_eBeatenModel = (EBeatenModel)value;
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.m_eMoveModel = (EMoveModel)value;
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		// Accepts role type values 1 through 12 only; 0, negatives and 13 or more log a warning
		// and fail the load.
		if (value >= 13 || value <= 0)
		{
			IcLog.LogWarning(string.Format("Load Role failed, typeId={0} roleType={1}", this.m_iTypeId, value), null);
			return false;
		}
		this.m_PlayerType = (ERoleType)value;
		// Relies on enum ordering: every role type at or after EROLE_MONSTER gets 3 in slot 24,
		// earlier types get 1.
		if (this.m_PlayerType >= ERoleType.EROLE_MONSTER)
		{
			this.SetAttr(24, 3);
		}
		else
		{
			this.SetAttr(24, 1);
		}
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.m_eTrapActivateType = (eTrapActivateType)value;
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		// This range check applies only to EROLE_PLAYER, which must have a value of 1 to 3; other
		// role types store whatever the column holds in slot 26.
		if (this.m_PlayerType == ERoleType.EROLE_PLAYER && (value >= 4 || value <= 0))
		{
			IcLog.LogWarning(string.Format("Load Role failed, typeId={0} metier={1}", this.m_iTypeId, value), null);
			return false;
		}
		this.SetAttr(26, value);
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.m_iNpcDoType = value;
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		// Fight position must be 0, 1 or 2 to be cast to eFightPosition; any other value fails the
		// load without a log message.
		if (value < 0 || value >= 3)
		{
			return false;
		}
		this.m_fightPosition = (eFightPosition)value;
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.SetAttr(22, value);
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		// HP must be at least 1; the same value seeds both slot 14 and slot 1, which
		// SetMonAttrByLvl later keeps in step.
		if (value < 1)
		{
			IcLog.LogWarning(string.Format("Load Role failed, typeId={0} hp={1}", this.m_iTypeId, value), null);
			return false;
		}
		this.SetAttr(14, value);
		this.SetAttr(1, value);
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.SetAttr(15, value);
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.SetAttr(20, value);
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.SetAttr(21, value);
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.m_bMagicDamage = (value == 1);
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.SetAttr(4, value);
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.SetAttr(5, value);
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.SetAttr(2, value);
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.SetAttr(3, value);
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		// The stored value is twice the column value, e.g. a column value of 7 is stored as 14 in
		// slot 19.
		value *= 2;
		this.SetAttr(19, value);
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.SetAttr(40, value);
		// Converts the angle in degrees to radians before halving it into a cosine; e.g. 120
		// degrees gives cos(60°) = 0.5.
		this.m_fovCache = Mathf.Cos((float)value / 2f * 0.0174532924f);
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.SetAttr(41, value);
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.SetAttr(34, value);
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		// Only roles at or after EROLE_MONSTER store this column in slot 23; for other types the
		// column is read and left unused so that later columns stay aligned.
		if (this.m_PlayerType >= ERoleType.EROLE_MONSTER)
		{
			this.SetAttr(23, value);
		}
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.SetAttr(17, value);
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.SetAttr(18, value);
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.SetAttr(16, value);
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.SetAttr(31, value);
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.SetAttr(32, value);
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.SetAttr(30, value);
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.SetAttr(38, value);
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.SetAttr(43, value);
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.m_iHiddenCoefficient = value;
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.SetAttr(39, value);
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.m_ReliveTime = (float)value;
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		// The three skill-id groups are read straight into their arrays. A failed read partway
		// through leaves the earlier entries already written.
		for (int i = 0; i < 3; i++)
		{
			if (!csv.TextGetInt(out this.m_oOrdinarySkill[i], IcCSVFile.NEXTWORD))
			{
				return false;
			}
		}
		for (int j = 0; j < 3; j++)
		{
			if (!csv.TextGetInt(out this.m_oActiveSkill[j], IcCSVFile.NEXTWORD))
			{
				return false;
			}
		}
		for (int k = 0; k < 3; k++)
		{
			if (!csv.TextGetInt(out this.m_oPassiveSkill[k], IcCSVFile.NEXTWORD))
			{
				return false;
			}
		}
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.m_bornType = value;
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.m_dieType = value;
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		for (int l = 0; l < 5; l++)
		{
			if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
			{
				return false;
			}
			this.m_iNewEvenNum[l] = value;
		}
		int skillId = 0;
		int skillLevel = 0;
		int triggerSecond = 0;
		int triggerFirst = 0;
		// Three id/level pairs; an id of 0 or less, an id the skill manager does not know, or a
		// null copy each leave the pair out. Both columns are still read in every case, so later
		// columns stay aligned.
		for (int m = 0; m < 3; m++)
		{
			if (!csv.TextGetInt(out skillId, IcCSVFile.NEXTWORD))
			{
				return false;
			}
			if (!csv.TextGetInt(out skillLevel, IcCSVFile.NEXTWORD))
			{
				return false;
			}
			if (skillId > 0)
			{
				CBaseSkill baseSkill = CGameWorld.GetSkillManager().FindSkill(skillId);
				if (baseSkill != null)
				{
					CBaseSkill skillCopy = baseSkill.CreateTmpCopy(skillLevel);
					if (skillCopy != null)
					{
						this.m_oUseSkill.Add(skillCopy);
					}
				}
			}
		}
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.SetAttr(27, value);
		// Two groups of four columns: triggerFirst, triggerSecond, skill id and level. The
		// constructor receives them as (copy, triggerSecond, triggerFirst), so the column order
		// and the argument order differ. Each kept copy is flagged m_bHpTriggerSkill before it is
		// stored.
		for (int n = 0; n < 2; n++)
		{
			if (!csv.TextGetInt(out triggerFirst, IcCSVFile.NEXTWORD))
			{
				return false;
			}
			if (!csv.TextGetInt(out triggerSecond, IcCSVFile.NEXTWORD))
			{
				return false;
			}
			if (!csv.TextGetInt(out skillId, IcCSVFile.NEXTWORD))
			{
				return false;
			}
			if (!csv.TextGetInt(out skillLevel, IcCSVFile.NEXTWORD))
			{
				return false;
			}
			if (skillId > 0)
			{
				CBaseSkill hpBaseSkill = CGameWorld.GetSkillManager().FindSkill(skillId);
				if (hpBaseSkill != null)
				{
					CBaseSkill hpSkillCopy = hpBaseSkill.CreateTmpCopy(skillLevel);
					if (hpSkillCopy != null)
					{
						hpSkillCopy.m_bHpTriggerSkill = true;
						stHpTriggerSkillInfo item = new stHpTriggerSkillInfo(hpSkillCopy, triggerSecond, triggerFirst);
						this.m_pHpTriggerSkill.Add(item);
					}
				}
			}
		}
		if (!csv.TextGetInt(out skillId, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		if (!csv.TextGetInt(out skillLevel, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		// The dead, react and impact skills follow the same pattern: the field stays unset unless
		// the id is positive, found, and its level copy is non-null.
		if (skillId > 0)
		{
			CBaseSkill deadBaseSkill = CGameWorld.GetSkillManager().FindSkill(skillId);
			if (deadBaseSkill != null)
			{
				CBaseSkill deadSkillCopy = deadBaseSkill.CreateTmpCopy(skillLevel);
				if (deadSkillCopy != null)
				{
					this.m_pDeadSkill = deadSkillCopy;
				}
			}
		}
		if (!csv.TextGetInt(out skillId, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		if (!csv.TextGetInt(out skillLevel, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		if (skillId > 0)
		{
			CBaseSkill reactBaseSkill = CGameWorld.GetSkillManager().FindSkill(skillId);
			if (reactBaseSkill != null)
			{
				CBaseSkill reactSkillCopy = reactBaseSkill.CreateTmpCopy(skillLevel);
				if (reactSkillCopy != null)
				{
					this.m_pReactSkill = reactSkillCopy;
				}
			}
		}
		if (!csv.TextGetInt(out skillId, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		if (!csv.TextGetInt(out skillLevel, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		if (skillId > 0)
		{
			CBaseSkill impactBaseSkill = CGameWorld.GetSkillManager().FindSkill(skillId);
			if (impactBaseSkill != null)
			{
				CBaseSkill impactSkillCopy = impactBaseSkill.CreateTmpCopy(skillLevel);
				if (impactSkillCopy != null)
				{
					this.m_pImpactSkill = impactSkillCopy;
				}
			}
		}
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.m_iAccumulationSkillInterval = value;
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		if (!csv.TextGetString(out text, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.m_topInfo = text;
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.m_pathId = value;
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.SetAttr(37, value);
		if (!csv.TextGetString(out text, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.m_strDesc = text;
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.m_iHpSliderNum = value;
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.m_iMonlvlIndex = value;
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.SetAttr(29, value);
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		// Any non-zero value marks a world boss.
		this.m_bWorldBoss = (value != 0);
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		if (value == 0)
		{
			this.m_bDungeonClear = false;
		}
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		// This column goes to the temporary array, not m_attr, so it adds to slot 19 only through
		// GetValidAttr.
		this.SetTmpAttr(19, value);
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		// Both show-data lookups are required; a missing entry logs the ids and fails the load,
		// unlike missing skills, which are skipped silently.
		this.m_roleShowData = CGameWorld.GetRoleManager().GetRoleShow(value);
		if (this.m_roleShowData == null)
		{
			IcLog.LogWarning(string.Format("role {0} : roleShow {1} not found.", this.m_iTypeId, value), null);
			return false;
		}
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.m_modelShowData = CGameWorld.GetRoleManager().GetRoleShow(value);
		if (this.m_modelShowData == null)
		{
			IcLog.LogWarning(string.Format("role {0} : model role show {1} not found.", this.m_iTypeId, value), null);
			return false;
		}
		if (!csv.TextGetString(out this.m_footStep, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		if (!csv.TextGetString(out this.m_dialogAudio, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.m_stateEffectId = value;
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.m_commandOnDead = value;
		if (!csv.TextGetFloat(out this.m_runBackLimit, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		// The final column's read result becomes Load's return value.
		return csv.TextGetFloat(out this.m_climbSpeed, IcCSVFile.NEXTWORD);
	}

	/// <summary>
	/// Reads the shorter per-level stats row stored under a level table. The type-id column also
	/// goes into slot 22, and HP must be at least 1 as in Load. The slot-23 write depends on the
	/// m_PlayerType this object already holds, because this row never sets it. Like Load, it stops
	/// at the first failed read, and its last read decides the result.
	/// </summary>
	public bool LoadMonLvlInfo(IcCSVFile csv)
	{
		if (csv == null)
		{
			return false;
		}
		int value = 0;
		string text = string.Empty;
		if (!csv.TextGetString(out text, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.m_name = text;
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.m_iTypeId = value;
		this.SetAttr(22, value);
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		if (value < 1)
		{
			IcLog.LogWarning(string.Format("Load Role failed, typeId={0} hp={1}", this.m_iTypeId, value), null);
			return false;
		}
		this.SetAttr(14, value);
		this.SetAttr(1, value);
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.SetAttr(15, value);
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.SetAttr(20, value);
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.SetAttr(21, value);
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.SetAttr(4, value);
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.SetAttr(5, value);
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.SetAttr(2, value);
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.SetAttr(3, value);
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		if (this.m_PlayerType >= ERoleType.EROLE_MONSTER)
		{
			this.SetAttr(23, value);
		}
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		if (!csv.TextGetInt(out value, IcCSVFile.NEXTWORD))
		{
			return false;
		}
		this.SetAttr(31, value);
		return csv.TextGetInt(out value, IcCSVFile.NEXTWORD);
	}

	private void CheckSkillActionState()
	{
	}

	private void CheckSkillActionState(int skillId)
	{
		CBaseSkill skill = CGameWorld.GetSkillManager().FindSkill(skillId);
		this.CheckSkillActionState(skill);
	}

	/// <summary>
	/// Checks a skill's action state against the role's show model. A null skill is ignored. It
	/// logs an error when a buff skill or a summon skill maps to an animator state with more than
	/// one hit, and logs a warning when the model has no such state.
	/// </summary>
	private void CheckSkillActionState(CBaseSkill skill)
	{
		if (skill == null)
		{
			return;
		}
		eAnimatorState actionState = skill.GetActionState();
		IcAnimatorStateInfo animatorStateInfo = this.GetAnimatorStateInfo(actionState);
		if (animatorStateInfo != null)
		{
			if (skill.IsBufSkill() && animatorStateInfo.hitCount > 1)
			{
				IcLog.LogError(string.Format("role {0}'s skill {1} actionState={2} error (buf skill, hitCount={3}).", new object[]
				{
					this.GetLogName(),
					skill.GetLogName(),
					actionState,
					animatorStateInfo.hitCount
				}), null);
			}
			else if (skill.m_eClassType == eClassType.CS_SUMMON && animatorStateInfo.hitCount > 1)
			{
				IcLog.LogError(string.Format("role {0}'s skill {1} actionState={2} error (summon skill, hitCount={3}).", new object[]
				{
					this.GetLogName(),
					skill.GetLogName(),
					actionState,
					animatorStateInfo.hitCount
				}), null);
			}
		}
		else
		{
			IcLog.LogWarning(string.Format("{0} don't has actionState {1}.", this.GetLogName(), actionState), null);
		}
	}

	/// <summary>
	/// Returns null when the show data or its model is missing, so callers must handle a null
	/// result.
	/// </summary>
	public IcAnimatorStateInfo GetAnimatorStateInfo(eAnimatorState eState)
	{
		if (this.m_roleShowData != null && this.m_roleShowData.model != null)
		{
			return this.m_roleShowData.model.GetAnimatorStateInfo(eState);
		}
		return null;
	}

	public string GetLogName()
	{
		return this.m_name;
	}

	/// <summary>
	/// Joins the model's path and model name with no separator, e.g. path "a/" and name "b" give
	/// "a/b". It returns an empty string when the show data or model is missing.
	/// </summary>
	public string GetRelativeResourcePath()
	{
		string result = string.Empty;
		if (this.GetRoleShowData() != null && this.GetRoleShowData().model != null)
		{
			result = string.Format("{0}{1}", this.GetRoleShowData().model.path, this.GetRoleShowData().model.modelName);
		}
		return result;
	}

	public string Name
	{
		get
		{
			return this.m_name;
		}
	}

	public string QualityName
	{
		get
		{
			// Wraps the name in bracketed colour markup; BracketsName adds an extra pair of square
			// brackets inside the same markup.
			return string.Format("[00ffff]{0}[-]", this.m_name);
		}
	}

	public string BracketsName
	{
		get
		{
			return string.Format("[00ffff][{0}][-]", this.m_name);
		}
	}

	public string IconHorSprite
	{
		get
		{
			// Only the Tank and Healer positions have a sprite name; any other position gives an
			// empty string.
			if (this.m_fightPosition == eFightPosition.Tank)
			{
				return "tank";
			}
			if (this.m_fightPosition == eFightPosition.Healer)
			{
				return "healer";
			}
			return string.Empty;
		}
	}

	/// <summary>
	/// With a star given (iStar &gt;= 0), the count comes from g_needStarNum, e.g. 2 gives 180.
	/// With the default -1, slot 43 picks the entry from g_zhaoStarNum, e.g. slot 43 = 1 gives 30.
	/// Any index of 4 or more returns 999999999 instead.
	/// </summary>
	public int GetNeedDebrisNumByStar(int iStar = -1)
	{
		int index = iStar;
		if (iStar < 0)
		{
			index = this.GetAttr(43);
		}
		if (index >= 4)
		{
			return 999999999;
		}
		if (iStar >= 0)
		{
			return IcRoleInfo.g_needStarNum[index];
		}
		return IcRoleInfo.g_zhaoStarNum[index];
	}

	/// <summary>
	/// Slot 22 is set to the level before the lookup, so it changes even when no level row exists
	/// and the method returns early. Otherwise the ten slots listed in
	/// CRoleDefine.g_iFuBenMonAttrIndex are copied from the level row. Slot 14 is then reset to the
	/// effective value of slot 1, keeping the two HP slots in step.
	/// </summary>
	public void SetMonAttrByLvl(int iLvl)
	{
		this.SetAttr(22, iLvl);
		IcRoleInfo monLvl = CGameWorld.GetRoleManager().GetMonLvl(this.GetMonlvlIndex(), iLvl);
		if (monLvl == null)
		{
			return;
		}
		int index = 0;
		for (index = 0; index < 10; index++)
		{
			int attrIdx = CRoleDefine.g_iFuBenMonAttrIndex[index];
			this.SetAttr(attrIdx, monLvl.GetAttr(attrIdx));
		}
		this.SetAttr(14, this.GetValidAttr(1));
	}

	/// <summary>
	/// Adds a weighted score per attribute slot plus a per-skill bonus. Each positive effective
	/// value is multiplied by its CRoleManager.g_oZhanLiFen weight and divided by 10 with integer
	/// division, so 150 with weight 3 adds 45, while 3 with weight 3 adds 0. Zero and negative
	/// values add nothing. Each found active skill then adds its slot-14 attribute times its level,
	/// taken from the manager's skill rather than a level copy.
	/// </summary>
	public int GetZhanLi()
	{
		int total = 0;
		int attrValue = 0;
		for (int i = 0; i < 52; i++)
		{
			attrValue = this.GetValidAttr(i);
			if (attrValue > 0)
			{
				int score = attrValue * CRoleManager.g_oZhanLiFen[i] / 10;
				total += score;
			}
		}
		int skillId = 0;
		for (int j = 0; j < 3; j++)
		{
			skillId = this.GetActiveSkill(j);
			if (skillId > 0)
			{
				CBaseSkill baseSkill = CGameWorld.GetSkillManager().FindSkill(skillId);
				if (baseSkill != null)
				{
					total += baseSkill.GetAttr(14) * baseSkill.m_iLevel;
				}
			}
		}
		return total;
	}

	/// <summary>
	/// Allows role objects to be used directly in conditions such as if (role); the result is true
	/// exactly when the reference is not null.
	/// </summary>
	public static implicit operator bool(IcRoleInfo role)
	{
		return role != null;
	}
}
