/*
 * Moves one spawned instance in a straight line from the sender's position at Init to a fixed
 * target point at constant speed. The position is interpolated from elapsed time rather than
 * stepped, and each update republishes it as the single attack position. The effect ends once the
 * position is within collisionDist of the target.
 */
using UnityEngine;

/// <summary>
/// 追踪目标点效果
/// </summary>
public class IcEffectMissile : IcEffectBase
{
    public GameObject sourceObject; // 发射者
    public Vector3 targetPosition = Vector3.zero;
    public float collisionDist = 0.1f; // 碰撞距离
    public float moveSpeed = 2; // M/Second
    float mCostTime;
    Vector3 sourcePosition;

    protected override void Init()
    {
        if (sourceObject != null)
        {
            Transform prefab = GenerateInstance(mAsset);
            if (prefab != null)
            {
                mEffectInstances.Add(prefab);
            }
            sourcePosition = sourceObject.transform.position;
            mCachedTransform.position = sourcePosition;
            Vector3 diff = targetPosition - sourcePosition;
            mCachedTransform.forward = diff;
            float manitude = diff.magnitude;
            // Travel time is distance divided by speed; 4 m at 2 m/s takes 2 s. A speed of zero or
            // less gives 0.001 s, so the object reaches the target almost at once.
            mCostTime = moveSpeed > 0 ? manitude / moveSpeed : 0.001f;
        }
        mLoadingStatus = eInitProcess.Initialized;
        mStartTime = Time.time;
    }

    public override bool IsAlive()
    {
        // With no instance spawned, the effect reports itself dead immediately.
        if (mEffectInstances.Count < 1)
        {
            return false;
        }
        Vector3 currentPos = mCachedTransform.position;
        float sqrDistance = (targetPosition - currentPos).sqrMagnitude;
        // Comparing squared values gives the same result as comparing distances, without a square
        // root.
        return sqrDistance > collisionDist * collisionDist;
    }

    protected override void UpdatePosition()
    {
        float currentTime = Time.time;
        float delt = currentTime - mStartTime;
        // The factor is capped at 1, so the object stops exactly on the target.
        float factor = Mathf.Min(1, delt / mCostTime);
        Vector3 nextPos = Vector3.Lerp(sourcePosition, targetPosition, factor);
        mCachedTransform.position = nextPos;

        mAttackPositions.Clear();
        mAttackPositions.Add(mCachedTransform.position);
    }
}
