/*
 * Holds one item template loaded from table data: type, quality, prices, equip slot, set,
 * attribute and usage settings. Display names are built from Name and quality by CItemDefine on
 * first read and cached. Helpers turn the template's fields into an equip part, set index,
 * enhancement category, fighting power and growth value, and decide by metier whether a creature
 * may use it. LoadSameInfo fills a fixed run of CSV columns in order, and an implicit bool
 * conversion lets code test an item reference for null directly.
 */
using System;

//道具信息 样本信息
public class CIsItem : IcSlotObject
{
    public EIsQuality m_eQLvl = EIsQuality.EIS_White;   //质量等级
    public short m_iItemID;                             //物品ID
    public EIsType m_eType;
    public int m_iSmithingLvl;                          //装备的修炼等级
    public int m_iPrice;
    public int m_iPriceJinBi; // 金币操作
    public CMhRange m_oDurability;                      //耐久度配置，
    public int m_iVNum0; //XX数量                      //数值1, 当数值最大为1时，忽略此值
    public int m_iVNum1; //Y数量                        //数值2，=1，为，装备 =2.变身卡 =3.召唤卡 =4.经济道具
    public int m_iVNum2;
    public int m_iUseLvl;
    public int m_iUseMaxLvl;
    public int m_iCapacity = 1;                         // 一个格子最大可叠加数量

    public string Name { get; set; }

    public string QualityName
    {
        get
        {
            // Built once and cached; later changes to Name or m_eQLvl are not reflected, and an
            // empty result is simply built again on the next read.
            if (string.IsNullOrEmpty(mQualityName))
            {
                mQualityName = CItemDefine.GetColorFormatByQuality(m_eQLvl,this.Name);
            }
            return mQualityName;
        }
    }

    public string TrimQualityName
    {
        get
        {
            if (string.IsNullOrEmpty(mTrimQualityName))
            {
                char[] chars = new char[] { ']', '】' };
                // Everything up to and including the first ']' or '】' is dropped, so "[Set]Sword"
                // becomes "Sword" before colouring; a name without either bracket is used whole.
                int index = this.Name.IndexOfAny(chars);
                if (index >= 0)
                {
                    string c = this.Name.Remove(0, index + 1);
                    mTrimQualityName =CItemDefine.GetColorFormatByQuality(m_eQLvl, c);
                }
                else
                {
                    mTrimQualityName = CItemDefine.GetColorFormatByQuality(m_eQLvl, this.Name);
                }
            }
            return mTrimQualityName;
        }
    }

    public string BracketsName
    {
        get
        {
            // The check is for null only, so even an empty formatted result is cached.
            if (mBracketsName == null)
            {
                mBracketsName = CItemDefine.GetColorFormatByQuality(m_eQLvl, string.Format("[{0}]", Name));
            }
            return mBracketsName;
        }
    }

    // 如果已可以穿戴
    public bool TryEquip()
    {
        // The part must already have been set by CountPart; EEP_NULL, no equipment slot, fails.
        if (m_ePart <= EEquipPart.EEP_NULL || m_ePart >= EEquipPart.EEP_Max)
        {
            return false;
        }
        return true;
    }

    // 是否可以修炼
    public bool IsSmithing()
    {
        if (m_iSmithingLvl > 0)
        {
            return true;
        }
        return false;
    }

    // 道具贩售
    public bool IsSell()
    {
        return m_bSell;
    }

    // 道具分解
    public bool IsDecompose()
    {
        return m_bDecompose;
    }

    public bool IsExchange()
    {
        return true;
    }

    public void SetQLvl(int num)
    {
        // Values below 1 or at or above EIS_Max fall back to white, so 0 or a negative value gives
        // EIS_White.
        if (num < 1 || num >= (int)EIsQuality.EIS_Max)
        {
           m_eQLvl =EIsQuality.EIS_White;
        }
        else
        {
            m_eQLvl =(EIsQuality)num;
        }
    }

    public void CountPart()
    {
        // Depends on m_eType, so it must run after the type is set and before TryEquip or any code
        // that reads m_ePart.
        m_ePart = CItemDefine.GetPartByType(m_eType);
    }


    // 获取套装种类
    public int GetTaoZhuangIndex()
    {
        int iIndex = -1;
        // Weapons give 0, armor 1, necklaces 2 and rings 3; any other type is logged and gives -1.
        switch (this.m_eType)
        {
            case EIsType.EIS_Weapon:
            case EIsType.EIS_ZS_Weapon:
            
                iIndex = 0;
                break;
            case EIsType.EIS_Armor:
                iIndex = 1;
                break;
            case EIsType.EIS_Necklace:
            case EIsType.EIS_ZS_Necklace:
            
                iIndex = 2;
                break;
            case EIsType.EIS_Ring:
                iIndex = 3;
                break;
            default:
                IcLog.Log(string.Format("{0} 不是套装啊！！！！",this.Name));

                iIndex = -1;
                break;
        }
        return iIndex;
    }

    public void SetPublicSellAddMoney(int iMoney)
    {
        // Integer 5 percent, multiplied before dividing: 1000 gives 50 and 30 gives 1, while 19
        // gives 0; prices above about 429 million overflow the product.
        m_iPublicSellAddMoney = iMoney * 5/ 100;
    }

    public bool LoadSameInfo(IcCSVFile csv)
    {
        if (csv == null)
        {
            return false;
        }
        // The columns are read strictly in order, and any failed read returns false with the
        // fields read so far already set.
        int iTem = 0;
        int iRequest = 0;  //寿命消耗
        if (csv.TextGetInt(out iRequest, IcCSVFile.NEXTWORD) == false)   //寿命消耗
        {
            return false;
        }
        
        // For this type the first column holds the cooldown instead of a lifetime cost.
        if (m_eType == EIsType.EIS_Life)
        {
            m_iCoolDown = iRequest;    //仙草 冷却在寿命消耗填
        }

        if (csv.TextGetInt(out m_iLifeXiangGuan, IcCSVFile.NEXTWORD) == false)    // 寿命属性相关性
        {
            return false;
        }
        if (csv.TextGetInt(out m_iAdvanceDif, IcCSVFile.NEXTWORD) == false)    //进阶阶别
        {
            return false;
        }
        // Only steps 0 to 5 are accepted; anything else is logged and fails the load.
        if (m_iAdvanceDif<0 || m_iAdvanceDif > 5)
        {
            IcLog.LogError("进阶阶段填错了！");
            return false;
        }
        if (csv.TextGetInt(out m_iSellPrice, IcCSVFile.NEXTWORD) == false)   //商会售价
        {
            return false;
        }

        // Run right after the sell price is read, so the bonus always matches the loaded price.
        SetPublicSellAddMoney(m_iSellPrice);

        if (csv.TextGetInt(out m_iXianZhiNum, IcCSVFile.NEXTWORD) == false)   //仙纸数量
        {
            return false;
        }
        
        if (csv.TextGetInt(out m_iPackType, IcCSVFile.NEXTWORD) == false)   //包裹类型
        {
            return false;
        }
        
        if (csv.TextGetInt(out iTem, IcCSVFile.NEXTWORD) == false)   //是否礼开背包
        {
            return false;
        }
        m_bLiKaiBeiBao = false;
        // Only a value of exactly 1 sets the flag; 0 or any other value leaves it false.
        if (iTem == 1)
        {
            m_bLiKaiBeiBao = true;
        }
        
        if (csv.TextGetInt(out m_iPriceJinBi, IcCSVFile.NEXTWORD) == false)  // 商会市场带金币售价
        {
            return false;
        }
        if (csv.TextGetInt(out iTem, IcCSVFile.NEXTWORD) == false)   //成就ID
        {
            return false;
        }
        // The achievement id is narrowed to short, so values outside the short range do not
        // survive.
        m_iChengJiuId = (short)iTem;
        if (csv.TextGetInt(out iTem, IcCSVFile.NEXTWORD) == false)  // 成就状态
        {
            return false;
        }
        m_iChengJiuState = iTem;
        if (csv.TextGetInt(out iTem, IcCSVFile.NEXTWORD) == false)  // 是否商店可购买
        {
            return false;
        }
        return true;
    }

    public string Description { get; set; }     // 名称
    public string ChuChuDescribe { get; set; }  // 储存方式
 
    public string IconSprite
    {
        get { return DisplayPic; }
    }

    public string Text
    {
        get { return string.Empty; }
    }

    public eSlotType Type
    {
        get { return eSlotType.Item; }
    }

    public string DisplayPic { get; set; }              // 图标
    public string GroudPrefab { get; set; }             // 名称
    private string mQualityName;
    private string mTrimQualityName;
    private string mBracketsName;
    public int m_iAdvanceDif;                           //进阶阶别数据，对于装备来说就是进阶ID
    public int m_iCoolDown;                             //数值3，对于装备来说是(进阶原装备ID或装备ID)
    /// <summary>
    /// Null for items outside a set; CIsEquipmentBox compares these by reference to count pieces of
    /// the same set.
    /// </summary>
    public stTaoZhuang m_pTaoZhuang;                    //是否是套装
    public int m_iZhuangBeiType;                        //套装类型
    public int m_iDropType;                             // 奖励掉落，(0:地图掉落, 1:到处掉落)
    public string m_strDropSound;                       //播放道具掉落音效
    public string m_strPickSound;                       //播放道具拾取音效
    public bool m_bUseable;                             // 是否可以使用
    public bool m_bSell;                                // 能否卖出
    public bool m_bUseableCopy;                         // 是否可以在副本中使用;
    public bool m_bUseableGuild;                        // 能否在帮会中使用, 默认可使用
    public EEquipPart m_ePart;                          //装备部位
    public CMhRange m_oRandStrength1 = new CMhRange();  //属性1随机上限百分比
    public CMhRange m_oRandStrength2 = new CMhRange();//属性2随机上限百分比 ，（如：属性随机区间[0,7]，成长是1：2万~3万，7级2：4万~6万）
    public bool m_bDecompose;                           //是否状态进阶合并
    public int m_iScript;                               //物品脚本入口
    public int m_iKillType;                             //削弱属性，相对于怪物，可以降伤
    public short m_iRoleAttr1;
    public short m_iRoleAttr2;
    public int m_iAttrNum1;//固定属性值，该装备提升60级时基本基础属性+20
    public int m_iAttrNum2;
    public int m_iXianZhiNum;                            // 数值4，(消耗数量, 按型号来区分消耗速度)
    public int m_iGongGongCoolDown;                      //(物品的冷却时间，n秒内不能连续使用)
    public int m_iTeShuCoolDown;                         // 相对英文翻译，服务器确定类型的
    public int m_iUseTime;                               // 特殊使用时间，变身卡最大使用时间
    public bool m_bLiKaiBeiBao = true;                             //是否礼开背包 1 離開背包回出售，，非礼開背包 0
    public int m_iUseNeedType;                           // 物品使用类型；= 9 装备种族限制，   = 2 变身卡和伙伴卡，
    public int m_iPackType;                              // 道具类型（1常规背包道具，2人物镜，3怪物卡使用背包）配表要全，否则默认进常规背包。

    
    public int m_iLifeXiangGuan;                    // 寿命属性相关性（形象类道具，如果在有效期内购买，就不会重复购买，变身卡（4），召唤卡（5），此4,5相关属性=0即可）
    public int m_iGongJiSudu;                       // 武器攻击速度
    public short m_iChengJiuId;                     // 成就ID
    public int m_iChengJiuState;                    // 1.仙缘录 (不计入) 2.无双英雄（计入）
    public int m_iPublicSellAddMoney;               // 公式卖价加成
    public int m_iShowRoman;                        // 0=1级以下按阿拉伯数字1级以下显示不显示罗马，1=按阿拉伯数字显示罗马，2=按罗马数字显示阿拉伯，3=按罗马数字显示罗马。
    public int m_iFubenLevel;                       // 副本难度，1,3,5,7(1简单、3普通、5困难、7噩梦)
    
    public int m_iMetier;                       // 宠物的门派加成
    public bool m_bShop = true;                 // 是否可以从商店购买
    public int m_iMingKeMax;                    // 铭刻最大值
   
    public int m_iCategory;                     //分类统计用途
    public int m_iSellPrice;                    // 出售价格
    public int m_iShowType;                     // 装备显示类型 1 武器、2 甲、3 背饰、4 首饰、5 模型类、6 翅膀、7坐骑
    public int m_iShowIndex;                    // 模型显示编号

    public bool SetTaoZhuang(short iId)
    {
        // Ids below 1 mean no set and succeed without contacting the item manager.
        if(iId < 1)
        {
            return true;
        }
        return CGameWorld.GetItemManager().AddTmpTaoZhuang(this, iId) ;
    }
    // 战斗力
    public int GetZhanLi()
    {
        // Each fixed attribute value is weighted by the table entry for its role attribute and
        // divided by 10 in integers: 200 with weight 15 gives 300.
        int zhanli = m_iAttrNum1 * CRoleManager.g_oZhanLiFen[(int)m_iRoleAttr1] / 10;
        zhanli += m_iAttrNum2 * CRoleManager.g_oZhanLiFen[(int)m_iRoleAttr2] / 10;
        return zhanli;
    }

    //获取强化类型
    public EEnhanceType GetEnhanceType()
    {
        switch (m_eType)
        {
            //普通装备
            case EIsType.EIS_Weapon:
            case EIsType.EIS_Armor:
            case EIsType.EIS_Necklace:
            case EIsType.EIS_Ring:
            case EIsType.EIS_ZS_Weapon:
            case EIsType.EIS_ZS_Necklace:
                return EEnhanceType.EEnhanceType_Common;
                //符石
            case EIsType.EIS_Amulets:
                return EEnhanceType.EEnhanceType_Amulets;
                //勋章
            case EIsType.EIS_Huiji:
                return EEnhanceType.EEnhanceType_Medal;
                //时装
            case EIsType.EIS_SZ_Armor:
                return EEnhanceType.EEnhanceType_Fashion;
                //翅膀
            case EIsType.EIS_Wing:
                return EEnhanceType.EEnhanceType_Wing;
                //坐骑
            case EIsType.EIS_Ride:
                return EEnhanceType.EEnhanceType_Ride;
        }
        // Every type outside the listed cases yields EEnhanceType_Max.
        return EEnhanceType.EEnhanceType_Max;
    }

    public float GetChengZhang()
    {
        // With a second range minimum the two minimums are averaged over 200, so 120 and 80 give
        // 1.0; otherwise the first minimum over 100, so 150 gives 1.5.
        if (m_oRandStrength2.Min > 0)
        {
            return ((float)m_oRandStrength1.Min + (float)m_oRandStrength2.Min) / 200.0f;
        }
        return (float)m_oRandStrength1.Min / 100.0f; 
    }

    public bool CanUseByMetier(CBaseCreature pRole)
    {
        if (pRole == null)
        {
            return false;
        }

        // A zero metier lets any non-null creature use the item.
        if (m_iMetier != 0)
        {
            if (m_iMetier > 0)   //装备：一个怪物只有一种门派（主门派）
            {
                // Metier-typed items check the creature's type id through CItemManager; other
                // items need the creature's metier attribute to equal m_iMetier exactly.
                if (CItemDefine.IsMetierType(m_eType))
                {
                    if (CItemManager.IsRoleMetier(this, pRole.GetTypeId()) == false)
                    {
                        return false;
                    }
                }
                else if (pRole.GetAttr((int)ERoleAttr.ERA_Metier) != m_iMetier)
                {
                    return false;
                }
            }
            else
            {
                // A negative metier limits use to creatures whose role info is of player type.
                if (pRole.GetRoleInfo().GetPlayerType() != ERoleType.EROLE_PLAYER)
                {
                    return false;
                }
            }
        }
        return true;
    }

    //获取宠物对应的门派ID
    public int GetRideMetier()
    {
        // For metier-typed items a positive m_iMetier is looked up as a creature template and that
        // template's metier is returned; if no template is found, m_iMetier itself is returned.
        if (CItemDefine.IsMetierType(m_eType) && m_iMetier > 0)
        {
            IcRoleInfo pt = CGameWorld.GetRoleManager().FindCreatureTP(m_iMetier);
            if (pt != null)
            {
                return pt.GetAttr((int)ERoleAttr.ERA_Metier);
            }
        }
        return m_iMetier;
    }

    // 是否是材料
    public bool IsDebris()
    {
        if (m_eType == EIsType.EIS_ITEM_DEBRIS || m_eType == EIsType.EIS_SEVANT_DEBRIS)
        {
            return true;
        }
        return false;
    }
    // 获取需要合成的材料类型id
    private int m_iNeedDebrisTypeId;
    public int GetNeedDebrisTypeId()
    {
        return m_iNeedDebrisTypeId;
    }
    public void SetNeedDebrisTypeId(int val)
    {
        m_iNeedDebrisTypeId = val;
    }


    //获取可合成数量
    public float GetCompoundNum()
    {
        // Returns 0 when the needed material template cannot be found.
        CIsItem needItem = CGameWorld.GetItemManager().Search(m_iNeedDebrisTypeId);
        if (needItem == null)
        {
            return 0;
        }        
        float a = CGameWorld.GetDebrisManage().GetDebrisCount(m_iNeedDebrisTypeId);
        float b = needItem.m_iVNum1;
        // Float division, so 7 owned against 3 needed gives about 2.33; a zero m_iVNum1 gives
        // Infinity, or NaN when nothing is owned.
        return a / b;
    }


    //写在这里主要方便程序在使用至存在CIsItem
    public static implicit operator bool(CIsItem item)
    {
        // Lets callers write if (item) as a null test.
        if (item == null) return false;  else return true;
    }
}
