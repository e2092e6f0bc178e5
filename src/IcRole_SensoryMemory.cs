using UnityEngine;
using System.Collections.Generic;
// Simulate the current world knowledge of a bot in the fight scene.

/// <summary>
/// 追击类（只有极少数怪物技能才会有追击技能，所以默认是不使用的）
/// </summary>
public class IcRoleChaser
{
    public IcRole role;
    public float radius;
    public Vector3 targetPos;
    public int rangeStep = -1;  // 在距离圈中的step，递增（0~7对应8个点）
    public int idx = -1;        // 在战斗距离圈中的位置，递增
}

/// <summary>
/// 判定潜在可攻击目标的有效可能性。
/// </summary>
public class IcRole_SensoryMemory {
    // 感知内存持续时间，会包括最近这段时间内看到过你的敌人
    private IcRole m_owner;
    /// <summary>
    /// Window in seconds within which a sensed opponent still counts as recent; compared against
    /// Time.time minus fTimeLastSensed.
    /// </summary>
    private float m_fMemorySpan;

    // no container for opponents as these will change as the bots move in and
    // out of the game environment. Instead of using a pointer as the key (which
    // may result in errors if the bot is removed but your pMemoryRecord is not), a unique ID is used
    private Dictionary<long, IcMemoryRecord> m_records = new Dictionary<long, IcMemoryRecord>();

    // this vector will be filled with a list of valid bots that can be
    // currently sensed (ie. their records have been updated recently enough)
    private List<IcRole> m_opponents = new List<IcRole>();  // 缓存优化


    // 仇恨值表
    private Dictionary<long, IcThreatRecord> m_threatRecords = new Dictionary<long, IcThreatRecord>();
    /// <summary>
    /// Ids collected during DecreaseThreatValue and removed afterwards, because a Dictionary cannot
    /// be changed while its Values are being enumerated.
    /// </summary>
    private List<long> m_threatRemoveCache = new List<long>();
    // 每次减少的仇视度
    private const int DecreaseThreatValuePerLoop = 10;


    // 视野的遮挡测试
    private bool mLosCheck = true;
    public bool losCheck 
    {
        get { return mLosCheck; }
        set { mLosCheck = value; }
    }

    public IcRole_SensoryMemory(IcRole owner, float fMemorySpan)
    {
        m_owner = owner;
        m_fMemorySpan = fMemorySpan;

        // A fighter that cannot move skips the line-of-sight test, so it senses anything inside
        // its field of view even behind obstacles.
        if(m_owner != null && m_owner.GetMoveModel() == EMoveModel.EMoveModel_Unable)
        {
            losCheck = false;
        }
    }

    public void Clear()
    {
        m_opponents.Clear();
        m_records.Clear();
        m_threatRecords.Clear();
        m_threatRemoveCache.Clear();
    }

    /// <summary>
    /// this method iterates through all the opponents in the game world and
    /// updates the records of those that are visible to the owner. If an
    /// opponent's record does not exist, a new record is created.
    /// </summary>
    public void Update()
    {
        if(m_owner == null)
        {
            return;
        }

        // Every scene role is scanned, allies included; the faction check further down decides who
        // gets a threat entry, so the memory records holds friends and foes alike.
        List<IcRole> roles = CGameWorld.GetRoleManager().GetSceneRole(true);
        if (roles != null && roles.Count > 0)
        {
            for (int i = 0; i < roles.Count; i++)
            { 
                IcRole other = roles[i];
                if (other != null && other != m_owner && other.IsVisible(m_owner))
                {
                    // GetRecord creates an empty record on first contact, so any role that is
                    // visible to the owner gets a record even when it is outside the field of
                    // view.
                    IcMemoryRecord info = GetRecord(other.GetId());

                    if(m_owner.IsInsideSightFOVRange(other.GetPosition(), other.GetBRadius()))
                    {
                        if(!losCheck || IsLOSOkay(m_owner, other))
                        {
                            // Time sensed and time visible are always written together here, so
                            // for roles seen through this path they only differ by their initial
                            // defaults.
                            info.fTimeLastSensed = Time.time;
                            info.vLastSensedPosition = other.GetPosition();
                            info.fTimeLastVisible = Time.time;

                            // 玩家与敌人属性不一致，认为是敌人
                            if (other.GetAttr((int)EAttributeType.EAttributeType_Faction) != m_owner.GetAttr((int)EAttributeType.EAttributeType_Faction))
                            {
                                // InitThreatValue only seeds a new entry; an existing threat score
                                // is never reset by seeing the enemy again.
                                InitThreatValue(other.GetId(), (int)other.GetAttr((int)EAttributeType.EAttributeType_ThreatValue));
                            }

                            // if previously not visible, set the time it became visible to now
                            if (!info.bWithinFOV)
                            {
                                info.bWithinFOV = true;
                                // Set only on the transition into view, so
                                // GetTimeOpponentHasBeenVisible measures one continuous stretch of
                                // visibility.
                                info.fTimeBecameVisible = info.fTimeLastSensed;
                            }
                        }
                        else
                        {
                            // the opponent is within FOV but the line of sight is blocked
                            info.bWithinFOV = false;
                        }
                    }
                    else
                    {
                        // m_owner can see its opponent but its opponent is not within its FOV
                        info.bWithinFOV = false;
                    }
                } // other != m_owner
            }
        }
    }

    /// <summary>
    /// returns true if the given opponent is within FOV of the owning bot
    /// </summary>
    /// <param name="roleId"></param>
    /// <returns></returns>
    public bool IsOpponentWithinFOV(int roleId)
    {
        // GetRecord never returns null and inserts an empty record for an unknown id, so the null
        // branch below cannot be reached and queries grow m_records.
        IcMemoryRecord info = GetRecord(roleId);
        if (info != null)
        {
            return info.bWithinFOV;
        }
        return false;
    }

    /// <summary>
    /// returns the last recorded position of the given opponent
    /// </summary>
    /// <param name="roleId"></param>
    /// <returns></returns>
    public Vector3 GetLastRecordedPositionOfOpponent(int roleId)
    {
        IcMemoryRecord info;
        if (m_records.TryGetValue(roleId, out info) && info != null)
        {
            return info.vLastSensedPosition;
        }
        // Sentinel for an unknown opponent.
        return new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
    }

    /// <summary>
    /// returns the amount of time the given opponent has been visible
    /// </summary>
    /// <param name="roleId"></param>
    /// <returns></returns>
    public float GetTimeOpponentHasBeenVisible(int roleId)
    {
        IcMemoryRecord info = GetRecord(roleId);
        if (info != null && info.bWithinFOV)
        {
            return Time.time - info.fTimeBecameVisible;
        }
        return 0.0f;
    }

    /// <summary>
    /// returns the amount of time since the given opponent was last sensed.
    /// It returns zero if opponent is invisible
    /// </summary>
    /// <param name="roleId"></param>
    /// <returns></returns>
    public float GetTimeSinceLastSensed(int roleId)
    {
        IcMemoryRecord info = GetRecord(roleId);
        if (info != null && info.bWithinFOV)
        {
            // Because fTimeLastSensed is refreshed on every visible Update, this is normally about
            // one frame while in view, and zero once out of view.
            return Time.time - info.fTimeLastSensed;
        }
        return 0.0f;
    }

    /// <summary>
    /// Returns the amount of time an opponent has remained out of view.
    /// If record not found returns max float
    /// </summary>
    /// <param name="roleId"></param>
    /// <returns></returns>
    public float GetTimeOpponentHasBeenOutOfView(int roleId)
    {
        IcMemoryRecord info = GetRecord(roleId);
        if(info != null)
        {
            // A record created by a query and never seen keeps fTimeLastVisible at 0, so this
            // returns the whole time since startup rather than float.MaxValue.
            return Time.time - info.fTimeLastVisible;
        }
        return float.MaxValue;
    }

    /// <summary>
    /// this method returns a vector of all the opponents that have had their records
    /// updated within the last m_fMemorySpan seconds.
    /// </summary>
    /// <returns></returns>
    public List<IcRole> GetListOfRecentlySensedOpponents()
    {
        // The same cached list is returned on every call, so callers must not keep it across calls
        // or modify it while iterating.
        m_opponents.Clear();
        foreach (var kv in m_records)
        {
            long id = kv.Key;
            IcMemoryRecord info = kv.Value;
            // fTimeLastSensed starts at -1, so the greater-than-zero test excludes records that
            // were created but never actually sensed.
            if (info != null && info.fTimeLastSensed > 0 && (Time.time - info.fTimeLastSensed) <= m_fMemorySpan)
            {
                // Roles that have left the scene come back null from the role manager and are
                // dropped here without removing their record.
                IcRole role = CGameWorld.GetRoleManager().GetRole(id);
                if (role != null)
                {
                    m_opponents.Add(role);
                }
            }
        }
        return m_opponents;
    }

    /// <summary>
    /// 找到仇恨值最大的角色
    /// </summary>
    /// <returns>The max threat enemy.</returns>
    public IcRole GetMaxThreatEnemy()
    {
        // Starting at 0 with a strict greater-than means enemies with zero threat are never
        // chosen, and on equal scores the first one enumerated wins.
        int threatValue = 0;        // 仇恨值
        IcRole maxThreatenemy = null;
        foreach (var record in m_threatRecords.Values)
        {
            if (record != null && record.iThreatValue > threatValue)
            {
                IcRole role = CGameWorld.GetRoleManager().GetRole(record.iRoleId);
                // 只选择可攻击的敌人，收集型角色除外
                if (role != null && role.CanAttackBy(m_owner) && role.GetPlayerType() != ERoleType.EROLE_COLLECTION)
                {
                    // 针对战斗进行处理，如果有些角色躲藏在离我们较远的障碍物中，测无法主动进行攻击
                    if(m_owner != null && m_owner.GetMoveModel() == EMoveModel.EMoveModel_Unable)
                    {
                        // A fighter that cannot move skips out-of-reach enemies without updating
                        // threatValue, so a lower-threat reachable enemy can still be picked.
                        if(!m_owner.IsInAttackRange(role))
                        {
                            continue;  // 主角色暂时忽略指定的角色，选择下一个角色
                        }
                    }

                    maxThreatenemy = role;
                    threatValue = record.iThreatValue;
                }
            }
        }

        return maxThreatenemy;
    }

    // 删除实力对象
    public void RemoveBotFromMemory(long roleId)
    {
        // Only the sighting record is removed; any threat entry for the same id stays in
        // m_threatRecords.
        m_records.Remove(roleId);
    }

    private IcMemoryRecord GetRecord(long roleId)
    {
        IcMemoryRecord record;
        if (!m_records.TryGetValue(roleId, out record))
        {
            record = new IcMemoryRecord();
            m_records.Add(roleId, record);
        }
        return record;
    }

    private bool IsLOSOkay(IcRole src, IcRole dest)
    {
        if(src == null || dest == null)
        {
            return false;
        }
        return src.LineOfSightTestFotSensory(src.GetPosition(), dest.GetPosition());
    }

    /// <summary>
    /// 判定两个位置直接是否可视
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
	private bool IsLOSOkay(Vector3 a, Vector3 b)
	{
		Vector3 rayDir = b - a;
		float rayLen = rayDir.magnitude;

        RaycastHit hitInfo;
        // Casts only against CUtil.ObstaclesLayer over exactly the segment length, so hits on the
        // target itself or past it do not count as blocking.
        bool hit = Physics.Raycast(a, rayDir.normalized, out hitInfo, rayLen, CUtil.ObstaclesLayer);
    
        return !hit;
    }

    // 随时间的推移降低玩家对怪物的仇恨值
    private void DecreaseThreatValue()
    {
        m_threatRemoveCache.Clear();
        foreach(var record in m_threatRecords.Values)
        {
            if(record != null && record.iThreatValue > 0)
            {
                // Each call lowers every positive score by 10; for example a score of 25 reaches 5
                // after two calls and is removed on the third.
                record.iThreatValue -= DecreaseThreatValuePerLoop;
                if(record.iThreatValue <= 0)
                {
                    m_threatRemoveCache.Add(record.iRoleId);
                }
            }
        }

        if(m_threatRemoveCache.Count > 0)
        {
            foreach(var roleId in m_threatRemoveCache)
            {
                m_threatRecords.Remove(roleId);
            }
        }
    }

    // 增加仇恨值
    private void IncreaseThreatValue(long roleId)
    {
        IcThreatRecord record = GetThreatRecord (roleId);
        record.iThreatValue += DecreaseThreatValuePerLoop;
    }

    private void InitThreatValue(long roleId, int initThreatValue)
    {
        // The initial value is applied only when no entry exists yet.
        IcThreatRecord record = GetThreatRecord(roleId, initThreatValue);
    }

    // 对敌人增加/减少仇视度
    public void AddThreatValue(long roleId, int num)
    {
        if(num == 0)
        {
            return;
        }

        IcThreatRecord record = GetThreatRecord(roleId);
        // Negative num lowers threat; the result is clamped at 0 but the entry is kept, and a zero
        // entry is never picked by GetMaxThreatEnemy.
        record.iThreatValue += num;
        if(record.iThreatValue < 0)
        {
            record.iThreatValue = 0;
        }
        record.fThreatChangeTime = Time.time;
    }

    // 获取仇恨值记录
    private IcThreatRecord GetThreatRecord(long roleId, int initThreatValue = 0)
    {
        IcThreatRecord record;
        if (!m_threatRecords.TryGetValue(roleId, out record))
        {
            record = new IcThreatRecord();
            record.iRoleId = roleId;
            record.iThreatValue = initThreatValue;
            record.fThreatChangeTime = Time.time;
            m_threatRecords.Add(roleId, record);
        }
        return record;
    }
}

/// <summary>
/// 记录对每个角色的看见信息
/// </summary>
public class IcMemoryRecord
{
    /// <summary>
    /// Negative start marks a record as never sensed; GetListOfRecentlySensedOpponents relies on
    /// this.
    /// </summary>
    public float fTimeLastSensed = -1.0f;           // 最后被看见
    public float fTimeLastVisible = 0.0f;
    public float fTimeBecameVisible = -1.0f;        // 出现在视线里的时间
    public Vector3 vLastSensedPosition;             // 最后被看见的位置
    public bool bWithinFOV = false;                    // true if within FOV
}

/// <summary>
/// 仇恨值记录
/// </summary>
public class IcThreatRecord
{
    public long iRoleId;
    public int iThreatValue;                // 敌人仇恨值
    public float fThreatChangeTime;
}
