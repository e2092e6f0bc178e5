/*
 * Holds item-side helpers. CMhRange keeps an ordered integer range and draws from it, and
 * CIsObjectAttr describes one attribute with its level cap and value range. CItemCollection
 * tallies counts per item id and also holds a world-boss reward list that the server sends.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;

public struct CMhRange
{
    public int Random()
    {
        // Unity's integer Range excludes Max, so Max is never drawn unless Min equals Max, in
        // which case Min is returned.
        return UnityEngine.Random.Range(Min, Max);

    }
    /// <summary>
    /// Swaps the arguments when they are reversed, so Min ≤ Max always holds after this call.
    /// </summary>
    public void Range(int min, int max)
    {
        if (min <= max)
        {
            Min = min;
            Max = max;
        }
        else
        {
            Min = max;
            Max = min;
        }
    }
    public int Min { get; set; }
    public int Max { get; set; }
}

public class CIsObjectAttr
{
    public Int16 m_iId;
    public Int16 m_iLvl;
    public Int16 m_iMaxLvl;//该属性可以达到的满值强化值
    public Int16 m_iGroup;
    public int m_iIndex;//AttrNum的下标
    public EAttrInfo m_eAttrInfo;
    public CMhRange m_iAttrNum = new CMhRange();
    public string m_szName = string.Empty;
    public string m_szDescription = string.Empty;
};

//客户端帮助poppanel识别物品收集
public class CItemCollection
{
    public Dictionary<int, int> m_oAllItems = new Dictionary<int, int>();
    public CItemCollection() { }

    /// <summary>
    /// Adds to an existing count or starts a new one, so duplicate ids accumulate.
    /// </summary>
    public void AddItem(int id, int num = 1)
    {
        if (m_oAllItems.ContainsKey(id) == true)
        {
            m_oAllItems[id] += num;
        }
        else
        {
            m_oAllItems[id] = num;
        }
    }

    public void Clear()
    {
        m_oAllItems.Clear();
    }

    WorldBossData data;

    //数据从服务器发过来
    public void ReadData(CG_CmdPacket pPacket)
    {
        // Reads the rank short and the count byte, then an id short and a num int per entry; the
        // array is replaced on every read.
        data.rank = pPacket.ReadShort();
        data.itemCount = pPacket.ReadByte();
        data.items = new WorldBossItem[data.itemCount];
        for (int i = 0; i < data.itemCount; i++)
        {
            data.items[i].itemId = pPacket.ReadShort();
            data.items[i].num = pPacket.ReadInt();
        }

    }
    public void ClearWorldBossItem()
    {
        // Only rank and count are reset; the items array is left as it was.
        data.rank = 0;
        data.itemCount = 0;
    }
    public WorldBossData GetWorldBossItem()
    {
       
        return data;
    }
    public  bool IsWorldBossItem(int itemId,out string str)
    {
        // Ids 10001–10008 return false with their localized label; any other id returns true with
        // a null string.
        switch (itemId)
        {
            case 10001:
            case 10002:
            case 10003:
            case 10004:
            case 10005:
            case 10006:
            case 10007:
            case 10008:
                str = Language.Get("Activity_Boss_" + itemId);
                return false;
            default:
                str = null;
                return true;
        }
    }
}
