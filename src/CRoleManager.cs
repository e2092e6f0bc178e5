/*
 * Keeps every role that exists at runtime in a dictionary keyed by role id, and loads the static
 * tables that roles, animations, military ranks, recruitment, guides and elite stages read from.
 * InitAll must run before anything else. It loads the CSV and JSON tables in a fixed order,
 * because later loaders look up what earlier ones stored, and it stops at the first loader that
 * returns false. The CreateRole overloads turn a template type id into a concrete role subclass,
 * register it as an entity and usually add it here; Update then removes and destroys roles flagged
 * for deletion and ticks the rest. The target queries score scene roles in a shared sorted list
 * and return the best ones in a shared cache list, and other methods write packets to the map
 * connection or read server packets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class CRoleManager
{
    // 横向坐标索引
    const int HORIZONTAL_INDEX = 0;
    // 纵向坐标索引
    const int VERTICAL_INDEX = 1;

    // 横向最大数量
    const int MAX_HORIZONTAL_NUM = 6;
    // 纵向最大数量
    const int MAX_VERTICAL_NUM = 15;
    // 世界地图最大数量
    public const int MAX_CHAP_NUM = 12;
    // 导入的NPC路径信息
    private NpcPosInfoData m_npcPosInfoData;
    // 动画信息
    private IcAnimatorInfo m_animatorInfo;
    // 角色管理器
    private Dictionary<long, IcRole> m_oRole = new Dictionary<long, IcRole>();
    // 需要删除的角色
    private List<IcRole> m_deleteRoleCache = new List<IcRole>();
    // 当前地图中的角色
    private List<IcRole> m_sceneRoleCache = new List<IcRole>();
    // 场景中的NPC
    private List<IcRole> m_npcRoleCache = new List<IcRole>();
    // 范围内角色
    private List<IcRole> m_inRangeRoleCache = new List<IcRole>();
    // 范围内角色优先级队列
    private SortedList<float, IcRole> m_inRangeRoleCacheSorted = new SortedList<float, IcRole>();
    // 角色模板
    private SortedList<int, IcRoleInfo> m_oCreatureTP = new SortedList<int, IcRoleInfo>();
    // 幻化怪物模板
    private List<IcRoleInfo> m_oServantTP = new List<IcRoleInfo>();
    // 角色升级经验表
    int[] g_iLevelExe = new int[91];
    // 炮弹升级经验表
    int[] g_iPaoDianExe = new int[91];
    // 好感度升级经验表
    int[] g_iFavorExe = new int[91];
    // 难度数值表
    private IcRoleInfo[,] m_oMonLvlCre = new IcRoleInfo[9, 101];
    // 角色动作信息
    private Dictionary<int, IcRoleModel> m_oRoleModel = new Dictionary<int, IcRoleModel>();
    // 原身形象信息
    private Dictionary<int, IcRoleShowData> m_oRoleShow = new Dictionary<int, IcRoleShowData>();
    // 以路径为Key的动画表
    private Dictionary<string, IcRuntimeAnimatorControllerInfo> m_runtimeAnimatorControllerInfo = new Dictionary<string, IcRuntimeAnimatorControllerInfo>();
    // 军衔信息
    private stJunXianInfo[] m_pAllJunXian = new stJunXianInfo[17];
    // 军衔信息
    public int[] m_pJunXianSkill = new int[4];

    // 动画控制器表
    private Dictionary<int, IcRuntimeAnimatorControllerInfo> m_animatorController = new Dictionary<int, IcRuntimeAnimatorControllerInfo>();
    // NPCPath信息
    private SortedList<int, IcNPCPath> m_npcPath = new SortedList<int, IcNPCPath>();
    // 玩家碰撞半径
    static Vector3 s_RoleTouchingExpandAmount = new Vector3(0, 10, 0);
    // 角色升级属性表
    public static int[][][] g_LevelAttr = new int[3][][];
    // 战力表
    public static int[] g_oZhanLiFen = new int[52];
    // 升品概率
    private stQualityLvlInfo[] m_oRoleQuality = new stQualityLvlInfo[50];
    // 分解星 
    private stDecomposeInfo[] m_oRoleDecompose = new stDecomposeInfo[5];

    // 招将
    public Dictionary<int, IcRoleInfo> m_oAllZhaoJiang = new Dictionary<int, IcRoleInfo>();
    /// <summary>
    /// Filled by InitZhaoJiang with the same template objects as m_oAllZhaoJiang, but keyed by the
    /// item id read from each recruitment row; GetZhaoMuJiangByItemId reads it.
    /// </summary>
    public Dictionary<int, IcRoleInfo> m_oAllZhaoItem = new Dictionary<int, IcRoleInfo>();
    // 名称信息
    public List<IcPlayerName> m_oAllPlayerName = new List<IcPlayerName>();

    // 开启限制
    public List<IcGradeGuild> m_oAllGradeGuild = new List<IcGradeGuild>();
    // 按钮引导
    public List<IcButtonGuide> m_oAllButtonGuide = new List<IcButtonGuide>();
    /// <summary>
    /// Reused result list for HorizontalButtonGuides; each read of that property clears and refills
    /// it, so callers must not keep it across reads.
    /// </summary>
    private List<IcButtonGuide> m_horizontalButtonGuides = new List<IcButtonGuide>();
    /// <summary>
    /// Reused result list for VerticalButtonGuides, rebuilt on every read of that property in the
    /// same way as the horizontal one.
    /// </summary>
    private List<IcButtonGuide> m_verticalButtonGuides = new List<IcButtonGuide>();
    // 教程死亡对话
    public List<IcNPCDialog> m_oAllNpcDialog = new List<IcNPCDialog>();
    // 精英副本
    private Dictionary<int, stMiJingData> m_oMiJing = new Dictionary<int, stMiJingData>();
    // 按区域，精英副本
    private List<stMiJingData>[] m_vvMiJing = new List<stMiJingData>[MAX_CHAP_NUM];
    /// <summary>
    /// The constructor only sets up the empty containers; every table is filled later by InitAll.
    /// </summary>
    public CRoleManager()
    {
    }

    // 角色管理器-开始--------------------------------------------------------------

    //通过角色Id查找目标角色
    public IcRole GetRole(long roleId)
    {
        // TryGetValue leaves role null when the id is absent, so an unknown id gives null and
        // never throws.
        IcRole role = null;
        m_oRole.TryGetValue(roleId, out role);
        return role;
    }
    //通过角色数据Id查找目标角色
    public IcRole GetRoleByDataId(long dataId)
    {
        // Linear scan over all managed roles; the first role the dictionary enumeration meets with
        // a matching data id is returned, so the result costs one pass over the map.
        foreach (IcRole role in m_oRole.Values)
        {
            if (role != null && role.m_iDataId == dataId)
            {
                return role;
            }
        }
        return null;
    }
    public IcRole GetRoleByName(string szName)
    {
        foreach (IcRole role in m_oRole.Values)
        {
            // string.Compare with two arguments is a case-sensitive, culture-sensitive comparison,
            // and a null name matches only another null name.
            if (role != null && string.Compare(role.GetName(), szName) == 0)
            {
                return role;
            }
        }
        return null;
    }
    // handleId: 0 beginServant; 1 fightRole
    public IcRole GetRoleByHandleId(int iHandle)
    {
        // Handles 0 and 1 are answered from CGameWorld and never looked up in the dictionary, so a
        // role stored with one of these handle ids cannot be found through this method.
        if (iHandle == 0) // 0 reserved for begin servant
        {
            return CGameWorld.MainRole().GetBornServant();
        }
        else if (iHandle == 1) // 1 reserved for fight role
        {
            return CGameWorld.FightRole();
        }

        // Every other handle is found by a linear scan; the first role with that handle id is
        // returned, or null when none has it.
        foreach (IcRole role in m_oRole.Values)
        {
            if (role != null && role.m_iHandleId == iHandle)
            {
                return role;
            }
        }
        return null;
    }
    //通过角色Id查找Client的出战主角(主角才有多个服务组，(移魂)，所以需要大于1
    public IcRole GetFightRole(long roleId)
    {
        IcRole role = null;

        // The main role's own id stands for whichever role is currently fighting for it, so that
        // id is redirected to CGameWorld.FightRole; any other id is a plain dictionary lookup.
        if (roleId == CGameWorld.MainRole().GetId())
        {
            role = CGameWorld.FightRole();
        }
        else
        {
            role = GetRole(roleId);
        }
        return role;
    }
    //添加角色
    public void AddRole(IcRole role)
    {
        // 第二次请求角色
        if (role != null)
        {
            // A role arriving a second time under the same id replaces the stored one.
            long roleId = role.m_iId;
            IcRole existRole = GetRole(roleId);
            if (existRole != null)
            {
                // The old entry is removed before it is destroyed, so the Add below never meets a
                // duplicate key and the old role never stays reachable from the dictionary.
                m_oRole.Remove(roleId);
                existRole.DestroyRole();
            }
            m_oRole.Add(roleId, role);
        }

        // Runs even when role is null, so the map receives a null role in that case. The main role
        // stays out of the map (its born servant stands for it there), also when a reconnection
        // reads it again into a loaded map.
        if (CGameWorld.GetMap() != null && role != CGameWorld.MainRole())
        {
            CGameWorld.GetMap().AddRole(role);
        }
    }
    //通过角色Id移除角色
    public void RemoveRole(long roleId)
    {
        // Removes the role from the dictionary and from the current map, but does not destroy it;
        // Update calls DestroyRole on the role itself right after this.
        m_oRole.Remove(roleId);
        if (CGameWorld.GetMap() != null)
        {
            CGameWorld.GetMap().RemoveRole(roleId);
        }
    }
    //通过角色Id销毁角色
    public void DestroyRole(long roleId)
    {
        // Destroys the role and drops it from the dictionary without telling the map, unlike
        // RemoveRole.
        IcRole role = GetRole(roleId);
        if (role != null)
        {
            m_oRole.Remove(roleId);
            role.DestroyRole();
        }
    }
    public void RemoveRolesForReconnect()
    {
        // Only roles flagged m_bSyncByBeginSee are marked with Delete here; the next Update
        // removes and destroys them, so the dictionary is not changed while it is being
        // enumerated.
        foreach (IcRole role in m_oRole.Values)
        {
            if (role != null && role.m_bSyncByBeginSee) //掉线重连后移除所有由BeginSee创建的角色
            {
                role.Delete();
            }
        }
    }
    public void DeleteRoleByHandleId(int iHandle)
    {
        // Handle 0 always maps to the born servant, which this method never deletes. Handle 1 goes
        // through GetRoleByHandleId and so marks the current fight role.
        if (iHandle == 0) // 0 reserved for begin servant
        {
            return;
        }

        // Delete only marks the role; the actual removal waits for the next Update pass, which
        // checks IsDelete.
        IcRole role = GetRoleByHandleId(iHandle);
        if (role != null)
        {
            role.Delete();
        }
    }
    //刷新
    public void Update()
    {
        // Roles are collected first and removed in a second loop because changing a Dictionary
        // while enumerating its Values throws InvalidOperationException.
        m_deleteRoleCache.Clear();
        foreach (IcRole role in m_oRole.Values)
        {
            if (role != null && role.IsDelete())
            {
                m_deleteRoleCache.Add(role);
            }
        }

        // The cache is cleared at the start of each Update, so it only ever holds the roles found
        // in this pass.
        for (int i = 0, imax = m_deleteRoleCache.Count; i < imax; ++i)
        {
            IcRole role = m_deleteRoleCache[i];
            if (role != null)
            {
                // RemoveRole takes the role out of the dictionary and the map first, and only then
                // is the object destroyed, so no later lookup in this frame returns a destroyed
                // role.
                RemoveRole(role.GetId());
                role.DestroyRole();
            }
        }

        // Only roles that survived the deletion pass are ticked, and each gets one Update call per
        // manager Update.
        foreach (IcRole role in m_oRole.Values)
        {
            if (role != null)
            {
                role.Update();
            }
        }
    }
    //通过角色类型创建角色
    public IcRole CreateRole(int iRoleType)
    {
        // Passes id 0, so a fresh id is generated, and passes false for bAddToManager, so the role
        // is created and registered as an entity but is not stored in this manager or added to the
        // map.
        return CreateRole(iRoleType, 0, false, false, false);
    }
    //通过角色类型，角色Id，猜测角色类型创建角色
    public IcRole CreateRole(int iRoleType, long iRoleId, bool bDeduceServant = false)
    {
        bool bServant = false;

        // With bDeduceServant the template decides: a template whose player type is EROLE_SERVANT
        // produces an IcServant; an unknown template leaves bServant false and the next overload
        // then logs and returns null.
        if (bDeduceServant)
        {
            IcRoleInfo roleInfo = FindCreatureTP(iRoleType);
            if (roleInfo != null && roleInfo.GetPlayerType() == ERoleType.EROLE_SERVANT)
            {
                bServant = true;
            }
        }

        //通过角色类型，角色Id，是否为主角色，是否为游魂，是否添加到管理器变量创建角色。
        return CreateRole(iRoleType, iRoleId, false, bServant);
    }
    //通过角色类型，角色Id，是否为主角色，是否为游魂，是否添加到管理器变量创建角色。
    public IcRole CreateRole(int iRoleType, long iRoleId, bool bMainRole, bool bServant, bool bAddToManager = true)
    {
        IcRole role = null;

        // Every creation path goes through the creature template table; without a template for
        // iRoleType nothing is built and null is returned after a warning.
        IcRoleInfo roleInfo = FindCreatureTP(iRoleType);
        if (roleInfo != null)
        {
            // The concrete subclass is chosen from the template's player type and the two flags,
            // and Init then copies the template data into it.
            role = CreateRole(roleInfo.GetPlayerType(), bMainRole, bServant);
            if (role != null)
            {
                // Init runs before the id is assigned and before InitContainer, so anything Init
                // does cannot rely on m_iId.
                role.Init(roleInfo);

                //set role_id
                if (iRoleId < 1)
                {
                    // Any id below 1 is treated as no id, so 0 or a negative value both get a new
                    // id from CGameWorld.GetApp().CreateId().
                    iRoleId = CGameWorld.GetApp().CreateId();
                }

                role.m_iId = iRoleId;
                // InitContainer receives the main-role flag so the main role and other roles can
                // set up their containers differently.
                role.InitContainer(bMainRole);

                if (roleInfo.GetRoleShowData() != null && roleInfo.GetRoleShowData().showEquipTable != null)
                {
                    // Array.CopyTo copies the whole template table into m_showType starting at
                    // index 0 and throws if m_showType is shorter than the table, so the two
                    // lengths must match or the role array must be longer.
                    roleInfo.GetRoleShowData().showEquipTable.CopyTo(role.m_showType, 0);
                }

                // Registration with the entity manager happens for every created role, also when
                // bAddToManager is false, as for arena opponents and servant copies.
                CGameWorld.GetEntityManager().RegisterEntity(role);

                if (bAddToManager)
                {
                    // AddRole also replaces any role already stored under the same id and passes
                    // the new role to the current map.
                    AddRole(role);
                }
            }
            else
            {
                // Reached only if the factory returns null; the shown factory always returns an
                // object, so in practice this is a guard.
                IcLog.LogWarning(string.Format("CreateRole type {0} failed.", roleInfo.GetPlayerType()));
            }
        }
        else
        {
            IcLog.LogWarning(string.Format("role {0} not found.", iRoleType));
        }

        return role;
    }
    private IcRole CreateRole(ERoleType eRoleType, bool bMainRole, bool bServant)
    {
        IcRole role = null;
        // The flags win over the template type: bMainRole gives IcPlayer even for a monster
        // template, then bServant gives IcServant. After that the player type decides: the monster
        // range from EROLE_MON_GREEN up to but not including EROLE_MON_8, or EROLE_COLLECTION,
        // gives IcMonster, EROLE_TRAP gives IcTrap, and anything else a plain IcRole.
        if (bMainRole)
        {
            role = new IcPlayer();
        }
        else if (bServant)
        {
            role = new IcServant();
        }
        else if (eRoleType >= ERoleType.EROLE_MON_GREEN && eRoleType < ERoleType.EROLE_MON_8 || eRoleType == ERoleType.EROLE_COLLECTION)
        {
            // && binds tighter than ||, so the condition reads as (inside the monster range) or
            // (collection type).
            role = new IcMonster();
        }
        else if (eRoleType == ERoleType.EROLE_TRAP)
        {
            role = new IcTrap();
        }
        else
        {
            role = new IcRole();
        }
        return role;
    }

    public IcRole CreateRole(int iRoleType, float positionX, float positionZ, float rotationY, int iHandle)
    {
        Vector3 position = new Vector3(positionX, -10f, positionZ); // 为避免位置被碰撞检测,而降低地底下
        // Only the yaw is set; rotationY is in degrees, as Quaternion.Euler expects.
        Quaternion rotation = Quaternion.Euler(0, rotationY, 0);
        return CreateRole(iRoleType, position, rotation, iHandle);
    }

    public IcRole CreateRole(int iRoleType, Vector3 position, Quaternion rotation)
    {
        return CreateRole(iRoleType, position, rotation, 0);
    }

    public IcRole CreateRole(int iRoleType, Vector3 position, Quaternion rotation, int iHandle)
    {
        // Negative handles are refused outright with an error and null.
        if (iHandle < 0)
        {
            IcLog.LogError(string.Format("CreateRole handleId = {0} (< 0 not support).", iHandle));
            return null;
        }

        if (iHandle != 0)
        {
            // Handle 0 skips the duplicate check, so any number of roles can be created with
            // handle 0. Handle 1 counts as a duplicate whenever CGameWorld.FightRole is not null,
            // because GetRoleByHandleId answers 1 with the fight role.
            IcRole existRole = GetRoleByHandleId(iHandle);
            if (existRole != null)
            {
                IcLog.LogError(string.Format("CreateRole handle {0} duplicate.", iHandle));
                return null;
            }
        }

        // A fresh id is always generated, and the three-argument overload runs with bDeduceServant
        // false, so the role is never built as a servant here and is added to the manager.
        long iRoleId = CGameWorld.GetApp().CreateId();
        IcRole role = CreateRole(iRoleType, iRoleId, false);
        if (role != null)
        {
            // The handle is set only after AddRole has run, and the position and rotation are
            // stored as initial values on the role, not applied to a transform here.
            role.m_iHandleId = iHandle;
            role.InitAI();
            role.m_initPosition = position;
            role.m_initRotation = rotation;
        }
        return role;
    }
    public void SetRolePath(int handleId, int pathId)
    {
        // Both lookups run before either is checked, so a missing role and a missing path each
        // produce their own warning and leave the role's path unchanged.
        IcRole role = GetRoleByHandleId(handleId);
        IcNPCPath path = GetNPCPath(pathId);
        if (role == null)
        {
            IcLog.LogWarning(string.Format("role handleId = {0} not found. ", handleId));
            return;
        }
        if (path == null)
        {
            IcLog.LogWarning(string.Format("NPCPath {0} not found.", pathId));
            return;
        }
        role.SetNPCPath(path);
    }
    public ICollection<IcRole> GetRelatedRole(IcRole role)
    {
        // The role argument is ignored; every caller gets the dictionary's live Values collection,
        // not a copy, so it reflects later additions and removals.
        return m_oRole.Values;
    }

    //获取场景中角色，不包含死亡
    public List<IcRole> GetSceneRole(bool bIncludeDead = true)
    {
        // The same list instance is returned on every call and cleared at the start of the next,
        // so a caller that keeps it across another GetSceneRole call, including one made inside
        // the target queries, sees its contents replaced.
        m_sceneRoleCache.Clear();
        foreach (IcRole role in m_oRole.Values)
        {
            // Only roles that exist and are currently on a map are listed. With the default
            // bIncludeDead true, dead roles are included; passing false drops roles whose IsAlive
            // is false.
            if (role != null && role.IsExist() && role.GetMap() != null)
            {
                if (!bIncludeDead && !role.IsAlive())
                {
                    continue;
                }
                m_sceneRoleCache.Add(role);
            }
        }
        return m_sceneRoleCache;
    }

    //获取场景中NPC
    public List<IcRole> GetNpcRole()
    {
        // Reused list in the same way as GetSceneRole: cleared and refilled on every call.
        m_npcRoleCache.Clear();
        foreach (IcRole role in m_oRole.Values)
        {
            if (role.GetPlayerType() == ERoleType.EROLE_NPC
                && role.GetTypeId() != 2020)//根据策划要求，手动去掉佣兵团长（2020），不显示成NPC回复血值
            {
                m_npcRoleCache.Add(role);
            }
        }
        return m_npcRoleCache;
    }

    public void GetPlayerRole(List<IcRole> playerList)
    {
        if (playerList == null)
        {
            playerList = new List<IcRole>();
        }
        // The caller's list is cleared and refilled in place with every EROLE_PLAYER role except
        // the main role's born servant.
        playerList.Clear();

        foreach (IcRole role in m_oRole.Values)
        {
            if (role.GetPlayerType() == ERoleType.EROLE_PLAYER && role != CGameWorld.MainRole().GetBornServant()
                )
            {
                playerList.Add(role);
            }
        }
    }


    //通过角色类型Id查找角色
    public IcRole GetTypeRole(int typeId)
    {
        // Returns the first role met with this template type id, so when several roles share a
        // type only one of them is returned.
        foreach (IcRole role in m_oRole.Values)
        {
            if (role.GetTypeId() == typeId)
            {
                return role;
            }
        }
        return null;
    }

    //清除所有角色
    public void ClearAllRole()
    {
        // Only marks every role with Delete; the roles leave the dictionary and are destroyed on
        // the next Update.
        foreach (IcRole role in m_oRole.Values)
        {
            if (role != null)
            {
                role.Delete();
            }
        }
    }


    //获取范围内目标
    public List<IcRole> GetTargetsInRange(Vector3 myPos, float radius, float angle, Vector3 myForward, int maxCount, eSkillEffectType eSkillType, IcRole my)
    {
        // clear cache
        m_inRangeRoleCache.Clear();
        // Both shared caches are reset here, so the list returned by the previous target query
        // becomes empty as soon as any of the three range queries runs again.
        m_inRangeRoleCacheSorted.Clear();

        // angle
        if (angle <= 0)
        {
            // A zero or negative angle means a full circle, and anything above 360 is capped, so
            // for example angle -5 becomes 360 and a half-angle of 180 accepts every direction.
            angle = 360f;
        }
        if (angle > 360f)
        {
            angle = 360f;
        }
        // The cone is symmetric around myForward, so a target passes when its angle off forward is
        // at most half the full angle; 90 degrees gives 45 on each side.
        float halfAngle = angle * 0.5f;

        // roleList
        List<IcRole> sceneRoleList = GetSceneRole();
        // GetSceneRole runs with its default, so dead roles that still exist on a map are
        // candidates and the per-skill checks below decide whether they qualify.
        if (sceneRoleList != null && sceneRoleList.Count > 0)
        {
            for (int i = 0; i < sceneRoleList.Count; i++)
            {
                IcRole target = sceneRoleList[i];
                if (target != null && target.IsExist())
                {
                    // Cure keeps targets that can be cured by my, None keeps targets that can be
                    // attacked by my, and DoubleEdge keeps either kind; any other skill type
                    // selects no target at all.
                    if (
                        (eSkillType == eSkillEffectType.Cure && target.CanCureBy(my)) ||
                        (eSkillType == eSkillEffectType.None && target.CanAttackBy(my)) ||
                        (eSkillType == eSkillEffectType.DoubleEdge && (target.CanCureBy(my) || target.CanAttackBy(my)))
                        )
                    {
                        // A DoubleEdge skill never hits its own caster, even when my passes
                        // CanCureBy or CanAttackBy.
                        if (eSkillType == eSkillEffectType.DoubleEdge && target == my)
                        {
                            continue;
                        }

                        Vector3 targetPos = target.GetPosition();
                        Vector3 pos2target = targetPos - myPos;
                        // The height difference is dropped, so range and angle are measured on the
                        // ground plane only.
                        pos2target.y = 0;
                        float sqrDistance = pos2target.sqrMagnitude;
                        float targetRadius = target.GetBRadius();

                        // range
                        float distance2roleRim = radius * radius;
                        // Distance is measured to the target's rim, not its centre. A caster
                        // inside the target's body radius counts as distance 0. Example: radius
                        // 10, target 6 units away with body radius 1: the rim is 5 units away,
                        // squared 25, against a limit of 100, so it is in range.
                        if (targetRadius * targetRadius >= sqrDistance)
                        {
                            sqrDistance = 0;
                        }
                        else
                        {
                            // The vector to the centre is shortened by the body radius along its
                            // own direction, which leaves the vector to the nearest point of the
                            // rim on the ground plane.
                            Vector3 pos2roleRim = pos2target - (pos2target.normalized * targetRadius);
                            sqrDistance = pos2roleRim.sqrMagnitude;
                        }

                        // A squared rim distance below 1 means within one unit of the rim; such
                        // targets skip the angle test, so something touching the caster is hit
                        // even when it stands behind.
                        if (sqrDistance < 1)
                        {
                            // ture if (target is my) or (distance from my to target < epsilon)
                            if (eSkillType == eSkillEffectType.None)
                            {
                                // For attacks the sort key comes from the squared distance against
                                // the squared radius, so closer targets sort earlier in the
                                // ascending SortedList.
                                sqrDistance = CUtil.ConvertAndClamp01(sqrDistance, 0, distance2roleRim);
                                AddToRoleCacheSorted(sqrDistance, target);
                            }
                            else
                            {
                                // For Cure and DoubleEdge the key is the target's GetHpRate value,
                                // so targets with a lower value come first.
                                AddToRoleCacheSorted(target.GetHpRate(), target);
                            }
                        }
                        else
                        {
                            // Targets outside the squared radius are dropped before any angle is
                            // computed.
                            if (sqrDistance <= distance2roleRim)
                            {
                                // angle
                                float myTargetAngle = Vector3.Angle(myForward, pos2target);
                                // Vector3.Angle returns an unsigned angle between 0 and 180
                                // degrees, so left and right of forward are treated alike.
                                if (myTargetAngle <= halfAngle)
                                {
                                    if (eSkillType == eSkillEffectType.None)
                                    {
                                        sqrDistance = CUtil.ConvertAndClamp01(sqrDistance, 0, distance2roleRim);
                                        // The target's angle off forward, normalised against
                                        // half the cone angle.
                                        myTargetAngle = CUtil.ConvertAndClamp01(myTargetAngle, 0, halfAngle);
                                        // The attack key weighs distance at 80 percent and angle
                                        // at 20 percent. For example, normalised values 0.25 and
                                        // 0.5 give 0.25*0.8 + 0.5*0.2 = 0.3, which sorts before a
                                        // target with key 0.4.
                                        sqrDistance = sqrDistance * 0.80f + myTargetAngle * 0.2f;
                                        AddToRoleCacheSorted(sqrDistance, target);
                                    }
                                    else
                                    {
                                        AddToRoleCacheSorted(target.GetHpRate(), target);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        // SortedList enumerates keys in ascending order, so taking the first maxCount values keeps
        // the best-scored targets. A maxCount of 0 or less returns an empty list.
        if (m_inRangeRoleCacheSorted.Count <= maxCount)
        {
            m_inRangeRoleCache.AddRange(m_inRangeRoleCacheSorted.Values);
        }
        else
        {
            // The counter is increased before the test, so exactly maxCount roles are copied
            // before the loop breaks.
            int i = 0;
            foreach (IcRole role in m_inRangeRoleCacheSorted.Values)
            {
                ++i;
                if (i > maxCount)
                {
                    break;
                }

                m_inRangeRoleCache.Add(role);
            }
        }

        // The returned list is the shared m_inRangeRoleCache; callers must copy it before running
        // another range query.
        return m_inRangeRoleCache;
    }
    //获取范围内可以复活的目标
    public List<IcRole> GetReviveTargetsInRange(Vector3 myPos, float radius, float angle, Vector3 myForward, int maxCount, IcRole my)
    {
        // clear cache
        m_inRangeRoleCache.Clear();
        // Uses the same caches, cone rules and rim distance as GetTargetsInRange, but candidates
        // are chosen only by CanReviveBy and are always ordered by their GetHpRate value.
        m_inRangeRoleCacheSorted.Clear();

        // angle
        if (angle <= 0)
        {
            angle = 360f;
        }
        if (angle > 360f)
        {
            angle = 360f;
        }
        float halfAngle = angle * 0.5f;

        // roleList
        List<IcRole> sceneRoleList = GetSceneRole();
        if (sceneRoleList != null && sceneRoleList.Count > 0)
        {
            for (int i = 0; i < sceneRoleList.Count; i++)
            {
                IcRole target = sceneRoleList[i];
                // Unlike the other queries there is no separate IsExist check; GetSceneRole
                // already keeps only roles that exist and are on a map.
                if (target != null && target.CanReviveBy(my))
                {
                    Vector3 targetPos = target.GetPosition();
                    Vector3 pos2target = targetPos - myPos;
                    pos2target.y = 0;
                    float sqrDistance = pos2target.sqrMagnitude;
                    float targetRadius = target.GetBRadius();

                    // range
                    float distance2roleRim = radius * radius;
                    if (targetRadius * targetRadius >= sqrDistance)
                    {
                        sqrDistance = 0;
                    }
                    else
                    {
                        Vector3 pos2roleRim = pos2target - (pos2target.normalized * targetRadius);
                        sqrDistance = pos2roleRim.sqrMagnitude;
                    }

                    // Targets within one unit of the rim are taken regardless of the cone, as in
                    // GetTargetsInRange.
                    if (sqrDistance < 1)
                    {
                        // ture if (target is my) or (distance from my to target < epsilon)
                        AddToRoleCacheSorted(target.GetHpRate(), target);
                    }
                    else
                    {
                        if (sqrDistance <= distance2roleRim)
                        {
                            // angle
                            float myTargetAngle = Vector3.Angle(myForward, pos2target);
                            if (myTargetAngle <= halfAngle)
                            {
                                AddToRoleCacheSorted(target.GetHpRate(), target);
                            }
                        }
                    }
                }
            }
        }

        if (m_inRangeRoleCacheSorted.Count <= maxCount)
        {
            m_inRangeRoleCache.AddRange(m_inRangeRoleCacheSorted.Values);
        }
        else
        {
            int i = 0;
            foreach (IcRole role in m_inRangeRoleCacheSorted.Values)
            {
                ++i;
                if (i > maxCount)
                {
                    break;
                }

                m_inRangeRoleCache.Add(role);
            }
        }

        return m_inRangeRoleCache;
    }
    //获取一定宽，长范围内目标
    public List<IcRole> GetTargetsInRectRange(Vector3 myPos, float length, float width, Vector3 forward, int maxCount, eSkillEffectType eSkillType, IcRole my)
    {
        // Without a caster there is nothing to test CanAttackBy or CanCureBy against, so null is
        // returned and the shared caches are left as they were.
        if (my == null)
        {
            return null;
        }

        //clear cache
        m_inRangeRoleCache.Clear();
        m_inRangeRoleCacheSorted.Clear();

        // DebugDraw
        if (CGameWorld.GetDebugGizmos().m_drawSkill)
        {
            // The debug outline runs from width to the left of myPos to width to the right, and
            // length ahead, so the rectangle is 2*width wide; width is the half-width on each side
            // of forward.
            Vector3 left = Quaternion.Euler(0, -90, 0) * forward;
            Vector3 lt = myPos + left * width;
            Vector3 rt = lt + forward * length;
            Vector3 rb = rt - left * 2 * width;
            Vector3 lb = lt - left * 2 * width;

            List<Vector3> points = new List<Vector3>();
            points.Add(lt);
            points.Add(rt);
            points.Add(rb);
            points.Add(lb);
            IcDebugGizmos.DrawLines(points, IcColorDB.purple, 1);
        }

        // roleList
        List<IcRole> sceneRoleList = GetSceneRole();
        if (sceneRoleList != null && sceneRoleList.Count > 0)
        {
            for (int i = 0; i < sceneRoleList.Count; i++)
            {
                IcRole target = sceneRoleList[i];
                if (target != null && target.IsExist())
                {
                    if (
                        (eSkillType == eSkillEffectType.Cure && target.CanCureBy(my)) ||
                        (eSkillType == eSkillEffectType.None && target.CanAttackBy(my)) ||
                        (eSkillType == eSkillEffectType.DoubleEdge && (target.CanCureBy(my) || target.CanAttackBy(my)))
                        )
                    {
                        if (eSkillType == eSkillEffectType.DoubleEdge && target == my)
                        {
                            continue;
                        }

                        // The same skill-type filter and self exclusion as in GetTargetsInRange
                        // decide which roles reach this geometric test.
                        Vector3 targetPos = target.GetPosition();
                        Vector3 pos2Target = targetPos - myPos;
                        pos2Target.y = 0;
                        float targetRadius = target.GetBRadius();
                        // Both limits grow by the target's body radius, so a target counts when
                        // its body overlaps the rectangle and not only its centre.
                        float factualWidth = targetRadius + width;
                        float factualLength = targetRadius + length;

                        // For a forward vector of unit length, the cross product's magnitude is
                        // the sideways distance from the centre line and the dot product is the
                        // distance ahead; a longer forward vector scales both.
                        Vector3 cross = Vector3.Cross(forward, pos2Target);
                        float dot = Vector3.Dot(forward, pos2Target);
                        // dot > 0 keeps only targets in front of myPos, so Mathf.Abs(dot) is
                        // simply dot here. Example: width 2, length 10, body radius 1: a target
                        // 2.5 sideways and 8 ahead passes, since 2.5 < 3 and 0 < 8 < 11.
                        bool isInRect = (cross.sqrMagnitude < factualWidth * factualWidth && dot > 0 && Mathf.Abs(dot) < factualLength);

                        if (isInRect)
                        {
                            if (eSkillType == eSkillEffectType.None)
                            {
                                // Attack targets are ordered by squared centre distance against
                                // the squared diagonal width²+length², so closer targets sort
                                // first; the score uses the half-width, not the full width.
                                float sqrDistance = CUtil.ConvertAndClamp01(pos2Target.sqrMagnitude, 0, width * width + length * length);
                                AddToRoleCacheSorted(sqrDistance, target);
                            }
                            else
                            {
                                AddToRoleCacheSorted(target.GetHpRate(), target);
                            }
                        }
                    }
                }
            }
        }

        if (m_inRangeRoleCacheSorted.Count <= maxCount)
        {
            m_inRangeRoleCache.AddRange(m_inRangeRoleCacheSorted.Values);
        }
        else
        {
            int i = 0;
            foreach (IcRole role in m_inRangeRoleCacheSorted.Values)
            {
                ++i;
                if (i > maxCount)
                {
                    break;
                }

                m_inRangeRoleCache.Add(role);
            }
        }

        return m_inRangeRoleCache;
    }
    /// <summary>
    /// Null roles are never stored, so every value in m_inRangeRoleCacheSorted is a real role.
    /// </summary>
    private void AddToRoleCacheSorted(float priority, IcRole role)
    {
        if (role == null)
        {
            return;
        }

        // SortedList keys must be unique, so an equal key is nudged by a random amount of up to
        // ±0.01 until it is free. Ties, such as two targets with the same HP rate, therefore end
        // up in random order.
        int i = 0;
        while (m_inRangeRoleCacheSorted.ContainsKey(priority))
        {
            priority += Random.Range(-0.01f, 0.01f);
            i++;
            if (i > 10)
            {
                break;
            }
        }
        // Only a key that became unique within ten nudges is added; when the loop stops at the
        // eleventh nudge the role is left out of the result.
        if (i <= 10)
        {
            m_inRangeRoleCacheSorted.Add(priority, role);
        }
    }
    public IcRole GetEnemyBoundsContainsPoint(IcRole my, Vector3 position)
    {
        // Scans all managed roles, not only scene roles, and returns the first attackable one
        // whose bounds contain the point in full 3D, including height.
        foreach (IcRole role in m_oRole.Values)
        {
            if (role != null && role.CanAttackBy(my))
            {
                Bounds bounds = role.GetBounds();
                if (bounds.Contains(position))
                {
                    return role;
                }
            }
        }
        return null;
    }
    public IcRole GetEnemyBoundsContainsPoint_ExtendY(IcRole my, Vector3 position, List<long> excludeRole, bool doubleEdge = false)
    {
        foreach (IcRole role in m_oRole.Values)
        {
            if (role != null)
            {
                if (excludeRole != null && excludeRole.Count > 0)
                {
                    if (excludeRole.Contains(role.GetId()))
                    {
                        continue;
                    }
                }

                // && binds before ||: with doubleEdge any role other than my qualifies, and
                // without it only roles that my can attack; roles listed in excludeRole are
                // skipped first.
                if (doubleEdge && role != my || role.CanAttackBy(my))
                {
                    Bounds bounds = role.GetBounds();
                    // Bounds.Expand with a Vector3 grows the size by that amount, so the box
                    // becomes 10 units taller, 5 above and 5 below, while x and z stay unchanged.
                    bounds.Expand(s_RoleTouchingExpandAmount);
                    if (bounds.Contains(position))
                    {
                        return role;
                    }
                }
            }
        }
        return null;
    }
    public IcRole GetEnemyBoundsIntersectsEffectBounds_ExtendY(IcRole my, Vector3 position, float size, List<long> excludeRole, bool doubleEdge = false)
    {
        foreach (IcRole role in m_oRole.Values)
        {
            if (role != null)
            {
                if (excludeRole != null && excludeRole.Count > 0)
                {
                    if (excludeRole.Contains(role.GetId()))
                    {
                        continue;
                    }
                }
                if (doubleEdge && role != my || role.CanAttackBy(my))
                {
                    Bounds bounds = role.GetBounds();
                    bounds.Expand(s_RoleTouchingExpandAmount);

                    // The effect is modelled as a cube of edge size centred on position, and the
                    // first qualifying role whose expanded bounds intersect it is returned.
                    Vector3 v3Size = Vector3.one;
                    v3Size *= size;
                    Bounds effectBounds = new Bounds(position, v3Size);
                    if (bounds.Intersects(effectBounds))
                    {
                        return role;
                    }
                }
            }
        }
        return null;
    }
    private IcRole GetRoleOwnPoint(Vector3 position)
    {
        foreach (IcRole role in m_oRole.Values)
        {
            if (role != null)
            {
                Vector3 targetPos = role.GetPosition();
                // The point belongs to a role when it lies strictly within one unit of the role's
                // position on both x and z; height is ignored and the first such role wins.
                if (position.x > (targetPos.x - 1.0f) && position.x < (targetPos.x + 1.0f) && position.z > (targetPos.z - 1.0f) && position.z < (targetPos.z + 1.0f))
                {
                    return role;
                }
            }
        }

        return null;
    }

    // 角色管理器-结束--------------------------------------------------------------

    // 角色模板-开始--------------------------------------------------------------

    // 通过角色类型Id向角色模板表中添加角色
    public bool AppendCreatureTP(IcRoleInfo role)
    {
        // A null template is refused; any other template is stored, and the method then returns
        // true.
        if (role == null)
        {
            return false;
        }

        // A repeated type id only logs a warning; the later row overwrites the earlier template in
        // m_oCreatureTP.
        if (m_oCreatureTP.ContainsKey(role.GetTypeId()))
        {
            IcLog.LogWarning(string.Format("role duplicate {0}", role.GetTypeId()));
        }

        m_oCreatureTP[role.GetTypeId()] = role;

        if (role.GetPlayerType() == ERoleType.EROLE_SERVANT)
        {
            // Servant templates are also kept in m_oServantTP in load order, which GetAllServantTP
            // and GetNeedZhaoMuServant read.
            m_oServantTP.Add(role);
        }

        return true;
    }
    // 通过角色模板表中查找角色
    public IcRoleInfo FindCreatureTP(int iTypeId)
    {
        IcRoleInfo roleInfo = null;
        // Returns null for an unknown type id, and every CreateRole path depends on this lookup.
        m_oCreatureTP.TryGetValue(iTypeId, out roleInfo);
        return roleInfo;
    }
    // 游魂角色类型
    public List<IcRoleInfo> GetAllServantTP()
    {
        return m_oServantTP;
    }
    // 需要招募的游魂
    public List<IcRoleInfo> GetNeedZhaoMuServant()
    {
        // Builds a new list on each call of the servant templates for which the main role has no
        // servant of that type id yet.
        IcPlayer mainPlayer = CGameWorld.MainRole();
        List<IcRoleInfo> oInfos = new List<IcRoleInfo>();
        for (int i = 0; i < m_oServantTP.Count; i++)
        {
            if (mainPlayer.FindServantByTypeId(m_oServantTP[i].GetTypeId()) == null)
            {
                oInfos.Add(m_oServantTP[i]);
            }
        }
        return oInfos;
    }
    public int GetLevelExe(int iLevel)
    {
        // g_iLevelExe holds level n at index n-1, so levels 1 to 90 are valid; for example level 5
        // reads index 4. Level 0, level 91 and above give 0.
        if (iLevel < 1 || iLevel >= 91)
        {
            return 0;
        }
        return g_iLevelExe[iLevel - 1];
    }

    public int GetPaoDianExe(int iLevel)
    {
        // This table is indexed directly by iLevel, so iLevel 5 reads the row whose level column
        // was 6; values from 0 to 89 are accepted and anything else gives 0.
        if (iLevel < 0 || iLevel >= 90)
        {
            return 0;
        }
        return g_iPaoDianExe[iLevel];
    }

    public int GetFavorExe(int iLevel)
    {
        // Indexed directly by iLevel like the cannon table, with the same range of 0 to 89 and 0
        // returned outside it.
        if (iLevel < 0 || iLevel >= 90)
        {
            return 0;
        }
        return g_iFavorExe[iLevel];
    }
    // 难度数值表
    public IcRoleInfo GetMonLvl(int monDifficultyLvl, int iLvl)
    {
        // A difficulty outside 0 to 8 has no table and gives null.
        if (monDifficultyLvl < 0 || monDifficultyLvl >= 9)
        {
            return null;
        }

        // An out-of-range level is not rejected but replaced by 100, so both -3 and 150 read the
        // level-100 entry. A slot that no row filled is still null.
        if (iLvl < 0 || iLvl >= 101)
        {
            iLvl = 100;
        }
        return m_oMonLvlCre[monDifficultyLvl, iLvl];
    }

    // 角色动作信息
    public IcRoleModel GetRoleModel(int modelId)
    {
        IcRoleModel roleModel = null;
        m_oRoleModel.TryGetValue(modelId, out roleModel);
        return roleModel;
    }

    public IcRoleModel GetRoleModel(string modelName)
    {
        IcRoleModel roleModel = null;

        // Looks up the first model whose modelName is exactly equal, by scanning all models; null
        // when none matches.
        foreach (IcRoleModel model in m_oRoleModel.Values)
        {
            if (model != null && model.modelName == modelName)
            {
                roleModel = model;
                break;
            }
        }

        return roleModel;
    }

    // 原身形象信息
    public IcRoleShowData GetRoleShow(int roleId)
    {
        IcRoleShowData showData = null;
        m_oRoleShow.TryGetValue(roleId, out showData);
        return showData;
    }

    private IcRuntimeAnimatorControllerInfo GetRuntimeAnimatorControllerInfo(string assetPath)
    {
        IcRuntimeAnimatorControllerInfo roleAnimatorInfo = null;

        // Results are cached per asset path. On a cache miss the path is resolved through
        // m_animatorInfo, which InitAll sets to null after post-processing, so after
        // initialisation only paths cached earlier can be found.
        if (!m_runtimeAnimatorControllerInfo.TryGetValue(assetPath, out roleAnimatorInfo))
        {
            if (m_animatorInfo != null)
            {
                IcAnimatorModelInfo modelInfo = m_animatorInfo.GetAnimatorModelInfo(assetPath);
                if (modelInfo != null)
                {
                    roleAnimatorInfo = modelInfo.GetRuntimeAnimatorControllerInfo();
                    if (roleAnimatorInfo != null)
                    {
                        // Only successful lookups are cached, so a missing path is looked up again
                        // on every call.
                        m_runtimeAnimatorControllerInfo.Add(assetPath, roleAnimatorInfo);
                    }
                }
            }
        }

        return roleAnimatorInfo;
    }
    // 角色模板-结束--------------------------------------------------------------
    //---预初始化--百分比30 -完成。以后每个模块都需要占比
    public bool InitAll()
    {
        //加载经验表(1%)
        if (!InitLevelExe())
        {
            // Every loader below follows the same pattern: a false result is logged and InitAll
            // returns false at once, leaving the tables loaded before it in place and the rest
            // empty.
            IcLog.LogError("LevelExe init error.");
            return false;
        }
        if (!LoadAllJunXian())
        {
            IcLog.LogError("JunXian init error.");
            return false;
        }
        if (!InitNPCPath())
        {
            IcLog.LogError("NPCPath init error.");
            return false;
        }
        //场景行为模型初始化（1%）
        if (!InitAnimatorInfo())
        {
            // InitAnimatorInfo must succeed before InitRoleModel and LoadAnimatorController,
            // because both read m_animatorInfo.
            IcLog.LogError("AnimatorInfo init error.");
            return false;
        }

        //初始化剪影骨骼数据（1%）
        if (!InitRoleModel())
        {
            // Role models must be loaded before the transition, timer event and other-parameter
            // tables and before InitRoleShow, since all of them look models up by id.
            IcLog.LogError("RoleModel init error.");
            return false;
        }
        //坐骑动画控制器（1%）
        if (!LoadAnimatorController())
        {
            // Ride controllers are resolved through GetRuntimeAnimatorControllerInfo while
            // m_animatorInfo is still set, which fills its path cache.
            IcLog.LogError("Ride AnimatorController init error.");
            return false;
        }
        //初始化剪影骄骨骼数据-关于transition（2%）
        if (!InitAnimatorTransitionToDefault())
        {
            IcLog.LogError("AnimatorTransition init error.");
            return false;
        }
        //初始化剪影骄骨骼数据-关于timerEvent（3%）
        if (!InitAnimatorTimerEvent())
        {
            IcLog.LogError("AnimatorTimerEvent init error.");
            return false;
        }
        //初始化剪影骄骨骼数据-关于move（2%）
        //移动速度，播放方式
        if (!InitAnimatorOtherParameter())
        {
            IcLog.LogError("AnimatorMoveDistance init error.");
            return false;
        }
        //初始化剪影骄骨骼数据（3%）
        //对动画数据postProcess一下。主要是对数据分段。
        if (!PostProcessRoleModel())
        {
            IcLog.LogError("PostProcessRoleModel error.");
            return false;
        }

        // The parsed animator info is released here; from now on GetRuntimeAnimatorControllerInfo
        // serves only the cached paths.
        m_animatorInfo = null;
        //初始化name  bShowHp;bShowtitle;bShowshadow;1.5%
        if (!InitRoleShow())
        {
            // Role shows refer to role models by id, so this has to follow InitRoleModel.
            IcLog.LogError("RoleShow init error.");
            return false;
        }

        //加载NPC。1%
        if (!InitAllTaskNpc())
        {
            IcLog.LogError("TaskNpc init error.");
            return false;
        }

        //初始化角色属性模板（3%+）
        for (int i = 1; i < 4; i++)
        {
            // Loads the level-up attribute tables for metier 1, 2 and 3 into g_LevelAttr[0] to
            // g_LevelAttr[2].
            if (!InitLevelUpAward(i))
            {
                IcLog.LogError("LevelUp init error.");
                return false;
            }
        }

        //读取怪物特性信息（2%）
        if (!LoadMonLvlInfo())
        {
            IcLog.LogError("LoadMonLvlInfo error.");
            return false;
        }
        //加载所有角色（40%）
        if (!InitCreatureTP())
        {
            // Creature templates must exist before InitRoleEffect and InitZhaoJiang, which look
            // them up by type id and fail on a missing one.
            IcLog.LogError("Role init error.");
            return false;
        }
        //初始化角色特效挂点（1%）
        if (!InitRoleEffect())
        {
            IcLog.LogError("InitRoleEffect error.");
            return false;
        }
        // 加载升品经验（3% ）
        if (!LoadRoleQuality())
        {
            IcLog.LogError("LoadRoleQuality error");
            return false;
        }

        // 加载分解经验（3%）
        if (!LoadRoleDecompose())
        {
            IcLog.LogError("LoadRoleDecompose error");
            return false;
        }

        // 加载战力（1%）
        if (!LoadZhanLi())
        {
            IcLog.LogError("LoadZhanLi error");
            return false;
        }
        // 招将
        if (!InitZhaoJiang())
        {
            // Recruitment rows need both the creature templates and the item manager, since each
            // row's item id is checked with CGameWorld.GetItemManager().Search.
            IcLog.LogError("Init ZhaoJiang error");
            return false;
        }
        //名称配置表（1%）
        if (!InitPlayerName())
        {
            IcLog.LogError("Init PlayerName error");
            return false;
        }

        // 教程死亡对话（1%）
        if (!InitNpcDialog())
        {
            IcLog.LogError("Init NpcDialog error");
            return false;
        }

        // 按钮引导系统
        if (!InitAllGradeGuild())
        {
            IcLog.LogError("Init GradeGuide error");
            return false;
        }
        if (!InitAllButtonGuide())
        {
            IcLog.LogError("Init ButtonGuide error");
            return false;
        }
        // 精英副本（2%）
        if (!InitMiJing())
        {
            IcLog.LogError("Init InitMiJing error");
            return false;
        }

        // True only when every loader above has succeeded.
        return true;
    }
    // 加载角色升级经验表
    private bool InitLevelExe()
    {
        // 获取文件
        string filePath = "otherdata/attrres/playlevelup";
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile(filePath);
        if (file == null)
        {
            return false;
        }

        // Every CSV loader here follows the same layout: skip to the marker keyword, read the row
        // count and move to the next line, then read each row's fields in column order and call
        // NextLine at the end of the row.
        if (!file.SkipToKeyWord("dalratro"))
        {
            return false;
        }

        //经验表总数
        int iCount = 0;
        if (!file.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        // At least 91 rows must be declared; only the first 91 are read and any extra rows are
        // ignored.
        if (iCount < 91)
        {
            return false;
        }

        // Each row holds level, level-up experience, favor experience and cannon experience, in
        // that order; the favor value is read before the cannon value.
        int i = 0;
        for (i = 0; i < 91; i++)
        {
            int value = 0;
            int level = 0;

            //等级
            if (!file.TextGetInt(out level))
            {
                return false;
            }
            // Rows must be in order starting at level 1, so row i must carry level i+1; a gap or a
            // swapped row fails the whole load.
            if (level != i + 1)
            {
                return false;
            }

            //升级经验
            if (!file.TextGetInt(out value))
            {
                return false;
            }
            if (value < 1)
            {
                IcLog.LogWarning(string.Format("LevelExe error, level={0}, num={1}", level, value));
                return false;
            }
            // Every experience value must be at least 1, and row i is stored at index i, which is
            // why GetLevelExe subtracts one from the level.
            g_iLevelExe[i] = value;

            //好感度升级
            if (!file.TextGetInt(out value))
            {
                return false;
            }
            if (value < 1)
            {
                IcLog.LogWarning(string.Format("FavorExe error, level={0}, num={1}", level, value));
                return false;
            }
            g_iFavorExe[i] = value;

            //炮弹升级
            if (!file.TextGetInt(out value, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (value < 1)
            {
                IcLog.LogWarning(string.Format("PaoDianExe error, level={0}, num={1}", level, value));
                return false;
            }
            g_iPaoDianExe[i] = value;

            file.NextLine();
        }

        return i == 91;
    }

    // 加载角色升星经验表
    private bool InitLevelUpAward(int iMetier)
    {
        // Only metier 1 to 3 have files, named by the number, such as RoleUp_2.
        if (iMetier <= 0 || iMetier >= 4)
        {
            return false;
        }
        string filePath = string.Format("otherdata/attrres/RoleUp_{0}", iMetier);
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile(filePath);
        if (file == null)
        {
            return false;
        }

        if (!file.SkipToKeyWord("dalratro"))
        {
            return false;
        }

        int count = 0;
        if (!file.TextGetInt(out count, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        // At least 90 rows are required and only the first 90 are read, each with a level followed
        // by 7 attribute values.
        if (count < 90)
        {
            return false;
        }

        int value = 0;
        int level = 0;
        // needValue[level-1] holds the 7 values of that level, so
        // g_LevelAttr[metier-1][level-1][j] reads attribute j.
        int[][] needValue = new int[90][];
        for (int i = 0; i < 90; ++i)
        {
            int[] needNum = new int[7];
            //等级
            if (!file.TextGetInt(out level))
            {
                return false;
            }
            if (level != i + 1 || level > 90)
            {
                return false;
            }

            for (int j = 0; j < 7; ++j)
            {
                //属性值
                if (!file.TextGetInt(out value))
                {
                    return false;
                }
                needNum[j] = value;
            }
            // Because level must equal i+1, this fills the array in row order, one entry per level
            // from 1 to 90.
            needValue[level - 1] = needNum;

            file.NextLine();
        }

        // The table is published only after all 90 rows have been read, so a failed load leaves
        // the previous entry for this metier untouched.
        g_LevelAttr[iMetier - 1] = needValue;

        return true;
    }
    // 加载角色表
    private bool InitCreatureTP()
    {
        // 获取文件
        string filePath = "otherdata/attrres/roleinfo";
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile(filePath);
        if (file == null)
        {
            return false;
        }

        if (!file.SkipToKeyWord("dalratro"))
        {
            return false;
        }

        //角色表总数
        int iCount = 0;
        if (!file.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        //读取数据
        int i = 0;
        // The header count is trusted; the loop reads exactly that many rows and stops at the
        // first row that fails to load or to be appended.
        for (i = 0; i < iCount; i++)
        {
            IcRoleInfo role = new IcRoleInfo();
            // role.Load reads the row's fields from the file, and AppendCreatureTP refuses only a
            // null template, so in practice a parse failure is what ends the load here.
            if (!role.Load(file) ||
                !AppendCreatureTP(role))
            {
                IcLog.LogWarning(string.Format("InitRole error, typeId={0}", role.GetTypeId()));
                return false;
            }

            // Monsters, traps and path NPCs whose monlvl index is within 0 to 8 get
            // SetMonAttrByLvl with their own level attribute; other templates keep the values from
            // the row.
            if (role.IsMonster(true) || role.IsTrap() || role.IsPathNpc())
            {
                //额外添加角色属性
                if (role.GetMonlvlIndex() >= 0 && role.GetMonlvlIndex() < 9)
                {
                    role.SetMonAttrByLvl(role.GetAttr((int)RoleAttr.ATTR_Lvl));
                }
            }

            file.NextLine();
        }

        return i == iCount;
    }
    // 加载角色特效表
    private bool InitRoleEffect()
    {
        // 获取文件
        string filePath = "otherdata/attrres/role_effect";
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile(filePath);
        if (file == null)
        {
            return false;
        }

        if (!file.SkipToKeyWord("dalratro"))
        {
            return false;
        }

        // 角色表总数
        int iCount = 0;
        if (!file.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        // 读取数据
        int typeId = 0;
        string tmpSzBuff = null;
        int i = 0;
        // Each row names an existing template by type id; an unknown id fails the whole load.
        for (i = 0; i < iCount; i++)
        {
            // typeId
            if (!file.TextGetInt(out typeId))
            {
                return false;
            }
            IcRoleInfo role = FindCreatureTP(typeId);
            if (role == null)
            {
                IcLog.LogWarning(string.Format("InitRoleEffect error, roleTypeId={0} not found", typeId));
                return false;
            }

            stRoleEffectData data = new stRoleEffectData();
            // The effect data object is attached to the template before its fields are read from
            // the rest of the row.
            role.SetStaticEffectData(data);

            // buff
            if (!file.TextGetString(out tmpSzBuff))
            {
                // The buff column is read into tmpSzBuff and then overwritten by the node column,
                // so its value is not used.
                return false;
            }

            if (!file.TextGetInt(out data.deathEffectId))
            {
                return false;
            }

            // node
            if (!file.TextGetString(out tmpSzBuff))
            {
                return false;
            }
            // Enum.Parse throws ArgumentException for a node name that is not an eActorNode
            // member; the exception is not caught here or in InitAll.
            data.actorNode = (eActorNode)System.Enum.Parse(typeof(eActorNode), tmpSzBuff);

            // follow
            int iFollowValue = 0; // 是否需跟随
            if (!file.TextGetInt(out iFollowValue))
            {
                return false;
            }
            // Any non-zero follow value sets bFollow; 0 leaves it at its default.
            if (iFollowValue != 0)
            {
                data.bFollow = true;
            }

            file.NextLine();
        }

        return (i == iCount);
    }
    // 角色表-伪随机表
    private bool LoadMonLvlInfo()
    {
        // Nine files, monlvl_0 to monlvl_8, fill the nine difficulty rows of m_oMonLvlCre.
        for (int i = 0; i < 9; ++i)
        {
            string filePath = string.Format("otherdata/attrres/monlvl_{0}", i);
            IcCSVFile file = CGameWorld.GetResources().GetCSVFile(filePath);
            if (file == null)
            {
                return false;
            }

            if (!file.SkipToKeyWord("dalratro"))
            {
                return false;
            }

            int count = 0;
            if (!file.TextGetInt(out count, IcCSVFile.NEXTLINE))
            {
                return false;
            }
            // Each file must declare exactly 100 rows; with 101 level slots this leaves at least
            // one slot per difficulty null.
            if (count != 100)
            {
                IcLog.LogError(string.Format("LoadMonLvlInfo error, monDifficultyLvl={0}, count != {1}", i, 100));
                return false;
            }

            for (int j = 0; j < count; ++j)
            {
                IcRoleInfo role = new IcRoleInfo();
                if (!role.LoadMonLvlInfo(file))
                {
                    IcLog.LogError(string.Format("LoadMonLvlInfo error, monDifficultyLvl={0}, typeId={1}", i, role.GetTypeId()));
                    return false;
                }
                int lvl = role.GetAttr((int)RoleAttr.ATTR_Lvl);
                // A row's level must lie between 0 and 100, the second dimension of m_oMonLvlCre.
                if (lvl < 0 || lvl >= 101)
                {
                    IcLog.LogError(string.Format("LoadMonLvlInfo error, lvl out of range, monDifficultyLvl={0}, typeId={1}", i, role.GetTypeId()));
                    return false;
                }
                // Two rows with the same level in one file fail the load instead of overwriting
                // each other.
                if (m_oMonLvlCre[i, lvl] != null)
                {
                    IcLog.LogError(string.Format("LoadMonLvlInfo error, data duplicate, monDifficultyLvl={0}, typeId={1}, lvl={2}", i, role.GetTypeId(), lvl));
                    return false;
                }
                // Entries are indexed by difficulty and by the level read from the row, not by row
                // position, so the rows may come in any order.
                m_oMonLvlCre[i, lvl] = role;
                file.NextLine();
            }
        }

        return true;
    }

    // 初始化角色模型
    private bool InitRoleModel()
    {
        // 加载模型
        string filePath = "otherdata/attrres/role/model";
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile(filePath);
        if (file == null)
        {
            return false;
        }

        if (!file.SkipToKeyWord("dalratro"))
        {
            return false;
        }

        // 角色表总数
        int iCount = 0;
        if (!file.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        // 读取数据
        int iTmpValue = 0;
        string strText = null;
        int i = 0;
        // Each row holds model id, icon, model name and asset path, in that order.
        for (i = 0; i < iCount; i++)
        {
            IcRoleModel m_tmpModel = new IcRoleModel();

            // modelId
            if (!file.TextGetInt(out iTmpValue))
            {
                return false;
            }
            m_tmpModel.id = iTmpValue;

            // icon
            if (!file.TextGetString(out strText))
            {
                return false;
            }
            m_tmpModel.icon = strText;

            // modelName
            if (!file.TextGetString(out strText))
            {
                return false;
            }
            m_tmpModel.modelName = strText;

            // path
            if (!file.TextGetString(out strText))
            {
                return false;
            }
            m_tmpModel.path = strText;

            // Duplicate model ids fail the load.
            if (GetRoleModel(m_tmpModel.id) != null)
            {
                IcLog.LogWarning(string.Format("RoleModel duplicate, model = {0}-{1}", m_tmpModel.id, m_tmpModel.modelName));
                return false;
            }
            // The model is stored before m_animatorInfo is checked, so a failure just below still
            // leaves this one model in the table.
            m_oRoleModel.Add(m_tmpModel.id, m_tmpModel);

            // InitAnimatorInfo must have run first; without animator info the load fails on the
            // first row.
            if (m_animatorInfo == null)
            {
                return false;
            }

            // Animator data is matched by model name, and a model without a match is kept without
            // it.
            IcAnimatorModelInfo modelInfo = m_animatorInfo.GetAnimatorModelInfo(m_tmpModel.modelName);
            // 服务端比客户端需要更多的模型
            if (modelInfo != null)
            {
                m_tmpModel.SetAnimatorModelInfo(modelInfo);
            }
            file.NextLine();
        }

        return (i == iCount);
    }

    private bool InitAnimatorTimerEvent()
    {
        string filePath = "otherdata/attrres/animator/timerEvent";
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile(filePath);
        if (file == null)
        {
            return false;
        }

        if (!file.SkipToKeyWord("dalratro"))
        {
            return false;
        }

        // 事件总数
        int iCount = 0;
        if (!file.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        // Rows whose model id is unknown are skipped with a warning, so this file may list models
        // that are not loaded; the other errors below fail the load.
        for (int i = 0; i < iCount; i++)
        {
            int modelId = 0;
            if (!file.TextGetInt(out modelId))
            {
                return false;
            }

            IcRoleModel model = GetRoleModel(modelId);
            // NextLine is called before continue so the rest of the skipped row is not read as the
            // next row.
            if (model == null)
            {
                IcLog.LogWarning(string.Format("InitAnimatorTimerEvent warning, model {0} not found.", modelId));
                file.NextLine();
                continue;
            }

            string stateName = null;
            if (!file.TextGetString(out stateName))
            {
                return false;
            }
            if (string.IsNullOrEmpty(stateName))
            {
                return false;
            }

            string eventType = null;
            if (!file.TextGetString(out eventType))
            {
                return false;
            }
            if (string.IsNullOrEmpty(eventType))
            {
                return false;
            }

            float normalizedTime = 0;
            if (!file.TextGetFloat(out normalizedTime))
            {
                return false;
            }
            // normalizedTime is a fraction of the state's length and must lie between 0 and 1;
            // values outside that range fail the load.
            if (normalizedTime < 0 || normalizedTime > 1)
            {
                IcLog.LogWarning(string.Format("InitAnimatorTimerEvent warning, normalizedTime {0} out of range.", normalizedTime));
                return false;
            }

            string stringPara = null;
            float floatPara = 0;
            int intPara = 0;

            if (!file.TextGetString(out stringPara))
            {
                return false;
            }
            if (!file.TextGetFloat(out floatPara))
            {
                return false;
            }
            if (!file.TextGetInt(out intPara))
            {
                return false;
            }

            IcAnimatorTimerEvent animatorTimerEvent = new IcAnimatorTimerEvent();
            animatorTimerEvent.stateName = stateName;
            animatorTimerEvent.eventType = eventType;
            animatorTimerEvent.normalizedTime = normalizedTime;
            animatorTimerEvent.stringParamter = stringPara;
            animatorTimerEvent.floatParameter = floatPara;
            animatorTimerEvent.intParameter = intPara;

            // The state enum value is derived from the hash of the state name through
            // Animator.StringToHash and IcAnimatorState.GetState, so the name must match what
            // GetState knows.
            int stateNameHash = Animator.StringToHash(animatorTimerEvent.stateName);
            animatorTimerEvent.state = (eAnimatorState)IcAnimatorState.GetState(stateNameHash);

            model.AddAnimatorTimerEvent(animatorTimerEvent);
            file.NextLine();
        }

        return true;
    }

    // 加载军衔信息
    private bool LoadAllJunXian()
    {
        // 获取文件
        string filePath = "otherdata/attrres/junxian";
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile(filePath);
        if (file == null)
        {
            return false;
        }

        if (!file.SkipToKeyWord("dalratro"))
        {
            return false;
        }
        //军衔总数
        int iCount = 0;
        if (!file.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        // Exactly 17 ranks are expected, matching the length of m_pAllJunXian.
        if (iCount != 17)
        {
            return false;
        }
        int num = 0;
        for (int i = 0; i < iCount; i++)
        {
            stJunXianInfo junxian = new stJunXianInfo();
            int level = 0;
            //id
            if (!file.TextGetInt(out level))
            {
                return false;
            }
            // Rank ids must run from 0 to 16 in row order, because each rank is stored at its own
            // id.
            if (level != i)
            {
                return false;
            }
            // The slot for this id must still be empty, so a second run on the same manager fails
            // at rank 0.
            if (FindJunXian(level) != null)
            {
                return false;
            }
            junxian.iId = level;

            //需要声望
            if (!file.TextGetInt(out level))
            {
                return false;
            }
            junxian.iNeedShengWang = level;

            string szName = string.Empty;
            //名字信息
            if (!file.TextGetString(out szName))
            {
                return false;
            }
            junxian.strName = szName;
            //通过军衔Id获得技能Id
            if (!file.TextGetInt(out level))
            {
                return false;
            }
            junxian.iSkillId = level;
            // m_pJunXianSkill collects up to four skill ids, adding one only when it differs from
            // the last one added. For example, skill columns 0, 7, 7, 9 give 7 then 9; ranks whose
            // skill is 0 or less add nothing.
            if (level > 0 && num < 4)
            {
                //添加到军衔技能表
                if (num == 0 || m_pJunXianSkill[num - 1] != level)
                {
                    m_pJunXianSkill[num] = level;
                    ++num;
                }
            }
            //军衔0的军衔信息
            if (!file.TextGetString(out szName))
            {
                return false;
            }
            junxian.strInfo = szName;

            //添加到军衔总数组中
            m_pAllJunXian[junxian.iId] = junxian;

            file.NextLine();
        }
        return true;
    }
    //获取军衔技能数组
    public List<int> GetJunXianSkillById(int iJunXianid)
    {
        List<int> id = new List<int>();
        // Rank ids below 1 unlock nothing and get an empty list.
        if (iJunXianid < 1)
        {
            return id;
        }
        stJunXianInfo junxian = null;
        for (int i = 0; i < 17; i++)
        {
            junxian = m_pAllJunXian[i];
            // Ranks are walked from 0 upwards. Each distinct skill of a rank up to iJunXianid is
            // collected once, ranks without a skill are passed over, and the walk stops at the
            // first rank with a skill beyond iJunXianid.
            if (junxian != null && junxian.iSkillId > 0)
            {
                if (junxian.iId <= iJunXianid)
                {
                    if (!id.Contains(junxian.iSkillId))
                    {
                        id.Add(junxian.iSkillId);
                    }
                }
                else
                {
                    break;
                }
            }
        }
        return id;
    }
    //通过Id获得军衔信息
    public stJunXianInfo FindJunXian(int id)
    {
        // Ids outside 0 to 16 give null, and an in-range id whose slot was never loaded also gives
        // null.
        if (id < 0 || id >= 17)
        {
            return null;
        }
        return m_pAllJunXian[id];
    }
    //通过技能Id获得军衔信息
    public stJunXianInfo FindSkillOpenJunXian(int iSkillId)
    {
        stJunXianInfo pInfo = null;
        // Returns the lowest rank whose skill id equals iSkillId, or null when no rank grants that
        // skill.
        for (int i = 0; i < 17; i++)
        {
            pInfo = m_pAllJunXian[i];
            if (pInfo != null && pInfo.iSkillId == iSkillId)
            {
                return pInfo;
            }
        }
        return null;
    }
    public stJunXianInfo GetNextJunXian(long iFenNum)
    {
        stJunXianInfo pInfo = null;
        // Ranks are tried from 16 down to 1 and the highest rank whose required value is at most
        // iFenNum is returned. For example, if rank 5 needs 1000 and rank 6 needs 2000, 1500
        // returns rank 5; rank 0 is never returned.
        for (int i = 16; i > 0; i--)
        {
            pInfo = m_pAllJunXian[i];
            if (iFenNum >= pInfo.iNeedShengWang)
            {
                return pInfo;
            }
        }
        return null;
    }
    public bool IsContainNewJunXianSkill()
    {
        // Checks whether any skill unlocked at the main role's current rank can be upgraded now,
        // using the main role's saved resources.
        int iJunXianId = CGameWorld.MainRole().m_iJunXianId;
        List<int> allJunXianSkill = GetJunXianSkillById(iJunXianId);
        for (int i = 0; i < allJunXianSkill.Count; i++)
        {
            CBaseSkill pSkill = CGameWorld.GetSkillManager().FindSkill(allJunXianSkill[i]);
            // The skill's position in the unlocked list is used as the index for its saved level,
            // so the list order from GetJunXianSkillById must match the main role's stored order.
            int iLvl = CGameWorld.MainRole().GetJunXianSkillLvl(i);
            long iItemId = pSkill.GetSkillInfo().GetLevelInfo(iLvl + 1, (int)ValueName.PASSIVE0_CONDITION_VAL0);
            // The value read into iItemId is scaled by (95 + 5*(level+1)) percent with integer
            // division. At level 0 that is 100 percent; at level 3 it is 115 percent, so 200
            // becomes 230.
            long iNeedNum = iItemId * (95 + 5 * (iLvl + 1)) / 100;
            long iHasNum = CGameWorld.MainRole().GetSaveAttr((int)RoleAttr.ATTR_SAVE_PAODAN);
            if (iHasNum < iNeedNum)
            {
                continue;
            }

            // The money requirement is read from the same level row as the count above, the next
            // level, and compared with the saved money.
            long iMoneyNum = pSkill.GetSkillInfo().GetLevelInfo(iLvl + 1, (int)ValueName.PASSIVE0_CONDITION_VAL4);
            long iHasMoney = CGameWorld.MainRole().GetSaveAttr((int)RoleAttr.ATTR_SAVE_MONEY);
            if (iHasMoney < iMoneyNum)
            {
                continue;
            }

            // The rank requirement is the level-1 value plus one for every four levels, by integer
            // division: next level 1 to 3 adds 0, next level 4 adds 1.
            int iJunXian = pSkill.GetSkillInfo().GetLevelInfo(1, (int)ValueName.PASSIVE0_CONDITION_VAL1) + ((iLvl + 1) / 4);
            if (CGameWorld.MainRole().m_iJunXianId < iJunXian)
            {
                continue;
            }

            // The first skill that passes all three checks ends the search with true.
            return true;
        }
        return false;
    }

    // 动作信息-结束--------------------------------------------------------------

    // 后续加工
    private bool PostProcessRoleModel()
    {
        // Runs after every animator table has been applied, so run speeds, sorted events and time
        // spans see the complete data.
        foreach (IcRoleModel model in m_oRoleModel.Values)
        {
            if (model != null)
            {
                model.CheckRunSpeed();

                // One model failing its event check fails the whole post-processing step and so
                // InitAll.
                if (!model.SortAndCheckEvent())
                {
                    return false;
                }

                model.InitTimeSpan();
            }
        }
        return true;
    }

    private bool InitAnimatorTransitionToDefault()
    {
        string filePath = "otherdata/attrres/animator/transition";
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile(filePath);
        if (file == null)
        {
            return false;
        }

        if (!file.SkipToKeyWord("dalratro"))
        {
            return false;
        }

        // 事件总数
        int iCount = 0;
        if (!file.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        for (int i = 0; i < iCount; i++)
        {
            int modelId = 0;
            if (!file.TextGetInt(out modelId))
            {
                return false;
            }

            // Unlike the timer-event and parameter tables, an unknown model id here fails the
            // whole load.
            IcRoleModel model = GetRoleModel(modelId);
            if (model == null)
            {
                IcLog.LogWarning(string.Format("InitAnimatorTransitionDefault failed, model {0} not found.", modelId));
                return false;
            }

            string fromState = null;
            if (!file.TextGetString(out fromState))
            {
                return false;
            }
            // Enum.Parse throws ArgumentException for a state name that is not an eAnimatorState
            // member, so a misspelled name raises an exception instead of returning false.
            eAnimatorState eFromState = (eAnimatorState)System.Enum.Parse(typeof(eAnimatorState), fromState);

            IcAnimatorStateInfo animState = model.GetAnimatorStateInfo(eFromState);
            if (animState == null)
            {
                IcLog.LogWarning(string.Format("InitAnimatorTransitionDefault failed, model {0}-{1}, state {2} not found.", modelId, model.modelName, eFromState));
                return false;
            }

            string toState = null;
            if (!file.TextGetString(out toState))
            {
                return false;
            }
            eAnimatorState eToState = (eAnimatorState)System.Enum.Parse(typeof(eAnimatorState), toState);

            // Every row must set its default transition; a refusal from SetTransitionToDefault
            // fails the load.
            if (!animState.SetTransitionToDefault(eToState))
            {
                IcLog.LogWarning(string.Format("InitAnimatorTransitionDefault failed, model {0}-{1}, {2}->{3} failed.", modelId, model.modelName, eFromState, eToState));
                return false;
            }
            file.NextLine();
        }

        return true;
    }

    private bool InitAnimatorOtherParameter()
    {
        string filePath = "otherdata/attrres/animator/otherParameter";
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile(filePath);
        if (file == null)
        {
            return false;
        }

        if (!file.SkipToKeyWord("dalratro"))
        {
            return false;
        }

        // 事件总数
        int iCount = 0;
        if (!file.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        for (int i = 0; i < iCount; i++)
        {
            int modelId = 0;
            if (!file.TextGetInt(out modelId))
            {
                return false;
            }

            IcRoleModel model = GetRoleModel(modelId);
            // Unknown model ids are skipped with a warning, and the rest of the row is dropped by
            // NextLine.
            if (model == null)
            {
                IcLog.LogWarning(string.Format("InitAnimatorOtherParameter warning, model {0} not found.", modelId));
                file.NextLine();
                continue;
            }

            string stateStr = null;
            if (!file.TextGetString(out stateStr))
            {
                return false;
            }
            eAnimatorState state = (eAnimatorState)System.Enum.Parse(typeof(eAnimatorState), stateStr);

            float runSpeed = 0;
            if (!file.TextGetFloat(out runSpeed))
            {
                return false;
            }

            // Only the arun and run states are checked: a speed below 0.1 is logged and replaced
            // by 5, so a 0 in the table still gives a moving run.
            if (state == eAnimatorState.arun || state == eAnimatorState.run)
            {
                if (runSpeed < 0.1f)
                {
                    IcLog.LogWarning(string.Format("InitAnimatorOtherParameter warning, model = {0}, runSpeed = {1}.", modelId, runSpeed));
                    runSpeed = 5;
                }
            }

            float motionDistance = 0;
            if (!file.TextGetFloat(out motionDistance))
            {
                return false;
            }

            // The values are written straight onto the state info returned for this model and
            // state.
            IcAnimatorStateInfo animState = model.GetAnimatorStateInfo(state);
            animState.runSpeed = runSpeed;
            animState.motionDistance = motionDistance;
            file.NextLine();
        }

        return true;
    }

    // 动作-开始--------------------------------------------------------------

    private bool InitAnimatorInfo()
    {
        TextAsset jsonText = CGameWorld.GetResources().GetJsonFile("otherdata/attrres/animator/animatorInfo");
        if (jsonText == null)
        {
            IcLog.LogError(string.Format("{0} not found. use [Customize/AnimatorExporter] to generate file.", "otherdata/attrres/animator/animatorInfo"));

            return false;
        }

        try
        {
            // LitJson maps the JSON text onto IcAnimatorInfo; parse errors are caught, logged and
            // turned into false, and a result without an animators list also fails.
            m_animatorInfo = JsonMapper.ToObject<IcAnimatorInfo>(jsonText.text);
            if (m_animatorInfo == null || m_animatorInfo.animators == null)
            {
                return false;
            }
        }
        catch (System.Exception e)
        {
            IcLog.LogException(e);
            return false;
        }

        return true;
    }

    private bool InitRoleShow()
    {
        // 加载模型
        string filePath = "otherdata/attrres/role/roleShow";
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile(filePath);
        if (file == null)
        {
            return false;
        }

        if (!file.SkipToKeyWord("dalratro"))
        {
            return false;
        }

        // 角色表总数
        int iCount = 0;
        if (!file.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        // 读取数据
        int i = 0;
        for (i = 0; i < iCount; i++)
        {
            // tmp value
            int iValue = 0;
            // The initial values of these locals are overwritten by each successful read, so they
            // only matter while a row is being parsed.
            int iShowId = 0;
            int modelId = 0;
            float modelScale = 0;
            float modelViewScale = 1;

            bool bShowHp = false;
            bool bShowTitle = false;
            bool bShowShadow = false;

            // showId
            if (!file.TextGetInt(out iShowId))
            {
                return false;
            }

            // model
            if (!file.TextGetInt(out modelId))
            {
                return false;
            }

            // scale
            if (!file.TextGetFloat(out modelScale))
            {
                return false;
            }

            // Model scale, view scale and animation speed rate must each be at least 0.01; smaller
            // values fail the load rather than being clamped.
            if (modelScale < 0.01f)
            {
                IcLog.LogWarning(string.Format("RoleShow modelScale < 0.01, id = {0}", iShowId));
                return false;
            }

            if (!file.TextGetFloat(out modelViewScale))
            {
                return false;
            }

            if (modelViewScale < 0.01f)
            {
                IcLog.LogWarning(string.Format("RoleShow modelViewScale < 0.01, id = {0}", iShowId));
                return false;
            }

            // bShow
            if (!file.TextGetInt(out iValue))
            {
                return false;
            }
            bShowHp = iValue != 0;

            if (!file.TextGetInt(out iValue))
            {
                return false;
            }
            bShowTitle = iValue != 0;

            if (!file.TextGetInt(out iValue))
            {
                return false;
            }
            bShowShadow = iValue != 0;

            // speedTurn
            float animationSpeedRate = 1; // 动画播放速度倍率
            float runTurnTime = 0.2f; // 转向时间
            float attackTurnTime = 0.1f; // 攻击（不可旋转）转向时间
            // Each row holds, in order: show id, model id, scale, view scale, three show flags
            // read as non-zero means true, speed rate, run turn time, attack turn time, and seven
            // equipment show values.
            if (!file.TextGetFloat(out animationSpeedRate))
            {
                return false;
            }
            if (animationSpeedRate < 0.01f)
            {
                IcLog.LogWarning(string.Format("RoleShow animationSpeedRate < 0.01, id = {0}", iShowId));
                return false;
            }
            if (!file.TextGetFloat(out runTurnTime))
            {
                return false;
            }
            if (!file.TextGetFloat(out attackTurnTime))
            {
                return false;
            }

            // showEqipType
            int[] showType = new int[7];
            // Exactly seven values are read into each table; CreateRole later copies this array
            // into the role's m_showType.
            for (int j = 0; j < 7; j++)
            {
                if (!file.TextGetInt(out iValue))
                {
                    return false;
                }
                showType[j] = iValue;
            }

            // Duplicate show ids fail the load, and so does a model id that InitRoleModel did not
            // load.
            if (GetRoleShow(iShowId) != null)
            {
                IcLog.LogWarning(string.Format("RoleShow duplicate, id = {0}", iShowId));
                return false;
            }

            IcRoleModel roleModel = GetRoleModel(modelId);
            if (roleModel == null)
            {
                IcLog.LogWarning(string.Format("RoleModel id = {0} not found.", modelId));
                return false;
            }

            IcRoleShowData roleShowData = new IcRoleShowData();
            roleShowData.id = iShowId;
            roleShowData.model = roleModel;
            roleShowData.modelScale = modelScale;
            roleShowData.modelViewScale = modelViewScale;
            roleShowData.bShowHP = bShowHp;
            roleShowData.bShowTitle = bShowTitle;
            roleShowData.bShowShadow = bShowShadow;
            roleShowData.showEquipTable = showType;
            roleShowData.animationSpeedRate = animationSpeedRate;
            roleShowData.runTurnTime = runTurnTime;
            roleShowData.attackTurnTime = attackTurnTime;

            m_oRoleShow.Add(iShowId, roleShowData);
            file.NextLine();
        }

        return (i == iCount);
    }

    public bool InitAllTaskNpc()
    {
        string filePath = "otherdata/attrres/task/tasknpc";
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile(filePath);
        if (file == null)
        {
            return false;
        }

        if (!file.SkipToKeyWord("dalratro"))
        {
            return false;
        }

        // 角色表总数
        int iCount = 0;
        if (!file.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        // 读取数据
        int iTmpValue = 0;
        // A new container is created on every call, so calling this again replaces all positions
        // loaded before.
        m_npcPosInfoData = new NpcPosInfoData();
        int i = 0;
        for (i = 0; i < iCount; i++)
        {
            NPCPOSINFO tmpInfo = new NPCPOSINFO();
            // id
            if (!file.TextGetInt(out iTmpValue))
            {
                return false;
            }
            tmpInfo.id = iTmpValue;

            // mapId
            if (!file.TextGetInt(out iTmpValue))
            {
                return false;
            }
            tmpInfo.mapId = iTmpValue;

            // x
            if (!file.TextGetInt(out iTmpValue))
            {
                return false;
            }
            tmpInfo.x = iTmpValue;

            // z
            if (!file.TextGetInt(out iTmpValue))
            {
                return false;
            }
            tmpInfo.z = iTmpValue;

            // Each row adds an id, a map id and integer x and z coordinates to the position table.
            m_npcPosInfoData.Add(tmpInfo, true);
            file.NextLine();

        }
        return i == iCount;
    }

    // 动作-结束--------------------------------------------------------------
    public NpcPosInfoData GetTaskNpcPos()
    {
        return m_npcPosInfoData;
    }
    /// <summary>
    /// 初始化动作控制器
    /// </summary>
    /// <returns></returns>
    private bool LoadAnimatorController()
    {
        string strFilePath = "otherdata/attrres/equip/animatorController";
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile(strFilePath);
        if (file == null)
        {
            return false;
        }

        if (!file.SkipToKeyWord("dalratro"))
        {
            return false;
        }

        //坐骑总数
        int iCount = 0;
        if (!file.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        int iRideId = 0;
        string szPath = string.Empty;
        for (int i = 0; i < iCount; ++i)
        {
            //id
            if (!file.TextGetInt(out iRideId))
            {
                return false;
            }

            //名字
            if (!file.TextGetString(out szPath))
            {
                return false;
            }

            // Rows with an id of 0 or less are read and skipped; every positive id must resolve to
            // controller info for its path, or the load fails.
            if (iRideId > 0)
            {
                IcRuntimeAnimatorControllerInfo pInfo = CGameWorld.GetRoleManager().GetRuntimeAnimatorControllerInfo(szPath);
                if (pInfo == null)
                {
                    IcLog.LogError(string.Format("rideid={0},{1} RuntimeAnimatorController Info not found.", iRideId, szPath));
                    return false;
                }
                // Dictionary.Add throws ArgumentException if the same positive ride id appears
                // twice.
                m_animatorController.Add(iRideId, pInfo);
            }

            file.NextLine();
        }
        return true;
    }
    // 通过坐骑Id获得动作信息
    public IcRuntimeAnimatorControllerInfo GetRideAnimatorControllerInfo(int rideShowTypeId)
    {
        // Ride ids below 1 never have a controller and give null without a lookup.
        if (rideShowTypeId < 1)
        {
            return null;
        }
        IcRuntimeAnimatorControllerInfo rtinfo;
        if (m_animatorController.TryGetValue(rideShowTypeId, out rtinfo))
        {
            return rtinfo;
        }
        return null;
    }

    public void SendAddServant(short iTypeId)
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                // The packet holds, in order, a command short, a sub-command byte and the servant
                // type id as a short; nothing is sent when there is no map connection or no
                // packet.
                pPacket.WriteShort(1013);
                pPacket.WriteByte(32);
                pPacket.WriteShort(iTypeId);
                pNet.Send(pPacket);
            }
        }
    }

    public void SendChangeFightServant(int iDataId)
    {
    }

    public IcRole CreateServant(int iRoleType, long iRoleId, int iDataId = 0)
    {
        //通过角色类型，角色Id，是否为主角色，是否为游魂，是否添加到管理器变量创建角色。
        IcRole role = CreateRole(iRoleType, iRoleId, false, true);
        if (role != null)
        {
            // The servant is created through the manager, so it is stored and passed to the map;
            // it is then disabled before being handed to the main role together with its data id.
            role.Disable();
            role.m_iDataId = iDataId;
            CGameWorld.MainRole().AddServant(role);
        }
        return role;
    }

    public void ChangeServant(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return;
        }

        // The packet starts with the player id and a second id, both ints, and a type id as a
        // short; the server's field order must match these reads exactly.
        long iPlayerId = pPacket.ReadInt();
        long iHandleId = pPacket.ReadInt();
        int iTypeId = pPacket.ReadShort();

        if (iPlayerId == CGameWorld.MainRole().GetId())
        {
            // 主角切换出战英雄
            IcRole servant = GetRole(iHandleId);
            // For the main role, the second id is looked up as a role id and that role becomes the
            // fight role.
            if (servant != null)
            {
                IcRole fightRole = CGameWorld.FightRole();
                // The auto system is told about the new servant only when it has data for the
                // current fight role.
                if (CGameWorld.GetAutoSystem().GetData(fightRole) != null)
                {
                    CGameWorld.GetAutoSystem().SetCurrentServant(servant, false);
                }
                IcCommonUIManager.Instance.ChangeHero(iPlayerId, iHandleId);
                // SetFightRole runs after the UI has been told, so the UI change happens while the
                // old fight role is still set.
                CGameWorld.SetFightRole(servant, true);
            }
            else
            {
                IcLog.LogWarning(string.Format("servant not found. id={0}, type={1}", iHandleId, iTypeId));
            }
        }
        else
        {
            IcRole role = GetRole(iPlayerId);
            if (role != null)
            {
                // For another player, the current position and rotation are saved as initial
                // values before the appearance change, which disables and re-enables the role.
                role.m_initPosition = role.GetPosition();
                role.m_initRotation = role.GetRotation();

                //change to role appearance
                ChangeRoleAppearance(role, iTypeId);

                // The remaining fields are read only in this branch: level as a signed byte, then
                // four shorts for equipment level and quality with their temporary values.
                int iLevel = pPacket.ReadSByte();
                int iEqLvl = pPacket.ReadShort();
                int iEqLvlTmp = pPacket.ReadShort();
                int iEqEvaluate = pPacket.ReadShort();
                int iEqEvaluateTmp = pPacket.ReadShort();

                // Seven pairs follow, each a short show type and a signed byte effect level,
                // filling m_showType and m_showEffect in order.
                for (int i = 0; i < 7; i++)
                {
                    role.m_showType[i] = pPacket.ReadShort();
                    role.m_showEffect[i] = pPacket.ReadSByte();//此为原始未作进阶转换过的特效等级。
                }

                role.SetAttr((int)RoleAttr.ATTR_Lvl, iLevel);
                role.SetAttr((int)RoleAttr.ATTR_Equip_Lvl, iEqLvl);
                role.SetTmpAttr((int)RoleAttr.ATTR_Equip_Lvl, iEqLvlTmp);
                role.SetAttr((int)RoleAttr.ATTR_Equip_Pinzhi, iEqEvaluate);
                role.SetTmpAttr((int)RoleAttr.ATTR_Equip_Pinzhi, iEqEvaluateTmp);
            }
        }
    }

    // 由服务器驱动显示属性改变
    public void ChangeRoleAppearance(IcRole role, int roleTypeId)
    {
        if (role == null)
        {
            return;
        }

        // An unknown type id leaves the role unchanged and only logs a warning.
        IcRoleInfo roleInfo = CGameWorld.GetRoleManager().FindCreatureTP(roleTypeId);
        if (roleInfo != null)
        {
            // After the appearance is copied from the template, the Disable and Enable pair
            // rebuilds the model from it.
            role.CopyRoleAppearance(roleInfo);

            role.Disable(); // to refresh model
            role.Enable();
        }

        else
        {
            IcLog.LogWarning(string.Format("role Type {0} not found.", roleTypeId));
        }
    }

    // 用途1：创建后，角色可以执行其自定义的技能效果等。
    // 用途2：位于Client的万剑后台角色
    public IcRole CreateClientSpecialFightRole(int roleType)
    {
        long uuid = CGameWorld.GetApp().CreateId();
        // The three-argument overload runs with bDeduceServant true, so a servant template gives
        // an IcServant, and the role is added to the manager.
        IcRole role = CGameWorld.GetRoleManager().CreateRole(roleType, uuid, true);
        if (role != null)
        {
            // The servant status attribute is set to 1 and the born skills are initialised before
            // the per-type Lua script runs.
            role.SetAttr((int)RoleAttr.ATTR_SERVANT_STATUS, 1);
            role.InitBornSkill();

            // 万剑归宗里的万剑角色（此特殊的真是这里的角色）要能释放技能，所以需创建其技能。
            IcRole prev_roll = CGameWorld.g_ScriptRole;
            // g_ScriptRole points at the new role only while the script file runs, and the
            // previous value is put back afterwards.
            CGameWorld.g_ScriptRole = role;
            IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/role/{0}/initClientSpecialFightRole", roleType));
            CGameWorld.g_ScriptRole = prev_roll;
        }

        return role;
    }

    public IcRole CreateArenaOpponent(int iRoleType)
    {
        long uuid = CGameWorld.GetApp().CreateId();
        // Built as a servant and not added to the manager or the map; the caller owns the role.
        IcRole role = CreateRole(iRoleType, uuid, false, true, false);
        return role;
    }

    public IcRole CreateServantCopy(IcRole pRole)
    {
        if (pRole == null) return null;

        long uuid = CGameWorld.GetApp().CreateId();
        // Same as CreateArenaOpponent but with the source's type id, after which CopyRole copies
        // the source's state onto the new role.
        IcRole item = CreateRole(pRole.GetTypeId(), uuid, false, true, false);
        if (item != null)
        {
            item.CopyRole(pRole);
        }
        return item;
    }

    private bool InitNPCPath()
    {
        string filePath = "otherdata/attrres/npcPath";
        TextAsset jsonText = CGameWorld.GetResources().GetJsonFile(filePath);
        if (jsonText == null)
        {
            return false;
        }

        // A null result from the JSON mapper leaves the path table empty, and the method still
        // returns true.
        IcNPCPathList pathList = JsonMapper.ToObject<IcNPCPathList>(jsonText.text);
        if (pathList != null)
        {
            int maxPathId = 0;
            List<IcNPCPath> paths = pathList.paths;
            for (int i = 0; i < paths.Count; ++i)
            {
                IcNPCPath path = paths[i];
                if (path != null)
                {
                    // SortedList.Add throws ArgumentException on a repeated pathId, so path ids
                    // must be unique in the file.
                    m_npcPath.Add(path.pathId, path);

                    if (maxPathId < path.pathId)
                    {
                        maxPathId = path.pathId;
                    }
                }
            }
        }

        return true;
    }

    public IcNPCPath GetNPCPath(int pathId)
    {
        IcNPCPath path;
        // TryGetValue leaves path null for an unknown id, and SetRolePath then logs a warning.
        m_npcPath.TryGetValue(pathId, out path);
        return path;
    }

    public void ReadRoleUp(CG_CmdPacket pPacket)
    {
        // The packet carries the servant's data id as an int and the new level as a signed byte.
        int iDataId = pPacket.ReadInt();
        int iLevel = pPacket.ReadSByte();

        // Only servants of the main role are handled; an unknown data id makes the whole method do
        // nothing.
        IcRole role = CGameWorld.MainRole().GetServant(iDataId);
        if (role != null)
        {
            role.LevelUp(iLevel);
            // When the servant that levelled up is the born servant, the user data is gathered
            // again.
            if (role.m_iDataId == CGameWorld.MainRole().m_iBornServantDataId)
            {
                CGameWorld.GetApp().GatherUserDataEnterGame();
            }
        }

        if (role != null)
        {
            // The effect, text effect and level-up flag are shown for any servant that levelled
            // up, not only the born servant.
            CGameWorld.GetEffectManager().AddEffectPosition(3001, role.GetPosition());
            if (IcCommonUIManager.Instance.TextEffectUIManage != null)
            {
                IcCommonUIManager.Instance.TextEffectUIManage.SetEffect(2);
            }
            CGameWorld.GetUIDataManager().BLvlUp = true;
        }
    }

    /// <summary>
    /// 读取角色品质信息
    /// </summary>
    /// <returns></returns>
    private bool LoadRoleQuality()
    {
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/rolequality");
        if (file == null)
        {
            return false;
        }
        if (!file.SkipToKeyWord("dalratro"))
        {
            return false;
        }
        //总数
        int iCount = 0;
        if (!file.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        // At least 50 rows are required and the first 50 are read into m_oRoleQuality by position.
        if (iCount < 50)
        {
            return false;
        }

        int iNumber = 0;
        stQualityLvlInfo pQuality = null;
        CItemManager pItemMgr = CGameWorld.GetItemManager();
        for (int i = 0; i < 50; ++i)
        {
            if (!file.TextGetInt(out iNumber))
            {
                return false;
            }

            // Each row must start with its own index, 0 to 49, so rows must be in order.
            if (i != iNumber)
            {
                return false;
            }

            pQuality = new stQualityLvlInfo();
            if (!file.TextGetInt(out pQuality.m_iOpenLvl))
            {
                return false;
            }
            // Each row then holds the open level, two item id and count pairs, and the money
            // needed.
            for (int j = 0; j < 2; ++j)
            {
                if (!file.TextGetInt(out pQuality.m_iItemId[j]))
                {
                    return false;
                }

                if (!file.TextGetInt(out pQuality.m_iItemNum[j]))
                {
                    return false;
                }
            }
            if (!file.TextGetInt(out pQuality.m_iNeedMoney))
            {
                return false;
            }

            // Row i is stored at index i, which GetQualityLvl reads with the range 0 to 49.
            m_oRoleQuality[i] = pQuality;

            file.NextLine();
            ++iNumber;
        }

        return true;
    }

    /// <summary>
    /// 获取品质信息
    /// </summary>
    /// <param name="iQuality"></param>
    /// <returns></returns>
    public stQualityLvlInfo GetQualityLvl(int iQuality)
    {
        // Quality values outside 0 to 49 give null.
        if (iQuality < 0 || iQuality >= 50)
        {
            return null;
        }

        return m_oRoleQuality[iQuality];
    }

    /// <summary>
    /// 获取品质增加值
    /// </summary>
    /// <returns></returns>
    public static float GetQualityAddCoef(float iQlvl)
    {
        if (iQlvl < 0 || iQlvl > 50)
        {
            return 0;
        }
        // The coefficient is x*(3x+10) with x = quality/5: quality 10 gives x = 2 and 2*(6+10) =
        // 32, quality 50 gives 10*40 = 400, and quality outside 0 to 50 gives 0.
        iQlvl = iQlvl / 5.0f;

        return iQlvl * (iQlvl * 3 + 10);
    }

    /// <summary>
    /// 读取分解信息
    /// </summary>
    /// <returns></returns>
    private bool LoadRoleDecompose()
    {
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/roleDecompose");
        if (file == null)
        {
            return false;
        }
        if (!file.SkipToKeyWord("dalratro"))
        {
            return false;
        }
        //总数
        int iCount = 0;
        if (!file.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        if (iCount < 5)
        {
            return false;
        }

        int iNumber = 0;
        CItemManager pItemMgr = CGameWorld.GetItemManager();
        for (int i = 0; i < 5; ++i)
        {
            if (!file.TextGetInt(out iNumber))
            {
                return false;
            }

            // The number column must be between 1 and 5, but the entry is stored by row position,
            // so GetRoleDecompose(0) returns the first row.
            if (iNumber < 1 || iNumber > 5)
            {
                return false;
            }

            stDecomposeInfo pQuality = new stDecomposeInfo();

            if (!file.TextGetInt(out pQuality.m_iMoney))
            {
                return false;
            }

            if (!file.TextGetInt(out pQuality.m_iFengMoShi))
            {
                return false;
            }

            for (int j = 0; j < 3; ++j)
            {
                if (!file.TextGetInt(out pQuality.m_iItemId[j]))
                {
                    return false;
                }

                if (!file.TextGetInt(out pQuality.m_iItemNum[j]))
                {
                    return false;
                }
            }

            // Each entry holds money, the column read into m_iFengMoShi, and three item id and
            // count pairs.
            m_oRoleDecompose[i] = pQuality;

            file.NextLine();
            ++iNumber;
        }

        return true;
    }
    /// <summary>
    /// 获取分解信息
    /// </summary>
    /// <param name="iStar"></param>
    /// <returns></returns>
    public stDecomposeInfo GetRoleDecompose(int iStar)
    {
        // Star values 0 to 4 map directly to the five loaded rows; anything else gives null.
        if (iStar < 0 || iStar >= 5)
        {
            return null;
        }

        return m_oRoleDecompose[iStar];
    }

    // 领取免費體力
    public bool SendGetFreeTiLi(sbyte iIndex)
    {
        if (iIndex < 0 || iIndex >= 2)
        {
            return false;
        }
        // Index 0 checks state flag 2 and index 1 checks flag 4; if that flag is already set, an
        // error message is shown and nothing is sent.
        int iTmpValue = 2 << iIndex;
        if (CGameWorld.MainRole().IsSaveState((ESaveAttrStateType)iTmpValue))
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Already);
            return false;
        }

        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                // The packet holds the command short, a sub-command byte and the index byte; the
                // result is whatever Send returns, or false when no packet could be written.
                pPacket.WriteShort(1013);
                pPacket.WriteByte(40);
                pPacket.WriteByte(iIndex);

                return pNet.Send(pPacket);
            }
        }

        return false;
    }

    /// <summary>
    /// 读取战力表
    /// </summary>
    /// <returns></returns>
    private bool LoadZhanLi()
    {
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/zhanli");
        if (file == null)
        {
            return false;
        }
        if (!file.SkipToKeyWord("dalratro"))
        {
            return false;
        }
        //总数
        int iCount = 0;
        if (!file.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        // At least 52 rows are required; row i must start with i and its second value is stored in
        // g_oZhanLiFen[i].
        if (iCount < 52)
        {
            return false;
        }

        int iNumber = 0;
        for (int i = 0; i < 52; ++i)
        {
            if (!file.TextGetInt(out iNumber))
            {
                return false;
            }

            if (i != iNumber)
            {
                return false;
            }
            if (!file.TextGetInt(out iNumber))
            {
                return false;
            }

            g_oZhanLiFen[i] = iNumber;

            file.NextLine();
        }

        return true;
    }

    ///////------------------------------------招将-开始----------------------------//
    // 招将
    private bool InitZhaoJiang()
    {
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/role/zhaomu");
        if (file == null)
        {
            return false;
        }
        if (!file.SkipToKeyWord("dalratro"))
        {
            return false;
        }
        //总数
        int iCount = 0;
        if (!file.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        int iType = 0;
        int iItemId = 0;
        for (int i = 0; i < iCount; ++i)
        {
            //id
            if (!file.TextGetInt(out iType))
            {
                return false;
            }
            // Each row names an existing creature template; an unknown type fails the load.
            IcRoleInfo roleInfo = FindCreatureTP(iType);
            if (roleInfo == null)
            {
                return false;
            }
            // Two ints follow the type; the first is read and overwritten, so only the second, the
            // item id, is used.
            if (!file.TextGetInt(out iItemId))
            {
                return false;
            }
            if (!file.TextGetInt(out iItemId))
            {
                return false;
            }
            // The item id must exist in the item manager, so InitAll runs this after the items are
            // loaded.
            if (CGameWorld.GetItemManager().Search(iItemId) == null)
            {
                return false;
            }
            roleInfo.SetNeedDebrisTypeId(iItemId);
            // Both dictionaries use Add, which throws ArgumentException when a role type or an
            // item id appears twice.
            m_oAllZhaoJiang.Add(iType, roleInfo);
            m_oAllZhaoItem.Add(iItemId, roleInfo);

            // For type ids 1211 to 1213 the template 210 below, 1001 to 1003, gets the same debris
            // item, so both types are recruited with the same pieces.
            if (roleInfo.GetTypeId() >= 1211 &&
                roleInfo.GetTypeId() <= 1213)
            {
                roleInfo = FindCreatureTP(iType - 210);
                if (roleInfo != null)
                {
                    roleInfo.SetNeedDebrisTypeId(iItemId);
                }
            }

            file.NextLine();
        }
        return true;
    }
    // 获得职业列表
    public List<IcRoleInfo> GetServantListByMetire(int iMetire)
    {
        List<IcRoleInfo> oInfos = new List<IcRoleInfo>();
        // Metier values outside 0 to 3 give an empty list, and 0 means every metier.
        if (iMetire < 0 || iMetire >= 4)
        {
            return oInfos;
        }

        // The born servant's template always comes first when there is a born servant, whatever
        // metier was asked for.
        if (CGameWorld.MainRole().GetBornServant() != null)
        {
            IcRoleInfo item = CGameWorld.MainRole().GetBornServant().GetRoleInfo();
            oInfos.Add(item);
        }

        // Recruitable templates of player type EROLE_PLAYER are left out, and the rest are added
        // in dictionary order when their base metier matches.
        foreach (var item in m_oAllZhaoJiang.Values)
        {
            if (item.GetPlayerType() != ERoleType.EROLE_PLAYER)
            {
                if (iMetire == 0 || item.GetAttr((int)RoleAttr.ATTR_Base_Metier) == iMetire)
                {
                    oInfos.Add(item);
                }
            }
        }

        return oInfos;
    }

    //根据将魂的Id获得招将角色信息
    public IcRoleInfo GetZhaoMuJiangByJiangId(int iTpeId)
    {
        IcRoleInfo roleIfo = null;
        // Looks up by role type id and returns null when the type is not recruitable.
        m_oAllZhaoJiang.TryGetValue(iTpeId, out roleIfo);
        return roleIfo;
    }

    public IcRoleInfo GetZhaoMuJiangByItemId(int iTpeId)
    {
        IcRoleInfo roleIfo = null;
        // Looks up by the debris item id stored for each recruitable role.
        m_oAllZhaoItem.TryGetValue(iTpeId, out roleIfo);
        return roleIfo;
    }

    //获取将魂完整条的数量
    public int GetZhaoMuRetItemNum(int iTypeId)
    {
        // Returns the number of pieces the role needs for its star, or 0 when the item belongs to
        // no recruitable role.
        IcRoleInfo roleIfo = GetZhaoMuJiangByItemId(iTypeId);
        if (roleIfo != null)
        {
            return roleIfo.GetNeedDebrisNumByStar();
        }
        return 0;
    }

    //是否有可招募的角色
    public bool IsHasRecruitedRole()
    {
        //遍历招将的所有角色
        foreach (IcRoleInfo info in m_oAllZhaoJiang.Values)
        {
            // Stops at the first role that can be recruited.
            if (IsCanRecruit(info))
            {
                return true;
            }

        }
        return false;
    }
    public bool IsCanRecruit(IcRoleInfo pCre)
    {
        if (pCre == null)
        {
            return false;
        }
        // A type the main role already owns as a servant can't be recruited again, and otherwise
        // the owned debris must reach the count needed for the star.
        if (CGameWorld.MainRole().FindServantByTypeId(pCre.GetTypeId()) != null)
        {
            return false;
        }
        if (CGameWorld.GetDebrisManage().GetDebrisCount(pCre.GetNeedDebrisTypeId()) < pCre.GetNeedDebrisNumByStar())
        {
            return false;
        }
        return true;
    }

    ///////------------------------------------招将-结束----------------------------//
    /// <summary>
    /// 名称信息
    /// </summary>
    /// <returns></returns>
    private bool InitPlayerName()
    {
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/role/playerName");
        if (file == null)
        {
            return false;
        }
        if (!file.SkipToKeyWord("dalratro"))
        {
            return false;
        }
        int count = 0;
        if (!file.TextGetInt(out count, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        string strName = string.Empty;
        IcPlayerName pInfo = null;
        for (int i = 0; i < count; ++i)
        {
            pInfo = new IcPlayerName();
            // Each row holds the last name first and then the first name.
            if (!file.TextGetString(out strName))
            {
                return false;
            }
            pInfo.lastname = strName;

            if (!file.TextGetString(out strName))
            {
                return false;
            }
            pInfo.firstname = strName;

            m_oAllPlayerName.Add(pInfo);

            file.NextLine();
        }

        return true;
    }

    IEnumerator CheckAllRandName()
    {
        int iErrorCount = 0;
        string strName = string.Empty;
        // Meant to run as a coroutine: it checks both names of each entry and then waits 0.01
        // seconds, so large tables spread over many frames.
        for (int i = 0; i < m_oAllPlayerName.Count; ++i)
        {
            strName = m_oAllPlayerName[i].firstname;
            if (!CForbidName.CheckForbidName(strName) || !CForbidName.CheckNameOk(strName))
            {
                IcLog.LogError(string.Format("姓名表的违法字符：{0}", strName));
                iErrorCount++;
            }

            strName = m_oAllPlayerName[i].lastname;
            if (!CForbidName.CheckForbidName(strName) || !CForbidName.CheckNameOk(strName))
            {
                IcLog.LogError(string.Format("姓名表的违法字符：{0}", strName));
                iErrorCount++;
            }
            yield return new WaitForSeconds(0.01f);
        }

        // The completion line is logged through LogError, whether or not any name failed.
        IcLog.LogError("非法字符串验证完成！");
        yield return null;
    }
    //// 按钮开启等级  本地方式
    private bool InitAllGradeGuild()
    {
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/grade_guild");
        if (file == null)
        {
            return false;
        }
        if (!file.SkipToKeyWord("dalratro"))
        {
            return false;
        }
        int count = 0;
        if (!file.TextGetInt(out count, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        int iValue = 0;
        string strName = string.Empty;
        IcGradeGuild pInfo = null;
        // Each row holds level, panel, name, child index and a count, followed by exactly that
        // many content values.
        for (int i = 0; i < count; ++i)
        {
            pInfo = new IcGradeGuild();
            if (!file.TextGetInt(out iValue))
            {
                return false;
            }
            pInfo.iLvl = iValue;

            if (!file.TextGetInt(out iValue))
            {
                return false;
            }
            pInfo.iPanel = iValue;

            if (!file.TextGetString(out strName))
            {
                return false;
            }
            pInfo.iName = strName;

            if (!file.TextGetInt(out iValue))
            {
                return false;
            }
            pInfo.iChildIndex = iValue;

            if (!file.TextGetInt(out iValue))
            {
                return false;
            }
            pInfo.iCount = iValue;

            // The content array is sized from the count column, so a row with count 0 gets an
            // empty array.
            pInfo.iContents = new int[iValue];
            for (int j = 0; j < pInfo.iCount; ++j)
            {
                if (!file.TextGetInt(out iValue))
                {
                    return false;
                }
                pInfo.iContents[j] = iValue;
            }
            m_oAllGradeGuild.Add(pInfo);

            file.NextLine();
        }

        return true;
    }

    // 通过等级获得引导界面类型
    public int GetGuildPanelName(int lvl)
    {
        // Returns the panel of the first entry at exactly this level, or -1 when no entry has that
        // level.
        for (int i = 0; i < m_oAllGradeGuild.Count; i++)
        {
            if (m_oAllGradeGuild[i].iLvl == lvl)
            {
                return m_oAllGradeGuild[i].iPanel;
            }
        }

        return -1;
    }

    //通过等级获取数据类型
    public IcGradeGuild GetGuildByLvl(int lvl)
    {
        for (int i = 0; i < m_oAllGradeGuild.Count; i++)
        {
            if (m_oAllGradeGuild[i].iLvl == lvl)
            {
                IcGradeGuild info = m_oAllGradeGuild[i];
                return info;
            }
        }

        return null;
    }

    // 通过引导界面类型获得数据类型
    public IcGradeGuild GetGuildByPanel(EMaterialDefault panelType)
    {
        int iTempValue = (int)panelType;

        for (int i = 0; i < m_oAllGradeGuild.Count; i++)
        {
            if ((int)m_oAllGradeGuild[i].iPanel == iTempValue)
            {
                IcGradeGuild info = m_oAllGradeGuild[i];
                return info;
            }
        }

        return null;
    }



    // 通过引导界面类型获得死亡等级
    public int GetLevelLimitByPanel(EMaterialDefault panelType)
    {
        // Returns the level of the first entry for the panel, or 0 when the panel has none.
        IcGradeGuild info = GetGuildByPanel(panelType);
        if (info != null)
        {
            return info.iLvl;
        }

        return 0;
    }

    public bool IsContainGradeStep(int iLvl, Grade_Type type)
    {
        IcGradeGuild data = GetGuildByLvl(iLvl);
        if (data == null)
        {
            return false;
        }

        int iTypeValue = (int)type;

        // True only when the entry for this level lists the type among its iCount content values.
        for (int i = 0; i < data.iCount; i++)
        {
            if (iTypeValue == data.iContents[i])
            {
                return true;
            }
        }

        return false;
    }

    // 读取教程界面按钮
    private bool InitAllButtonGuide()
    {
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/button_guide");
        if (file == null)
        {
            return false;
        }
        if (!file.SkipToKeyWord("dalratro"))
        {
            return false;
        }
        int count = 0;
        if (!file.TextGetInt(out count, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        int iValue = 0;
        string strName = string.Empty;
        IcButtonGuide pInfo = null;
        // Each row holds level, guide id and button index; show state is set later through
        // SetInitButtonGuide.
        for (int i = 0; i < count; ++i)
        {
            pInfo = new IcButtonGuide();
            if (!file.TextGetInt(out iValue))
            {
                return false;
            }
            pInfo.m_iLvl = iValue;

            if (!file.TextGetInt(out iValue))
            {
                return false;
            }
            pInfo.m_iGuideId = iValue;

            if (!file.TextGetInt(out iValue))
            {
                return false;
            }
            pInfo.m_iButtonIndex = iValue;

            m_oAllButtonGuide.Add(pInfo);

            file.NextLine();
        }

        return true;
    }

    // 根据等级读取INFO对象
    //每次升级都要查询引导，数据放在玩家id索引的内存里，传参数较少。就可以每次升级就重置星星引导和主界面左右按钮引导
    public IcButtonGuide GetButtonGuideBaseLvl(int iLvl)
    {
        IcButtonGuide pInfo = null;
        // Levels outside 1 to 90 give null; otherwise the first entry at exactly that level is
        // returned.
        if (iLvl < 1 || iLvl > 90)
        {
            return null;
        }
        for (int i = 0; i < m_oAllButtonGuide.Count; i++)
        {
            if (m_oAllButtonGuide[i].m_iLvl == iLvl)
            {
                pInfo = m_oAllButtonGuide[i];
                break;
            }
        }

        return pInfo;
    }

    public IcButtonGuide GetButtonGuideBaseGuideId(int iGuideId)
    {
        IcButtonGuide pInfo = null;
        for (int i = 0; i < m_oAllButtonGuide.Count; i++)
        {
            if (m_oAllButtonGuide[i].m_iGuideId == iGuideId)
            {
                pInfo = m_oAllButtonGuide[i];
                break;
            }
        }

        return pInfo;
    }

    public int GetButtonLvlBaseGuideId(int iGuideId)
    {
        // Returns 0 when no guide has this id, since 0 is the starting value.
        int iLvl = 0;
        for (int i = 0; i < m_oAllButtonGuide.Count; i++)
        {
            if (m_oAllButtonGuide[i].m_iGuideId == iGuideId)
            {
                iLvl = m_oAllButtonGuide[i].m_iLvl;
                break;
            }
        }

        return iLvl;
    }

    // 获取按钮是否在展现中
    public bool IsButtonGuideShow(int iGuideId)
    {
        // An unknown guide id counts as not shown.
        IcButtonGuide pInfo = GetButtonGuideBaseGuideId(iGuideId);

        if (pInfo == null)
        {
            return false;
        }

        return pInfo.m_iShow;
    }

    // 置顶等级以下的引导展现状态
    public void SetInitButtonGuide(int iLvl)
    {
        for (int i = 0; i < m_oAllButtonGuide.Count; i++)
        {
            // Every guide at or below iLvl is shown and every guide above it is hidden, so this
            // resets all guides at once.
            bool bShow = m_oAllButtonGuide[i].m_iLvl <= iLvl ? true : false;
            m_oAllButtonGuide[i].m_iShow = bShow;
        }
    }

    // 指定开启某个引导数据
    public void SetCurrentLvlButtonGuide(int iLvl)
    {
        for (int i = 0; i < m_oAllButtonGuide.Count; i++)
        {
            // Only switches guides at exactly iLvl on; none are switched off.
            if (m_oAllButtonGuide[i].m_iLvl == iLvl)
            {
                m_oAllButtonGuide[i].m_iShow = true;
            }
        }
    }

    // 获取当前等级的按钮数组，ture为横向，false为纵向
    public IcButtonGuide GetMaxGuideIdButtonBaseLvl(int ilvl, out bool isHorzontical)
    {
        isHorzontical = false;
        IcButtonGuide pInfo = GetButtonGuideBaseLvl(ilvl);
        if (pInfo == null)
        {
            return null;
        }
        // The guide for the level decides the axis, and guide ids in neither axis range give null.
        int iAxis = GetAxisBaseButtonGuide(pInfo);

        if (iAxis < HORIZONTAL_INDEX || iAxis > VERTICAL_INDEX)
        {
            return null;
        }

        isHorzontical = iAxis == HORIZONTAL_INDEX ? true : false;

        IcButtonGuide pInfoTemp = null;
        // For a horizontal guide, ids below its own are tried downwards to 1 and the nearest
        // existing guide is returned. For example, id 4 tries 3, then 2, then 1; id 0 is never
        // tried.
        if (iAxis == HORIZONTAL_INDEX)
        {
            for (int i = pInfo.m_iGuideId - 1; i >= 1; i--)
            {
                pInfoTemp = GetButtonGuideBaseGuideId(i);

                if (pInfoTemp != null)
                {
                    break;
                }
            }
        }
        else
        {
            // For a vertical guide the search stops at id 11, MAX_HORIZONTAL_NUM plus 5; for
            // example, id 13 tries 12 and 11 and then gives null.
            for (int i = pInfo.m_iGuideId - 1; i >= (MAX_HORIZONTAL_NUM + 5); i--)
            {
                pInfoTemp = GetButtonGuideBaseGuideId(i);

                if (pInfoTemp != null)
                {
                    break;
                }
            }
        }

        return pInfoTemp;
    }



    // 根据id查询坐标系索引
    private int GetAxisBaseButtonGuide(IcButtonGuide pGuide)
    {
        int iIndex = -1;

        if (pGuide == null)
        {
            iIndex = -1;
        }

        // Guide ids below 6 are horizontal and ids 11 to 14 are vertical; ids 6 to 10 and 15 or
        // more give -1.
        if (pGuide.m_iGuideId < MAX_HORIZONTAL_NUM) // 设备按钮位于0到5
        {
            iIndex = HORIZONTAL_INDEX;
        }
        else if (pGuide.m_iGuideId < MAX_VERTICAL_NUM && pGuide.m_iGuideId >= (MAX_HORIZONTAL_NUM + 5)) // 14以下
        {
            iIndex = VERTICAL_INDEX;
        }

        return iIndex;
    }

    public List<IcButtonGuide> HorizontalButtonGuides
    {
        get
        {
            // Lists shown horizontal guides in load order.
            m_horizontalButtonGuides.Clear();

            for (int i = 0; i < m_oAllButtonGuide.Count; i++)
            {
                if (m_oAllButtonGuide[i].m_iShow && (GetAxisBaseButtonGuide(m_oAllButtonGuide[i]) == HORIZONTAL_INDEX))
                {
                    m_horizontalButtonGuides.Add(m_oAllButtonGuide[i]);
                    continue;
                }
            }

            return m_horizontalButtonGuides;
        }
    }

    public List<IcButtonGuide> VerticalButtonGuides
    {
        get
        {
            // Lists shown vertical guides in load order, using the same reused-list rule as the
            // horizontal property.
            m_verticalButtonGuides.Clear();

            for (int i = 0; i < m_oAllButtonGuide.Count; i++)
            {
                if (m_oAllButtonGuide[i].m_iShow && (GetAxisBaseButtonGuide(m_oAllButtonGuide[i]) == VERTICAL_INDEX))
                {
                    m_verticalButtonGuides.Add(m_oAllButtonGuide[i]);
                    continue;
                }
            }

            return m_verticalButtonGuides;
        }
    }

    private bool InitNpcDialog()
    {
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/role/npcDialog");
        if (file == null)
        {
            return false;
        }
        if (!file.SkipToKeyWord("dalratro"))
        {
            return false;
        }
        int count = 0;
        if (!file.TextGetInt(out count, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        int iValue = 0;
        int iMusicCount = 0;

        string strName = string.Empty;
        IcNPCDialog pInfo = null;
        // Each row holds id, dialog text, a music count and then that many music names.
        for (int i = 0; i < count; ++i)
        {
            pInfo = new IcNPCDialog();
            if (!file.TextGetInt(out iValue))
            {
                return false;
            }
            pInfo.iId = iValue;

            if (!file.TextGetString(out strName))
            {
                return false;
            }
            pInfo.iDialog = strName;

            if (!file.TextGetInt(out iMusicCount))
            {
                return false;
            }
            pInfo.iMusicCount = iMusicCount;
            List<string> strMusicList = new List<string>();
            // A music count of 0 or less leaves an empty list.
            for (int j = 0; j < iMusicCount; ++j)
            {
                if (!file.TextGetString(out strName))
                {
                    return false;
                }
                strMusicList.Add(strName);
            }


            pInfo.iMusicList = strMusicList;

            m_oAllNpcDialog.Add(pInfo);
            file.NextLine();
        }
        return true;
    }

    // 通过npcId获得文本
    public string GetNpcDialogById(int id)
    {
        // Returns the dialog of the first entry with this id, or null when none has it.
        for (int i = 0; i < m_oAllNpcDialog.Count; ++i)
        {
            if (m_oAllNpcDialog[i] != null && m_oAllNpcDialog[i].iId == id)
            {
                return m_oAllNpcDialog[i].iDialog;
            }
        }

        return null;
    }

    public List<string> GetNpcMusicById(int id)
    {
        for (int i = 0; i < m_oAllNpcDialog.Count; ++i)
        {
            if (m_oAllNpcDialog[i] != null && m_oAllNpcDialog[i].iId == id)
            {
                return m_oAllNpcDialog[i].iMusicList;
            }
        }

        return null;
    }

    /// <summary>
    /// 精英副本信息
    /// </summary>
    /// <returns></returns>
    public bool InitMiJing()
    {
        // 获取文件
        string filePath = "otherdata/attrres/mijing";
        IcCSVFile file = CGameWorld.GetResources().GetCSVFile(filePath);
        if (file == null)
        {
            return false;
        }

        if (!file.SkipToKeyWord("dalratro"))
        {
            return false;
        }

        // 角色表总数
        int iCount = 0;
        if (!file.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        // 读取数据
        int i = 0;
        // All twelve land lists are recreated before any row is read, so no list in m_vvMiJing is
        // null after this point.
        for (i = 0; i < MAX_CHAP_NUM; ++i)
        {
            m_vvMiJing[i] = new List<stMiJingData>();
        }

        stMiJingData info = null;
        for (i = 0; i < iCount; i++)
        {
            info = new stMiJingData();
            if (!file.TextGetInt(out info.iId))
            {
                return false;
            }
            if (!file.TextGetString(out info.strName))
            {
                return false;
            }
            if (!file.TextGetInt(out info.iLandId))
            {
                return false;
            }
            if (!file.TextGetInt(out info.iNeedStar))
            {
                return false;
            }

            // Each row holds, in order: id, name, land id, needed stars, five fight name and id
            // pairs, two award type and value pairs, extra index, boss type and description.
            for (int j = 0; j < 5; j++)
            {
                if (!file.TextGetString(out info.strFgtName[j]))
                {
                    return false;
                }
                if (!file.TextGetInt(out info.iFightId[j]))
                {
                    return false;
                }
            }

            for (int j = 0; j < 2; j++)
            {
                if (!file.TextGetInt(out info.iAwardType[j]))
                {
                    return false;
                }
                if (!file.TextGetInt(out info.iAwardVals[j]))
                {
                    return false;
                }
            }


            if (!file.TextGetInt(out info.iExtraIdx))
            {
                return false;
            }
            if (!file.TextGetInt(out info.iBossType))
            {
                return false;
            }
            if (!file.TextGetString(out info.strDesc))
            {
                return false;
            }

            // The id table uses the indexer, so a repeated id keeps the last row, while
            // AddMapMijng appends every row to its land list.
            m_oMiJing[info.iId] = info;
            AddMapMijng(info.iLandId, info);


            file.NextLine();
        }

        return i == iCount;
    }

    public stMiJingData FindMiJing(int iId)
    {
        stMiJingData pInfo = null;
        m_oMiJing.TryGetValue(iId, out pInfo);

        return pInfo;
    }

    private void AddMapMijng(int iLandId, stMiJingData pInfo)
    {
        // Land ids outside 0 to 11 are filed under land 0.
        if (iLandId < 0 || iLandId >= MAX_CHAP_NUM)
        {
            iLandId = 0;
        }

        m_vvMiJing[iLandId].Add(pInfo);
        // iIndex records the entry's position in its land list, so the first stage of a land gets
        // 0.
        pInfo.iIndex = m_vvMiJing[iLandId].Count - 1;
    }

    public List<stMiJingData> GetLandMijing(int iLandId)
    {
        // Out-of-range land ids read land 0, so callers always get one of the twelve lists back.
        if (iLandId < 0 || iLandId >= MAX_CHAP_NUM)
        {
            iLandId = 0;
        }

        return m_vvMiJing[iLandId];
    }

    // 英雄升星
    public void SendHeroLvlStar(CBaseCreature cRole)
    {
        if (cRole == null)
        {
            return;
        }
        // Nothing is sent unless the owned debris reaches the count for the next star.
        if (CGameWorld.GetDebrisManage().GetDebrisCount(cRole.GetNeedDebrisTypeId()) < cRole.GetNeedDebrisNumByStar(true))
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_NoDebris);
            return;
        }

        int iStart = cRole.GetAttr((int)RoleAttr.ATTR_Base_Star);
        // Star 4 is the top, and a role at 4 or above gets the full-star message.
        if (iStart >= 4)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullStar);
            return;
        }
        // Quality must be at least ten times the next star: going from star 2 to 3 needs quality
        // 30 or more.
        if (cRole.GetAttr((int)RoleAttr.ATTR_Base_Pinzhi) < (iStart + 1) * 10)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Quality);
            return;
        }

        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort(1013);
                pPacket.WriteByte(41);
                pPacket.WriteInt(cRole.m_iDataId);
                pNet.Send(pPacket);

                // WaitStart runs only after the packet has gone out, so no wait begins when there
                // is no connection or no packet.
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeUpStar);
            }
        }
    }

    public void SendHeroLvlQuality(IcRole cRole)
    {
        if (cRole == null)
        {
            return;
        }

        //向服务器发送身体升阶
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            // No checks are made on the client before sending; the packet carries the command, a
            // sub-command byte and the role's data id, and WaitStart follows the send.
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort(1013);
                pPacket.WriteByte(36);
                pPacket.WriteInt(cRole.m_iDataId);
                pNet.Send(pPacket);

                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeHero);
            }
        }
    }
}
