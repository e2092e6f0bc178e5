using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A dropped item on the ground: it flies from where it dropped to its target point in
/// FLY_TIME seconds, then the fight role fetches it by walking within PICK_RANGE of it. The
/// fetch is asked again only after the role has left and come back; the map removes the trigger
/// when the server takes the item away.
/// </summary>
public class IcTrigger_DropItem : IcTrigger
{
    public const float FLY_TIME = 0.5f;
    public const float PICK_RANGE = 1.5f;

    public CIsObject item;

    private Vector3 mStart;
    private Vector3 mTarget;
    private float mTime = 0f;
    private bool mFetched = false;
    private GameObject mObject;

    public IcTrigger_DropItem(CIsObject dropItem, Vector3 startPt, Vector3 targetPt)
    {
        item = dropItem;
        mStart = startPt;
        mTarget = targetPt;
        mObject = new GameObject("drop_" + dropItem.m_oId);
        mObject.transform.position = startPt;
    }

    public override bool Update(List<IcRole> roles)
    {
        if (mTime < FLY_TIME)
        {
            mTime += Time.deltaTime;
            if (mObject != null)
            {
                mObject.transform.position = Vector3.Lerp(mStart, mTarget, mTime / FLY_TIME);
            }
            return true;
        }

        IcRole fighter = CGameWorld.FightRole();
        if (fighter == null || !fighter.IsAlive())
        {
            return true;
        }

        bool inRange = (fighter.GetPosition() - mTarget).sqrMagnitude <= PICK_RANGE * PICK_RANGE;
        if (inRange && !mFetched)
        {
            CGameWorld.GetGameHandler().FetchDropItem(item);
        }
        mFetched = inRange;
        return true;
    }

    public override void Destroy()
    {
        if (mObject != null)
        {
            CUtil.Destroy(mObject);
            mObject = null;
        }
    }
}
