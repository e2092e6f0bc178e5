/*
 * Keeps an ordered list of parameterless callbacks for each of four pointer triggers, filled
 * through AddEvent. When the private method named after a trigger is invoked, which happens from
 * outside this class, that trigger's list runs, but only while the component is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 控件事件处理器
/// </summary>
public class IcEventHandler : MonoBehaviour
{
    public enum Trigger
    {
        OnClick = 0,
        OnHover,
        OnPress,
        OnDoubleClick,
        TriggerMax
    }

    public delegate void Handler();

    /// <summary>
    /// One list per Trigger value below TriggerMax, indexed by the enum's integer value.
    /// </summary>
    private List<Handler>[] mHandlers = new List<Handler>[]
    {
        new List<Handler>(),
        new List<Handler>(),
        new List<Handler>(),
        new List<Handler>()
    };

    public void AddEvent(Trigger trigger, Handler handler)
    {
        // TriggerMax indexes past the four lists and throws; a handler already present is not
        // added twice.
        List<Handler> handlerList = mHandlers[(int)trigger];
        if (!handlerList.Contains(handler))
        {
            handlerList.Add(handler);
        }
    }

    private void OnClick()
    {
        if (enabled)
        {
            List<Handler> handlerList = mHandlers[(int)Trigger.OnClick];
            foreach (Handler h in handlerList)
            {
                // Handlers run in registration order; a null handler can be stored, so it is
                // skipped here.
                if (h != null) h();
            }
        }
    }

    private void OnHover()
    {
        if (enabled)
        {
            List<Handler> handlerList = mHandlers[(int)Trigger.OnHover];
            foreach (Handler h in handlerList)
            {
                if (h != null) h();
            }
        }
    }

    private void OnPress()
    {
        if (enabled)
        {
            List<Handler> handlerList = mHandlers[(int)Trigger.OnPress];
            foreach (Handler h in handlerList)
            {
                if (h != null) h();
            }
        }
    }

    private void OnDoubleClick()
    {
        if (enabled)
        {
            List<Handler> handlerList = mHandlers[(int)Trigger.OnDoubleClick];
            foreach (Handler h in handlerList)
            {
                if (h != null) h();
            }
        }
    }
}
