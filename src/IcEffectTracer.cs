/*
 * Homes an instance toward a moving target. Each frame it faces the target's current position,
 * steps toward it at moveSpeed, and republishes the new position as the attack position. The
 * effect ends when no instance was spawned, when the target is gone, or when the target is within
 * collisionDist.
 */
using UnityEngine;

/// <summary>
/// 追踪效果
/// </summary>
public class IcEffectTracer : IcEffectBase
{
    public Transform sourceObject;
    public Transform targetObject;
    Vector3 sourcePosition;
    public float collisionDist = 0.5f; // 碰撞距离
    public float moveSpeed = 2; // M/Second

    protected override void Init()
    {
        if (sourceObject != null && targetObject != null)
        {
            Transform prefab = GenerateInstance(mAsset);
            if (prefab != null)
            {
                mEffectInstances.Add(prefab);
            }
            sourcePosition = sourceObject.position;
            mCachedTransform.position = sourcePosition;
        }

        mLoadingStatus = eInitProcess.Initialized;
        mStartTime = Time.time;
    }

    public override bool IsAlive()
    {
        if (mEffectInstances.Count < 1)
        {
            return false;
        }
        if (targetObject == null)
        {
            // A destroyed or unset target ends the effect.
            return false;
        }
        Vector3 targetPos = targetObject.position;
        Vector3 currentPos = mCachedTransform.position;
        float distance = (targetPos - currentPos).magnitude;
        return distance > collisionDist;
    }

    protected override void UpdatePosition()
    {
        if (targetObject != null)
        {
            Vector3 currentPos = mCachedTransform.position;
            Vector3 destPos = targetObject.position;
            Vector3 diff = destPos - currentPos;
            // Normalising makes the step length depend only on speed and frame time, not on the
            // remaining distance.
            diff.Normalize();
            mCachedTransform.forward = diff;
            // For example, 2 m/s with a 0.02 s frame moves 0.04 m.
            mCachedTransform.position = currentPos + diff * moveSpeed * Time.deltaTime;

            mAttackPositions.Clear();
            mAttackPositions.Add(mCachedTransform.position);
        }
    }
}
