/*
 * Wraps Unity's NavMeshAgent for a role. Speed is copied from the owner every frame, and arrival
 * is detected when the remaining distance reaches zero. The owner is told once per move through
 * OnTargetReached. MoveTo sets a destination and marks the move unfinished, and
 * IsPositionReachable finds a walkable point for a target.
 */
using UnityEngine;

[RequireComponent(typeof(UnityEngine.NavMeshAgent))]
public class IcNavmeshAgent : MonoBehaviour
{
    private UnityEngine.NavMeshAgent mNavmeshAgent;
    private IcRole mOwner = null;
    /// <summary>
    /// Starts true, so no arrival callback fires before the first move.
    /// </summary>
    private bool mTargetReached = true;

    private Vector3 targetPosition;
    public float rayCastOffset = 0.7f;

    #region property

    public UnityEngine.NavMeshAgent navmeshAgent
    {
        get { return mNavmeshAgent; }
    }


    public IcRole owner
    {
        get
        {
            return mOwner;
        }
        set
        {
            // Assigning a new non-null owner turns obstacle avoidance off when an agent exists.
            if (mOwner != value)
            {
                mOwner = value;
                if (null != navmeshAgent && null != mOwner)
                {
                    navmeshAgent.obstacleAvoidanceType = UnityEngine.ObstacleAvoidanceType.NoObstacleAvoidance;
                }
            }
        }
    }

    public bool targetReached
    {
        get
        {
            return mTargetReached;
        }

        set
        {
            // The callback fires only on a change from false to true, so setting true repeatedly
            // does not repeat it.
            if (!mTargetReached && value)
            {
                if (owner)
                    owner.OnTargetReached();
            }

            mTargetReached = value;
        }
    }

    #endregion

    #region MonoBehaviour func

    private void Awake()
    {
        mNavmeshAgent = GetComponent<UnityEngine.NavMeshAgent>();
        if (mNavmeshAgent != null)
        {
            // A very high turn rate and acceleration make turning and speeding up almost instant.
            mNavmeshAgent.angularSpeed = 1080;
            mNavmeshAgent.acceleration = 5000;
        }
    }

    public void Update()
    {
        if (null == navmeshAgent)
            return;

        navmeshAgent.speed = owner.GetActualSpeed();
        // pathPending is checked because remainingDistance is not meaningful until the path has
        // been computed.
        if (!targetReached && Mathf.Approximately(this.navmeshAgent.remainingDistance, 0.0f) && !navmeshAgent.pathPending)
            targetReached = true;
    }

    #endregion

    #region public func
    public bool MoveTo( Vector3 worldPos, bool straight, bool bSendToServer)
    {
        if (null == navmeshAgent)
            return false;

        // A straight move traces along the navmesh toward a point 0.7 above the target and
        // shortens the target to where that trace is blocked.
        if (straight)
        {
            UnityEngine.NavMeshHit hit;
            if (navmeshAgent.Raycast(worldPos + Vector3.up * 0.7f, out hit))
                worldPos = hit.position;
        }

        targetPosition = worldPos;
        navmeshAgent.SetDestination(targetPosition);

        // Set after SetDestination; it goes from true to false here, so no arrival callback fires.
        targetReached = false;
        return true;
    }

    public bool MoveTo( Vector3 worldPos, bool bSendToServer)
    {
        return MoveTo(worldPos, false, bSendToServer);
    }
    #endregion

    #region helper func

    /// <summary>
    /// Returns the target itself when a complete path exists, otherwise the closest navmesh point
    /// within 10 units; nearestPos is zero when both fail.
    /// </summary>
    public bool IsPositionReachable(Vector3 worldPos, out Vector3 nearestPos)
    {

        nearestPos = Vector3.zero;
        if (null == navmeshAgent)
            return false;

        var path = new UnityEngine.NavMeshPath();
        navmeshAgent.CalculatePath(worldPos, path);
        if (path.status == UnityEngine.NavMeshPathStatus.PathComplete)
        {
            nearestPos = worldPos;
            return true;
        }
        UnityEngine.NavMeshHit hit;
        if (UnityEngine.NavMesh.SamplePosition(worldPos, out hit, 10, navmeshAgent.walkableMask))
        {
            nearestPos = hit.position;
            return true;
        }
        return false;
    }

    #endregion
}
