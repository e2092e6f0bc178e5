/*
 * Moves an agent toward a target point every frame, either straight at it or along a smoothed grid
 * path. SetTarget turns the agent's position and the target into grid tiles. If bMoveStraight is
 * set or the grid reports a clear line between the tiles, the agent heads straight for
 * targetPoint. Otherwise any blocked start or end tile is moved to a nearby free tile and an
 * asynchronous search is started through IcAstarPath, whose callback stores the path as world
 * points. Update calls CalculateVelocityNew, turns the owner toward targetDirection and hands the
 * velocity to the controller, with targetReached, canSearchAgain and currentWaypointIndex shared
 * between requests, callbacks and the per-frame step. SetOwner must run before Start, because
 * Start fetches the grid graph only when an owner is set.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Pairs a grid tile number with the role standing on it, as one candidate destination for
/// SearchNearestRole.
/// </summary>
public class stDijPathTarget
{
    public IcRole role = null;
    public int nodeNum = -1;

    public stDijPathTarget(int nodeNum,IcRole role)
    {
        this.nodeNum = nodeNum;
        this.role = role;
    }
}

public class IcAIPath : MonoBehaviour
{
    /// <summary>
    /// When true, straight moves keep the current heading instead of turning toward the target, and
    /// skip the facing check, so the agent can slide sideways at full speed; StopLockRotationMove
    /// only acts in this mode.
    /// </summary>
    private bool lockRotation = false;
    /// <summary>
    /// Chooses the branch in CalculateVelocityNew: true heads straight for targetPoint, false
    /// follows m_smoothPath.
    /// </summary>
    private bool unuseAStarPath = false;

    public float sleepVelocity = 0.05f;

    /// <summary>
    /// Only a fallback, because it is overwritten with the owner's GetActualSpeed on every moving
    /// frame when an owner is set.
    /// </summary>
    private float speed = 5;
    public float turningSpeed = 12;
    public float slowdownDistance = 0.4f;
    /// <summary>
    /// Compared in squared form against the horizontal distance, so 0.5 means a squared distance
    /// below 0.25 advances to the next waypoint.
    /// </summary>
    public float pickNextWaypointDist = 0.5f;
    /// <summary>
    /// Maximum distance ahead along the current segment that CalculateTargetPoint aims for.
    /// </summary>
    public float forwardLook = 1;
    public float endReachedDistance = 0.2f;

    public bool closestOnPathCheck = true;

    public float reachableThreshold = 0.71f;

    protected float minMoveScale = 0.05f;

    protected IcSimpleController mController;

    protected Transform trans;

    private float lastRepath = -9999;          //The time at which the last path request was created

    protected bool targetReached = true;                 //Tells if the endpoint of the path has been reached or not
    protected bool canSearchAgain = true;	               //True if we are ready to search for another path. Set to false when a search is going on, and to true when it is completed.

    protected int currentWaypointIndex = 0;              //The current waypoint that pathfinding paths are being navigated over. This is a part of the path array

    protected Vector3 targetPoint;		//Current target point
    /// <summary>
    /// Start tile of the current request, possibly moved to a free tile; kept so ReFindPathAsync
    /// can retry from it.
    /// </summary>
    private int m_x0, m_y0;
    /// <summary>
    /// Destination tile of the current request, changed again by ReFindPathAsync when the first
    /// search fails.
    /// </summary>
    private int m_x1, m_y1;
    protected Vector3 targetDirection;	//The targeted rotation of the character, this is typically facing towards the pathfinder target

    [HideInInspector]
    public TargetReachedCB reachCallback;

    [HideInInspector]
    public int constrainArea = -1;

    /// <summary>
    /// Raw grid path that is sent to the server through the owner when this agent is the fight
    /// role.
    /// </summary>
    private List<Vector2> m_originalPath = null;
    /// <summary>
    /// Smoothed path in world space that the per-frame movement follows; null while a search is
    /// still pending.
    /// </summary>
    private List<Vector3> m_smoothPath = null;
    /// <summary>
    /// Handed to BresenhamLine on each straight-line request.
    /// </summary>
    private List<Vector2> m_originalPathCache = new List<Vector2>(32);
    private IcGridGraph m_gridGraph = null;

    /// <summary>
    /// Cleared and refilled on each SearchNearestRole call.
    /// </summary>
    private List<stDijPathTarget> targetsCache = new List<stDijPathTarget>(32);

    public delegate void TargetReachedCB();

    public IcSimpleController controller
    {
        get
        {
            return mController;
        }
        set
        {
            mController = value;
        }
    }

    /// <summary>
    /// Returns true if the end of the path has been reached.
    /// </summary>
    public bool TargetReached
    {
        get
        {
            return targetReached;
        }
    }

    virtual protected void Awake()
    {
        trans = transform;

        IcProfiler.StartProfile("GetComponentInChildren <IcSimpleController>");
        controller = GetComponentInChildren<IcSimpleController>();
        IcProfiler.EndProfile("GetComponentInChildren <IcSimpleController>");
    }

    void Start()
    {
        if (m_owner != null)
        {
            m_gridGraph = m_owner.GetPathFinder();
        }
    }

    /// <summary>
    /// Every frame, even after arrival, the controller gets a velocity, zero once the target is
    /// reached, so it does not keep an old one. Velocity is worked out before rotating because
    /// CalculateVelocityNew also sets targetDirection.
    /// </summary>
    virtual public void Update()
    {
        if (targetReached)
        {
            if (controller != null)
            {
                controller.Move(Vector3.zero);
            }

            return;
        }

        Vector3 velocity = CalculateVelocityNew(CurrentPosition());

        // Skipping a zero direction keeps a zero vector out of Quaternion.LookRotation.
        if (targetDirection != Vector3.zero)
        {
            RotateTowards(targetDirection);
        }

        if (controller != null)
        {
            controller.Move(velocity);
        }
        else
        {
            transform.Translate(velocity * Time.deltaTime, Space.World);
        }
    }

    /// <summary>
    /// Calls OnTargetReached every time, even if the target had already been reached; collisions
    /// also end up here.
    /// </summary>
    public void Stop()
    {
        targetReached = true;
        canSearchAgain = true;

        OnTargetReached();
    }

    /// <summary>
    /// 锁定朝向的移动状态下停止移动
    /// </summary>
    public void StopLockRotationMove()
    {
        if (lockRotation)
        {
            Stop();
        }
    }

    /// <summary>
    /// Ignores height, and returns the squared distance so callers compare it with squared
    /// thresholds and skip a square root.
    /// </summary>
    protected float XZSqrMagnitude(Vector3 a, Vector3 b)
    {
        float dx = b.x - a.x;
        float dz = b.z - a.z;
        return dx * dx + dz * dz;
    }

    /// <summary>
    /// Returns the current position of this agent
    /// </summary>
    public virtual Vector3 CurrentPosition()
    {
        if (m_owner != null)
            return m_owner.GetPosition();
        else
            return Vector3.zero;
    }

    /// <summary>
    /// nearestPos stays equal to worldPos when there is no grid, when the tile is free, or when no
    /// nearby free tile is found.
    /// </summary>
    public void CalcPositionReachable(Vector3 worldPos, out Vector3 nearestPos)
    {
        nearestPos = worldPos;

        if (m_gridGraph != null)
        {
            int x, y;
            CGameWorld.GetSceneManager().GetServerPosition(worldPos, out x, out y);

            if (!m_gridGraph.FreeTile(x, y))
            {
                bool bFound = m_gridGraph.GetNonBlockRound(ref x, ref y, -1);
                if (bFound)
                {
                    nearestPos = CGameWorld.GetSceneManager().GetPosition(x, y);
                }
            }
        }
    }

    /// <summary>
    /// Returns false when no grid graph is set, so an agent without an owner treats every point as
    /// unreachable.
    /// </summary>
    public bool IsPositionReachable(Vector3 worldPos)
    {
        if (m_gridGraph == null)
        {
            return false;
        }

        int x, y;
        CGameWorld.GetSceneManager().GetServerPosition(worldPos, out x, out y);

        return m_gridGraph.FreeTile(x, y);
    }

    /// <summary>
    /// Returns false without touching any state if the owner, grid or controller is missing.
    /// Otherwise it clears the old path and marks the agent as moving before the search result is
    /// known, so Update returns zero velocity until a path arrives.
    /// </summary>
    public bool SetTarget(Vector3 targetPosition,bool bSendToServer,bool bMoveStraight,bool bLockRotation)
    {
        if (m_owner == null || m_gridGraph == null || controller == null)
        {
            return false;
        }

        lockRotation = bLockRotation;

        m_originalPath = null;
        m_smoothPath = null;

        bool bFoundPath = true;
        targetReached = false;
        // Resets the one-retry guard so each new target gets one more attempt after a failed
        // search.
        m_bReFindPathAsync = false;

        targetPoint = targetPosition;

        CGameWorld.GetSceneManager().GetServerPosition(CurrentPosition(), out m_x0, out m_y0);
        CGameWorld.GetSceneManager().GetServerPosition(targetPosition, out m_x1, out m_y1);

        if (bMoveStraight)
        {
            unuseAStarPath = true;
        }
        else
        {
            // A clear line of sight between the tiles means a straight move, and only a blocked
            // line starts a path search.
            bool bUseSP = !m_gridGraph.LineOfSightTest(m_x0, m_y0, m_x1, m_y1);
            if (bUseSP)
            {
                unuseAStarPath = false;

                if (!m_gridGraph.FreeTile(m_x0, m_y0))
                {
                    bFoundPath = m_gridGraph.GetNonBlockRound(ref m_x0, ref m_y0, -1);
                }
                if (bFoundPath)
                {
                    if (!m_gridGraph.FreeTile(m_x1, m_y1))
                    {
                        bFoundPath = m_gridGraph.GetNonBlockRound(ref m_x1, ref m_y1, -1);
                    }

                    if (bFoundPath)
                    {
                        // The agent aims at the free tile it was moved to, not at the raw target
                        // position.
                        targetPoint = CGameWorld.GetSceneManager().GetPosition(m_x1, m_y1);
                        bFoundPath = FindPathAsync(m_x0, m_y0, m_x1, m_y1);
                    }
                }
            }
            else
            {
                unuseAStarPath = true;
            }
        }

        // Straight moves build a Bresenham grid line only when the move goes to the server and
        // this agent is the fight role; that line becomes the server path. With bMoveStraight the
        // tiles here are the raw ones, not moved to free tiles.
        if (bFoundPath && unuseAStarPath && bSendToServer && CGameWorld.FightRole() == m_owner)
        {
            bFoundPath = FindLinePath(m_x0, m_y0, m_x1, m_y1);
        }

        // Runs after the path calls, so it ends false on every route that passes the first check,
        // including after OnPathCompleteSync has set it true.
        canSearchAgain = false;

        return bFoundPath;
    }

    /// <summary>
    /// Builds its path at once and finishes through OnPathCompleteSync before returning.
    /// </summary>
    private bool FindLinePath(int x0, int y0, int x1, int y1)
    {
        if (m_gridGraph != null)
        {
            m_originalPath = m_gridGraph.BresenhamLine(x0, y0, x1, y1, true, m_originalPathCache);
            OnPathCompleteSync();
            return true;
        }
        else
        {
            return false;
        }
    }

    private void OnPathCompleteSync()
    {
        if (CGameWorld.FightRole() == m_owner)
        {
            m_owner.SetServerPath(m_originalPath);
        }

        currentWaypointIndex = 0;
        targetReached = false;
        canSearchAgain = true;
    }

    /// <summary>
    /// If the search cannot be started, the agent is marked as arrived without calling
    /// OnTargetReached.
    /// </summary>
    private bool FindPathAsync(int x0, int y0, int x1, int y1)
    {
        if (m_gridGraph != null)
        {
            if (StartPath(x0, y0, x1, y1, OnPathCompleteAsync))
            {
                return true;
            }
            else
            {
                currentWaypointIndex = 0;
                targetReached = true;
                canSearchAgain = true;
            }
        }

        return false;
    }

    /// <summary>
    /// Ignored once the graph or owner is gone. On success the grid coordinates of the smoothed
    /// path are cut to ints and turned into world points, and waypoint following restarts at index
    /// 0. On failure one retry is tried, and if no retry is possible the reach callback fires.
    /// </summary>
    private void OnPathCompleteAsync(bool bFailed, List<Vector2> originalPath, List<Vector2> smoothPath, stDijPathTarget target)
    {
        if (m_gridGraph == null || m_owner == null)
        {
            return;
        }

        if (!bFailed)
        {
            m_originalPath = originalPath;

            List<Vector3> pathVec3 = new List<Vector3>();
            for (int i = 0; i < smoothPath.Count; i++)
            {
                pathVec3.Add(CGameWorld.GetSceneManager().GetPosition((int)smoothPath[i].x, (int)smoothPath[i].y, eMapHeightType.none));
            }
            m_smoothPath = pathVec3;

            if (CGameWorld.FightRole() == m_owner)
            {
                m_owner.SetServerPath(m_originalPath);
            }

            currentWaypointIndex = 0;
            targetReached = false;
            canSearchAgain = true;
        }
        else
        {
            bool bAgain = ReFindPathAsync();
            if (!bAgain)
                OnTargetReached();
        }
    }

    /// <summary>
    /// Allows at most one retry for each SetTarget call.
    /// </summary>
    private bool m_bReFindPathAsync = false;

    /// <summary>
    /// Asks the grid for another free destination tile, given the start tile, and starts a new
    /// search toward it. It returns false at once if a retry has already been used.
    /// </summary>
    private bool ReFindPathAsync()
    {
        if (m_bReFindPathAsync)
        {
            return false;
        }

        m_bReFindPathAsync = true;
        bool bFoundPath = m_gridGraph.GetNonBlockDir(ref m_x1, ref m_y1, m_x0, m_y0, true);

        if (bFoundPath)
        {
            targetPoint = CGameWorld.GetSceneManager().GetPosition(m_x1, m_y1);
            bFoundPath = FindPathAsync(m_x0, m_y0, m_x1, m_y1);
            if (bFoundPath)
            {
                // A search is now pending, so the agent is not ready to search again until the
                // callback runs.
                canSearchAgain = false;
            }
            else
            {
                currentWaypointIndex = 0;
                targetReached = true;
                canSearchAgain = true;
            }
        }

        return bFoundPath;
    }

    /// <summary>
    /// Calculate the velocity 
    /// </summary>
    protected Vector3 CalculateVelocityNew(Vector3 currentPosition)
    {
        Vector3 forward = (m_owner != null) ? m_owner.GetForward() : Vector3.forward;

        if (!unuseAStarPath)
        {
            // While the asynchronous path is pending the agent stays still.
            if (m_smoothPath == null)
                return Vector3.zero;

            if (m_smoothPath.Count == 0)
            {
                return Vector3.zero;
            }

            //Local variable for quick access
            List<Vector3> vPath = m_smoothPath;
            
            //Add point here if only applicable
            if (vPath.Count == 1)
            {
                // A single-point path gets the current position added in front of it, so there is
                // always one segment to follow. This changes m_smoothPath itself, so it happens
                // only once.
                vPath.Insert(0, currentPosition);
            }
            
            //Make sure the path contains at least 2 points
            if (currentWaypointIndex >= vPath.Count)
            {
                currentWaypointIndex = vPath.Count - 1;
            }
            
            if (currentWaypointIndex <= 1)
            {
                currentWaypointIndex = 1;
            }

            //Increment the waypointindex if character is close enough
            while (true)
            {
                if (currentWaypointIndex < vPath.Count - 1)
                {
                    float dist = XZSqrMagnitude(vPath[currentWaypointIndex], currentPosition);
                    if (dist < pickNextWaypointDist * pickNextWaypointDist)
                    {
                        currentWaypointIndex++;
                    }
                    else
                    {
                        break;
                    }
                }
                else
                {
                    break;
                }
            }

            Vector3 dir = vPath[currentWaypointIndex] - vPath[currentWaypointIndex - 1];
            // Aims at a look-ahead point on the current segment rather than at the waypoint
            // itself, which smooths corners.
            Vector3 targetpoint = CalculateTargetPoint(currentPosition, vPath[currentWaypointIndex - 1], vPath[currentWaypointIndex]);
            dir = targetpoint - currentPosition;
            dir.y = 0;

            //Direction to the next waypoint
            float targetDist = dir.magnitude;

            // Distance to the look-ahead point divided by slowdownDistance. For example 0.2 / 0.4
            // gives half speed, and anything at or above 0.4 gives full speed.
            float slowdown = Mathf.Clamp01(targetDist / slowdownDistance);

            targetDirection = dir;
            targetPoint = targetpoint;

            // Arrival counts only on the last segment; being close to a middle waypoint never ends
            // the move.
            if (currentWaypointIndex == vPath.Count - 1 && targetDist <= endReachedDistance)
            {
                if (!targetReached)
                {
                    targetReached = true;
                    OnTargetReached();
                }

                return Vector3.zero;
            }

            Vector3 forward2 = forward;
            float dot = Vector3.Dot(dir.normalized, forward2);

            // When the heading is more than about 45 degrees away from the target direction (dot
            // 0.7), the agent does not move and only turns, through RotateTowards in Update.
            if (dot < 0.7f)
            {
                return Vector3.zero;
            }

            if (m_owner != null)
            {
                speed = m_owner.GetActualSpeed();
            }

            // For example, speed 5, dot 0.9 and slowdown 0.5 give 2.25.
            float actualSpeed = speed * dot * slowdown;

            // Limits one frame's step to half the remaining distance so the agent cannot
            // overshoot. With 0.1 left and deltaTime 0.02 the cap is 2.5, a step of 0.05. The
            // deltaTime check avoids dividing by zero.
            if (Time.deltaTime > 0)
                actualSpeed = Mathf.Clamp(actualSpeed, 0, targetDist / (Time.deltaTime * 2));

            //Direction calculated from the speed and the difference in angle with the forward direction
            return actualSpeed * dir.normalized;
        }
        else
        {
            Vector3 dir = targetPoint - currentPosition;
            dir.y = 0;
            
            //Direction to the next waypoint
            float targetDist = dir.magnitude;

            // With locked rotation the agent keeps its current forward and dot stays 1 below, so
            // it moves at full speed in any direction.
            targetDirection = lockRotation ? forward : dir;

            if (targetDist <= endReachedDistance)
            {
                if (!targetReached)
                {
                    targetReached = true;
                    OnTargetReached();
                }

                return Vector3.zero;
            }

            Vector3 forward2 = forward;
            float dot = 1;
            if (!lockRotation)
            {
                dot = Vector3.Dot(dir.normalized, forward2);

                if (dot < 0.7f)
                {
                    return Vector3.zero;
                }
            }

            if (m_owner != null)
            {
                speed = m_owner.GetActualSpeed();
            }

            float actualSpeed = speed * dot;

            if (Time.deltaTime > 0)
                actualSpeed = Mathf.Clamp(actualSpeed, 0, targetDist / (Time.deltaTime * 2));

            //Direction calculated from the speed and the difference in angle with the forward direction
            return actualSpeed * dir.normalized;
        }
    }

    /// <summary>
    /// Moves the agent's own tile to a free neighbour if it is blocked, then starts the
    /// multi-target search from there.
    /// </summary>
    public bool SearchNearestRole(List<IcRole> roles, IcAstarPath.OnPathComplete callback)
    {
        if (m_gridGraph == null)
            return false;

        int x, y;
        CGameWorld.GetSceneManager().GetServerPosition(CurrentPosition(), out x, out y);
        bool bFoundPath = true;
        if (!m_gridGraph.FreeTile(x, y))
        {
            bFoundPath = m_gridGraph.GetNonBlockRound(ref x, ref y, -1);
        }

        if (bFoundPath)
        {
            bFoundPath = SearchNearestRole(x, y, roles, callback);
        }

        return bFoundPath;
    }

    /// <summary>
    /// Contacts while the controller moves downward are ignored; any other hit stops the move.
    /// </summary>
    public void OnControllerColliderHit(ControllerColliderHit hit)
    {
        if (hit.moveDirection.y < 0)
            return;

        Stop();
    }

    /// <summary>
    /// Turns the owner's moveTransform, or this transform without an owner, a fraction of the way
    /// per frame. With speed 12 and deltaTime 0.016 that fraction is about 0.19. Pitch and roll are
    /// then cleared so only the yaw changes.
    /// </summary>
    virtual protected void RotateTowards(Vector3 dir)
    {
        Transform tf = (m_owner != null) ? m_owner.moveTransform : trans;

        if (tf != null)
        {
            Quaternion rot = tf.rotation;
            Quaternion toTarget = Quaternion.LookRotation(dir);

            float actualSpeed = turningSpeed;
            if (m_owner != null)
            {
                actualSpeed = m_owner.GetTurningSpeedRun();
            }
            rot = Quaternion.Slerp(rot, toTarget, actualSpeed * Time.deltaTime);
            Vector3 euler = rot.eulerAngles;
            euler.z = 0.0f;
            euler.x = 0.0f;
            rot = Quaternion.Euler(euler);
            tf.rotation = rot;
        }
    }

    /// <summary>
    /// Calculates target point from the current line segment 
    /// </summary>
    protected Vector3 CalculateTargetPoint(Vector3 p, Vector3 a, Vector3 b)
    {
        a.y = p.y;
        b.y = p.y;
        float magn = (a - b).magnitude;
        // A segment of zero length returns its start, which also keeps NearestPointFactor from
        // dividing by zero.
        if (magn == 0)
            return a;

        float closest = Clamp01(NearestPointFactor(a, b, p));
        Vector3 point = (b - a) * closest + a;
        float distance = (point - p).magnitude;

        float lookAhead = Mathf.Clamp(forwardLook - distance, 0.0f, forwardLook);
        float offset = lookAhead / magn;
        offset = Mathf.Clamp(offset + closest, 0.0f, 1.0f);
        return (b - a) * offset + a;
    }

    static float Clamp01(float a)
    {
        return a > 1f ? 1f : (a < 0f ? 0f : a);
    }

    /// <summary>
    /// Factor of how far along the line segment the closest point to #p is.
    /// </summary>
    static float NearestPointFactor(Vector3 lineStart, Vector3 lineEnd, Vector3 point)
    {
        Vector3 lineDirection = lineEnd - lineStart;
        float length = lineDirection.magnitude;
        lineDirection /= length;

        float closestPoint = Vector3.Dot(point - lineStart, lineDirection);
        return closestPoint / length;
    }

    /// <summary>
    /// Runs on arrival, on Stop and when a failed search cannot be retried; subclasses can override
    /// it.
    /// </summary>
    virtual public void OnTargetReached()
    {
        if (reachCallback != null)
        {
            reachCallback();
        }
    }

    private IcRole m_owner = null;

    public void SetOwner(IcRole role)
    {
        m_owner = role;
    }

    /// <summary>
    /// Starts the search on the shared IcAstarPath instance with this agent's grid; the callback
    /// receives the result later.
    /// </summary>
    public bool StartPath(int sx, int sy, int dx, int dy, IcAstarPath.OnPathComplete callback)
    {
        bool bRet = IcAstarPath.Instance().StartPath(sx, sy, dx, dy, m_gridGraph, callback);
        return bRet;
    }

    /// <summary>
    /// Collects every listed role standing on a free tile as a target, and skips null roles and
    /// blocked tiles. Returns false when no graph, no list or no usable target exists, otherwise
    /// starts one search from the start tile toward all targets.
    /// </summary>
    public bool SearchNearestRole(int sx, int sy, List<IcRole> roles, IcAstarPath.OnPathComplete callback)
    {
        bool bRet = false;
        if (m_gridGraph == null)
        {
            return bRet;
        }
        if (roles == null)
        {
            return bRet;
        }

        targetsCache.Clear();
        for (int i = 0; i < roles.Count; ++i)
        {
            int x, y;
            IcRole role = roles[i];
            if (role != null)
            {
                CGameWorld.GetSceneManager().GetServerPosition(role.GetPosition(), out x, out y);
                if (!m_gridGraph.FreeTile(x, y))
                {
                    continue;
                }
                int nodeNum = m_gridGraph.TileNum(x, y);

                targetsCache.Add(new stDijPathTarget(nodeNum, role));
            }
        }

        if (targetsCache.Count < 1)
        {
            return bRet;
        }

        bRet = IcAstarPath.Instance().StartDijPath(sx, sy, targetsCache, m_gridGraph, callback);

        return bRet;
    }
}
