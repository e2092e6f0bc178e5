using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The triggers of the current map: event triggers of its entities and the items dropped on it.
/// Ids start at 1, so an id of 0 or less means no trigger.
/// </summary>
public class IcTriggerSystem
{
    private Dictionary<long, IcTrigger> mTriggers = new Dictionary<long, IcTrigger>();
    private List<IcTrigger> mUpdating = new List<IcTrigger>();
    private long mNextId = 1;

    private long Add(IcTrigger trigger)
    {
        trigger.id = mNextId++;
        mTriggers.Add(trigger.id, trigger);
        return trigger.id;
    }

    /// <summary>
    /// Adds the event trigger of an entity; only command events are known, others give 0.
    /// </summary>
    public long AddTrigger(IcEntityData data)
    {
        if (data == null || data.eEventType != eTriggerEventType.eTriggerEventCommand)
        {
            return 0;
        }
        return Add(new IcTrigger_Command(data));
    }

    public long AddTrigger(CIsObject item, Vector3 startPt, Vector3 targetPt)
    {
        if (item == null)
        {
            return 0;
        }
        return Add(new IcTrigger_DropItem(item, startPt, targetPt));
    }

    public IcTrigger GetTrigger(long id)
    {
        IcTrigger trigger;
        mTriggers.TryGetValue(id, out trigger);
        return trigger;
    }

    public void RemoveTrigger(long id)
    {
        IcTrigger trigger;
        if (mTriggers.TryGetValue(id, out trigger))
        {
            mTriggers.Remove(id);
            trigger.Destroy();
        }
    }

    public void Update(List<IcRole> roles)
    {
        // A trigger may add or remove triggers while it runs, so a copy is walked.
        mUpdating.Clear();
        mUpdating.AddRange(mTriggers.Values);
        foreach (IcTrigger trigger in mUpdating)
        {
            if (mTriggers.ContainsKey(trigger.id) && !trigger.Update(roles))
            {
                RemoveTrigger(trigger.id);
            }
        }
    }

    public void ClearTrigger(IcRole role)
    {
        foreach (IcTrigger trigger in mTriggers.Values)
        {
            trigger.ClearRole(role);
        }
    }

    public void Clear()
    {
        foreach (IcTrigger trigger in mTriggers.Values)
        {
            trigger.Destroy();
        }
        mTriggers.Clear();
    }
}
