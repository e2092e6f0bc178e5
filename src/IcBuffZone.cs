/*
 * Slot container that keeps its IcSlot children in a linked list, reads a slot's served object by
 * position and lets only CBaseSkill objects replace it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("NGUI/Extention/IcBuffZone")]
[ExecuteInEditMode]
public class IcBuffZone : IcSlotContainer
{
    LinkedList<IcSlot> mSlots = new LinkedList<IcSlot>();

    public CBaseCreature observed { get; set; }

    public override void InitElements()
    {
        maxCount = maxRows * maxColumns;
    }

    IcSlot GetSlot(int iSlot)
    {
        IcSlot slot = null;
        // Positions are found by walking the list; an index at or past the count, or a negative
        // one, yields null.
        if (iSlot < mSlots.Count)
        {
            int i = 0;
            foreach (IcSlot s in mSlots)
            {
                if (i == iSlot)
                {
                    slot = s;
                    break;
                }
                ++i;
            }
        }
        return slot;
    }

    public override IcSlotObject GetObject(int iSlot)
    {
        IcSlot iSl = GetSlot(iSlot);
        if (iSl != null)
            return iSl.ServedObj;
        return null;
    }

    public override IcSlotObject Replace(int iSlot, IcSlotObject obj)
    {
        if (obj is CBaseSkill)
        {
            IcSlot iSl = GetSlot(iSlot);
            if (iSl != null)
            {
                IcSlotObject oldOne = iSl.ServedObj;
                iSl.ServedObj = obj;
                return oldOne;
            }
        }
        // A non-skill object or a missing slot returns the passed object; otherwise the displaced
        // object is returned.
        return obj;
    }

    void Update()
    {
    }
}
