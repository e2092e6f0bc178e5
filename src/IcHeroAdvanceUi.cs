/*
 * Runs a hero breakthrough panel. UpdateRole clears the panel and fills the star rows and eight
 * attribute labels. Unless the breakthrough is already at its cap, it previews the next level on a
 * scratch creature and looks up the requirements (level, up to two items or servant souls, and
 * money), turning them into flags. TriggerClickButton reads those flags in a fixed order: it
 * either shows an error, opens a material or servant panel, or sends the request. AdvanceReturn
 * applies the server reply, shows the gains as floating text and calls UpdateRole again.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// UpdateRole fills the fields below, and TriggerClickButton and AdvanceReturn read them, so the
/// panel always acts on the role given to the last successful UpdateRole.
/// </summary>
public class IcHeroAdvanceUi : MonoBehaviour
{
    //属性字段总数
    const int MAX_ID_TXT_ATTR_NUM = 8;
    /// <summary>
    /// Only the first four gains are shown as floating text in SetAttrEffect, even though seven
    /// attributes are compared.
    /// </summary>
    const int MAX_ID_BASE_ATTR_NUM = 4;
    const int MAX_STAR_NUM = 5;
    /// <summary>
    /// Index 0 of the hero and quality arrays is the current state and index 1 is the preview.
    /// ClearAll also uses this count to walk m_oItems, which has the same length.
    /// </summary>
    const int MAX_TYPE_NUM = 2;
    const int MAX_ITEM_NUM = 2;

    [SerializeField]
    private UILabel m_needMoney;
    [SerializeField]
    private UILabel m_buttonLable;

    private IcRole m_pNowRole = null;        //现在的英雄
    [SerializeField]
    private UILabel[] m_beforAttrLable = new UILabel[MAX_ID_TXT_ATTR_NUM];
    [SerializeField]
    private UILabel[] m_afterAttrLabl = new UILabel[MAX_ID_TXT_ATTR_NUM];
    [SerializeField]
    private UISprite[] m_beforStars = new UISprite[MAX_STAR_NUM];
    [SerializeField]
    private UISprite[] m_afterStars = new UISprite[MAX_STAR_NUM];
    [SerializeField]
    private GameObject[] m_oHero = new GameObject[MAX_TYPE_NUM];
    [SerializeField]
    private IcScreenText[] m_oHeroQuality = new IcScreenText[MAX_TYPE_NUM];
    [SerializeField]
    private GameObject[] m_oItems = new GameObject[MAX_ITEM_NUM];

    /// <summary>
    /// Set when GetAttr(42) has reached ten times GetAttr(43). While it is set, no requirements are
    /// loaded and a click only reports the max-level message.
    /// </summary>
    private bool m_bFull = false;                                                //判断临界突破等级是否已满

    /// <summary>
    /// These flags start from their ClearAll defaults and are lowered or raised by the requirement
    /// lookup in UpdateRole. The click handler trusts them without re-checking counts or money.
    /// </summary>
    private bool bMoneyEnought = true;          //金钱是否足够
    private bool bItemEnought = true;           //物品是否足够
    private bool bNeedJiang = false;            //是否需要将魂
    private bool bJiangEnought = false;         //将魂是否足够
    private bool bLvlEnougnt = true;            //英雄等级是否足够

    private int[] m_oOldAttr = new int[MAX_ID_TXT_ATTR_NUM];
    /// <summary>
    /// Set only when a requirement entry has a negative id (a servant soul). These values are
    /// passed to the servant selection panel.
    /// </summary>
    private int iNeedServantTypeId;                                        //突破需要的类型ID
    private int iNeedServantNum;                                           //突破需要的数值

    private const string m_starFull = "role_icon_star_full";
    private const string m_starEmpty = "role_icon_star_empty";

    private int[] m_beforAttrs = new int[MAX_ID_TXT_ATTR_NUM];  //突破前的属性值
    private int[] m_afterAttrs = new int[MAX_ID_TXT_ATTR_NUM];   //突破后的属性值
    /// <summary>
    /// The gain per attribute is nonzero only where the preview value is higher than the current
    /// one. SetAttrEffect reads it after a successful reply.
    /// </summary>
    private int[] m_addAttrs = new int[MAX_ID_TXT_ATTR_NUM];

    //突破界面管理器
    private IcHeroUiManage m_pHeroManage = null;

    /// <summary>
    /// The same slot prefab is used for the hero icons and for the requirement items.
    /// </summary>
    public GameObject m_templateSlot = null;
    [SerializeField]
    private GameObject m_pButton = null;
    [SerializeField]
    private GameObject m_roleSelectUI = null;
    [SerializeField]
    private GameObject m_templateSelectUI = null;

    [SerializeField]
    private GameObject m_materialDefaultParent;
    [SerializeField]
    private GameObject m_materialDefaultPrefab;

    /// <summary>
    /// This is the id of the last required item whose owned count was short. The click handler uses
    /// it to open the material-fill panel.
    /// </summary>
    private int m_materialDefaultId;
    [SerializeField]
    private IcTextEffectUI m_textEffect;
    void Start()
    {
        // Hooks the button before any click can arrive. Without a button reference, clicks do
        // nothing.
        InitButtonEvent();
    }

    //根据选中的武将刷新界面数据
    public void UpdateRole(IcHeroUiManage pManage, IcRole pRole)
    {
        //清空界面
        ClearAll();

        // With a null role the panel stays cleared, and m_pNowRole keeps the previous role.
        if (pRole == null) return;

        // AdvanceReturn passes null here, so the manager stored earlier is kept.
        if (null != pManage)
        {
            m_pHeroManage = pManage;
        }

        m_pNowRole = pRole;

        //计算阶级星星
        int i = 0;
        // The full-star count is GetAttr(43) plus one. For example, a value of 2 fills stars 0 to
        // 2 and leaves 3 and 4 empty. Both rows get the same count.
        int iLvl = pRole.GetAttr(43) + 1;
        UISprite sprite = null;
        for (i = 0; i < MAX_STAR_NUM; i++)
        {
            sprite = m_beforStars[i];
            if (i < iLvl)
            {
                sprite.spriteName = m_starFull;
                //计算更改后大小
                Rect sRect = sprite.atlas.GetSprite(m_starFull).outer;
                // Full stars are scaled to 80% of their atlas outer size, while empty stars go
                // back to their native size through MakePixelPerfect.
                sprite.cachedTransform.localScale = new Vector3(sRect.width * 0.8f, sRect.height * 0.8f, 1);
            }
            else
            {
                sprite.spriteName = m_starEmpty;
                sprite.MakePixelPerfect();
            }
            sprite = m_afterStars[i];

            if (i < iLvl)
            {
                sprite.spriteName = m_starFull;
                //计算更改后大小
                Rect sRect = sprite.atlas.GetSprite(m_starFull).outer;
                sprite.cachedTransform.localScale = new Vector3(sRect.width * 0.8f, sRect.height * 0.8f, 1);
            }
            else
            {
                sprite.spriteName = m_starEmpty;
                sprite.MakePixelPerfect();
            }
        }

        //计算突破临界等级
        int iAdvanceQuality = pRole.GetAttr(42);
        // Example: with GetAttr(43) = 2 the cap is 20, so a value of 19 still allows a
        // breakthrough and 20 marks it full.
        m_bFull = true;
        if (iAdvanceQuality < pRole.GetAttr(43) * 10)
        {
            m_bFull = false;
        }

        //设置武将属性(用户类)
        int iAttr = -1;
        int iValue = 0;
        // The first seven entries of g_iCountAttrIndex fill labels 0 to 6. When the role is full,
        // each label gets a red "(max)" suffix.
        for (i = 0; i < 7; ++i)
        {
            iAttr = CRoleDefine.g_iCountAttrIndex[i];
            iValue = pRole.GetValidAttr(iAttr);
            m_beforAttrs[i] = iValue;
            if (m_bFull)
            {
                m_beforAttrLable[i].text = string.Format("{0}:{1}[ff0000](max)[-]", CRoleDefine.GetRoleAttrString(iAttr), iValue);
            }
            else
            {
                m_beforAttrLable[i].text = string.Format("{0}:{1}", CRoleDefine.GetRoleAttrString(iAttr), iValue);
            }
        }
        iAttr = 31;
        iValue = pRole.GetValidAttr(iAttr);
        // The stored value is in tenths, so 125 displays as "12.5%". The raw value, not the
        // divided one, goes into m_beforAttrs.
        float fOldHitProb = pRole.GetValidAttr(iAttr) / 10f;
        m_beforAttrs[7] = iValue;
        m_beforAttrLable[7].text = string.Format("{0}:{1}%", CRoleDefine.GetRoleAttrString(iAttr), fOldHitProb);
        for (i = 0; i < MAX_TYPE_NUM; i++)
        {
            if (m_oHero[i] == null)
            {
                continue;
            }
            // Each refresh removes the old hero icons and adds one slot per anchor, skipping null
            // anchors.
            CUtil.DeleteAllChildren(m_oHero[i].gameObject);
            IcSlot iSlot = (IcSlot)(CUtil.AddChild(m_oHero[i], m_templateSlot).GetComponent<IcSlot>());

            if (null != iSlot) iSlot.ServedObj = pRole;
        }

        AddQualityText(0, iAdvanceQuality);

        if (!m_bFull)
        {
            //计算属性值改变
            CBaseCreature baseCreature = new CBaseCreature();
            baseCreature.CopyAttr((CBaseCreature)m_pNowRole);
            baseCreature.SetAttr(42, iAdvanceQuality + 1);
            baseCreature.CountAttr();

            int iNewAttr = 0;
            for (i = 0; i < 7; ++i)
            {
                iAttr = CRoleDefine.g_iCountAttrIndex[i];
                iValue = pRole.GetValidAttr(iAttr);
                iNewAttr = baseCreature.GetValidAttr(iAttr);

                // Example: current 100 and preview 112 records a gain of 12 and shows 112 in
                // green. Equal or lower previews show the current value and record no gain.
                if (iNewAttr > iValue)
                {

                    m_addAttrs[i] = iNewAttr - iValue;
                    m_afterAttrs[i] = iNewAttr;
                    m_afterAttrLabl[i].text = string.Format("{0}:[00ff00]{1}[-]", CRoleDefine.GetRoleAttrString(iAttr), iNewAttr);
                }
                else
                {
                    m_afterAttrs[i] = iValue;
                    m_afterAttrLabl[i].text = string.Format("{0}:{1}", CRoleDefine.GetRoleAttrString(iAttr), iValue);
                }
            }
            baseCreature = null;

            iAttr = 31;
            iValue = pRole.GetValidAttr(iAttr);
            // The after value of attribute 31 is read from the role, not from the preview, so it
            // always equals the before value.
            float fNewHitProb = pRole.GetValidAttr(iAttr) / 10f;
            m_afterAttrs[7] = iValue;
            m_afterAttrLabl[7].text = string.Format("{0}:{1}%", CRoleDefine.GetRoleAttrString(iAttr), fNewHitProb);

            AddQualityText(1, iAdvanceQuality + 1);

            //阶级低于4的武将使用1000组配置
            int iTypeID = pRole.GetTypeId();
            if (pRole.GetAttr(43) < 4)
            {
                iTypeID = 1000;
            }

            //根据武将当前临界品级 获取对应的 精化需求
            stQualityLvlInfo pQualityLv = CGameWorld.GetRoleManager().GetQualityLvl(iAdvanceQuality);

            // If there is no requirement record, the method returns with the money, item and
            // servant flags at their ClearAll defaults and the money label at "0".
            if (pQualityLv == null)//修补当前数据有可能没有对应武将的临界突破条件的JingHua.lvl_info文件 
            {
                IcLog.LogError(string.Format("Can't Find RoleQuality Info, iTypeId={0},iQuailty={1}", iTypeID, iAdvanceQuality), null);
                return;
            }

            // The level check compares GetAttr(22) with the record's opening level.
            bLvlEnougnt = (pRole.GetAttr(22) >= pQualityLv.m_iOpenLvl); //设置等级是否足够

            CIsItem item = null;
            int iBackPackNum = 0;
            for (i = 0; i < MAX_ITEM_NUM; i++)
            {
                // Entries with id 0 or a count below 1 are ignored. A positive id is an item, and
                // a negative id is a servant type id with its sign flipped.
                if (pQualityLv.m_iItemId[i] == 0 || pQualityLv.m_iItemNum[i] < 1)
                {
                    continue;
                }
                if (pQualityLv.m_iItemId[i] > 0)//物品
                {
                    //查询对应的物品模板
                    item = CGameWorld.GetItemManager().Search(pQualityLv.m_iItemId[i]);
                    if (item == null)
                    {
                        continue;
                    }

                    // Debris counts come from the debris manager, and every other item is counted
                    // in the main role's backpack.
                    if (item.m_eType == EIsType.EIS_ITEM_DEBRIS || item.m_eType == EIsType.EIS_SEVANT_DEBRIS)
                    {
                        //碎片
                        iBackPackNum = CGameWorld.GetDebrisManage().GetDebrisCount(item.m_iItemID);
                    }
                    else
                    {
                        //玩家背包中找到对应的物品数量
                        iBackPackNum = CGameWorld.MainRole().GetBackPack().Count(item.m_iItemID);
                    }

                    //添加物品的平铺显示
                    if (m_oItems[i] != null)
                    {
                        GameObject itemSlot = NGUITools.AddChild(m_oItems[i], m_templateSlot);
                        IcSlot iSlot = (IcSlot)(itemSlot.GetComponent<IcSlot>());

                        if (null != iSlot)
                        {
                            iSlot.ServedObj = item;
                            //物品名称+x数量
                            iSlot.Name = string.Format("{0}x{1}", item.QualityName, pQualityLv.m_iItemNum[i]);
                            // The owned count goes to NumZero, while the name carries the required
                            // count.
                            iSlot.NumZero = iBackPackNum;
                        }
                    }

                    //判断物品数量是否足够
                    if (iBackPackNum < pQualityLv.m_iItemNum[i])
                    {
                        m_materialDefaultId = pQualityLv.m_iItemId[i];
                        bItemEnought = false;
                    }
                }
                else //将魂
                {
                    IcRoleInfo pCreaturePT = CGameWorld.GetRoleManager().FindCreatureTP(-pQualityLv.m_iItemId[i]);
                    if (pCreaturePT == null)
                    {
                        continue;
                    }

                    // Flipping the sign turns an entry of -305 into servant type 305. If two
                    // servant entries exist, the later one overwrites these values.
                    iNeedServantTypeId = -pQualityLv.m_iItemId[i];
                    iNeedServantNum = pQualityLv.m_iItemNum[i];

                    iBackPackNum = CGameWorld.MainRole().GetServantNumByTypeId(-pQualityLv.m_iItemId[i]);


                    //添加将魂的平铺显示
                    if (m_oItems[i] != null)
                    {
                        GameObject itemSlot = NGUITools.AddChild(m_oItems[i], m_templateSlot);
                        IcSlot iSlot = (IcSlot)(itemSlot.GetComponent<IcSlot>());

                        if (null != iSlot)
                        {
                            iSlot.ServedObj = pCreaturePT;
                            //将魂名称+x数量
                            iSlot.Name = string.Format("{0}x{1}", pCreaturePT.QualityName, pQualityLv.m_iItemNum[i]);
                            iSlot.SlotScale = true; //临界是放大格子
                        }

                    }

                    // The flag becomes true as soon as any servant entry is satisfied and is never
                    // set back to false within this call.
                    if (iBackPackNum >= iNeedServantNum)
                    {
                        bJiangEnought = true;
                    }

                    bNeedJiang = true;
                }
            }

            //金钱设置
            m_needMoney.text = string.Format("{0}", pQualityLv.m_iNeedMoney);
            // Money is compared against GetSaveAttr(0). The label shows the requirement whether or
            // not it is affordable.
            if (CGameWorld.MainRole().GetSaveAttr(0) < pQualityLv.m_iNeedMoney)
            {
                bMoneyEnought = false;
            }
        }
        else
        {
            // At the cap, the after side mirrors the before labels, including the "(max)" suffix,
            // and all gains are zero. The loop covers indices 0 to 6 only, so after label 7 stays
            // as ClearAll left it.
            AddQualityText(1, iAdvanceQuality);

            //设置属性值
            for (i = 0; i < 7; i++)
            {
                m_afterAttrs[i] = m_beforAttrs[i];
                m_addAttrs[i] = 0;

                m_afterAttrLabl[i].text = m_beforAttrLable[i].text;
            }

        }

    }

    /// <summary>
    /// Resets the flags that UpdateRole may change in the requirement lookup. bLvlEnougnt is not
    /// touched here and keeps its value until UpdateRole reaches the level check.
    /// </summary>
    private void ClearAll()
    {
        m_bFull = false;
        bMoneyEnought = true;
        bItemEnought = true;
        bNeedJiang = false;
        bJiangEnought = false;

        int i = 0;

        //清空属性值
        for (i = 0; i < MAX_ID_TXT_ATTR_NUM; ++i)
        {
            m_beforAttrLable[i].text = string.Empty;
            m_afterAttrLabl[i].text = string.Empty;

            m_beforAttrs[i] = 0;
            m_afterAttrs[i] = 0;
            m_addAttrs[i] = 0;
            m_oOldAttr[i] = 0;
        }

        //清空星级
        for (i = 0; i < MAX_STAR_NUM; i++)
        {
            m_beforStars[i].spriteName = m_starEmpty; ;

            m_afterStars[i].spriteName = m_starEmpty;

        }

        //清空武将 物品 金钱

        for (i = 0; i < MAX_TYPE_NUM; i++)
        {
            // A value of 0 resets both quality displays before UpdateRole writes the real values.
            AddQualityText(i, 0);
        }

        //清空所有武将 物品平铺
        for (i = 0; i < MAX_TYPE_NUM; i++)
        {
            if (m_oItems[i] != null)
            {
                CUtil.DeleteAllChildren(m_oItems[i]);
            }
        }

        //默认金钱为0
        m_needMoney.text = "0";
    }

    /// <summary>
    /// Does nothing when no button is assigned, so the panel then has no way to request a
    /// breakthrough.
    /// </summary>
    private void InitButtonEvent()
    {
        if (m_pButton != null)
        {
            UIEventListener.Get(m_pButton).onClick = TriggerClickButton;
        }

    }

    /// <summary>
    /// The order of checks decides which message wins. For example, with both items and money
    /// short, only the material path runs. A full role passes the item and money checks on their
    /// defaults and reaches the max-level message.
    /// </summary>
    void TriggerClickButton(GameObject go)
    {
        if (!CGameWorld.CanClick)
        {
            return;
        }
        if (m_pNowRole == null) return;

        if (!bLvlEnougnt)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Lvl);

            return;
        }

        //判断物品是否足够
        if (!bItemEnought)
        {
            //显示材料填补界面
            if (CGameWorld.GetItemManager().GetMaterialDefault(m_materialDefaultId).m_iId > 0)
            {
                if (m_materialDefaultParent != null && m_materialDefaultPrefab != null)
                {
                    GameObject pMateria = CUtil.AddChild(m_materialDefaultParent, m_materialDefaultPrefab);
                    IcMaterialDefaultUI materDefaultUI = pMateria.GetComponent<IcMaterialDefaultUI>();
                    if (materDefaultUI != null)
                    {
                        materDefaultUI.SetMaterialDeafault(m_materialDefaultId, "attributepanel");
                    }
                }
            }
            else
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_Item);
            }
            return;
        }

        //如果金钱不够
        if (!bMoneyEnought)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gold);
            return;
        }

        if (m_bFull)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_MaxLvl);
            return;
        }

        //将魂
        if (bNeedJiang)
        {
            //如果将魂不足
            if (!bJiangEnought)
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_Servant);
                return;
            }
            //打开请求将魂界面 
            CUtil.DeleteAllChildren(m_roleSelectUI);
            IcHeroAdvanceSelect heroSelectUI = CUtil.AddChild(m_roleSelectUI, m_templateSelectUI).GetComponent<IcHeroAdvanceSelect>();
            if (null != heroSelectUI)
            {
                heroSelectUI.UpdateServantData(m_pNowRole, iNeedServantTypeId, iNeedServantNum);
            }
            return;
        }
        else //直接发送突破消息
        {
            // Without a servant-soul requirement, the request goes straight to the role manager.
            CGameWorld.GetRoleManager().SendHeroLvlQuality(m_pNowRole);
        }
    }

    public void AdvanceReturn(CG_CmdPacket pPacket)
    {
        if (m_pNowRole == null) return;

        // The reply is read in order: a result byte, then on success the role's data id and the
        // new value of attribute 42.
        EToClientMsg result = (EToClientMsg)pPacket.ReadSByte();
        if (result == EToClientMsg.Msg_Succes)
        {
            int ret = pPacket.ReadInt();
            // A reply for another role is dropped before its final byte is read.
            if (ret != m_pNowRole.m_iDataId)
            {
                return;
            }
            // This must run before UpdateRole, because UpdateRole calls ClearAll, which zeroes
            // m_addAttrs.
            SetAttrEffect(); //设置字效 仅对加出来的属性显示增加
            //突破成功 设置武将相关数据

            //重置武将静态属性
            if (m_pNowRole.m_pHoster != null && m_pNowRole.m_iHelpIndex >= 0)
            {
                m_pNowRole.m_pHoster.AttachOrDetachServant(false, m_pNowRole);

                m_pNowRole.SetAttr(42, pPacket.ReadSByte());
                m_pNowRole.CountAttr();

                m_pNowRole.m_pHoster.AttachOrDetachServant(true, m_pNowRole);
            }
            else
            {
                m_pNowRole.SetAttr(42, pPacket.ReadSByte());
                m_pNowRole.CountAttr();
            }

            // Refreshing with a null manager keeps the stored manager and rebuilds the panel for
            // the next step.
            UpdateRole(null, m_pNowRole);

        }
        else
        {
            Language.ShowToClientMsg(result);
        }
    }

    //设置属性字效
    private void SetAttrEffect()
    {
        // m_textEffect only gates the call. The floating text is sent through the shared text
        // effect manager, and an empty list is still sent when nothing increased.
        if (m_textEffect != null)
        {
            int iAttrIndex = 0;
            List<string> listEffectString = new List<string>();
            for (int i = 0; i < MAX_ID_BASE_ATTR_NUM; i++)
            {
                iAttrIndex = CRoleDefine.g_iCountAttrIndex[i];
                if (m_addAttrs[i] > 0)
                {
                    listEffectString.Add(string.Format("[00ff00]{0}: +{1}[-]", CRoleDefine.GetRoleAttrString(iAttrIndex), m_addAttrs[i]));
                }
            }

            if (IcCommonUIManager.Instance.TextEffectUIManage != null)
            {
                IcCommonUIManager.Instance.TextEffectUIManage.SetEffect(listEffectString,0);
            }

        }
    }

    private void AddQualityText(int iIndex, int num)
    {
        if (iIndex < 0 || iIndex >= MAX_TYPE_NUM)
        {
            return;
        }

        // Values are clamped to 0 to 50 before building the display string, so 57 gives "8_0_0_50"
        // and -3 gives "8_0_0_0".
        num = Mathf.Clamp(num, 0, 50);

        IcScreenText pDestText = m_oHeroQuality[iIndex];
        if (pDestText != null)
        {
            pDestText.pivot = UIWidget.Pivot.Center;
            pDestText.content = 8 + "_0_0_" + num;
        }
    }

}
