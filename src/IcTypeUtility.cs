/*
 * Plain data holders for equipment entries, equipment attribute display, a fixed-size type table
 * and a wrapper around a sub-list. They carry no behaviour of their own.
 */
using System.Collections.Generic;

public class TEquipNode
{
    public int equipTypeId;
    public string equipPath;
    public string equipName;
    public int equipPart;
    public int baseAction;
    public string wavNormal;
    public string wavDouble;
    public string wavMiss;
    public int attackRange;
    public string effectBaseDir;
    public int equipAttr;
    public int missleId;
    public int bindEffectId;
}

public class TEquipAttrShow
{
    public int itemTypeId;
    public int itemAttr;
    public int itemLevel;
    /// <summary>
    /// Stays null until a caller assigns a list.
    /// </summary>
    public List<int> effectList;
};

public class TShiZhuang
{
    public int id;
    /// <summary>
    /// Always holds seven slots, each starting at 0 until filled.
    /// </summary>
    public int[] typeTable = new int[7];
}

public class TEquipSubList
{
    /// <summary>
    /// Null until a list is assigned, so readers must check it first.
    /// </summary>
    public List<TEquipSub> subList = null;
}
