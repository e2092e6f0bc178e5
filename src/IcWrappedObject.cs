using System;
using UnityEngine;


/// <summary>
/// Wraps another slot object with one extra key and integer value, such as a count or countdown.
/// Its type is always Wrapped, while name, quality name, icon and text are forwarded from the inner
/// object or are empty when it is absent.
/// </summary>
public class IcWrappedObject : IcSlotObject {
    public enum ExtraKey : int
    {
        Count = 0,
        CountDown = 1,
        BubbleCount = 2,
    }

    /// <summary>
    /// Chooses how Value is meant to be read; the two are set independently.
    /// </summary>
    public ExtraKey Key { get; set; }
    public int Value { get; set; }

    public eSlotType Type { get { return eSlotType.Wrapped; } }

    IcSlotObject mInnerObject;
    /// <summary>
    /// Assigning another IcWrappedObject is ignored and keeps the previous inner object, so
    /// wrapping never nests more than one level.
    /// </summary>
    public IcSlotObject inner { get { return mInnerObject; } set {
        if (!(value is IcWrappedObject))
        {
            mInnerObject = value;
        }
        } }

    public string Name { get { return (mInnerObject != null) ? mInnerObject.Name : string.Empty; } }
    public string QualityName { get { return (mInnerObject != null) ? mInnerObject.QualityName : string.Empty; } }
    public string IconSprite { get { return (mInnerObject != null) ? mInnerObject.IconSprite : string.Empty; } }
    public string Text { get { return (mInnerObject != null) ? mInnerObject.Text : string.Empty; } }
}
