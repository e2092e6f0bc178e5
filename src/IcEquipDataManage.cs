/*
 * Loads equipment tables from CSV resources into dictionaries and serves lookups from them. Every
 * loader follows the same steps: fetch the file, skip to the marker, read the row count, clear its
 * dictionary, parse each row word by word, then call NextLine. A missing required field returns
 * false mid-table and leaves the dictionary partly filled. Composite int keys pack several ids
 * with shifts, and the readers and loaders must use the same packing. Initialize loads the equip
 * type table and then the effect table, and stops at the first failure.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IcEquipDataManage
{
    private Dictionary<int, TShiZhuang> m_shiZhuangDict;
    private Dictionary<int, TRoleToShiZhuang> m_roleToShiZhuang;
    private Dictionary<int, TEquipSubList> m_equipSubList;

    /// <summary>
    /// Keyed by equip type id; a later row with the same id overwrites the earlier one.
    /// </summary>
    public Dictionary<int, TEquipNode> m_equipDict = new Dictionary<int, TEquipNode>();
    /// <summary>
    /// Equip type id mapped to effect ids by rank, with rank 1 stored at index 0.
    /// </summary>
    public Dictionary<int, List<int>> m_equipEffect = new Dictionary<int, List<int>>();
    /// <summary>
    /// Keyed by GetEquipAttrShowKey; each entry gathers every effect type listed for that
    /// combination.
    /// </summary>
    public Dictionary<int, TEquipAttrShow> m_equipShowDict = new Dictionary<int, TEquipAttrShow>();

    public void ClearEquipData()
    {
        m_equipDict.Clear();
    }

    public bool LoadEquipData()
    {
        string fullName = "otherdata/attrres/equip/equiptype";
        IcCSVFile csvFile = CGameWorld.GetResources().GetCSVFile(fullName);
        if (csvFile == null)
        {
            return false;
        }

        // Every table in this class starts after the "dalratro" marker; the row count follows it,
        // and a missing marker or count fails the whole load.
        if (!csvFile.SkipToKeyWord("dalratro", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int maxCount = 0;
        if (!csvFile.TextGetInt(out maxCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        // Clearing waits until the header parses, so a missing file or header keeps the previous
        // data.
        ClearEquipData();

        for (int i = 0; i < maxCount; i++)
        {
            int id;
            if (!csvFile.TextGetInt(out id, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            string path;
            if (!csvFile.TextGetString(out path, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            string name;
            if (!csvFile.TextGetString(out name, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            int action;
            if (!csvFile.TextGetInt(out action, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            TEquipNode node = new TEquipNode();

            string a;
            if (!csvFile.TextGetString(out a, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            string d;
            if (!csvFile.TextGetString(out d, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            string m;
            if (!csvFile.TextGetString(out m, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            // The last four numeric columns are optional, and a parse failure stores 0 instead of
            // aborting the load.
            int attackRange;
            if (!csvFile.TextGetInt(out attackRange, IcCSVFile.NEXTWORD))
            {
                attackRange = 0;
            }

            int equipAttr;
            if (!csvFile.TextGetInt(out equipAttr, IcCSVFile.NEXTWORD))
            {
                equipAttr = 0;
            }

            int missleId;
            if (!csvFile.TextGetInt(out missleId, IcCSVFile.NEXTWORD))
            {
                missleId = 0;
                node.missleId = 0;
            }
            else
            {
                node.missleId = missleId;
            }

            int bindId;
            if (!csvFile.TextGetInt(out bindId, IcCSVFile.NEXTWORD))
            {
                bindId = 0;
                node.bindEffectId = 0;
            }
            else
            {
                node.bindEffectId = bindId;
            }

            // The literal NULL in a sound column becomes an empty string.
            if (!string.Equals(a, "NULL"))
            {
                node.wavNormal = a;
            }
            else
            {
                node.wavNormal = string.Empty;
            }

            if (!string.Equals(d, "NULL"))
            {
                node.wavDouble = d;
            }
            else
            {
                node.wavDouble = string.Empty;
            }

            if (!string.Equals(m, "NULL"))
            {
                node.wavMiss = m;
            }
            else
            {
                node.wavMiss = string.Empty;
            }

            node.effectBaseDir = string.Empty;

            node.equipPath = path;
            node.equipName = name;
            node.equipTypeId = id;
            node.baseAction = action;
            node.attackRange = attackRange;
            node.equipAttr = equipAttr;
            m_equipDict[id] = node;
            csvFile.NextLine();
        }
        return true;
    }

    public TEquipNode GetEquip(int id)
    {
        TEquipNode node;
        if (m_equipDict.TryGetValue(id, out node))
        {
            return node;
        }

        return null;
    }

    public void RemoveEquip(int id)
    {
        m_equipDict.Remove(id);
    }

    public void ClearEffectData()
    {
        m_equipEffect.Clear();
    }

    public int GetEffect(int equipTypeId, int effectRank)
    {
        // Rank is 1-based: with the list [101, 102, 103], rank 2 returns 102, while rank 4 or rank
        // 0 returns 0.
        if (effectRank < 1)
        {
            // 返回0，那么激活武器后无镶嵌武器光效，身上光效添加逻辑：身上是否已有武器，已有则覆盖，未有则添加
            return 0;
        }

        List<int> rankList;
        if (m_equipEffect.TryGetValue(equipTypeId, out rankList)
            && rankList.Count >= effectRank)
        {
            return rankList[effectRank - 1];
        }

        return 0;
    }

    public bool LoadEquipEffect()
    {
        string fullName = "otherdata/attrres/equip/equipeffect";
        IcCSVFile csvFile = CGameWorld.GetResources().GetCSVFile(fullName);
        if (csvFile == null)
        {
            return false;
        }

        if (!csvFile.SkipToKeyWord("dalratro", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int maxCount = 0;
        if (!csvFile.TextGetInt(out maxCount, IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int width = 0;
        // The width counts the type id column, so each row holds width minus 1 effect ids; a width
        // of 6, for example, reads 5.
        if (!csvFile.TextGetInt(out width, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        ClearEffectData();
        for (int i = 0; i < maxCount; i++)
        {
            int equipTypeId;
            int effectId;
            List<int> rankList = new List<int>(5);
            if (!csvFile.TextGetInt(out equipTypeId, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            for (int j = 0; j < width - 1; j++)
            {
                if (!csvFile.TextGetInt(out effectId, IcCSVFile.NEXTWORD))
                {
                    return false;
                }

                rankList.Add(effectId);
            }

            // Add throws ArgumentException on a repeated equip type id, unlike the indexer the
            // other loaders use.
            m_equipEffect.Add(equipTypeId, rankList);
            csvFile.NextLine();
        }

        return true;
    }

    public TEquipAttrShow GetEquipAttrShow(int itemTypeId, int itemAttr, int itemLevel)
    {
        int key = this.GetEquipAttrShowKey(itemTypeId, itemAttr, itemLevel);
        TEquipAttrShow equipAttrShow;
        if (this.m_equipShowDict.TryGetValue(key, out equipAttrShow))
        {
            return equipAttrShow;
        }
        return null;
    }

    public bool LoadEquipAttrShow()
    {
        string fullName = "otherdata/attrres/equip/equipattrshow";
        IcCSVFile csvFile = CGameWorld.GetResources().GetCSVFile(fullName);
        if (csvFile == null)
        {
            return false;
        }

        if (!csvFile.SkipToKeyWord("dalratro", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int maxCount = 0;
        if (!csvFile.TextGetInt(out maxCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        this.m_equipShowDict.Clear();
        for (int i = 0; i < maxCount; i++)
        {
            int itemTypeId;
            if (!csvFile.TextGetInt(out itemTypeId, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            int itemAttr;
            if (!csvFile.TextGetInt(out itemAttr, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            int itemLevel;
            if (!csvFile.TextGetInt(out itemLevel, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            int effectType;
            if (!csvFile.TextGetInt(out effectType, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            // Rows with the same type, attribute and level append their effect type to one entry,
            // in file order.
            TEquipAttrShow equipAttrShow = this.GetEquipAttrShow(itemTypeId, itemAttr, itemLevel);
            if (equipAttrShow != null)
            {
                equipAttrShow.effectList.Add(effectType);
            }
            else
            {
                int key = this.GetEquipAttrShowKey(itemTypeId, itemAttr, itemLevel);
                this.m_equipShowDict[key] = new TEquipAttrShow();
                this.m_equipShowDict[key].effectList = new List<int>();
                this.m_equipShowDict[key].itemAttr = itemAttr;
                this.m_equipShowDict[key].itemLevel = itemLevel;
                this.m_equipShowDict[key].itemTypeId = itemTypeId;
                this.m_equipShowDict[key].effectList.Add(effectType);
            }

            csvFile.NextLine();
        }
        return true;
    }

    public int GetEquipAttrShowKey(int itemTypeId, int itemAttr, int itemLevel)
    {
        // Packs level into bits 24 and up, attribute into bits 16 to 23 and type into the low 16
        // bits; type 100, attribute 2 and level 3 give 50462820. An attribute of 256 or more, or a
        // type of 65536 or more, overlaps the neighbouring field.
        int key = itemLevel;
        key <<= 8;
        key |= itemAttr;
        key <<= 16;
        key |= itemTypeId;
        return key;
    }

    private TShiZhuang GetShiZhuang(int typeId, IcRole host)
    {
        // With no host, or a type id of 2000 or more, the id is looked up directly; otherwise the
        // role's type, replaced by m_iChangeType when that is positive, selects a mapped id.
        if (host == null || typeId >= 2000) // 礼包时装
        {
            TShiZhuang node;
            if (m_shiZhuangDict.TryGetValue(typeId, out node))
            {
                return node;
            }
        }
        else
        {
            if (host != null)
            {
                int roleTypeId = host.GetTypeId();
                if (host.m_iChangeType > 0)
                {
                    roleTypeId = host.m_iChangeType;
                }

                TRoleToShiZhuang roleToShiZhuang;
                if (GetRoleToShiZhuang(typeId, roleTypeId, out roleToShiZhuang))
                {
                    int shiZhuangId = roleToShiZhuang.shiZhuangId;
                    TShiZhuang node;
                    if (m_shiZhuangDict.TryGetValue(shiZhuangId, out node))
                    {
                        return node;
                    }
                }
            }
        }

        return null;
    }

    public bool GetRoleToShiZhuang(int typeId, int roleTypeId, out TRoleToShiZhuang roleToShiZhuang)
    {
        // Same packing as LoadRoleToShiZhuang: role 3 with type 12 gives 3 << 16 | 12 = 196620.
        int key = roleTypeId;
        key <<= 16;
        key |= typeId;
        if (m_roleToShiZhuang.TryGetValue(key, out roleToShiZhuang))
        {
            return true;
        }
        return false;
    }


    public bool LoadShiZhuang()
    {
        string fullName = "otherdata/attrres/equip/equipset";
        IcCSVFile csvFile = CGameWorld.GetResources().GetCSVFile(fullName);
        if (csvFile == null)
        {
            return false;
        }

        if (!csvFile.SkipToKeyWord("dalratro", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int maxCount = 0;
        if (!csvFile.TextGetInt(out maxCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        m_shiZhuangDict.Clear();
        for (int i = 0; i < maxCount; i++)
        {
            int key = 0;
            int value = 0;

            if (!csvFile.TextGetInt(out key, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            m_shiZhuangDict[key] = new TShiZhuang();
            m_shiZhuangDict[key].id = key;

            // Each row carries seven values after its key, stored in typeTable at indices 0 to 6.
            for (int j = 0; j < 7; ++j)
            {
                if (!csvFile.TextGetInt(out value, IcCSVFile.NEXTWORD))
                {
                    return false;
                }

                m_shiZhuangDict[key].typeTable[j] = value;
            }

            csvFile.NextLine();
        }

        return true;
    }

    public bool LoadRoleToShiZhuang()
    {
        string fullName = "otherdata/attrres/equip/roletoshizhuang";
        IcCSVFile csvFile = CGameWorld.GetResources().GetCSVFile(fullName);
        if (csvFile == null)
        {
            return false;
        }

        if (!csvFile.SkipToKeyWord("dalratro", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int maxCount = 0;
        if (!csvFile.TextGetInt(out maxCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        m_roleToShiZhuang.Clear();
        for (int i = 0; i < maxCount; ++i)
        {
            int id;
            if (!csvFile.TextGetInt(out id, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            int typeId;
            if (!csvFile.TextGetInt(out typeId, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            int shiZhuangId;
            if (!csvFile.TextGetInt(out shiZhuangId, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            TRoleToShiZhuang roleToShiZhuang;
            roleToShiZhuang.shiZhuangId = shiZhuangId;

            // The row's typeId column goes in the high bits and id in the low bits, which matches
            // the roleTypeId and typeId order in GetRoleToShiZhuang.
            int key = typeId;
            key <<= 16;
            key |= id;

            m_roleToShiZhuang[key] = roleToShiZhuang;
            csvFile.NextLine();
        }

        return true;
    }

    public bool LoadEquipSubList()
    {
        string fullName = "otherdata/attrres/equip/equipsublist";
        IcCSVFile csvFile = CGameWorld.GetResources().GetCSVFile(fullName);
        if (csvFile == null)
        {
            return false;
        }

        if (!csvFile.SkipToKeyWord("dalratro", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int maxCount = 0;
        if (!csvFile.TextGetInt(out maxCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        m_equipSubList.Clear();
        for (int i = 0; i < maxCount; ++i)
        {
            int id;
            if (!csvFile.TextGetInt(out id, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            int index;
            if (!csvFile.TextGetInt(out index, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            int equipType;
            if (!csvFile.TextGetInt(out equipType, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            int attr;
            if (!csvFile.TextGetInt(out attr, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            TEquipSub equipSub;
            equipSub.equipType = equipType;
            equipSub.index = index;
            equipSub.attr = attr;

            // Rows are grouped by id and appended in file order.
            if (!m_equipSubList.ContainsKey(id))
            {
                m_equipSubList[id] = new TEquipSubList();
                m_equipSubList[id].subList = new List<TEquipSub>();
            }

            m_equipSubList[id].subList.Add(equipSub);
            csvFile.NextLine();
        }

        return true;
    }

    public TEquipSubList GetMySubList(int id)
    {
        TEquipSubList equipSubList;
        if (m_equipSubList.TryGetValue(id, out equipSubList))
        {
            return equipSubList;
        }

        return null;
    }

    public bool CanReplaceBySet(int id)
    {
        TEquipNode node = GetEquip(id);

        // Equipment with bit 256 set in equipAttr cannot be replaced by a set; an unknown id
        // counts as replaceable.
        if (node != null &&
            (node.equipAttr & 256) > 0)
        {
            return false;
        }

        return true;
    }

    public bool Initialize()
    {
        if (!LoadEquipData())
        {
            return false;
        }

        if (!LoadEquipEffect())
        {
            return false;
        }

        return true;
    }
}
