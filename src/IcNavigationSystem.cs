/*
 * Drives automatic travel to a map position or NPC through one static instance, which Initialize
 * must create first. SetTarget plans a list of waypoints; when the target lies on another map,
 * portal stops on the current map come before the final position. Update, called every frame,
 * walks the fight role along them: it issues a move to the front waypoint, waits for arrival, then
 * interacts with the portal NPC or the target NPC. Continue pops a reached portal stop so the next
 * move is issued, and Stop clears the plan. Update also refreshes an arrow toward a chosen point
 * and arrows toward distant teammates in team dungeons.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcNavigationSystem
{
    private static IcNavigationSystem instance = null;

    /// <summary>
    /// Waypoints still to visit, front first; a non-empty list means navigation is active.
    /// </summary>
    private LinkedList<NavData> mNavList = new LinkedList<NavData>();
    /// <summary>
    /// Teleport NPC type ids found while planning, consumed from the front as each portal stop is
    /// reached.
    /// </summary>
    private List<int> mIntList = new List<int>();
    /// <summary>
    /// Arrow effect pointing toward mSignDest, created on first use and reused after that.
    /// </summary>
    private IcEffectFollow mRoadSign = null;
    private Vector3 mSignDest = Vector3.zero;
    /// <summary>
    /// Distance from mSignDest within which the arrow is hidden; it is compared squared.
    /// </summary>
    private float mEndSight = 0.0f;
    /// <summary>
    /// Set by ShowRoadSign; while it is false, UpdateRoadSign does nothing.
    /// </summary>
    private bool mTriggerSign = false;
    /// <summary>
    /// Two pooled arrow slots for distant teammates, filled from index 0 on each update.
    /// </summary>
    private IcEffectQuad[] mTeamSign = new IcEffectQuad[2];

    private NpcPosInfoData mNpcPosData = null;
    /// <summary>
    /// True when Update should issue the move to the front waypoint on its next call; false while
    /// the role is walking toward it.
    /// </summary>
    private bool mContinue = true;

    /// <summary>
    /// Compared against squared distances, so the default 16 means within 4 units.
    /// </summary>
    public float reachThreshold = 16.0f;

    private IcNavigationSystem()
    {
    }

    #region public func

    /// <summary>
    /// Must run before the other static methods do anything; calling it again discards any plan in
    /// progress.
    /// </summary>
    public static void Initialize()
    {
        instance = new IcNavigationSystem();
    }

    public static bool IsInNavgation()
    {
        if(instance != null)
            return instance.mNavList.Count > 0;
        return false;
    }


    /// <summary>
    /// Used both when navigation finishes and when it is cancelled; it also turns off the
    /// auto-route indicator in the task UI.
    /// </summary>
    public static void Stop()
    {
        if (instance != null)
        {
            instance.mNavList.Clear();
            instance.mContinue = true;
            instance.targetNpc = 0;
            IcCommonUIManager.Instance.SetTaskStateUIAutoRout(false);
        }
    }

    #endregion

    #region property

    /// <summary>
    /// Loaded from the role manager on first use and cached afterwards.
    /// </summary>
    private NpcPosInfoData npcPosData
    {
        get
        {
            if (null == instance)
                return null;
            if (null == instance.mNpcPosData)
                instance.mNpcPosData = CGameWorld.GetRoleManager().GetTaskNpcPos();
            return instance.mNpcPosData;
        }
    }

    /// <summary>
    /// Id of the NPC to interact with at the final waypoint; 0 when the target was a plain
    /// position.
    /// </summary>
    public int targetNpc
    {
        get;
        private set;
    }

    #endregion

    #region private func

    /// <summary>
    /// Ids below 1 are rejected before the map settings are looked up.
    /// </summary>
    private static bool IsValidMapId(int mapId)
    {
        if ( mapId < 1 || CGameWorld.GetSceneManager().GetMapSetting(mapId) == null)
            return false;
        return true;
    }

    /// <summary>
    /// Returns false when the NPC id has no stored position.
    /// </summary>
    private static bool SetTarget(int npcId)
    {
        if (instance == null)
            return false;
        NPCPOSINFO pos;
        if (!instance.npcPosData.Get(npcId, out pos))
            return false;
        return SetTarget(pos);
    }

    public static bool SetTarget(NPCPOSINFO npcPos)
    {
        // The coordinate overload resets targetNpc to 0, so the NPC id is assigned only after that
        // call succeeds.
        bool ret = SetTarget(npcPos.mapId, npcPos.x, npcPos.z);
        if (ret)
        {
            instance.targetNpc = npcPos.id;
        }
        return ret;
    }

    /// <summary>
    /// Fails without an instance, with an invalid map id, or when there is no fight role; otherwise
    /// it resets state and replans, replacing any earlier plan.
    /// </summary>
    public static bool SetTarget(int mapId, float posX, float posZ)
    {
        if (instance == null)
        {
            return false;
        }

        if (!IsValidMapId(mapId))
            return false;

        IcRole role = CGameWorld.FightRole();
        if (!role)
            return false;

        instance.targetNpc = 0;
        // Setting mContinue makes the next Update issue the move to the first waypoint.
        instance.mContinue = true;
        CalculateNavPath(new NavData() { mapId = mapId, posX = posX, posZ = posZ }, instance.mNavList);
        return true;
    }

    /// <summary>
    /// Both the waypoint list and the teleport id list are cleared first, so when there is no
    /// current map or no NPCs on it, navigation is left idle. A destination on the current map
    /// gives a single waypoint.
    /// </summary>
    private static bool CalculateNavPath(NavData destination, LinkedList<NavData> output)
    {
        // 清空上次计算的结果
        output.Clear();
        instance.mIntList.Clear();
        // 判断目标场景对不对
        CBaseMap map = CGameWorld.GetSceneManager().GetCurrentMap();
        if (null == map)
            return false;

        if (destination.mapId == map.m_iId)
        {
            output.AddLast(destination);
            // 说明人已经在对的场景内
        }
        else
        {
            // 说明需要先进入传送点
            List<IcNpcListData> teleports = map.GetNpcShowList();
            if (teleports.Count == 0)
                return false;
            // Every teleport NPC on the current map whose teleport can reach the target map adds
            // its transfer position as a waypoint. Its type id goes into mIntList in the same
            // order, and the destination is appended last. For example, a target on map 7 seen
            // from map 3 with one matching portal NPC gives two waypoints: the portal position on
            // map 3, then the target.
            foreach (IcNpcListData  data in teleports)
            {
                if (null != data)
                {
                    int roleId = data.role.GetTypeId();
                    IcTeleport tele;
                    stTransferData navData;
                    if (CGameWorld.GetSceneManager().GetTeleport(roleId, out tele) && tele.Search(destination.mapId, out navData))
                    {
                        NavData newData = new NavData();
                        // The portal waypoint keeps the current map id because it is walked to
                        // before teleporting.
                        newData.mapId = map.m_iId;
                        newData.posX = navData.posX;
                        newData.posZ = navData.posZ;
                        output.AddLast(newData);
                        instance.mIntList.Add(roleId);
                    }
                }
            }
            output.AddLast(destination);
        }
        return true;
    }

    #endregion

    #region update func

    /// <summary>
    /// Runs one of three branches per call, chosen by mContinue and the waypoint count, then
    /// refreshes both kinds of arrows. Whenever FightDeadChooseEnable is set at a decision point,
    /// the flag is cleared and navigation stops instead of interacting or moving.
    /// </summary>
    public static void Update()
    {
        IcRole role = CGameWorld.FightRole();
        // Without a fight role or an instance, any plan is abandoned.
        if (null == role  || null == instance )
        {
            Stop();
            return;
        }

        // Final leg: once the role reports arrival, the horizontal distance to the waypoint
        // decides whether to interact with targetNpc.
        if (!instance.mContinue && instance.mNavList.Count == 1)
        {
            if (role.TargetReached())
            {
                NavData nav = instance.mNavList.First.Value;
                Vector3 localPos = role.GetPosition();
                // Example: waypoint (10, 20) and role at (12, 21) give 4 + 1 = 5, which is within
                // the default threshold of 16, so the NPC interaction fires.
                var distance = Vector2.SqrMagnitude(new Vector2(nav.posX, nav.posZ) - new Vector2(localPos.x, localPos.z));
                bool ret = distance <= instance.reachThreshold;
                if (ret)
                {
                    if (IcCommonUIManager.Instance.FightDeadChooseEnable)
                    {
                        IcCommonUIManager.Instance.FightDeadChooseEnable = false;
                        Stop();
                        return;
                    }
                    // 发NPC交互
                    IcCommonUIManager.Instance.ExecLua(instance.targetNpc);
                    Stop();
                }
            }
        }
        else if (!instance.mContinue  && role.TargetReached() && instance.mNavList.Count > 1)
        {
            // Portal leg: on arrival, interact with the earliest added teleport NPC; Continue
            // is expected to pop the waypoint afterwards.
            int roleId = instance.mIntList.Count - 1;
            // With no portal id left, nothing happens and this branch is checked again on the next
            // frame.
            if (roleId > -1)
            {
                if (IcCommonUIManager.Instance.FightDeadChooseEnable)
                {
                    IcCommonUIManager.Instance.FightDeadChooseEnable = false;
                    Stop();
                    return;
                }
                IcCommonUIManager.Instance.ExecLua(instance.mIntList[0]);
                // mContinue is set again, so the next call re-issues the move to the front
                // waypoint unless Continue has popped it by then.
                instance.mContinue = true;
            }
        }
        else if (instance.mContinue && instance.mNavList.Count > 0)
        {
            // Cleared first, so the move is issued only once per leg.
            instance.mContinue = false;

            if (IcCommonUIManager.Instance.FightDeadChooseEnable)
            {
                IcCommonUIManager.Instance.FightDeadChooseEnable = false;
                Stop();
                return;
            }
            NavData nav = instance.mNavList.First.Value;
            Vector3 pos;
            // The waypoint is projected onto the ground; if that fails, no move is issued for this
            // leg.
            if (CGameWorld.GetSceneManager().WorldToGroundPosition(new Vector3(nav.posX, 0, nav.posZ), out pos))
            {
                bool ret = false;
                // Already standing near the final waypoint: interact right away instead of moving.
                // This check uses the full 3D squared distance to the ground point, unlike the
                // horizontal distance used on arrival.
                if (instance.mNavList.Count == 1)
                {
                    float distance = Vector3.SqrMagnitude(pos - role.GetPosition());
                    if (distance <= instance.reachThreshold)
                    {
                        IcCommonUIManager.Instance.ExecLua(instance.targetNpc);
                        Stop();
                        ret = true;
                    }
                }
                // The auto-route UI is turned on only when RunTo accepts the move; the server flag
                // follows whether the game is online.
                if (!ret && role.RunTo(pos, CGameWorld.IsGameOnline(), false))
                {
                    IcCommonUIManager.Instance.SetTaskStateUIAutoRout(true);
                }
            }
        }

        instance.UpdateRoadSign();
        instance.UpdateTeamSign();
    }

    /// <summary>
    /// Only arms the arrow; UpdateRoadSign creates and orients it each frame. endSight is raised to
    /// at least 0.5.
    /// </summary>
    public static void ShowRoadSign(Vector3 dest, float endSight)
    {
        if (null == instance)
            return;

        endSight = Mathf.Max(0.5f, endSight);
        instance.mSignDest = dest;
        instance.mEndSight = endSight;
        instance.mTriggerSign = true;
    }

    /// <summary>
    /// Does nothing until the arrow has been created. It parks the arrow 50 units below the origin,
    /// deactivates it, and disarms the trigger, so it stays hidden until ShowRoadSign is called
    /// again.
    /// </summary>
    public static void HideRoadSign()
    {
        if (null != instance && null != instance.mRoadSign)
        {
            instance.mSignDest = Vector3.zero;
            instance.mEndSight = 0.0f;
            instance.mTriggerSign = false;
            instance.mRoadSign.enabled = false;
            instance.mRoadSign.SetPosition(Vector3.up * -50.0f);
            instance.mRoadSign.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the arrow, pointing horizontally toward the destination, while the role is farther
    /// than mEndSight from it. For example, mEndSight 5 gives 25: at 6 units (36) the arrow shows,
    /// and at 4 units (16) it is hidden and disarmed.
    /// </summary>
    public void UpdateRoadSign()
    {
        if (mTriggerSign)
        {
            IcRole role = CGameWorld.FightRole();
            if (null == role)
                return;

            Vector3 current = role.GetPosition();
            float sqrLength = Vector3.SqrMagnitude(mSignDest - current);
            if (sqrLength > mEndSight * mEndSight)
            {
                // When the role is mounted, the arrow hangs from the ride's center node instead of
                // the role's.
                GameObject center = role.GetNode(eActorNode.center);
                IcRide actorRide = role.GetRide();
                if (null != actorRide && actorRide.center)
                    center = actorRide.center.gameObject;

                Vector3 lookDir = role.CalculateMoveDir(mSignDest);
                // Zeroing y keeps the arrow level; normalizing afterwards restores unit length.
                lookDir.y = 0.0f;
                lookDir.Normalize();

                // 创建特效
                if (null == mRoadSign)
                {
                    long effectId = CGameWorld.GetEffectManager().AddEffectFollow((int)EN_EffectCfg.IncName.GUIDE_TO_PATH, center);
                    mRoadSign = CGameWorld.GetEffectManager().GetEffect(effectId) as IcEffectFollow;
                }
                mRoadSign.target = role.moveTransform;
                mRoadSign.SetLookRotation(lookDir, Vector3.up);
                mRoadSign.enabled = true;
                mRoadSign.offset = Vector3.up * 0.4f;
                mRoadSign.gameObject.SetActive(true);
            }
            else
            {
                HideRoadSign();
            }
        }
    }

    /// <summary>
    /// Uses the same parking as the road arrow; empty slots are skipped.
    /// </summary>
    private void HideTeamSign(int index)
    {
        IcEffectQuad quad = mTeamSign[index];
        if (null != quad)
        {
            quad.enabled = false;
            quad.SetPosition(Vector3.up * -50.0f);
            quad.gameObject.SetActive(false);
        }
    }

    private void HideAllTeamSign()
    {
        for (int i = 0; i < mTeamSign.Length; ++i)
        {
            HideTeamSign(i);
        }
    }

    /// <summary>
    /// Used only on team dungeon maps when both a main role and a fight role exist.
    /// </summary>
    private void UpdateTeamSign()
    {
        IcPlayer player = CGameWorld.MainRole();
        if (null == player)
            return;

        CBaseMap map = CGameWorld.GetMap();
        if (null == map || null == map.m_setting || map.m_setting.mapType != eMapType.eMapType_dungeon_team)
            return;

        IcRole fighter = CGameWorld.FightRole();
        if (null == fighter)
            return;

        Vector3 current = fighter.GetPosition();
        // Teammates more than 15 units away (225 squared) get an arrow.
        float threshold = 15.0f * 15.0f;

        // 获取队伍信息
        IcTeam team = CGameWorld.GetTeamManager().GetTeam();
        if (null != team)
        {
            // 获取特效挂载节点
            GameObject center = fighter.GetNode(eActorNode.center);
            IcRide actorRide = fighter.GetRide();
            if (null != actorRide && actorRide.center)
                center = actorRide.center.gameObject;

            Vector3 memberPos;
            // count is the next free arrow slot; slots are filled in member order on each call.
            int count = 0;

            IcRole[] attenders = team.GetAllAvatarRole();
            // The member index i is also the index used to fetch that member's position from the
            // team.
            for (int i = 0; i < (int)GameLimitValue.TeamMemberMaxSize; ++i)
            {
                var member = attenders[i];

                // 玩家自己无需处理
                if (null == member || member.m_iDataId == player.m_iDataId)
                    continue;

                // 位置信息获取失败时跳过
                if(!team.GetRolePositionIndex(i, out memberPos))
                    continue;

                float sqrLength = Vector3.SqrMagnitude(memberPos - current);
                if (sqrLength > threshold)
                {
                    Vector3 lookDir = fighter.CalculateMoveDir(memberPos);
                    lookDir.y = 0.0f;
                    lookDir.Normalize();

                    // 创建特效
                    if (null == mTeamSign[count])
                    {
                        long effectId = CGameWorld.GetEffectManager().AddEffectQuad((int)EN_EffectCfg.IncName.TEAM_GUIDE_TRAIL, center, width:3.0f, height:3.0f);
                        mTeamSign[count] = CGameWorld.GetEffectManager().GetEffect(effectId) as IcEffectQuad;
                        if (null != mTeamSign[count])
                            mTeamSign[count].duration = float.MaxValue;
                    }

                    mTeamSign[count].enabled = true;
                    mTeamSign[count].gameObject.SetActive(true);
                    mTeamSign[count].SetLookRotation(lookDir, Vector3.up);
                    mTeamSign[count].offset = Vector3.up;
                    mTeamSign[count].target = center;

                    ++count;
                }
            }

            // Slots not used on this call are hidden, so arrows disappear as teammates come within
            // range.
            for (; count < mTeamSign.Length; ++count)
            {
                HideTeamSign(count);
            }
        }
        else
        {
            HideAllTeamSign();
        }
    }

    #endregion


    /// <summary>
    /// Called after a portal interaction: it drops the reached waypoint and its portal id, and sets
    /// mContinue so the next Update moves toward the following waypoint.
    /// </summary>
    public static void Continue()
    {
        if (instance.mNavList.Count > 0)
        {
            instance.mNavList.RemoveFirst();
            instance.mContinue = true;
            int roleId = instance.mIntList.Count - 1;
            if (roleId > -1)
            {
                instance.mIntList.RemoveAt(0);
            }
        }

    }
}
