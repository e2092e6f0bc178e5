/*
 * Forwards movement requests for a role to the IcAIPath component on the same object. MoveTo needs
 * an owner set through SetOwner. It records on that owner whether the move is reported to the
 * server, then hands the target to the path. Stopping and nearest-role search need only the path.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(IcAIPath))]
public class IcMoveController : MonoBehaviour
{
    public IcAIPath aiPath;

    private IcRole m_owner;
    public float minMoveDistance = 0.5f;

    #region MonoBehaviour func

    /// <summary>
    /// RequireComponent ensures the IcAIPath exists when this lookup runs.
    /// </summary>
    protected virtual void Awake()
    {
        aiPath = GetComponent<IcAIPath>();
    }

    #endregion

    #region public func

    /// <summary>
    /// bTurn is inverted into the lock-rotation flag, and the move is not forced straight.
    /// </summary>
    public virtual bool MoveTo(Vector3 worldPos, bool bTurn, bool bSendToServer)
    {
        if (aiPath == null || null == m_owner)
        {
            return false;
        }
        m_owner.m_bServerMove = bSendToServer;
        return aiPath.SetTarget(worldPos, bSendToServer, false, !bTurn);
    }

    /// <summary>
    /// Always moves straight with rotation unlocked.
    /// </summary>
    public virtual bool MoveTo(Vector3 worldPos, bool bSendToServer)
    {
        if (aiPath == null || null == m_owner)
        {
            return false;
        }
        m_owner.m_bServerMove = bSendToServer;
        return aiPath.SetTarget(worldPos, bSendToServer, true, false);
    }

    public virtual bool MoveTo(Vector3 worldPos, bool bSendToServer, bool bMoveStraight, bool bLockRotation)
    {
        if (aiPath == null || null == m_owner)
        {
            return false;
        }
        m_owner.m_bServerMove = bSendToServer;
        return aiPath.SetTarget(worldPos, bSendToServer, bMoveStraight, bLockRotation);
    }

    public bool SearchNearestRole(List<IcRole> roles, IcAstarPath.OnPathComplete callback)
    {
        if (aiPath == null)
        {
            return false;
        }
        return aiPath.SearchNearestRole(roles, callback);
    }

    public virtual void Stop()
    {
        if (aiPath != null)
        {
            aiPath.Stop();
        }
    }

    public virtual void StopLockRotationMove()
    {
        if (aiPath != null)
        {
            aiPath.StopLockRotationMove();
        }
    }

    /// <summary>
    /// Until this is called, every MoveTo overload returns false without moving.
    /// </summary>
    public void SetOwner(IcRole role)
    {
        m_owner = role;
    }
    #endregion
}
