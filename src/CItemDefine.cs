/*
 * Sorts item types into the bag's pages and answers type questions for item code. The arrays list
 * which EIsType values belong to each page, and the Is… predicates test membership with a linear
 * Contains scan or with direct comparisons. Other helpers map a type to the equipment slot it
 * fills, map a quality to its display colour and localized name, and build format strings for
 * awards.
 */
using UnityEngine;

public static class CItemDefine
{
    //描述分段符，特殊道具只显示最后一段
    public const char SPLIT = '|';

    //装备页：武器，护甲
    public static EIsType[] NewEquipType = new EIsType[]
    {
        EIsType.EIS_Weapon, EIsType.EIS_ZS_Weapon, EIsType.EIS_Armor,
    };

    //饰品页：项链，戒指
    public static EIsType[] ShiPinType = new EIsType[]
    {
        EIsType.EIS_Necklace, EIsType.EIS_ZS_Necklace, EIsType.EIS_Ring,
    };

    //宝物页：符石，勋章，翅膀，时装，坐骑
    public static EIsType[] BaoWuType = new EIsType[]
    {
        EIsType.EIS_Amulets, EIsType.EIS_Huiji, EIsType.EIS_Wing, EIsType.EIS_SZ_Armor, EIsType.EIS_Ride, EIsType.EIS_PET_EGG,
    };

    //不是道具的类型(不堆叠，一件一格)，道具页列出其余的
    public static EIsType[] NoPropType = new EIsType[]
    {
        EIsType.EIS_Weapon, EIsType.EIS_ZS_Weapon, EIsType.EIS_Armor,
        EIsType.EIS_Necklace, EIsType.EIS_ZS_Necklace, EIsType.EIS_Ring,
        EIsType.EIS_Amulets, EIsType.EIS_Huiji, EIsType.EIS_Wing, EIsType.EIS_SZ_Armor, EIsType.EIS_Ride, EIsType.EIS_PET_EGG,
        EIsType.EIS_ITEM_DEBRIS, EIsType.EIS_SEVANT_DEBRIS,
    };

    //可进阶的专属装备，第一个是专属武器
    public static EIsType[] AdvanceEquipType = new EIsType[]
    {
        EIsType.EIS_ZS_Weapon, EIsType.EIS_ZS_Necklace,
    };

    //洗练石
    public static EIsType[] PolishedType = new EIsType[]
    {
        EIsType.EIS_POLISHED,
    };

    /// <summary>
    /// Linear scan of a short array; the result is true on the first match.
    /// </summary>
    private static bool Contains(EIsType[] types, EIsType type)
    {
        for (int i = 0; i < types.Length; ++i)
        {
            if (types[i] == type)
            {
                return true;
            }
        }
        return false;
    }

    //装备：小于药品的类型
    public static bool IsEquipType(EIsType type)
    {
        // Relies on the enum's numeric order: every value strictly between EIS_Error and
        // EIS_Potion counts as equipment, so a new enum entry placed in that range becomes
        // equipment automatically.
        return type > EIsType.EIS_Error && type < EIsType.EIS_Potion;
    }

    //英雄穿戴的装备和饰品
    public static bool IsOwnEquipType(EIsType type)
    {
        // Covers weapons, armour, necklaces and rings, including the ZS variants.
        return Contains(NewEquipType, type) || Contains(ShiPinType, type);
    }

    public static bool IsBaseEquipType(EIsType type)
    {
        // Unlike IsOwnEquipType, this excludes EIS_ZS_Weapon and EIS_ZS_Necklace.
        return type == EIsType.EIS_Weapon || type == EIsType.EIS_Armor || type == EIsType.EIS_Necklace || type == EIsType.EIS_Ring;
    }

    public static bool IsBaoWuType(EIsType type)
    {
        return Contains(BaoWuType, type);
    }

    //装备碎片
    public static bool IsOwnSuiPianType(EIsType type)
    {
        return type == EIsType.EIS_ITEM_DEBRIS;
    }

    //道具：不在NoPropType中的类型
    public static bool IsNoPropType(EIsType type)
    {
        // Returns true for types outside NoPropType, so true means the type is a prop. For
        // example, EIS_Potion gives true and EIS_Weapon gives false, despite the method's name.
        return !Contains(NoPropType, type);
    }

    public static bool IsAdvanceType(EIsType type)
    {
        return Contains(AdvanceEquipType, type);
    }

    //可强化的普通装备
    public static bool IsStrengthType(EIsType type)
    {
        // IsStrengthType and IsAtlas1EquipType both delegate to IsOwnEquipType, so changing the
        // equipment arrays changes all three results.
        return IsOwnEquipType(type);
    }

    //门派字段是角色模板ID的类型
    public static bool IsMetierType(EIsType type)
    {
        return type == EIsType.EIS_ZS_Weapon || type == EIsType.EIS_ZS_Necklace || type == EIsType.EIS_Ride;
    }

    //图标在第一个图集的装备
    public static bool IsAtlas1EquipType(EIsType type)
    {
        return IsOwnEquipType(type);
    }

    //图标在第三个图集的装备
    public static bool IsAtlas3EquipType(EIsType type)
    {
        // The third atlas holds the same set as the treasure page.
        return IsBaoWuType(type);
    }

    //灵魂包中的道具（10106—10120）
    public static bool IsSoulItem(int iItemId)
    {
        return iItemId >= 10106 && iItemId <= 10120;
    }

    public static EEquipPart GetPartByType(EIsType type)
    {
        switch (type)
        {
            case EIsType.EIS_Weapon:
            case EIsType.EIS_ZS_Weapon:
                // ZS variants share the base slot, and EIS_PET_EGG shares the ride slot.
                return EEquipPart.EEP_Weapon;
            case EIsType.EIS_Armor:
                return EEquipPart.EEP_Armor;
            case EIsType.EIS_Necklace:
            case EIsType.EIS_ZS_Necklace:
                return EEquipPart.EEP_Necklace;
            case EIsType.EIS_Ring:
                return EEquipPart.EEP_Ring;
            case EIsType.EIS_Amulets:
                return EEquipPart.EEP_Amulets;
            case EIsType.EIS_Huiji:
                return EEquipPart.EEP_HuiJi;
            case EIsType.EIS_Wing:
                return EEquipPart.EEP_Wing;
            case EIsType.EIS_SZ_Armor:
                return EEquipPart.EEP_SZ_Armor;
            case EIsType.EIS_Ride:
            case EIsType.EIS_PET_EGG:
                return EEquipPart.EEP_Ride;
        }
        // Debris, props and any other unlisted type map to EEP_NULL.
        return EEquipPart.EEP_NULL;
    }

    public static Color GetColorByQuality(EIsQuality eQuality)
    {
        switch (eQuality)
        {
            case EIsQuality.EIS_Green:
                return IcColorDB.green;
            case EIsQuality.EIS_Blue:
                return IcColorDB.blue;
            case EIsQuality.EIS_Purple:
                return IcColorDB.purple;
            case EIsQuality.EIS_Orange:
                return IcColorDB.orange;
            case EIsQuality.EIS_Red:
                return IcColorDB.red;
        }
        // EIS_White, and any quality not listed above, fall back to white.
        return IcColorDB.white;
    }

    public static string GetColorFormatByQuality(EIsQuality eQuality, string str)
    {
        return IcColorDB.GetColorFormatStr(GetColorByQuality(eQuality), str);
    }

    public static string GetItemQualityString(EIsQuality eQuality)
    {
        // The key is built from the enum's number, for example "ItemQuality_3", and looked up in
        // Language.
        return Language.Get(string.Format("ItemQuality_{0}", (int)eQuality));
    }

    //铭刻等级从绿色开始
    public static Color GetColorByMingKeLvl(int iLvl)
    {
        // Adds iLvl to EIS_White's numeric value, so level 0 maps to white and each level moves
        // one quality up. A result beyond the listed qualities falls back to white.
        return GetColorByQuality((EIsQuality)(iLvl + (int)EIsQuality.EIS_White));
    }

    public static string GetEISInfo(EIsType type)
    {
        return Language.Get(string.Format("EIsType_{0}", (int)type));
    }

    //奖励数值的格式串，{0}是数量
    public static string GetAwardTypeString(EAwardType type)
    {
        // The returned string still contains {0}; the caller fills in the amount with
        // string.Format.
        return IcSlot.GetAwardName(type) + "{0}";
    }
}
