/*
 * Backpack view that fills a grid of slot children from a list of CIsObject entries and answers
 * slot lookups and replacements from the main role's backpack container. GetItemByQuality or
 * GetItemByIsType fetch the container the first time either one runs. ShowItem reads the
 * container's width, so one of those methods must run before it. A list returned by those queries
 * can be passed to ShowItem, which deletes all children and rebuilds the grid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("NGUI/Extention/IcBackpack")]
[ExecuteInEditMode]
public class IcBackpack : IcSlotContainer
{
    CIsContainer mContainer;

    public override IcSlotObject GetObject(int iSlot)
    {
        // Until either query method has loaded the container, every slot reads as empty.
        if (mContainer != null)
        {
            return mContainer.GetItem(iSlot);
        }
        return null;
    }

    public override IcSlotObject Replace(int slot, IcSlotObject item)
    {
        // Only CIsObject items, or null, reach the container; any other object is returned
        // unchanged.
        if (item == null || item is CIsObject)
        {
            return mContainer.Replace(slot, item as CIsObject);
        }
        return item;
    }

    public override void InitElements()
    {
    }

    public void ShowItem(List<CIsObject> list)
    {
        CUtil.DeleteAllChildren(gameObject);

        if (template == null)
            return;

        // Slots past the end of the list keep a null entry, so they are shown empty.
        CIsObject[] plist = new CIsObject[maxCount];
        for (int i = 0; i < maxCount && i < list.Count; i++)
        {
            if (i < list.Count)
                plist[i] = list[i];
        }

        int count = 0;
        Bounds contentsBounds;
        contentsBounds = new Bounds();

        // Run through all columns and rows and NGUITools.AddChild
        maxColumns = mContainer.width;
        // The row count comes from the container width. For example, maxCount 20 and width 5 give
        // 4 rows, and slot (x 1, y 2) sits at (padding + 1.5 spacing, -padding - 2.5 spacing).
        maxRows = maxCount / maxColumns;
        for (int y = 0; y < maxRows; y++)
        {
            for (int x = 0; x < maxColumns; x++)
            {
                GameObject go = NGUITools.AddChild(gameObject, template);
                go.transform.localPosition = new Vector3(padding + (x + 0.5f) * spacing,
                    -padding - (y + 0.5f) * spacing, 0.0f);

                IcSlot ic = go.GetComponent<IcSlot>();
                if (ic == null)
                {
                    IcLog.LogError("IcSlot component can not be found in the template.", null);
                    return;
                }

                ic.ServedObj = plist[count];

                // The bounds start as a zero box at the origin and grow to each slot's far corner
                // plus padding. For example, padding 4, spacing 40 and a last slot at (4, 3) give
                // a size of 208 by 168, which becomes the background scale.
                contentsBounds.Encapsulate(new Vector3(padding * 2 + (x + 1) * spacing, -padding * 2 - (y + 1) * spacing, 0.0f));

                // Building stops after 60 slots even if the grid is larger, and the background is
                // still sized.
                if (++count >= (60))
                {
                    if (background != null)
                    {
                        background.transform.localScale = contentsBounds.size;
                    }
                    return;
                }
            }
        }

        if (background != null)
        {
            background.transform.localScale = contentsBounds.size;
        }
    }

    public List<CIsObject> GetItemByQuality(EIsQuality iQuality = EIsQuality.EIS_Max, bool bTother = false)
    {
        if (mContainer == null)
        {
            mContainer = CGameWorld.MainRole().GetBackPack();
        }
        return mContainer.GetItemByQuality(iQuality, bTother);
    }

    public List<CIsObject> GetItemByIsType(EIsType iType = EIsType.EIS_Error, bool bTother = false)
    {
        if (mContainer == null)
        {
            mContainer = CGameWorld.MainRole().GetBackPack();
        }
        return mContainer.GetItemByIsType(iType, bTother);
    }
}
