/*
 * Chooses targets for its owning role: attack, teleport-kill, healing, double-edge and
 * type-specific targets, plus an attack target found asynchronously by path search. Synchronous
 * pickers read the owner's sensory memory. Roles other than CGameWorld.FightRole() take the
 * highest-threat enemy first; otherwise recently sensed roles are scanned and the lowest score is
 * kept. The asynchronous path stores the caller's delegate in m_targetFoundCB and filters
 * candidates into m_dijTargetsRoles. It then either answers at once or hands the list to the
 * owner's SearchNearestRole, whose completion handler forwards the result to the stored delegate.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcRole_TargetingSystem {

    /// <summary>
    /// Role whose position, forward vector, attributes and sensory memory drive every search; it is
    /// set once by the constructor and dereferenced without null checks by all public lookups.
    /// </summary>
    private IcRole m_owner;

    public IcRole_TargetingSystem(IcRole owner)
    {
        m_owner = owner;
    }

    // 只返回角色id
    // 获得攻击目标
    public IcRole GetTarget(bool bCure)
    {
        // True yields the lowest-HP heal target with no skill passed, false the attack target;
        // both give null when the owner has no sensory memory.
        if(bCure)
        {
            return GetCureTarget();
        }
        else
        {
            return GetAttackTarget();
        }
    }

    /// <summary>
    /// The fight role ranks candidates by teleport_kill scoring with the player-first bonus. Any
    /// other owner takes its highest-threat enemy and falls back to teleport_kill scoring without
    /// that bonus only when no threat record qualifies.
    /// </summary>
    public IcRole GetTeleKillTarget()
    {
        IcRole targetRole = null;

        if (m_owner.GetSensoryMem() == null)
        {
            return targetRole;
        }

        // Identity comparison: only the role currently returned by CGameWorld.FightRole() bypasses
        // the threat table.
        if (m_owner == CGameWorld.FightRole())
        {
            targetRole = FindNearestEnemy(eNearestEnemyCriterion.teleport_kill, true);
        }
        else
        {
            targetRole = m_owner.GetSensoryMem().GetMaxThreatEnemy();
            if (targetRole == null)
            {
                // 暂时这样处理：当我的敌人躲在我的攻击距离之外时，首先选择更近的敌人进行攻击
                targetRole = FindNearestEnemy(eNearestEnemyCriterion.teleport_kill, false);
            }
        }

        return targetRole;
    }

    /// <summary>
    /// Returns an attackable target whose type id equals iTypeId. A matching highest-threat enemy
    /// wins outright. Otherwise recently sensed roles inside the sight FOV are scored by criterion
    /// and the lowest score is kept. Only angle_distance and distance_only produce candidates here,
    /// so teleport_kill gives null unless the threat check succeeded.
    /// </summary>
    public IcRole GetTarget(int iTypeId, eNearestEnemyCriterion criterion = eNearestEnemyCriterion.angle_distance)
    {
        if (m_owner.GetSensoryMem() == null)
        {
            return null;
        }

        // 可以攻击的typeId仇恨值最大的目标
        IcRole maxThreatTarget = m_owner.GetSensoryMem().GetMaxThreatEnemy();
        if (maxThreatTarget != null && maxThreatTarget.GetTypeId() == iTypeId && maxThreatTarget.CanAttackBy(m_owner))
        {
            return maxThreatTarget;
        }

        float distance = float.MaxValue;
        IcRole tarRole = null;

        var opponents = m_owner.GetSensoryMem().GetListOfRecentlySensedOpponents();
        if (opponents != null && opponents.Count > 0)
        {
            for (int i = 0; i < opponents.Count; i++)
            {
                IcRole target = opponents[i];
                if (target != null && target.GetTypeId() == iTypeId &&
                    target.CanAttackBy(m_owner))
                {
                    if(criterion == eNearestEnemyCriterion.angle_distance)
                    {
                        if (m_owner.IsInsideSightFOVRange(target.GetPosition(), target.GetBRadius()))
                        {
                            Vector3 toTargetV = target.GetPosition() - m_owner.GetPosition();
                            // Height is dropped so that both the distance and the angle to the
                            // owner's forward vector are measured in the horizontal plane.
                            toTargetV.y = 0;
                            float adjustedDistance = toTargetV.sqrMagnitude;   // 与敌人之间的距离

                            // a.现在做函数归一化处理-做距离归一化处理
                            float distanceSightRange = m_owner.GetAttr((int)EAttributeType.EAttributeType_SightRange);
                            // The sight range is squared to match sqrMagnitude before normalising;
                            // e.g. a range of 10 is compared against 100.
                            distanceSightRange *= distanceSightRange;
                            adjustedDistance = CUtil.ConvertAndClamp01(adjustedDistance, 0, distanceSightRange);
                            // b.现在做函数归一化处理-做角度归一化处理
                            float angle = Vector3.Angle(m_owner.GetForward(), toTargetV);
                            // Half the FOV is the bound because Vector3.Angle measures from the
                            // forward direction to one side only.
                            float angleFOV = m_owner.GetAttr((int)EAttributeType.EAttributeType_SightFOVDegree) / 2.0f;  // 半个角度
                            angle = CUtil.ConvertAndClamp01(angle, 0, angleFOV);

                            // c.在做一次归一化-目前权重比是80%与20%，后续可以做相应的算法调整
                            adjustedDistance = adjustedDistance * 0.8f + angle * 0.2f;

                            // d.取最近敌人做为系统判定的敌人，会跟据选择的策略不同有所不同

                            if (adjustedDistance < distance)
                            {
                                // Keeps the lowest weighted score, 80% normalised distance plus
                                // 20% normalised angle. E.g. distance 0.5 at angle 0.25 gives 0.4
                                // + 0.05 = 0.45, which beats a target straight ahead at distance
                                // 0.6 (0.48).
                                distance = adjustedDistance;
                                tarRole = target;
                            }
                        }
                    }
                    else if(criterion == eNearestEnemyCriterion.distance_only)
                    {
                        if (m_owner.IsInsideSightFOVRange(target.GetPosition(), target.GetBRadius()))
                        {
                            // Unlike the angle_distance branch, this uses the full 3D squared
                            // distance, height included, with no normalisation or weighting.
                            float adjustedDistance = (m_owner.GetPosition() - target.GetPosition()).sqrMagnitude;

                            if (adjustedDistance < distance)
                            {
                                distance = adjustedDistance;
                                tarRole = target;
                            }
                        }
                    }
                }
            }
        }

        return tarRole;
    }
	
    // 获得攻击目标
    public IcRole GetAttackTarget()
    {
        // The fight role takes the nearest enemy by angle_distance with the player-first bonus.
        // Other roles take their highest-threat enemy, or else the nearest by distance_only
        // without the bonus.
        IcRole targetRole = null;

        if (m_owner.GetSensoryMem() == null)
        {
            return targetRole;
        }

        if (m_owner == CGameWorld.FightRole())
        {
            targetRole = FindNearestEnemy(eNearestEnemyCriterion.angle_distance, true);
        }
        else
        {
            targetRole = m_owner.GetSensoryMem().GetMaxThreatEnemy();
            if(targetRole == null)
            {
                // 暂时这样处理：当我的敌人躲在我的攻击距离之外时，首先选择更近的敌人进行攻击
                targetRole = FindNearestEnemy(eNearestEnemyCriterion.distance_only, false);
            }
        }
        return targetRole;
    }

    // 取得治疗目标，判定条件为血量的比率
    public IcRole GetCureTarget(CBaseSkill pSkill = null)
    {
        IcRole targetRole = null;

        if (m_owner.GetSensoryMem() == null)
        {
            return targetRole;;
        }

        // GetTarget(true) reaches here with pSkill null, which keeps the threshold at 101 and
        // disables the double-edge and revival rules.
        targetRole = FindCureTarget(eFindCriterion.hpRate, pSkill);
        return targetRole;
    }

    /// <summary>
    /// 找到最近的敌人
    /// </summary>
    /// <returns>The nearest enemy.</returns>
    /// criterion 判定标准，自或使用由近及远的判定
    private IcRole FindNearestEnemy(eNearestEnemyCriterion criterion, bool bPlayerFirst)
    {
        // Scans recently sensed roles, skipping the owner, collection-type roles and roles it
        // cannot attack, and keeps the lowest score for the chosen criterion. It returns null when
        // nothing lies inside the sight FOV. A lower score always wins, so the fixed subtractions
        // below act as priority tiers rather than distances.
        float distance = float.MaxValue;
        IcRole tarRole = null;
        List<IcRole> opponents = m_owner.GetSensoryMem().GetListOfRecentlySensedOpponents();
        if (opponents != null && opponents.Count > 0)
        {
            for(int i = 0; i < opponents.Count; i++)
            {
                IcRole target = opponents[i];

                if (target != null && target != m_owner && target.GetPlayerType() != ERoleType.EROLE_COLLECTION &&
                    target.CanAttackBy(m_owner))
                {
                    // 针对战斗进行处理，如果有些角色躲藏在离我们较远的障碍物中，测无法主动进行攻击
                    if(m_owner.GetMoveModel() == EMoveModel.EMoveModel_Unable)
                    {
                        // An owner that cannot move only considers targets already within its
                        // attack range.
                        if(!m_owner.IsInAttackRange(target))
                        {
                            continue;  // 主角色暂时忽略指定的角色，选择下一个角色
                        }
                    }

                    if(criterion == eNearestEnemyCriterion.angle_distance)
                    {
                        if (m_owner.IsInsideSightFOVRange(target.GetPosition(), target.GetBRadius()))
                        {
                            Vector3 toTargetV = target.GetPosition() - m_owner.GetPosition();
                            toTargetV.y = 0;
                            float adjustedDistance = toTargetV.sqrMagnitude;   // 与敌人之间的距离

                            // a.现在做函数归一化处理-做距离归一化处理
                            float distanceSightRange = m_owner.GetAttr((int)EAttributeType.EAttributeType_SightRange);
                            distanceSightRange *= distanceSightRange;
                            adjustedDistance = CUtil.ConvertAndClamp01(adjustedDistance, 0, distanceSightRange);
                            // b.现在做函数归一化处理-做角度归一化处理
                            float angle = Vector3.Angle(m_owner.GetForward(), toTargetV);
                            float angleFOV = m_owner.GetAttr((int)EAttributeType.EAttributeType_SightFOVDegree) / 2.0f;  // 半个角度
                            angle = CUtil.ConvertAndClamp01(angle, 0, angleFOV);

                            // c.在做一次归一化-目前权重比是80%与20%，后续可以做相应的算法调整
                            adjustedDistance = adjustedDistance * 0.8f + angle * 0.2f;

                            // 如果传入的是玩家已自身为优先级，优先判定是玩家的角色
                            if(bPlayerFirst && target.IsPlayerType())
                            {
                                // With bPlayerFirst, a player-type target gets 1 subtracted; e.g.
                                // a player scoring 0.7 becomes -0.3 and beats a non-player at 0.1.
                                adjustedDistance -= 1f;
                            }

                            // 怪物选择目标时，优先攻击功能型卡牌【减50距离】
                            if (m_owner.IsMonster(true) && target.GetFightPosition() == eFightPosition.Healer)
                            {
                                // Monster owners favour healers by 50, applied after weighting;
                                // e.g. a healer at 0.9 scores -49.1 and beats any ordinary role.
                                adjustedDistance -= 50f;
                            }

                            if (target.GetPlayerType() == ERoleType.EROLE_CLONE)
                            {
                                // Clone-type targets get 100 subtracted for any owner; e.g. a
                                // clone at 0.9 scores -99.1 and beats a healer at 0.1 scoring
                                // -49.9.
                                adjustedDistance -= 100;
                            }
                            // d.取最近敌人做为系统判定的敌人，会跟据选择的策略不同有所不同

                            if (adjustedDistance < distance)
                            {
                                distance = adjustedDistance;
                                tarRole = target;
                            }
                        }
                    }
                    else if(criterion == eNearestEnemyCriterion.teleport_kill)
                    {
                        if (m_owner.IsInsideSightFOVRange(target.GetPosition(), target.GetBRadius()))
                        {
                            // Scores by horizontal squared distance; the value is normalised, and
                            // the player bonus applied, only when bPlayerFirst is set.
                            float adjustedDistance = IcMathUtil.SqrMagnitudeXZ(m_owner.GetPosition(), target.GetPosition());   // 与敌人之间的距离
                            
                            // 如果传入是玩家自身为优先级
                            if (bPlayerFirst)
                            {
                                // a.现在做函数归一化处理-做距离归一化处理
                                float distanceSightRange = m_owner.GetAttr((int)EAttributeType.EAttributeType_SightRange);
                                distanceSightRange *= distanceSightRange;
                                adjustedDistance = CUtil.ConvertAndClamp01(adjustedDistance, 0, distanceSightRange);

                                // 优先判定是玩家的角色
                                if (target.IsPlayerType())
                                {
                                    adjustedDistance -= 1f;
                                }
                            }

                            // 按杀人顺序：治疗 > 法系 > 剩余HP量
                            if(target.GetFightPosition() == eFightPosition.Healer)
                            {
                                // 优先秒治疗（判断中自带优先自己判定，跳出循环，直接目标治疗即可）
                                tarRole = target;
                                // The first healer found inside the FOV ends the scan at once, so
                                // list order rather than distance decides between several healers.
                                break;
                            }

                            if(adjustedDistance < distance)
                            {
                                // Once a DPS target is held, non-DPS roles can no longer replace
                                // it, and among DPS roles the lower score wins. E.g. with a DPS
                                // held at 9, a non-DPS at 4 is skipped while a DPS at 4 replaces
                                // it.
                                if(target.GetFightPosition() == eFightPosition.DPS || tarRole == null || tarRole.GetFightPosition() != eFightPosition.DPS)
                                {
                                    distance = adjustedDistance;
                                    tarRole = target;
                                }
                            }
                        }
                    }
                    else if(criterion == eNearestEnemyCriterion.distance_only)
                    {
                        if (m_owner.IsInsideSightFOVRange(target.GetPosition(), target.GetBRadius()))
                        {
                            float adjustedDistance = IcMathUtil.SqrMagnitudeXZ(m_owner.GetPosition(), target.GetPosition());   // 与敌人之间的距离

                            // 如果传入的是玩家已自身为优先级
                            if (bPlayerFirst)
                            {
                                // a.现在做函数归一化处理-做距离归一化处理
                                float distanceSightRange = m_owner.GetAttr((int)EAttributeType.EAttributeType_SightRange);
                                distanceSightRange *= distanceSightRange;
                                adjustedDistance = CUtil.ConvertAndClamp01(adjustedDistance, 0, distanceSightRange);

                                // 优先判定是玩家的角色
                                if (target.IsPlayerType())
                                {
                                    adjustedDistance -= 1f;
                                }
                            }

                            // 怪物选择目标时，优先攻击功能型卡牌【减50距离】
                            if(m_owner.IsMonster(true) && target.GetFightPosition() == eFightPosition.Healer) 
                            {
                                // Without bPlayerFirst the score stays in squared units, so the
                                // healer bonus is worth 50 of them: a healer at 8 m (64 - 50 = 14)
                                // beats another role at 4 m (16).
                                adjustedDistance -= 50f; 
                            }
                            // d.取最近敌人做为系统判定的敌人，会跟据选择的策略不同有所不同

                            if (adjustedDistance < distance)
                            {
                                distance = adjustedDistance;
                                tarRole = target;
                            }
                        }
                    }
                }
            }
        }

        return tarRole;
    }

    // 找到治疗目标（style）
    private IcRole FindCureTarget(eFindCriterion criterion, CBaseSkill pSkill = null)
    {
        // Threshold that any candidate's HP rate must fall below; 101 accepts a rate of 100, while
        // self-heal skills lower it to 86.
        int hpRate = 101;  // 生命值比率
        if(pSkill != null && pSkill.IsCureAddHpSkill())
        {
            hpRate = 86;  // 只有当血量小于85%时才会对自己释放恢复技能
        }

        int currentHpRate = 1;
        IcRole tarRole = null;

        // 其他指定类的恢复
        bool bOtherEven = pSkill == null ? false : pSkill.IsOtherEven((int)eBuffType.eBuffType_Revival);

        // hp比率低于100时，考虑自身
        currentHpRate = m_owner.GetHpRate();
        // The owner is checked first and always lowers the threshold to its own rate, even when a
        // double-edge or revival skill excludes it as target. E.g. an owner at 60 with a
        // double-edge skill leaves tarRole null, but only allies below 60 can then qualify.
        if (currentHpRate < hpRate) {
            hpRate = currentHpRate;

            // 当技能是双伤时，不能查找到自己，否则抛出异常，原始的需要特殊判定
            // 如果是双伤，查找不包含自身时，不处理
            if(pSkill == null || (!pSkill.IsDoubleEdge() && !bOtherEven))
            {
                tarRole = m_owner;
            }
        }

        List<IcRole> opponents = m_owner.GetSensoryMem().GetListOfRecentlySensedOpponents();

        if (opponents != null && opponents.Count > 0) {
            for(int i = 0; i < opponents.Count; i++)
            {
                IcRole ally = opponents[i];
                if (ally != null && ally != m_owner) {

                    // Revival skills test CanReviveBy instead of CanCureBy.
                    bool curbeable = bOtherEven ? ally.CanReviveBy(m_owner) : ally.CanCureBy(m_owner);
                    if (!curbeable) {
                        continue;
                    }
                    if(criterion == eFindCriterion.hpRate)
                    {
                        if (m_owner.IsInsideSightFOVRange(ally.GetPosition(), ally.GetBRadius())) {

                            // For revival, the first eligible ally inside the FOV is returned at
                            // once, without comparing HP rates.
                            if(bOtherEven) {  
                                // 只有死亡人才能被复活--忽略别的情况
                                return ally;
                            }

                            currentHpRate = ally.GetHpRate();
                            // Only strictly lower rates win, so on ties the earlier candidate, the
                            // owner included, is kept.
                            if (currentHpRate < hpRate) {
                                hpRate = currentHpRate;
                                tarRole = ally;
                            }
                        }
                    }
                    else
                    {

                    }
                }
            }
        }
        return tarRole;
    }

    /// <summary>
    /// Returns the non-collection ally inside the sight FOV whose HP rate is lowest and below both
    /// 100 and the owner's own rate. The owner itself is never returned, and no cure check is made.
    /// </summary>
    public IcRole FindDoubleEdgeTarget(eFindCriterion criterion)
    {
        int hpRate = 100;  // 对自身释放技能时，生命值比率正好为 100;
        int currentHpRate = 1;
        IcRole tarRole = null;

        currentHpRate = m_owner.GetHpRate();
        if (currentHpRate < hpRate)
        {
            hpRate = currentHpRate;
        }

        var opponents = m_owner.GetSensoryMem().GetListOfRecentlySensedOpponents();

        if (opponents != null && opponents.Count > 0) {

            for(int i = 0; i < opponents.Count; i++)
            {
                IcRole ally = opponents[i];
                if (ally != null && ally != m_owner && ally.GetPlayerType() != ERoleType.EROLE_COLLECTION) {

                    if(criterion == eFindCriterion.hpRate)
                    {
                        if (m_owner.IsInsideSightFOVRange(ally.GetPosition(), ally.GetBRadius()))
                        {
                            currentHpRate = ally.GetHpRate();
                            if (currentHpRate < hpRate)
                            {
                                hpRate = currentHpRate;
                                tarRole = ally;
                            }
                        }
                    }
                    else
                    {

                    }
                }
            }
        }
        return tarRole;
    }

    /// <summary>
    /// 找双伤目标，目标中含有敌我，优先目标的选择：优先我方医疗 - 敌方医疗 - 双伤技能
    /// </summary>
    /// <returns>The double edge target.</returns>
    public IcRole FindDoubleEdgeTarget()
    {
        // depriorityRate records whether the held target is curable. Curable candidates under 50%
        // HP form a priority tier that lower-HP uncurable roles cannot displace.
        int hpRate = 101;  // 生命值比率
        int currentHpRate = 1;
        IcRole tarRole = null;
        bool depriorityRate = false;

        var opponents = m_owner.GetSensoryMem().GetListOfRecentlySensedOpponents();
         
        if (opponents != null && opponents.Count > 0) {
            for (int i = 0; i < opponents.Count; i++)
            {
                IcRole ally = opponents[i];
                if (ally != null && ally != m_owner && ally.GetPlayerType() != ERoleType.EROLE_COLLECTION) {

                    if (m_owner.IsInsideSightFOVRange(ally.GetPosition(), ally.GetBRadius()))
                    {
                        currentHpRate = ally.GetHpRate();
                        bool curbeable = ally.CanCureBy(m_owner);

                        // Priority tier: a curable role under 50% replaces a pick outside the
                        // tier, or a tier pick with higher HP; e.g. curable allies at 40 and then
                        // 30 end on the one at 30.
                        if (curbeable && currentHpRate < 50) {
                            if (tarRole == null || !depriorityRate || tarRole.GetHpRate() > currentHpRate) {
                                hpRate = currentHpRate;
                                tarRole = ally;
                                depriorityRate = true;
                            }
                        }
                        else if (currentHpRate < hpRate) {

                            // Outside the tier, a lower HP rate wins unless the held pick is
                            // curable and under 50. E.g. with a curable ally held at 40, an
                            // uncurable role at 20 is skipped, but with a curable role held at 70
                            // it takes over.
                            if(curbeable || !depriorityRate || hpRate >= 50) {

                                hpRate = currentHpRate;
                                tarRole = ally;
                                depriorityRate = curbeable;
                            }
                        }
                    }
                }
            }
        }
        return tarRole;
    }

    // 异步返回角色目标
    /// <summary>
    /// Gets the attack target async.
    /// </summary>
    /// <param name="callback"></param>
    public void GetAttackTargetAsync(OnTargetFound callback)
    {
        // A null callback ends the call with nothing searched. Each call replaces the stored
        // callback, so a path search still pending from an earlier call reports to the newest one.
        if(callback == null)
        {
            return;
        }
        m_targetFoundCB = callback;

        if (m_owner.GetSensoryMem() == null)
        {
            m_targetFoundCB(null);
            return;
        }

        // Same branching as GetAttackTarget, but the fallback ranks candidates by path search
        // instead of straight-line scoring.
        if (m_owner == CGameWorld.FightRole())
        {
            FindNearestEnemyByPath();
        }
        else
        {
            IcRole target = m_owner.GetSensoryMem().GetMaxThreatEnemy();
            if(target == null)
            {
                FindNearestEnemyByPath();
            }
            else
            {
                m_targetFoundCB(target);
            }
        }
    }

    /// <summary>
    /// Candidate list from the last FindNearestEnemyByPath; CalcPathTarget ranks its roles against
    /// a position.
    /// </summary>
    private List<IcRole> m_sensedRoles;
    private OnTargetFound m_targetFoundCB;
    private List<Vector3> m_endPoints = new List<Vector3>();

    public delegate void OnTargetFound(IcRole role);

    private void FindNearestEnemyByPath()
    {
        bool bStart = false;
        // Recently sensed roles are tried first. All scene roles (GetSceneRole(false)) are tried
        // only when that list yields no attackable non-collection role, and when both fail the
        // callback receives null immediately.
        m_sensedRoles = m_owner.GetSensoryMem().GetListOfRecentlySensedOpponents();
        bStart = StartSearch(m_sensedRoles, false);
        if (!bStart)
        {
            // 搜索不到附近目标，开始搜索全部
            m_sensedRoles = CGameWorld.GetRoleManager().GetSceneRole(false);
            bStart = StartSearch(m_sensedRoles, false);
        }

        if (!bStart)
        {
            m_targetFoundCB(null);
        }
    }

    /// <summary>
    /// 开启搜索
    /// </summary>
    /// <returns><c>true</c>, 搜索成功, <c>false</c> , 搜索失败<c>false</c>.</returns>
    /// <param name="roles">Roles.</param>
    /// <param name="collectIncluded">If set to <c>true</c> 是否包含收集型卡牌.</param>
    private bool StartSearch(List<IcRole> roles, bool collectIncluded = true)
    {
        // Returns true once the callback has been invoked or the search handed to
        // SearchNearestRole. It returns false, without calling back, for a null or empty list or
        // when no role passes the filter.
        if (roles != null && roles.Count > 0)
        {
            m_dijTargetsRoles.Clear();
            for(int i = 0; i < roles.Count; i++)
            { 
                IcRole role = roles[i];
                if (role != null && role.CanAttackBy(m_owner))
                {
                    // 判定是否包含收集型卡牌
                    if(!collectIncluded && role.GetPlayerType() == ERoleType.EROLE_COLLECTION)
                    {
                        continue;
                    }
                    m_dijTargetsRoles.Add(role);
                }
            }

            // 如果只查询到一名敌人，则直接返回该敌人
            if(m_dijTargetsRoles.Count == 1)
            {
                // A single candidate needs no path search and is reported synchronously, before
                // GetAttackTargetAsync returns.
                m_targetFoundCB(m_dijTargetsRoles[0]);
                return true;
            }
            else if(m_dijTargetsRoles.Count > 1)
            {
                // If SearchNearestRole returns false, the first candidate in list order is
                // reported instead.
                if(!m_owner.SearchNearestRole(m_dijTargetsRoles, OnDijPathComplete))
                {
                    m_targetFoundCB(m_dijTargetsRoles[0]);
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Reused buffer of filtered candidates, cleared at the start of each StartSearch and passed to
    /// SearchNearestRole.
    /// </summary>
    private List<IcRole> m_dijTargetsRoles = new List<IcRole>(8);	// 优先找出敌人（宠物，人物），再进行距离查找

    private void CalcPathTarget(Vector3 targetPos)
    {
        // Reports the role in m_sensedRoles nearest to targetPos by full 3D squared distance; a
        // null or empty list reports null.
        float distance = float.MaxValue;
        IcRole tarRole = null;

        if (m_sensedRoles != null && m_sensedRoles.Count > 0)
        { 
            foreach (IcRole target in m_sensedRoles)
            {
                float adjustedDistance = (target.GetPosition() - targetPos).sqrMagnitude;
                if (adjustedDistance < distance)
                {
                    tarRole = target;
                    distance = adjustedDistance;
                } 
            }
        }

        m_targetFoundCB(tarRole);
    }

    private void OnDijPathComplete(bool bFailed, List<Vector2> originalPath, List<Vector2> smoothPath, stDijPathTarget target)
    {
        // A failed search is only logged; any target it still carries is forwarded to the
        // callback.
        if(bFailed)
        {
			IcLog.LogWarning("FindNearestEnemyByPath failed. ");
        }

        // 默认第一个是最小的
        if(target != null)
        {
            m_targetFoundCB(target.role);
        }
        else
        {
            m_targetFoundCB(null);
        }
    }

    public enum eFindCriterion
    {
        hpRate = 0,
    }

    public enum eNearestEnemyCriterion
    {
        distance_only = 0,
        angle_distance = 1,
        teleport_kill = 2,
    }
}
