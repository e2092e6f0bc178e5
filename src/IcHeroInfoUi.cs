/*
 * Shows a creature's combat stats, the eight element attack and defence icons, its attack type,
 * its element and its description, and handles decomposing a hero. A decompose click either sends
 * rarer heroes to another window or calls OnFenJie. OnFenJie counts the rewards the hero would
 * give, checks bag space and sends the request. The rewards counted there are kept in m_money,
 * m_fengMoShi and m_iItemInfo so that AwardDecompose can show them once the decomposition is done;
 * IsShowItemChange stays off between the two calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcHeroInfoUi : MonoBehaviour {

    // 最大属性个数
    private const int MAX_ID_TXT_ATTR_NUM = 7;

    private const int ID_TXT_ICON_FIRE_ATT = 0;
    private const int ID_TXT_ICON_FIRE_DEF = 1;
    private const int ID_TXT_ICON_ICE_ATT = 2;
    private const int ID_TXT_ICON_ICE_DEF = 3;
    private const int ID_TXT_ICON_LIGHTNING_ATT = 4;
    private const int ID_TXT_ICON_LIGHTNING_DEF = 5;
    private const int ID_TXT_ICON_POISON_ATT = 6;
    private const int ID_TXT_ICON_POISON_DEF = 7;
    private const int MAX_ID_TXT_ICON_NUM = 8;
    // 攻击属性
    private const int ID_TEXT_ATTACK_INDEX = 0;
    // 属性
    private const int ID_TEXT_ELEMENT_INDEX = 1;
    // 最大项数的索引
    private const int MAX_CATEGORY_INDEX = 2;
    private const int FENJIE_LIMIT_STAR = 2;

    // 属性标签
    [SerializeField]
    private UILabel[] m_oAttrLabel = new UILabel[7];

    [SerializeField]
    private UILabel[] m_oIconLabel = new UILabel[8];

    // 攻击属性和战斗属性标签
    [SerializeField]
    private UILabel[] m_categoryLabel = new UILabel[2];

    // 个档属性标签
    [SerializeField]
    private UILabel m_geDangAttr;
    private string GeDangAttr
    {
        set
        {
            if (m_geDangAttr != null)
            {
                m_geDangAttr.text = value;
            }
        }
    }
    
    // 介绍标签
    [SerializeField]
    private UILabel m_roleDetail;

    private string RoleDetail
    {
        set
        {
            if (m_roleDetail != null)
            {
                m_roleDetail.text = value;
            }
        }
    }

    private CBaseCreature m_selRole;

    // 分解按钮
    [SerializeField]
    private GameObject m_fenjieButton;

    private IcRole m_role;

    private int m_money;
    private int m_fengMoShi;
    /// <summary>
    /// Item id mapped to total count expected from decomposition; it is rebuilt by
    /// GetRoleFenJieItemCount and read by AwardDecompose.
    /// </summary>
    private Dictionary<int, int> m_iItemInfo = new Dictionary<int, int>();

	// Use this for initialization
	void Start ()
    {
        // 检查属性标签
        int i = 0;
        // Each loop logs only the first unassigned label and then stops checking that array.
        for (i = 0; i < MAX_ID_TXT_ATTR_NUM; i++)
        {
            if (null == m_oAttrLabel[i])
            {
                IcLog.LogError(string.Format("m_oAttrLabel[{0}]is not be quoted", i));
                break;
            }
        }
        for (i = 0; i < MAX_ID_TXT_ICON_NUM; i++)
        {
            if (null == m_oIconLabel[i])
            {
                IcLog.LogError(string.Format("m_oIconLabel[{0}]is not be quoted", i));
                break;
            }
        }
        for (i = 0; i < MAX_CATEGORY_INDEX; i++)
        {
            if (null == m_categoryLabel[i])
            {
                IcLog.LogError(string.Format("m_categoryLabel[{0}]is not be quoted", i));
                break;
            }
        }
	}

    // 更新方法
    public void UpdateRole(CBaseCreature pRole)
    {
        m_selRole = pRole;
        if (pRole == null)
        {
            return;
        }
        int iShowQuality = pRole.GetShowQuality();
        int iLvl = pRole.GetAttr((int)EAttribute.EA_LEVEL);
        int iSLvl = pRole.GetAttr((int)EAttribute.EA_SLEVEL);
        int iExLvl = CGameWorld.GetRoleManager().GetLevelExe(iLvl);
        int favorLvl = pRole.GetAttr((int)EAttribute.EA_FAVOR);
        int iIndex = 0;
        for (int i = 0; i < MAX_ID_TXT_ATTR_NUM; i++)
        {
            iIndex = CRoleDefine.g_iCountAttrIndex[i];
            // Hit defence is shown as the integer average of the two defence values: 15 and 20
            // display as 17.
            if (iIndex == (int)EAttribute.EA_DEF_DEC)
            {
                // 命中防御为防御和魔防之和
                m_oAttrLabel[i].text = string.Format("{0}: {1}",
                    CRoleDefine.GetRoleAttrString(iIndex), (pRole.GetValidAttr(iIndex) + pRole.GetValidAttr((int)EAttribute.EA_DEF_DEC_MAG)) / 2);
            }
            else
            {
                m_oAttrLabel[i].text = string.Format("{0}: {1}",
                    CRoleDefine.GetRoleAttrString(iIndex), pRole.GetValidAttr(iIndex));
            }
        }
        // 设置各档属性
        iIndex = (int)EAttribute.EA_BLOCK;
        int iBlock = pRole.GetValidAttr(iIndex);
        // The block value is read as tenths of a percent: 125 is shown as "12.5%".
        float fBaoJi = pRole.GetValidAttr(iIndex) / 10f;
        GeDangAttr = string.Format("{0}:{1}%", CRoleDefine.GetRoleAttrString(iIndex), fBaoJi);
        // 设置图标属性值
        m_oIconLabel[ID_TXT_ICON_FIRE_ATT].text = pRole.GetValidAttr((int)EAttribute.EA_ATTACK_FIRE).ToString();
        m_oIconLabel[ID_TXT_ICON_FIRE_DEF].text = pRole.GetValidAttr((int)EAttribute.EA_DEF_FIRE).ToString();
        m_oIconLabel[ID_TXT_ICON_ICE_ATT].text = pRole.GetValidAttr((int)EAttribute.EA_ATTACK_ICE).ToString();
        m_oIconLabel[ID_TXT_ICON_ICE_DEF].text = pRole.GetValidAttr((int)EAttribute.EA_DEF_ICE).ToString();

        m_oIconLabel[ID_TXT_ICON_LIGHTNING_ATT].text = pRole.GetValidAttr((int)EAttribute.EA_ATTACK_LEI).ToString();
        m_oIconLabel[ID_TXT_ICON_LIGHTNING_DEF].text = pRole.GetValidAttr((int)EAttribute.EA_DEF_LEI).ToString();
        m_oIconLabel[ID_TXT_ICON_POISON_ATT].text = pRole.GetValidAttr((int)EAttribute.EA_ATTACK_DU).ToString();
        m_oIconLabel[ID_TXT_ICON_POISON_DEF].text = pRole.GetValidAttr((int)EAttribute.EA_DEF_DU).ToString();

        // The attack category label depends only on whether the creature deals magic damage.
        m_categoryLabel[ID_TEXT_ATTACK_INDEX].text = pRole.GetMagicDamage() ? Language.Get("ATTACK_ATTR_MAG") : Language.Get("ATTACK_ATTR_PHY");
        int eleIndex = pRole.GetAttr((int)EAttribute.EA_ELEMENTAL);
        // The element text comes from a language key built from the element number and is coloured
        // by that element.
        m_categoryLabel[ID_TEXT_ELEMENT_INDEX].text = IcColorDB.GetColorFormatStr(CRoleDefine.GetAttrColor(eleIndex), Language.Get("ATTACK_ATTR_" + eleIndex)); ;
        // 简介
        RoleDetail = string.Format("    {0}", pRole.GetTopInfo());
    }

    // 初始化按钮
    void InitButtons()
    {
        // 为分解按钮注册UI
        UIEventListener.Get(this.m_fenjieButton).onClick = TriggerFenJieButton;
    }

    // 触发分解按钮
    void TriggerFenJieButton(GameObject go)
    {
        // Does nothing until m_role is set.
        if (m_role == null)
        {
            return;
        }

        // 不能分解出战中的英雄
        if (CGameWorld.MainRole().IsZhenServant(m_role))
        {
            IcMessageQueue.PushMessage(Language.Get("Text_FightingFuJiangCantFenJie"));
            return;
        }

        // 获取稀有度
        int iRare = m_role.GetAttr((int)EAttribute.EA_SRAM);
        // Rarity above 2 opens the formation window with a pending decompose target instead of
        // decomposing here.
        if (iRare > 2)
        {
            // 早这个界面使用
            IcCommonUIManager.Instance.DeleteWindow("attributepanel");
            IcCommonUIManager.Instance.ShowWindow("zhenpanel", EWindowOpenType.EWT_None, false);
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_PrepareFenJie;
        }
        else
        {
            OnFenJie();
        }
    }

    /// <summary>
    /// The bag must have at least as many empty slots as there are distinct items in the reward.
    /// </summary>
    void OnFenJie()
    {
        // 判断英雄能否分解
        if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < GetRoleFenJieItemCount(m_role))
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
            return;
        }
        SendDecomposeServant();

        // Item-change display stays off until AwardDecompose turns it back on.
        IcCommonUIManager.Instance.IsShowItemChange = false;
    }

    // 获取分解英荣栾想要的物品数量
    int GetRoleFenJieItemCount(IcRole pRole)
    {
        // Clears the previous hero's reward totals before filling them for pRole.
        m_money = 0;
        m_fengMoShi = 0;
        m_iItemInfo.Clear();
        int index = pRole.GetAttr((int)EAttribute.EA_SRAM);
        stDecomposeInfo pAward = CGameWorld.GetRoleManager().GetRoleDecompose(index);
        m_money += pAward.m_iMoney;
        m_fengMoShi += pAward.m_iFengMoShi;
        // The decomposition data holds up to three item entries; ids unknown to the item manager
        // are skipped.
        for (int i = 0; i < 3; i++)
        {
            if (CGameWorld.GetItemManager().Search(pAward.m_iItemId[i]) == null)
            {
                continue;
            }
            // 若该物品不存在则加入
            if (!m_iItemInfo.ContainsKey(pAward.m_iItemId[i]))
            {
                m_iItemInfo.Add(pAward.m_iItemId[i], pAward.m_iItemNum[i]);
            }
            else
            {
                m_iItemInfo[pAward.m_iItemId[i]] += pAward.m_iItemNum[i];
            }
        }
        // Returns distinct items, not total quantity: ids 5, 5 and 7 with counts 2, 3 and 1 give
        // {5: 5, 7: 1} and a result of 2.
        return m_iItemInfo.Count;
    }

    // 分解佣兵
    public bool SendDecomposeServant()
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                // The packet carries the command id, the decompose sub-command, a fixed byte 1 and
                // the hero's data id.
                pPacket.WriteShort((short)(NetCmdPackage.C2G_MERCE_OPERATE));
                pPacket.WriteByte((sbyte)(EC2G_MERCE_OPERATE.Mer_Decompose));
                pPacket.WriteByte(1);
                pPacket.WriteInt(m_role.m_iDataId);
                return pNet.Send(pPacket);
            }
        }

        return false;
    }


    // 英雄分解获得物品
    public void AwardDecompose()
    {
        IcGetAward pAwardDec = IcGetAward.CreateInstance();
        if (pAwardDec != null)
        {
            // Award slots are numbered from 0 with no gaps: 100 money, 0 stones and one item give
            // slot 0 for money and slot 1 for the item.
            int count = -1;
            // 获得银币
            if (m_money != 0)
            {
                ++count;
                pAwardDec.SetAward(count, (int)EItemConst.ITEM_BUY_BUYPRICE, m_money);
            }
            // 获得封魔石
            if (m_fengMoShi != 0)
            {
                ++count;
                pAwardDec.SetAward(count, (int)EItemConst.ITEM_SHIZI_GENG, m_fengMoShi);
            }
            foreach (KeyValuePair<int, int> _p in m_iItemInfo)
            {
                ++count;
                // Item rewards pass the negated item id, while money and the stone use EItemConst
                // values.
                pAwardDec.SetAward(count, -_p.Key, _p.Value);
            }
            pAwardDec.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);
        }

        // 通知英荣列表,刷新列表
        if (IcCommonUIManager.Instance.HeroUiManage != null)
        {
            // The hero list is told about the decomposed role so that it can refresh.
            IcCommonUIManager.Instance.HeroUiManage.SetNewRole(m_role);
        }
        // Turns back on the item-change display that OnFenJie switched off.
        IcCommonUIManager.Instance.IsShowItemChange = true;
    }
}
