/*
 * Drives one role's combat AI as a per-frame phase machine. Update plays queued skill data, lays
 * out the roles chasing this owner, and advances an NPC path. LoopFightAI then acts on m_aiPhase:
 * find a target, pick a skill, close distance, chase and attack. Phases hand off by direct
 * assignment, and Wait parks the machine in idle with a resume phase until m_idleTimer passes.
 * Target search can be asynchronous: OnTargetFound completes it and WaitForFindingTarget times it
 * out. The chaser half gives each registered chaser a slot on one of three rings of precomputed
 * directions around the owner, with occupancy rebuilt on every regulator tick. SetOwner must come
 * before Update, since most paths use m_owner without a null check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 玩家的战斗AI
/// </summary>
public class IcRoleFight
{
  /// <summary>
  /// Seconds to idle after a failed search or a failed cast before findTarget runs again; also the
  /// tick interval of the chase and chased-processing regulators.
  /// </summary>
  public const float ROLE_FIGHT_IDLE_TIME_FIND_TARGET = 0.2f;
  /// <summary>
  /// Seconds SelectSkill waits before retrying when the owner offers no skill; the target is kept
  /// meanwhile.
  /// </summary>
  public const float ROLE_FIGHT_IDLE_TIME_FIND_SKILL = 0.2f;
  public const float ROLE_FIGHT_IDLE_TIME_CHASE_TARGET = 2f;

  /// <summary>
  /// Seconds WaitForFindingTarget allows an asynchronous search before it clears the target and
  /// idles back to findTarget.
  /// </summary>
  private const float FINDING_TARGET_TIMEOUT = 1.0f;
  /// <summary>
  /// Number of chase rings; bounds the first index of the ring arrays and the checks in
  /// Get/SetChasePositionOccupied.
  /// </summary>
  public const int CHASE_RADIUS_STEP = 3;
  /// <summary>
  /// GetRangeStep picks the innermost ring (step 2) for chase radii below this.
  /// </summary>
  private const float CHASE_MELEE_BOUNDARY = 4f;
  /// <summary>
  /// GetRangeStep picks the outermost ring (step 0) for chase radii above this; radii from 4 to 6
  /// inclusive get step 1.
  /// </summary>
  private const float CHASE_RANGED_BOUNDARY = 6f;
  /// <summary>
  /// Same values as m_chaseAngleUnits, which is the array the ring code reads.
  /// </summary>
  public const int CHASE_ANGLE_SMALL = 10;
  public const int CHASE_ANGLE_MEDIUM = 15;
  public const int CHASE_ANGLE_BIG = 30;

  /// <summary>
  /// Role this AI drives; dereferenced unchecked in most phases, so it must be set first.
  /// </summary>
  private IcRole m_owner = null;
  /// <summary>
  /// Current target; together with m_skill it is what reachTarget and useSkill act on.
  /// </summary>
  private IcRole m_target = null;
  /// <summary>
  /// Role whose ring this owner holds a slot on; ChaseTargetReached releases the slot through
  /// RemoveChaser.
  /// </summary>
  private IcRole m_chaseTarget = null;
  private CBaseSkill m_skill = null;
  /// <summary>
  /// Phase read by LoopFightAI each frame; several checks there run in sequence, so one call can
  /// pass through more than one phase.
  /// </summary>
  private eRoleFightAIPhase m_aiPhase = eRoleFightAIPhase.findTarget;
  /// <summary>
  /// Phase ConsumIdle restores when the idle timer expires; only Wait sets it.
  /// </summary>
  private eRoleFightAIPhase m_resumePhase = eRoleFightAIPhase.findTarget;
  /// <summary>
  /// Absolute time when idle ends; ConsumIdle sets it to float.MaxValue after resuming so it cannot
  /// fire again until ResetIdleTimer.
  /// </summary>
  private float m_idleTimer = UnityEngine.Time.time + ROLE_FIGHT_IDLE_TIME_FIND_TARGET;

  //用来使目标停止标志的regulator
  private IcRegulator m_retargetRegulator;
  /// <summary>
  /// Limits how often WaitForChasing checks whether the chase slot has been reached.
  /// </summary>
  private IcRegulator m_chaseRegulator;
  /// <summary>
  /// Limits ProcessChaseTargetRequest so the slot layout is rebuilt at most every 0.2 seconds.
  /// </summary>
  private IcRegulator m_processChasedRegulator;
  /// <summary>
  /// Limits LoopPath to every 0.25 seconds (0.2 plus 0.05).
  /// </summary>
  private IcRegulator m_loopPathRegulator;

  //判断是否复位ai状态的条件
  private float m_targetSqrDistance;

  /// <summary>
  /// Role followed when nothing can be attacked; while it is the target, GetMoveRange returns
  /// m_followDistance.
  /// </summary>
  private IcRole m_followTarget = null;
  private float m_followDistance = 5f;

  //使用技能之后，是否重置目标\技能等参数以便重新选择目标
  private bool m_bResetAfterAttack = false;

  //当前寻怪时间
  private float m_startFindingTarget;

  //npc path
  private int m_iNowRunPathIndex = -1;
  /// <summary>
  /// Path being walked; MoveNextPath sets it to null once the last node is reached.
  /// </summary>
  private IcNPCPath m_path;
  /// <summary>
  /// Index of the next node to head for once the current one is reached.
  /// </summary>
  private int m_iNowPathIndex;
  /// <summary>
  /// Node position currently being run to; MoveNextPath reissues RunTo until it is reached.
  /// </summary>
  private Vector3 m_nowPathPosition;

  //对自己寻路的列表
  private Dictionary<long, IcRoleChaser> m_beChased = new Dictionary<long, IcRoleChaser>();
  //缓存操作的缓存区
  private List<IcRoleChaser> m_cacheDontMove = new List<IcRoleChaser>();
  /// <summary>
  /// Both lists are refilled on each ProcessChaseTargetRequest tick and kept as fields so they can
  /// be reused.
  /// </summary>
  private List<IcRoleChaser> m_cacheTobeMove = new List<IcRoleChaser>();
  //追踪者半径变换的步长 7-5, 5-2.5, 2.5-0 (0 - N)
  private float[] m_chaseRadius = { 7.0f, 5.0f, 2.5f };
  /// <summary>
  /// Degrees between neighbouring slots per ring: 36 x 10, 24 x 15 and 12 x 30 each make a full
  /// 360.
  /// </summary>
  private int[] m_chaseAngleUnits = { 10, 15, 30 };
  /// <summary>
  /// Slot count per ring; ring 0's 36 sets the second size of the direction and occupancy arrays,
  /// so rings 1 and 2 use only their first 24 and 12 cells.
  /// </summary>
  private int[] m_chasePosCount = { 36, 24, 12 };
  //缓存偏移方向的数据,最多N
  private Vector3[,] m_cachedDirs = new Vector3[3, 36];
  /// <summary>
  /// Per-slot taken flags, cleared at the start of each ProcessChaseTargetRequest tick and set as
  /// chasers claim slots.
  /// </summary>
  private bool[,] m_cachedDirsOccupied = new bool[3, 36];

  private Queue<CBaseSkill> m_fightDataInfo = new Queue<CBaseSkill>(); // 需要播放的战斗数据队列
  /// <summary>
  /// Time before which ExecFightData will not start the next queued skill; set to now plus the cost
  /// time of the last skill shown.
  /// </summary>
  private float m_execFightDataTimer = 0.0f;

  // Constructor
  public IcRoleFight()
  {
    // A chase is checked for retargeting at most once per second.
    m_retargetRegulator = new IcRegulator(1f);
    m_chaseRegulator = new IcRegulator(ROLE_FIGHT_IDLE_TIME_FIND_TARGET);
    m_processChasedRegulator = new IcRegulator(ROLE_FIGHT_IDLE_TIME_FIND_TARGET);
    m_loopPathRegulator = new IcRegulator(ROLE_FIGHT_IDLE_TIME_FIND_SKILL + 0.05f);
    // Slot directions are rotations of the fixed world Vector3.back, not of the owner's facing.
    // For example ring 2, idx 3 maps to -60 degrees about Y.
    CalcCachedDirs(Vector3.back);
  }
  // Methods
  public void SetOwner(IcRole role)
  {
    m_owner = role;
  }
  public void SetAIPhase(eRoleFightAIPhase phase)
  {
    m_aiPhase = phase;
  }
  public void SetFollowTarget(IcRole followTarget, float followDistance)
  {
    m_followTarget = followTarget;
    m_followDistance = followDistance;
  }
  public IcRole GetTarget()
  {
    return m_target;
  }
  public CBaseSkill GetSkill()
  {
    return m_skill;
  }
  /// <summary>
  /// Commanded cast: goes straight to reachTarget with the given pair. m_bResetAfterAttack makes
  /// UseNormalSkill call Clear once the cast resolves, so the AI picks afresh.
  /// </summary>
  public void SetSkillTarget(CBaseSkill skill, IcRole target)
  {
    m_target = target;
    m_skill = skill;
    m_aiPhase = eRoleFightAIPhase.reachTarget;
    m_bResetAfterAttack = true;
  }
  public bool TrySetSkillTarget(CBaseSkill skill, IcRole target)
  {
    if (skill == null || target == null)
    {
      return false;
    }
    return true;
  }
  //空闲的时间，所有操作终止,但AI会对空闲时间倒计时，倒计时结束后，执行所有的AI
  public void SetIdle(float idleTime)
  {
    // Gives up the owner's chase slot before idling; findTarget resumes when the time is up.
    m_owner.ClearChaseTarget();
    Wait(eRoleFightAIPhase.findTarget, idleTime);
  }
  //强制让ai回到找目标的状态
  public void ResetAiPhase()
  {
    // Changes only the phase; target and skill stay as they are.
    m_aiPhase = eRoleFightAIPhase.findTarget;
  }
  public bool IsChasing()
  {
    if (m_aiPhase == eRoleFightAIPhase.chasingTarget)
    {
      return true;
    }
    return false;
  }

  #region AI循环
  public void Update()
  {
    CBaseMap map = CGameWorld.GetMap();
    if (map == null)
    {
      return;
    }

    //玩法战斗特效永远要保证正常可见
    if (map.IsMainCityMap())
    {
      return;
    }
    //--执行战斗数据
    ExecFightData();

    // Also placed before those early returns, so roles chasing this owner keep getting slots even
    // when this owner's own AI is skipped.
    ProcessChaseTargetRequest();

    // While the fight role is steered by the joystick, only the guide and crystal UI hooks run and
    // the AI is skipped this frame.
    if (m_owner == CGameWorld.FightRole() && IcJoystick.instance != null && IcJoystick.instance.direction != Vector2.zero)
    {
      if(IcCommonUIManager.Instance.GetNewGuideFightUI != null)
      {
        IcCommonUIManager.Instance.GetNewGuideFightUI.SetJoyStickGuide(IcJoystick.instance.gameObject, 0);
      }
      if (IcCommonUIManager.Instance.CrystalFightUI != null)
      {
        IcCommonUIManager.Instance.CrystalFightUI.ByDaDuan();
      }
      return;
    }
    //死亡后跳过AI
    if (!m_owner.IsAlive())
    {
      return;
    }
    //掉血显示
    m_owner.RunLostHpScript();
    // Path walking runs each frame after the death check, whether or not ShouldLoopAI lets the
    // fight AI run.
    LoopPath();
    if (ShouldLoopAI(map))
    {
      LoopFightAI();
    }
  }
  /// <summary>
  /// Phases are tested one after another, not as else-if. A phase set by one step can therefore be
  /// handled later in the same call: for example idle, then findTarget, then selectSkill, then
  /// reachTarget, then useSkill can all happen in a single frame.
  /// </summary>
  private void LoopFightAI()
  {
    // 处理idle
    if (m_aiPhase == eRoleFightAIPhase.idle)
    {
      // Restores the resume phase once the timer has passed, so the tests below already see it
      // this frame.
      ConsumIdle();
    }

    // Full target and skill search happens only in drama AI or when the app allows role AI
    // updates; otherwise only servants other than the fight role act, and they only follow.
    if (m_owner.IsAIInDrama() || CGameWorld.GetApp().IsUpdateRoleAI())
    {
      // FindTarget
      if (m_aiPhase == eRoleFightAIPhase.findTarget)
      {
        FindTarget(false);
      }
      //选择技能
      if (m_aiPhase == eRoleFightAIPhase.selectSkill && !m_owner.RunSkillScript())
      {
        SelectSkill();
      }
    }
    else if (m_owner.GetPlayerType() == ERoleType.EROLE_SERVANT && m_owner != CGameWorld.FightRole())
    {
      ChaseTarget();
    }
    // 完成异步FindTarget
    if (m_aiPhase == eRoleFightAIPhase.findingTarget)
    {
      WaitForFindingTarget();
    }
    // reachTarget
    if (m_aiPhase == eRoleFightAIPhase.reachTarget)
    {
      ReachTarget();
    }
    // 完成chasingTarget
    if (m_aiPhase == eRoleFightAIPhase.chasingTarget)
    {
      WaitForChasing();
    }
    // 完成runToMonsterWavePosition
    if (m_aiPhase == eRoleFightAIPhase.runToWavePosition)
    {
      WaitForRunToWavePosition();
    }
    // useSkill
    if (m_aiPhase == eRoleFightAIPhase.useSkill)
    {
      Attack();
    }
  }
  /// <summary>
  /// Team maps run the AI only for roles the main role counts as its servants.
  /// </summary>
  private bool ShouldLoopAI(CBaseMap map)
  {
    if (map == null)
    {
      return false;
    }

    if (map.IsMainCityMap())
    {
      return false;
    }
    if (map.IsTeamMap() && !CGameWorld.MainRole().IsServant(m_owner))
    {
      return false;
    }
    return true;
  }
  /// <summary>
  /// A target is kept only while it exists and is alive, except that for a skill passing
  /// IsOtherEven(44) a target the owner CanReviveBy is kept regardless. Dropping the target sends
  /// the caller back to findTarget.
  /// </summary>
  private bool NeedRetarget()
  {
    // 是起死回生技能目标可以死亡
    if (m_skill != null && m_skill.IsOtherEven(44))
    {
      if (m_target != null && m_target.CanReviveBy(m_owner))
      {
        // non-op
      }
      else if (m_target == null || !m_target.IsExist() || !m_target.IsAlive())
      {
        return true;
      }
    }
    else if (m_target == null || !m_target.IsExist() || !m_target.IsAlive())
    {
      return true;
    }
    //如果在追踪状态被玩家操控，需要重新锁定目标
    if (m_owner.IsControlledByAI() || m_owner.IsAIInDrama())
    {
      // While chasing, once per second the squared XZ distance is compared with the one stored
      // when the chase began. For example a chase starting at 6 stores 36; at 7 the value is 49,
      // which is larger, so a retarget is forced.
      if (m_aiPhase == eRoleFightAIPhase.chasingTarget && m_retargetRegulator != null && m_retargetRegulator.IsReady())
      {
        Vector3 delta = m_target.GetPosition() - m_owner.GetPosition();
        delta.y = 0;
        float sqrDistance = delta.sqrMagnitude;
        if (sqrDistance > m_targetSqrDistance)
        {
          return true;
        }
      }
    }
    return false;
  }
  //跟随目标，暂时使用最简单的实现，如果需要锁定目标需要修改
  private void ChaseTarget()
  {
    if (m_followTarget != null && m_followTarget.IsExist())
    {
      m_target = m_followTarget;
      m_skill = null;
      m_aiPhase = eRoleFightAIPhase.reachTarget;
    }
  }

  /// <summary>
  /// Only the fight role on task maps gets a result: the kill id of the first entry of task slot 1
  /// whose kill count is positive and not yet reached, otherwise 0.
  /// </summary>
  private int GetTaskTargetId()
  {
    if (m_owner == null || m_owner != CGameWorld.FightRole())
    {
      return 0;
    }
    IcTaskManager tasks = CGameWorld.GetTaskManager();
    CBaseMap map = CGameWorld.GetMap();
    if (tasks == null || map == null || !map.IsTaskMap())
    {
      return 0;
    }
    IcTask lineTask = tasks.m_nowTasks[1];
    if (lineTask != null)
    {
      for (int i = 0; i < lineTask.m_killTasks.Length; ++i)
      {
        stTaskKill k = lineTask.m_killTasks[i];
        if (k.m_killId > 0 && k.m_killCount > 0 && k.m_killNow < k.m_killCount)
        {
          return k.m_killId;
        }
      }
    }
    return 0;
  }
  /// <summary>
  /// Tries, in order: a cure skill with its target; for monsters in normal client dungeons that are
  /// not escort maps, a Tank-position servant; for servants other than the fight role, the fight
  /// role's AI target; the task kill target; then GetAttackTarget. If all fail it moves toward the
  /// escort point, starts an async search, follows, or idles. bIgnoreAI lets roles not under AI
  /// control search too.
  /// </summary>
  private bool FindTarget(bool bIgnoreAI)
  {
    // Cleared first so an earlier target does not survive a failed search.
    m_target = null;
    //如果玩家不是AI控制的,不需要自动去寻找目标
    if (!bIgnoreAI && !m_owner.IsControlledByAI())
    {
      return false;
    }
    //怪物优先治疗友方
    m_skill = m_owner.SelectCureSkill();
    if (m_skill != null)
    {
      m_target = m_owner.GetCureTarget(m_skill);
      if (m_target != null)
      {
        m_aiPhase = eRoleFightAIPhase.reachTarget;
        return true;
      }
    }
    // The cure skill is discarded so that selectSkill later chooses an attack skill.
    m_skill = null;

    CBaseMap map = CGameWorld.GetMap();
    if (m_owner.IsMonster(true) && map.IsNormalClientDungeonMap() && !map.IsEscortMap())
    {
      int fightServantCount = CGameWorld.MainRole().GetFightServantCount();
      //优先攻击前排的英雄count
      for (int i = 0; i < fightServantCount; ++i)
      {
        IcRole fightServant = CGameWorld.MainRole().GetFightServant(i);
        if (fightServant != null && fightServant.GetFightPosition() == eFightPosition.Tank && m_owner.IsInsideSightFOVRange(fightServant.GetPosition(), fightServant.GetBRadius()) && fightServant.CanAttackBy(m_owner))
        {
          bool suitable = false;
          // Only immobile monsters already in attack range of a Tank servant take it here; the
          // loop stops at the first such servant.
          if (m_owner.GetMoveModel() == EMoveModel.EMoveModel_Unable && m_owner.IsInAttackRange(fightServant, null))
          {
            suitable = true;
          }
          if (suitable)
          {
            m_target = fightServant;
            break;
          }
        }
      }
      if (m_target != null)
      {
        int vx = 0;
        // Random.Range with ints returns 0 to 99, so vx < 80 holds for 80 of the 100 values;
        // owners with IsControllSkillImm true keep vx at 0.
        if (!m_owner.IsControllSkillImm())
        {
          vx = UnityEngine.Random.Range(0, 100);
        }
        if (vx < 80)
        {
          m_aiPhase = eRoleFightAIPhase.selectSkill;
          return true;
        }
      }
    }
    else if (m_owner.GetPlayerType() == ERoleType.EROLE_SERVANT && m_owner != CGameWorld.FightRole())
    {
      IcRole owner = CGameWorld.FightRole();
      if (owner != null)
      {
        IcRole atkTarget = owner.GetFightAITarget();
        if (atkTarget != null && atkTarget.CanAttackBy(m_owner))
        {
          m_target = atkTarget;
          m_aiPhase = eRoleFightAIPhase.selectSkill;
          return true;
        }
      }
    }
    // Computed here because it is used later in the escort and async branches.
    bool bMainRole = m_owner == CGameWorld.FightRole();
    //寻找任务的任务目标
    int taskTarget = this.GetTaskTargetId();
    if (taskTarget > 0)
    {
      m_target = m_owner.GetTarget(taskTarget);
    }
    //没目标
    if (m_target == null)
    {
      // Used only when the task lookup found no target.
      m_target = m_owner.GetAttackTarget();
    }
    //找到目标
    if (m_target != null)
    {
      m_aiPhase = eRoleFightAIPhase.selectSkill;
      return true;
    }
    //没目标
    //护送地图
    if (IsEscortMap() && bMainRole)
    {
      //到达目标后，靠近被护送的npc，避免怪物与玩家走位太快，不能完成战斗
      if (m_owner.TargetReached())
      {
        long roleId = CGameWorld.GetMap().escortRole;
        IcRole role = CGameWorld.GetRoleManager().GetRole(roleId);
        if (role != null)
        {
          Vector3 forward = role.GetForward();
          //保证靠近机器人前方
          Vector3 position = role.GetPosition() + forward * 8;
          Vector3 delta = m_owner.GetPosition();
          if (IcMathUtil.SqrMagnitudeXZ(delta, position) > 4 * 4)
          {
            //同时保证位置在NavMesh有效片内
            position = m_owner.CalcPositionReachable(position);
            m_owner.RunTo(position);
          }
        }
      }
    }
    else if (!IsEscortMap() && m_owner.IsPlayerType())
    {
      //对于非护送地图玩家自身找目标，采用异步API
      FindTargetAsync();
    }
    else if (!bIgnoreAI && m_followTarget != null && m_followTarget.IsExist())
    {
      m_target = m_followTarget;
      m_skill = null;
      m_aiPhase = eRoleFightAIPhase.reachTarget;
    }
    else
    {
      //通用找不到目标处理
      Wait(eRoleFightAIPhase.findTarget, ROLE_FIGHT_IDLE_TIME_FIND_TARGET);
    }
    // Also false when the escort, async or follow branch ran, even though the async and follow
    // branches leave the phase set to something other than findTarget.
    return false;
  }
  private bool IsEscortMap()
  {
    if (CGameWorld.GetMap() != null && CGameWorld.GetMap().IsEscortMap())
    {
      return true;
    }
    return false;
  }
  private void FindTargetAsync()
  {
    m_aiPhase = eRoleFightAIPhase.findingTarget;
    // The start time lets WaitForFindingTarget give up after FINDING_TARGET_TIMEOUT seconds.
    m_startFindingTarget = UnityEngine.Time.time;
    m_owner.GetAttackTargetAsync(OnTargetFound);
  }
  /// <summary>
  /// On a null result the fight role first tries to run to the next wave position; other roles
  /// follow m_followTarget if it exists, otherwise they idle back to findTarget.
  /// </summary>
  private void OnTargetFound(IcRole role)
  {
    if (role != null)
    {
      m_target = role;
      m_aiPhase = eRoleFightAIPhase.selectSkill;
    }
    else if (m_owner == CGameWorld.FightRole())
    {
      //是主角
      if (RunToNextWavePosition())
      {
        m_aiPhase = eRoleFightAIPhase.runToWavePosition;
      }
      else
      {
        m_target = null;
        Wait(eRoleFightAIPhase.findTarget, ROLE_FIGHT_IDLE_TIME_FIND_TARGET);
      }
    }
    else if (m_followTarget != null && m_followTarget.IsExist())
    {
      //是宠物等，如果有跟随对象则跟随
      m_target = m_followTarget;
      m_skill = null;
      m_aiPhase = eRoleFightAIPhase.reachTarget;
    }
    else
    {
      m_target = null;
      Wait(eRoleFightAIPhase.findTarget, ROLE_FIGHT_IDLE_TIME_FIND_TARGET);
    }
  }
  /// <summary>
  /// Succeeds only when the map has no monsters and the next wave position is more than about 0.45
  /// units away in XZ (squared distance over 0.2); it then starts the move.
  /// </summary>
  private bool RunToNextWavePosition()
  {
    CBaseMap map = CGameWorld.GetMap();
    //必须先保证锁定了，玩家位置是攻防之门的位置
    if (map == null || map.HasMonster())
    {
      return false;
    }
    Vector3 position;
    if (map.GetNextWavePositon(out position))
    {
      bool vx = IcMathUtil.SqrMagnitudeXZ(m_owner.GetPosition(), position) > 0.2f;
      if (vx)
      {
        m_owner.RunOrMove(position);
        return true;
      }
    }
    return false;
  }
  private void WaitForFindingTarget()
  {
    // For example, a search started at 10.0 times out at 11.05, since 1.05 > 1.0, and findTarget
    // resumes 0.2 seconds later.
    if (UnityEngine.Time.time - m_startFindingTarget > FINDING_TARGET_TIMEOUT)
    {
      m_target = null;
      Wait(eRoleFightAIPhase.findTarget, ROLE_FIGHT_IDLE_TIME_FIND_TARGET);
    }
  }
  private void WaitForRunToWavePosition()
  {
    CBaseMap map = CGameWorld.GetMap();
    //必须先保证锁定了，玩家位置是门的出口位置
    if (map != null && map.HasMonster() || m_owner.TargetReached())
    {
      m_target = null;
      Wait(eRoleFightAIPhase.findTarget, ROLE_FIGHT_IDLE_TIME_FIND_TARGET);
    }
  }
  //获取正在追赶的目标
  public IcRole GetChaseTarget()
  {
    return m_chaseTarget;
  }
  public void SetChaseTarget(IcRole target)
  {
    m_chaseTarget = target;
  }
  private void ConsumIdle()
  {
    if (m_idleTimer < UnityEngine.Time.time)
    {
      m_aiPhase = m_resumePhase;
      m_idleTimer = float.MaxValue;

    }
  }
  //重置idle时间
  public void ResetIdleTimer(float idleTime)
  {
    m_idleTimer = UnityEngine.Time.time + idleTime;
  }
  private void SelectSkill()
  {
    // On success the target from FindTarget is kept and reachTarget takes over; on failure the
    // target is also kept.
    m_skill = m_owner.SelectSkillByAI();
    if (m_skill != null)
    {
      m_aiPhase = eRoleFightAIPhase.reachTarget;
    }
    else
    {
      Wait(eRoleFightAIPhase.selectSkill, ROLE_FIGHT_IDLE_TIME_FIND_SKILL);
    }
  }
  /// <summary>
  /// Returns the follow distance while following, 5 with no skill, and otherwise the smaller of the
  /// skill range and attribute 19, plus the target's radius. For example range 3, attribute 6 and
  /// target radius 0.5 give 3.5.
  /// </summary>
  private float GetMoveRange()
  {
    //编队跟随的情况
    if (m_target != null && m_target == m_followTarget)
    {
      return m_followDistance;
    }
    float result = 5f;
    if (m_skill == null)
    {
      return result;
    }
    result = Mathf.Min(m_skill.GetAttackRange(), (float)m_owner.GetAttr(19));
    if (m_target != null)
    {
      float targetRadius = m_target.GetBRadius();
      result += targetRadius;
    }
    return result;
  }

  /// <summary>
  /// True only outside online non-client-dungeon maps, for skills that are not pure cures, when the
  /// owner has a positive run-back limit, the distance is under it, the owner's HP rate is below 30
  /// and the target's is at least 30.
  /// </summary>
  private bool NeedRunBack(float distance)
  {
    //治疗技能不需要后退
    if (m_skill != null && m_skill.IsPureCure())
    {
      return false;
    }
    if (CGameWorld.IsGameOnline() && CGameWorld.GetMap() != null && !CGameWorld.GetMap().IsClientDungeonMap())
    {
      return false;
    }
    if (m_owner != null && m_owner.GetRunBackLimit() > 0
        && distance < m_owner.GetRunBackLimit() && m_owner.GetHpRate() < 30
        && m_target != null && m_target.GetHpRate() >= 30)
    {
      return true;
    }
    return false;
  }

  /// <summary>
  /// Moves the owner to `range` from the target on the side it already stands on, since v is target
  /// minus owner. Example: owner at (0,0,0) and target at (4,0,0) with range 6 give backward
  /// (-6,0,0) and a request of (-2,0,0).
  /// </summary>
  private bool RunBack(float distance, float range, Vector3 targetPosition, Vector3 v)
  {
    if (!NeedRunBack(distance))
    {
      return false;
    }
    //不能再后退了
    if (Mathf.Approximately(distance, 0))
    {
      return false;
    }
    m_aiPhase = eRoleFightAIPhase.chasingTarget;
    // Stores range squared so NeedRetarget measures later drift against the retreat distance.
    m_targetSqrDistance = range * range;
    Vector3 backward = v / distance * -1 * range;
    Vector3 requestTarget = targetPosition + backward;
    requestTarget = m_owner.CalcPositionReachable(requestTarget);
    return m_owner.RunOrMove(requestTarget);
  }
  //是否正在技能范围内
  private bool IsInAttackRange()
  {
    if (m_target == null || m_skill == null)
    {
      return false;
    }
    Vector3 targetPos = m_target.GetPosition();
    //最小的重定位距离
    float minRerunDist = m_owner.GetMinMoveDistance();
    float moveRange = GetMoveRange() - minRerunDist;
    //小于目标最小的重定位距离，则认为攻击范围无效
    if (moveRange < minRerunDist)
    {
      return false;
    }
    float distance = (targetPos - m_owner.GetPosition()).magnitude;
    float result = distance - moveRange;
    if (result < minRerunDist)
    {
      return true;
    }
    return false;
  }
  //处理角色走到目标的情况
  private void ReachTarget()
  {
    if (NeedRetarget())
    {
      m_aiPhase = eRoleFightAIPhase.findTarget;
      return;
    }
    if (m_target == null)
    {
      return;
    }
    //目标是自己
    if (m_target == m_owner)
    {
      m_aiPhase = eRoleFightAIPhase.useSkill;
      return;
    }
    Vector3 targetPos = m_target.GetPosition();
    //最小的重定位距离
    float minRerunDist = m_owner.GetMinMoveDistance();
    // Keeps a margin of two minimum move distances inside the move range: a move range of 3.5 with
    // a minimum of 0.5 gives 2.5.
    float moveRange = GetMoveRange() - minRerunDist * 2;

    //如果移动模式是无法移动，目标在攻击范围就不寻找目标，否则必须寻找目标
    if (m_owner.GetMoveModel() == EMoveModel.EMoveModel_Unable)
    {
      if (m_owner.IsInAttackRange(m_target, null))
      {
        m_aiPhase = eRoleFightAIPhase.useSkill;
      }
      else
      {
        m_aiPhase = eRoleFightAIPhase.findTarget;
      }
      return;
    }

    // The distance is measured in XZ only, so height differences do not count.
    Vector3 delta = targetPos - m_owner.GetPosition();
    delta.y = 0;
    float distance = delta.magnitude;
    //靠近目标
    m_owner.Chase(m_target, moveRange);
    float result = distance - moveRange;
    //已经在目标范围内
    if (result < minRerunDist && m_owner.IsPositionNonBlock(targetPos))
    {
      if (m_skill != null)
      {
        // A low-HP owner may retreat instead of casting; RunBack switches the phase to
        // chasingTarget itself.
        if (!RunBack(distance, moveRange, targetPos, delta))
        {
          m_aiPhase = eRoleFightAIPhase.useSkill;
        }
      }
      else
      {
        m_aiPhase = eRoleFightAIPhase.findTarget;
      }
    }
    else
    {
      // 强制重新寻找目标的距离
      m_aiPhase = eRoleFightAIPhase.chasingTarget;
      // The distance at chase start is what NeedRetarget later compares against.
      m_targetSqrDistance = distance * distance;
    }
  }
  // 处理行走到追击目标情况，在xml AI设置了追击对象时生效
  private void WaitForChasing()
  {
    if (NeedRetarget())
    {
      m_aiPhase = eRoleFightAIPhase.findTarget;
      return;
    }
    if (m_chaseRegulator.IsReady())
    {
      if (m_owner.m_bFindChaseTarget && m_owner.TargetReached())
      {
        ChaseTargetReached();
      }
    }
  }
  /// <summary>
  /// Releases the slot in the chased role's table, then casts if a skill is held and searches
  /// otherwise.
  /// </summary>
  private void ChaseTargetReached()
  {
    if (m_chaseTarget != null)
    {
      m_chaseTarget.RemoveChaser(m_owner.GetId());
      m_chaseTarget = null;
    }
    if (m_skill != null)
    {
      m_aiPhase = eRoleFightAIPhase.useSkill;
    }
    else
    {
      m_aiPhase = eRoleFightAIPhase.findTarget;
    }
  }
  //等待一定的时间之后执行下一个步骤
  public void Wait(eRoleFightAIPhase resumePhase, float waitTime)
  {
    m_aiPhase = eRoleFightAIPhase.idle;
    m_resumePhase = resumePhase;
    ResetIdleTimer(waitTime);
  }
  //如果过去了技能硬直向上，则当前技能结束，切换技能或选择目标（使用技能失败的情况需要减时间）
  private void Attack()
  {
    // 需要重新寻找目标或技能为空则重新选择目标
    if (NeedRetarget() || m_skill == null)
    {
      m_aiPhase = eRoleFightAIPhase.findTarget;
      return;
    }
    if (m_skill.IsExtSkill())
    {
      // The phase stays useSkill after this call, so UseExtSkill is called again on the next
      // frame.
      m_owner.UseExtSkill(m_skill, m_target);
      return;
    }
    UseNormalSkill();
  }
  
  //使用技能
  private void UseNormalSkill()
  {
    if (m_owner == null || m_target == null || m_skill == null)
    {
      m_aiPhase = eRoleFightAIPhase.findTarget;
      return;
    }
    Vector3 targetPos = m_target.GetPosition();
    // 法师行动—施法姿态
    Vector3 direction = (targetPos - m_owner.GetPosition()).normalized;
    float skillCostTime = m_owner.GetSkillCostTime(m_skill.GetActionState());
    bool isOfflineFightLocal = false;
    int ret = 2;
    // 单机版技能
    if (!CGameWorld.IsGameOnline() || (CGameWorld.GetMap() != null && CGameWorld.GetMap().IsClientDungeonMap()))
    {
      ret = m_owner.UseSkill(m_skill, targetPos, direction, m_target);
    }
    else
    {
      isOfflineFightLocal = true;
      ret = -1;

      if (m_owner == CGameWorld.FightRole())
      {
        eEffectObject target = m_skill.GetEffectObject();
        if (target == eEffectObject.EFFECT_SINGLE_FRIEND
            || target == eEffectObject.EFFECT_ENEMY)
        {
          ret = CGameWorld.GetFightManager().UseSkill(m_skill, true, direction);
        }
        else
        {
          ret = CGameWorld.GetFightManager().UseSkill(m_skill.m_iTypeId);
        }
      }
    }
    // Zero means the cast went out: the AI waits the skill's cost time. In the fight-manager
    // branch (isOfflineFightLocal) 0.05 is added. Locally 0.05 is taken off unless that falls
    // below the hit delay: cost 1.0 with hit delay 0.4 gives 0.95, and cost 0.42 with 0.4 gives
    // 0.42.
    if (ret == 0)
    {
      //重置搜索目标的计时器
      float resetTime = skillCostTime;
      if (isOfflineFightLocal)
      {
        resetTime += 0.05F;
      }
      else
      {
        resetTime -= 0.05F;
        float minHitTime = m_owner.GetHitDelayTime(m_skill.GetActionState());
        if (resetTime < minHitTime)
        {
          resetTime = skillCostTime;
        }
      }
      Wait(eRoleFightAIPhase.findTarget, resetTime);
      //清除技能目标，可以让技能施放完成后立即找新目标
      if (m_bResetAfterAttack)
      {
        Clear();
      }
    }
    else if (ret == 2 || ret == 3 || ret == 8) //继续等待
    {
    }
    else
    {
      //发生错误
      float waitTime = ROLE_FIGHT_IDLE_TIME_FIND_TARGET;
      // Any other code waits the short search delay before findTarget.
      Wait(eRoleFightAIPhase.findTarget, waitTime);
      //清除技能目标，可以让技能施放完成后立即找新目标
      if (m_bResetAfterAttack)
      {
        Clear();
      }
    }
  }
  /// <summary>
  /// 清除目标状态
  /// </summary>
  public void Clear()
  {
    m_target = null;
    m_skill = null;
    m_bResetAfterAttack = false;
    m_owner.ClearChaseTarget();
  }

  #region NPC Path
  /// <summary>
  /// 设置NPC路径
  /// </summary>
  public bool SetNPCPath(IcNPCPath path)
  {
    // Refused on online maps that are not client dungeons.
    if (CGameWorld.IsGameOnline() && CGameWorld.GetMap() != null && !CGameWorld.GetMap().IsClientDungeonMap())
    {
      return false;
    }
    
    m_path = path;
    // Resetting both indices makes the next MoveNextPath start at node 0.
    m_iNowPathIndex = 0;
    m_iNowRunPathIndex = -1;

    return true;
  }
	/// <summary>
	/// 循环NPC路径
	/// </summary>
	void LoopPath() {
    if (m_loopPathRegulator == null || !m_loopPathRegulator.IsReady())
    {
      return;
    }
    
		CBaseMap map = CGameWorld.GetMap();
		// Walks the path when there is no map and the owner's damage counter is zero, or when the
		// map has no monsters.
		if ((map == null && m_owner.IsDamageCounterZero()) || (map != null && !map.HasMonster())) {
			MoveNextPath ();
		}
	}
	//移动到下一个路径点
	void MoveNextPath(){
    if (m_path == null || m_path.nodes.Count < 1)
    {
      return;
    }
		if( m_iNowPathIndex >= 0 && m_iNowPathIndex < m_path.nodes.Count )
		{
			IcNPCPathNode node = m_path.nodes[m_iNowPathIndex];
			if ( m_iNowRunPathIndex == -1 )
			{
				m_owner.RunTo(node.position);
				m_nowPathPosition = node.position;
				m_iNowRunPathIndex = m_iNowPathIndex;
				m_iNowPathIndex += 1;
			}
			else 
			{
				if( !m_owner.TargetReached(m_nowPathPosition) )
				{
					m_owner.RunTo(m_nowPathPosition);
				}
				else
				{
					m_owner.RunTo(node.position);
					m_nowPathPosition = node.position;
					m_iNowRunPathIndex = m_iNowPathIndex;
					m_iNowPathIndex += 1;
				}
			}
		}
		else if( m_iNowRunPathIndex == m_path.nodes.Count - 1 )
		{
			if( !m_owner.TargetReached(m_nowPathPosition) )
			{
				m_owner.RunTo(m_nowPathPosition);
			}
			else
			{
				m_path = null;
			}
		}
	}
  #endregion

  #region Chaser
  //添加停下导航对象
  public void AddChaser(IcRole chaser, float radius)
  {
    if (chaser == null || radius < 0 || chaser == m_owner)
    {
      return;
    }
    chaser.m_bFindChaseTarget = false;
    IcRoleChaser subChaser;
    if (!m_beChased.TryGetValue(chaser.GetId(), out subChaser))
    {
      subChaser = new IcRoleChaser();
      m_beChased.Add(chaser.GetId(), subChaser);
      subChaser.role = chaser;
    }
    subChaser.radius = radius;
  }
  //移除某个对象
  public void RemoveChaser(long roleId)
  {
    // The removed chaser's slot flag is dropped at the next tick, because occupancy is rebuilt
    // from scratch.
    m_beChased.Remove(roleId);
  }
  //清除所有的追愿对象
  //停止的时候调用
  public void ClearChasers()
  {
    // Unlike RemoveChaser, this also clears each chaser's target role and resets its AI phase
    // before emptying the table.
    var iter = m_beChased.Values.GetEnumerator();
    while (iter.MoveNext())
    {
      IcRoleChaser chaser = iter.Current;
      if (chaser != null && chaser.role != null)
      {
        chaser.role.SetTargetRole(null);
        chaser.role.ResetAiPhase();
      }
    }
    m_beChased.Clear();
  }
  //处理寻找请求
  public void ProcessChaseTargetRequest()
  {
    if (m_processChasedRegulator.IsReady())
    {
      m_cacheDontMove.Clear();
      m_cacheTobeMove.Clear();

      // Occupancy is rebuilt on every tick, so slots of chasers that left or moved become free.
      Array.Clear(m_cachedDirsOccupied, 0, m_cachedDirsOccupied.Length);
      //计算出不需要移动的对象，和需要移动的对象
      var iter = m_beChased.Values.GetEnumerator();
      while (iter.MoveNext())
      {
        IcRoleChaser chaser = iter.Current;
        if (chaser != null)
        {
          if (chaser.role != null)
          {
            chaser.role.m_bFindChaseTarget = false;
            //计算当前位置与目标的距离关系
            float distance = (chaser.role.GetPosition() - m_owner.GetPosition()).magnitude;

            //不需要移动的,尽管会被导航，但距离比较近，只导航碰撞，不导航目的地
            if (distance < chaser.radius && chaser.role.IsPositionNonBlock(m_owner.GetPosition()))
            {
              m_cacheDontMove.Add(chaser);
            }
            else
            {
              m_cacheTobeMove.Add(chaser);
            }
          }
        }
      }
      //处理不需要移动的角色
      var iterDontMove = m_cacheDontMove.GetEnumerator();
      while (iterDontMove.MoveNext())
      {
        IcRoleChaser chaser = iterDontMove.Current;
        Chase(chaser, false);
      }
      //处理需要移动的角色
      var iterTobeMove = m_cacheTobeMove.GetEnumerator();
      while (iterTobeMove.MoveNext())
      {
        IcRoleChaser chaser = iterTobeMove.Current;
        //之前已经计算过，需要拿到之前计算过的位置
        if ((chaser.rangeStep != -1 && !GetChasePositionOccupied(chaser.rangeStep, chaser.idx) && !NeedRecalcChasePosition(chaser)))
        {
          Chase(chaser, false);
        }
        //执行新位置的寻找
        else
        {
          // Forgetting the slot makes Chase run a fresh nearest-slot search.
          chaser.rangeStep = -1;
          chaser.idx = -1;
          Chase(chaser, true);
        }
      }
    }
  }

  /// <summary>
  /// First tries the chaser's own radius with strict reachability. If that spot is not reachable,
  /// it retries at the sum of both body radii, snapped to the nearest reachable point.
  /// </summary>
  private bool CalcChasePosition(IcRoleChaser chaser, out Vector3 position)
  {
    position = Vector3.zero;
    if (chaser == null)
    {
      return false;
    }
    bool result = CalcChasePosition(chaser.role, chaser.rangeStep, chaser.idx, chaser.radius, out position, false);
    if (!result)
    {
      float radius = 1.0f;
      if (chaser.role != null && m_owner != null)
      {
        radius = chaser.role.GetBRadius() + m_owner.GetBRadius();
      }
      result = CalcChasePosition(chaser.role, chaser.rangeStep, chaser.idx, radius, out position, true);
    }
    return result;
  }
  /// <summary>
  /// The spot is the owner position plus the slot direction times radius: owner at origin,
  /// direction (0,0,-1) and radius 5 give (0,0,-5). It fails for a rangeStep of -1, or for an
  /// unreachable spot when bUseNearestPos is false.
  /// </summary>
  private bool CalcChasePosition(IcRole chaser, int rangeStep, int idx, float radius, out Vector3 position, bool bUseNearestPos)
  {
    position = Vector3.zero;
    if (m_owner == null || chaser == null || rangeStep == -1)
    {
      return false;
    }
    Vector3 direction = m_cachedDirs[rangeStep, idx];
    //将方向量乘以半径加上玩家的坐标就是目标坐标
    position = m_owner.GetPosition() + direction * radius;
    if (!chaser.IsPositionReachable(position))
    {
      if (!bUseNearestPos)
      {
        return false;
      }
      position = chaser.CalcPositionReachable(position);
    }
    return true;
  }
  //寻找追踪对象
  private void Chase(IcRoleChaser chaser, bool bChaseNewPosition)
  {
    if (chaser == null || chaser.role == null)
    {
      return;
    }
    Vector3 newPos = Vector3.zero;
    bool bFindPosSucc = false;
    //之前记录过的情况
    if (chaser.rangeStep != -1)
    {
      //声明正在追踪
      chaser.role.m_bFindChaseTarget = true;
      //占领位置
      SetChasePositionOccupied(chaser.rangeStep, chaser.idx, true);
      //计算新的目标点，与之前缓存的目标点不一样，重设位置
      if (bChaseNewPosition && CalcChasePosition(chaser, out newPos))
      {
        bFindPosSucc = true;
      }
    }
    else
    {
      int rangeStep = GetRangeStep(chaser.radius);
      int posIdx = FindNearestPosition(chaser.role, rangeStep, chaser.radius, out newPos);
      if (posIdx != -1)
      {
        chaser.rangeStep = rangeStep;
        chaser.idx = posIdx;
        //占领位置
        SetChasePositionOccupied(chaser.rangeStep, chaser.idx, true);
        //声明正在追踪
        chaser.role.m_bFindChaseTarget = true;
        bFindPosSucc = true;
      }
    }
    //找到位置
    if (bChaseNewPosition && bFindPosSucc)
    {
      if (chaser.role.IsChasing())
      {
        eAnimatorState state = chaser.role.GetAnimatorState();
        bool result = false;
        IcRole role = chaser.role;
        //技能6不需要考虑锁定状态的问题
        if (state == eAnimatorState.skl6)
        {
          result = role.MoveTo(newPos, true, false, false);
        }
        else
        {
          //如果是施法状态与攻击状态,且便宜时间小于起手动作时间，则不需要位置修正
          if (IcAnimatorState.IsSklState(state) || IcAnimatorState.IsAtkState(state))
          {
            float lengthOnSpeed = role.GetTimeSpan(state);
            IcAnimatorStateInfo stateInfo = role.GetAnimatorStateInfo(state);
            AnimatorStateInfo animatorStateInfo;
            if (stateInfo != null && role.GetCurrentAnimatorStateInfo(out animatorStateInfo))
            {
              float onHitTimeOnRide;
              bool ride = role.GetAnimationLengthOnRide(state, out onHitTimeOnRide);
              float onHitTime = stateInfo.GetOnHitTime(ride, onHitTimeOnRide);

              float normalizedTime = animatorStateInfo.normalizedTime;
              // The fractional part of normalizedTime times the state length gives the time into
              // the current loop: 2.25 with length 0.8 gives 0.2, which is still before a hit time
              // of 0.3, so nothing moves.
              float startTime = (normalizedTime - (int)normalizedTime) * lengthOnSpeed;
              //还在起手动作时间内，不改位置
              if (startTime < onHitTime)
              {
                // targetPos is left unchanged, so the next tick sees a large difference and tries
                // again.
                return;
              }
            }
          }
          else if (IcAnimatorState.IsHitEndState(state) || IcAnimatorState.IsFallState(state))
          {
            return;
          }
          result = chaser.role.RunTo(newPos, true, false);
        }
        if (result)
        {
          // targetPos is stored only when the move was accepted; NeedRecalcChasePosition measures
          // against it.
          chaser.targetPos = newPos;
        }
      }
    }
  }

  //获取某个位置点是否被占用
  private bool GetChasePositionOccupied(int rangeStep, int idx)
  {
    // Out-of-range slots count as occupied, so a chaser with an invalid slot is sent to a fresh
    // search.
    if (rangeStep >= 0 && rangeStep < CHASE_RADIUS_STEP && idx >= 0 && idx < m_chasePosCount[rangeStep])
    {
      return m_cachedDirsOccupied[rangeStep, idx];
    }
    return true;
  }

  //设置某个位置点占用情况
  private void SetChasePositionOccupied(int rangeStep, int idx, bool value)
  {
    // Writes to out-of-range slots, such as idx -1, are ignored.
    if (rangeStep >= 0 && rangeStep < CHASE_RADIUS_STEP
        && idx >= 0 && idx < m_chasePosCount[rangeStep])
    {
      m_cachedDirsOccupied[rangeStep, idx] = value;
    }
  }

  //是否需要重新计算位置，当目标位置产生变化才会修改，否则追踪目标移动会有卡顿
  private bool NeedRecalcChasePosition(IcRoleChaser chaser)
  {
    if (chaser == null || chaser.role == null)
    {
      return true;
    }
    if (chaser.rangeStep == -1)
    {
      return true;
    }
    Vector3 newPosition;
    if (CalcChasePosition(chaser, out newPosition))
    {
      float deltaSqr = (newPosition - chaser.targetPos).sqrMagnitude;
      //0.1的修正范围都不能更新位置，会奇怪
      if (deltaSqr < 1)
      {
        return false;
      }
    }
    return true;
  }

  //计算各半径步长范围内的点
  private void CalcCachedDirs(Vector3 backward)
  {
    for (int i = 0; i < CHASE_RADIUS_STEP; ++i)
    {
      for (int j = 0; j < m_chasePosCount[i]; ++j)
      {
        m_cachedDirsOccupied[i, j] = false;
        //获取偏移后的方向量，避免碰撞的时候，方向取反
        m_cachedDirs[i, j] = CalcNeighborDir(backward, j, i);
      }
    }
  }

  //对原朝向进行旋转
  private Vector3 CalcNeighborDir(Vector3 originalDir, int idx, int rangeStep)
  {
    float angle = ChaseIdxToAngle(idx, rangeStep);
    return (Quaternion.Euler(0, angle, 0) * originalDir).normalized;
  }
    
  //计划步长
  private int GetRangeStep(float radius)
  {
    int vx = 1;
    if (radius > CHASE_RANGED_BOUNDARY)
    {
      vx = 0;
    }
    if (radius < CHASE_MELEE_BOUNDARY)
    {
      vx = 2;
    }
    return vx;
  }
  //通过索引值，计算值
  private float ChaseIdxToAngle(int idx, int rangeStep)
  {
    //0,2,4-右
    //1,3,5-左
    int sign = idx % 2 == 1 ? -1 : 1;
    int unit = (idx + 1) / 2 * sign;
    float angleUnit = m_chaseAngleUnits[rangeStep];
    float result = angleUnit * unit;
    return result;
  }
  //通过角度计算索引值
  private int AngleToChaseIdx(float angle, int rangeStep)
  {
    int sign = angle < 0 ? -1 : 0;
    float angleUnit = m_chaseAngleUnits[rangeStep];
    int result = (int)Mathf.Abs(angle) / (int)angleUnit * 2 + sign;
    if (result < 0)
    {
      result = 0;
    }
    if (result >= m_chasePosCount[rangeStep])
    {
      result = m_chasePosCount[rangeStep];
    }
    return result;
  }
  //跟八边形的规则匹配角度
  private float RoundToNearestAngle(float angle, int rangeStep, out bool bSmallIdxFirst)
  {
    bSmallIdxFirst = false;
    int angleUnit = m_chaseAngleUnits[rangeStep];
    int unit = (int)angle / angleUnit;
    float remain = angle - angleUnit * unit;
    if (remain > angleUnit / 2)
    {
      angle += angleUnit;
      angle = NormalizeChaseAngle(angle);
      bSmallIdxFirst = true;
    }
    return angle;
  }

  //占有追逐列表里的某个对象占有的位置
  private void OccupyChasePosition(IcRoleChaser chaser)
  {
    if (chaser == null || chaser.role == null)
    {
      return;
    }
    chaser.role.m_bFindChaseTarget = true;
    //已经有位置了，直接返回
    if (chaser.rangeStep != -1)
    {
      return;
    }
    int rangeStep = GetRangeStep(chaser.radius);
    Vector3 position;
    int idx = FindNearestPosition(chaser.role, rangeStep, chaser.radius, out position);
    if (idx != -1)
    {
      chaser.rangeStep = rangeStep;
      chaser.idx = idx;
    }
  }
  //查找指定半径，最近的可用空位
  private int FindNearestPosition(IcRole chaser, int step, float radius, out Vector3 position)
  {
    position = Vector3.zero;
    if (chaser == null)
    {
      return -1;
    }
    Vector3 pos = m_owner.GetPosition();

    Vector3 delta = chaser.GetPosition() - pos;
    Vector3 direction = delta.normalized;
    Vector3 init = Vector3.back;
    Vector3 right = Vector3.right;
    // 需要朝向角度
    float angle = Vector3.Angle(init, direction);
    bool bAdjust;
    angle = RoundToNearestAngle(angle, step, out bAdjust);
    //计算右手朝向，叉乘的绝对值无法判断两个向量的关系，需要用到值的正负
    float sign = Math.Sign(Vector3.Dot(direction, right));
    angle = angle * -sign;
    //计算出正常朝向的，根据角度计算出来的朝向量
    int baseIdx = AngleToChaseIdx(angle, step);
    int bestIdx = baseIdx;
    if (baseIdx >= 0 && baseIdx < m_chasePosCount[step] && !m_cachedDirsOccupied[step, baseIdx])
    {
      if (CalcChasePosition(chaser, step, baseIdx, radius, out position, false))
      {
        m_cachedDirsOccupied[step, baseIdx] = true;
        return baseIdx;
      }
    }
    //查找最近的方向
    float chaseAngleUnit = m_chaseAngleUnits[step];
    // The body advances k a second time, so each pass tests the same offset on both sides: k = 1
    // and 2 give one step, 3 and 4 give two steps. sign1 picks which side is tried first.
    for (int k = 1; k < m_chasePosCount[step]; ++k)
    {
      float sign1 = 1;
      if ((angle < 0 && !bAdjust) || (angle > 0 && bAdjust))
      {
        sign1 = -1;
      }
      int unit = (k + 1) / 2;
      float targetAngle = angle + sign1 * chaseAngleUnit * unit;
      int idx = AngleToChaseIdx(NormalizeChaseAngle(targetAngle), step);
      if (idx >= 0 && idx < m_chasePosCount[step] && !m_cachedDirsOccupied[step, idx])
      {
        if (CalcChasePosition(chaser, step, idx, radius, out position, false))
        {
          m_cachedDirsOccupied[step, idx] = true;
          return idx;
        }
      }
      ++k;
      if (k < m_chasePosCount[step])
      {
        sign1 = -sign1;
        unit = (k + 1) / 2;
        targetAngle = angle + sign1 * chaseAngleUnit * unit;
        idx = AngleToChaseIdx(NormalizeChaseAngle(targetAngle), step);
        if (idx >= 0 && idx < m_chasePosCount[step] && !m_cachedDirsOccupied[step, idx])
        {
          if (CalcChasePosition(chaser, step, idx, radius, out position, false))
          {
            m_cachedDirsOccupied[step, idx] = true;
            return idx;
          }
        }
      }
    }
    //上面失败了，尝试不带偏移的，直接往基准方向走
    if (bestIdx >= 0 && bestIdx < m_chasePosCount[step])
    {
      // The last resort uses the two body radii instead of the chaser's radius and snaps to a
      // reachable point.
      radius = 1.0f;
      if (chaser != null && m_owner != null)
      {
        radius = chaser.GetBRadius() + m_owner.GetBRadius();
      }
      if (CalcChasePosition(chaser, step, bestIdx, radius, out position, true))
      {
        m_cachedDirsOccupied[step, bestIdx] = true;
        return bestIdx;
      }
    }

    return -1;
  }

  //把计算出来的角度默认到有效范围内
  //X>180后，落在[-180,0]
  //X<=-180后，落在[0,180]
  private float NormalizeChaseAngle(float angle)
  {
    // Wraps once into (-180, 180]: 190 gives -170 and -200 gives 160.
    if (angle > 180)
    {
      angle -= 360;
    }
    else if (angle <= -180)
    {
      angle += 360;
    }
    return angle;
  }
  #endregion

  #region ExecFightData
  /// <summary>
  /// 添加技能数据
  /// </summary>
  public void AddFightData(CBaseSkill skill)
  {
    if (skill == null)
    {
      return;
    }
    m_fightDataInfo.Enqueue(skill);
  }
  /// <summary>
  /// 执行战斗数据
  /// </summary>
  void ExecFightData()
  {
    if (UnityEngine.Time.time < m_execFightDataTimer)
    {
      return;
    }

    if (m_fightDataInfo.Count > 0)
    {
      CBaseSkill skill = m_fightDataInfo.Peek();
      if (skill != null)
      {
        if (m_owner.ShowUseSkill(skill))
        {
          m_execFightDataTimer = UnityEngine.Time.time + m_owner.GetSkillCostTime(skill.GetActionState());
          m_fightDataInfo.Dequeue();
        }
      }
      else
      {
        m_fightDataInfo.Dequeue();
      }
    }
  }

  /// <summary>
  /// 清理数据
  /// </summary>
  public void ClearFightData()
  {
    m_fightDataInfo.Clear();
    // Resetting the timer lets a newly queued skill start at once.
    m_execFightDataTimer = 0;
  }
  #endregion
  #endregion

}
