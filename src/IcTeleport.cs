/*
 * Keeps transfer data keyed by destination map id, one entry per map.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcTeleport
{
    public int m_iId;

    private Dictionary<int, stTransferData> mTransferDict = new Dictionary<int, stTransferData>();

    /// <summary>
    /// Entries with a map id of zero or less are ignored; a second entry for the same map id makes
    /// Dictionary.Add throw.
    /// </summary>
    public void Add(stTransferData transfer)
    {
        if (transfer.mapId > 0)
        {
            mTransferDict.Add(transfer.mapId, transfer);
        }
    }

    public void Remove(int toMapId)
    {
        if (toMapId > 0)
        {
            mTransferDict.Remove(toMapId);
        }
    }

    public void Remove(stTransferData transfer)
    {
        mTransferDict.Remove(transfer.mapId);
    }

    public bool Search(int toMapId, out stTransferData transfer)
    {
        return mTransferDict.TryGetValue(toMapId, out transfer);
    }

    /// <summary>
    /// Replaces the list's contents with every stored entry, in dictionary order; a null list is
    /// ignored.
    /// </summary>
    public void GetTransDataList(List<stTransferData> tranList)
    {
        if(tranList != null)
        {
            tranList.Clear();

            foreach (stTransferData ransfer in mTransferDict.Values)
            {
                tranList.Add(ransfer);
            }
        }
    }
}
