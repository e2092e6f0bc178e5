/*
 * Shows the advance panel for one item a role has equipped and sends the advance request. The
 * panel lists the current and next-tier name, the growth value and the main attribute before and
 * after, and the material and gold cost, each coloured green or red by whether the main role holds
 * enough. SetInfo must run before a click can do anything, because the click handler needs the
 * role, object and advance rule it stores. OnClickAdvance checks gold and material, then sends the
 * request and starts a wait. ReturnAdvance reloads the object's data from the reply, floats the
 * attribute gains and calls SetInfo again.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcAdvanceItem : MonoBehaviour
{
    [SerializeField]
    private GameObject m_advanceBtn;
    [SerializeField]
    private GameObject m_templateItem;
    [SerializeField]
    private GameObject m_selectItem;
    [SerializeField]
    private UILabel m_lableTipName;
    [SerializeField]
    private UILabel m_lableName;
    [SerializeField]
    private UILabel m_lableNameAfter;
    [SerializeField]
    private UILabel m_lableAttr0;
    [SerializeField]
    private UILabel m_lableAttrValue0;
    [SerializeField]
    private UILabel m_lableAttr1;
    [SerializeField]
    private UILabel m_lableAttrValue1;

    [SerializeField]
    private GameObject m_doingObj;
    [SerializeField]
    private GameObject m_matireItem;
    [SerializeField]
    private UILabel m_lableMaterialNum;
    [SerializeField]
    private GameObject m_moneySlot;
    [SerializeField]
    private UILabel m_lableMoneyNum;

    /// <summary>
    /// The role and object on display, written only by SetInfo and Clear and read by the click
    /// handler and ReturnAdvance.
    /// </summary>
    private IcRole m_selRole;
    private CIsObject m_selCobj;
    /// <summary>
    /// The advance rule found for the shown item's id; null when none exists, which makes the click
    /// handler do nothing.
    /// </summary>
    private stItemAdvance m_pNowAdvance;
    /// <summary>
    /// The cost slots are built once and reused by later SetInfo calls. Clear never deletes them
    /// because it only empties m_selectItem, and these live under m_matireItem and m_moneySlot.
    /// </summary>
    private IcSlot m_pNeedMaterial;
    private IcSlot m_pNeedMoney;

    [SerializeField]
    private GameObject m_Effect;

    void Start()
    {
        if (null != m_advanceBtn)
        {
            UIEventListener.Get(m_advanceBtn).onClick = OnClickAdvance;
        }
    }

    public void SetInfo(IcRole role, CIsObject cobj)
    {
        // The success effect is turned off only when the item shown changes, so the refreshes that
        // follow an advance keep it on.
        if (null == cobj || cobj != m_selCobj)
        {
            m_Effect.SetActive(false);
        }
        // Runs before the null check so that a null role or object leaves an empty panel rather
        // than stale data.
        Clear();
        if (null == role || null == cobj)
        {
            return;
        }
        m_selRole = role;
        m_selCobj = cobj;
        CIsItem item = cobj.QueryItem();

        m_lableTipName.text = item.QualityName;
        m_lableName.text = item.QualityName;
        // Clear has already deleted the previous copy under m_selectItem, so only one item slot is
        // shown at a time.
        GameObject go = CUtil.AddChild(m_selectItem, m_templateItem);
        if (null != go)
        {
            IcSlot slot = go.GetComponent<IcSlot>();
            if (null != slot)
            {
                slot.ServedObj = cobj;
                slot.IsEnable = false;
            }
        }

        CIsItem next = null;
        m_pNowAdvance = CGameWorld.GetItemManager().FindItemAdvance(item.m_iItemID);
        // The item counts as fully advanced when there is no rule or m_iAdvanceDif is 5 or more.
        // Then next stays null, the after-values repeat the current ones, m_doingObj stays hidden
        // and the cost part below is skipped.
        if (null == m_pNowAdvance || item.m_iAdvanceDif>=5)
        {
            m_lableNameAfter.text = Language.Get("TextIsAdvanceFull");
        }
        else
        {
            next = CGameWorld.GetItemManager().Search(m_pNowAdvance.m_iNextItemId);
            if (null != next)
            {
                m_lableNameAfter.text = next.QualityName;
                m_doingObj.SetActive(true);
            }
        }

        float cur_chengzhang = item.GetChengZhang();
        m_lableAttr1.text = string.Format(Language.Get("FormatChengZhang"), cur_chengzhang.ToString("F2"));
        // Shows the next tier's growth if one was found, otherwise the current growth again, with
        // two decimals.
        m_lableAttrValue1.text = string.Format("{0}", null != next ? next.GetChengZhang().ToString("F2") : cur_chengzhang.ToString("F2"));

        // Attribute 1 of the object's data is used as a percentage that scales the next tier's
        // minimum random strength. For example, base 100, minimum 50 and value 120 give 100 +
        // 50*120/100 = 160, with integer division truncating.
        int nChengZhang = cobj.QueryData().GetAttr(1);
        int iAttr0Num = 0;
        // When the item's two role attributes are 20 and 21, the panel shows their average. The
        // current value is half of GetAttrSum. The preview is m_iMingKeNum plus half of both
        // next-tier bases and both scaled minimums: bases 80 and 60, minimums 20 and 30 and growth
        // 100 give (140 + 50)/2 = 95, plus m_iMingKeNum.
        if (item.m_iRoleAttr1 == 20 && item.m_iRoleAttr2 == 21)
        {
            iAttr0Num = cobj.QueryData().GetAttrSum() / 2;
            m_lableAttr0.text = string.Format("{0}:{1}", CRoleDefine.GetRoleAttrString(item.m_iRoleAttr1), iAttr0Num);
            m_lableAttrValue0.text = string.Format("{0}", null != next ? cobj.QueryData().m_iMingKeNum + (next.m_iAttrNum1 + next.m_iAttrNum2 + (next.m_oRandStrength1.Min + next.m_oRandStrength2.Min) * nChengZhang / 100) / 2 : iAttr0Num);
        }
        else
        {
            iAttr0Num = cobj.QueryData().GetAttr(2);
            m_lableAttr0.text = string.Format("{0}:{1}", CRoleDefine.GetRoleAttrString(item.m_iRoleAttr1), iAttr0Num);
            m_lableAttrValue0.text = string.Format("{0}", null != next ? next.m_iAttrNum1 + next.m_oRandStrength1.Min * nChengZhang / 100 : iAttr0Num);
        }

        // Cost is shown only when a next tier exists.
        if (null == next)
        {
            return;
        }

        CIsItem need = CGameWorld.GetItemManager().Search(m_pNowAdvance.m_iNeedItemId);
        if (null != need)
        {
            // Created on the first SetInfo that reaches this point and kept afterwards.
            if (null == m_pNeedMaterial)
            {
                m_pNeedMaterial = CUtil.AddChild(m_matireItem, m_templateItem).GetComponent<IcSlot>();
                if (null != m_pNeedMaterial)
                {
                    m_pNeedMaterial.SlotScale = true;
                }
            }
            if (null != m_pNeedMaterial)
            {
                m_pNeedMaterial.ServedObj = need;
                m_pNeedMaterial.Name = need.QualityName;
            }
            // The count always comes from the main role, whichever role is shown. Holding 3 of 5
            // shows a red "3/5".
            int cur = CGameWorld.MainRole().GetItemCount(m_pNowAdvance.m_iNeedItemId);
            Color color = cur >= m_pNowAdvance.m_iNeedItemNum ? Color.green : Color.red;
            m_lableMaterialNum.text = string.Format("{0}/{1}", IcColorDB.GetColorFormatStr(color, cur.ToString("N0")), m_pNowAdvance.m_iNeedItemNum.ToString("N0"));
        }

        if (null == m_pNeedMoney)
        {
            m_pNeedMoney = CUtil.AddChild(m_moneySlot, m_templateItem).GetComponent<IcSlot>();
            if (null != m_pNeedMoney)
            {
                m_pNeedMoney.SetAwardSlot(EAwardType.eAward_Money, 0, true);
                m_pNeedMoney.SlotScale = true;
            }
        }

        // Gold is the main role's saved RA_Gold attribute, compared with the rule's money cost in
        // the same way as the material.
        int need_money = m_pNowAdvance.m_iNeedMoney;
        int cur_money = CGameWorld.MainRole().GetSaveAttr(RoleAttribute.RA_Gold);
        Color money_color = cur_money >= need_money ? Color.green : Color.red;
        m_lableMoneyNum.text = string.Format("{0}/{1}", IcColorDB.GetColorFormatStr(money_color, cur_money.ToString("N0")), need_money.ToString("N0"));
    }

    private void Clear()
    {
        m_selRole = null;
        m_selCobj = null;
        m_pNowAdvance = null;
        m_lableTipName.text = string.Empty;
        m_lableName.text = string.Empty;
        m_lableNameAfter.text = string.Empty;
        m_lableAttr0.text = string.Empty;
        m_lableAttrValue0.text = string.Empty;
        m_lableAttr1.text = string.Empty;
        m_lableAttrValue1.text = string.Empty;
        m_lableMaterialNum.text = string.Empty;
        m_doingObj.SetActive(false);
        CUtil.DeleteAllChildren(m_selectItem);
    }

    /// <summary>
    /// Returns quietly when clicks are blocked or SetInfo has not stored a rule, role and object.
    /// Gold is checked before the material, so lacking both shows only the gold error. The packet
    /// holds the header, the sub-type, the object id and the role's data id, and the wait starts
    /// only if Send succeeds.
    /// </summary>
    private void OnClickAdvance(GameObject go)
    {
        if (!CGameWorld.CanClick)
        {
            return;
        }
        if (null == m_pNowAdvance || null == m_selCobj || null == m_selRole)
        {
            return;
        }
        if (!CGameWorld.MainRole().TryUseTongBan(m_pNowAdvance.m_iNeedMoney))
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gold);
            return;
        }
        if (CGameWorld.MainRole().GetItemCount(m_pNowAdvance.m_iNeedItemId) < m_pNowAdvance.m_iNeedItemNum)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Item);
            return;
        }

        CNet pNet = CGameWorld.GetApp().MapNet;
        if (null != pNet)
        {
            CG_CmdPacket packet = pNet.BeginWrite();
            if (null != packet)
            {
                packet.WriteShort((short)PacketHeader.PH_G2M_Mapex);
                packet.WriteByte((sbyte)EMstType.MstMakeEquipUpgrade);
                packet.WriteInt((int)m_selCobj.m_oId);
                // Sends 0 when m_selRole converts to false.
                packet.WriteInt((bool)m_selRole ? m_selRole.m_iDataId : 0);
                if (pNet.Send(packet))
                {
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeMakeItem);
                }
            }
        }
    }
    
    /// <summary>
    /// Turning the effect off and then on again re-enables it, so it starts over even when it is
    /// already showing. Nothing happens for a failure.
    /// </summary>
    void ShowEffect(bool bSuccess)
    {
        if (bSuccess)
        {
            if (null != m_Effect)
            {
                m_Effect.SetActive(false);
                m_Effect.SetActive(true);
            }
            IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("qiang03"), 1f, false, eAudioType.SoundUI);
        }
    }

    /// <summary>
    /// The reply holds an sbyte result, then the role data id, then the object id, then the object
    /// data that ReadDataInfo reads. The effect plays as soon as the result is OK and a role is
    /// selected, before the ids are compared. A reply for another role or object is then ignored.
    /// </summary>
    public void ReturnAdvance(CG_CmdPacket pPacket)
    {
        EToClientMsg error = (EToClientMsg)pPacket.ReadSByte();
        if (error != EToClientMsg.Msg_OK)
        {
            Language.ShowToClientMsg(error);
            return;
        }

        if (null == m_selRole)
            return;
        ShowEffect(true);
        int roleid = pPacket.ReadInt();
        if (roleid != m_selRole.m_iDataId)
            return;
        int itemobjid = pPacket.ReadInt();
        if (itemobjid != m_selCobj.m_oId)
            return;

        //更新属性
        int [] attr = new int[(int)ERoleAttr.ERA_End];
        // Takes a snapshot of every valid attribute before the change, so the gains can be found
        // afterwards.
        for (int i = 0; i < (int)ERoleAttr.ERA_End; i++)
        {
            attr[i] = m_selRole.GetValidAttr(i);
        }

        // A role helping a hoster (m_iHelpIndex >= 0) is taken off the hoster and put back around
        // the item change, so the hoster's side is also rebuilt from the new data.
        if (null != m_selRole.m_pHoster && m_selRole.m_iHelpIndex >= 0)
        {
            m_selRole.m_pHoster.AttachOrDetachServant(false, m_selRole);
        }
        // The item is detached with its old data and reattached after ReadDataInfo, so the equip
        // box removes the old values and adds the new ones. Reversing this order would remove the
        // new values instead.
        m_selRole.GetEquipBox().PetDetachItem(m_selCobj);

        m_selCobj.ReadDataInfo(pPacket);

        m_selRole.GetEquipBox().PetAttachItem(m_selCobj);
        if (null != m_selRole.m_pHoster && m_selRole.m_iHelpIndex >= 0)
        {
            m_selRole.m_pHoster.AttachOrDetachServant(true, m_selRole);
        }

        if (m_selRole.IsCanShowItem(m_selCobj.QueryItem(), m_selRole.GetPlayerType() == ERoleType.EROLE_PLAYER))
        {
            m_selRole.SetShowItemType(m_selCobj.QueryItem(), m_selCobj.GetMingKeEffectLvl());
        }

        // Keeps the fight role's attributes in step when it is the same role that was upgraded.
        if (m_selRole.m_iDataId == CGameWorld.FightRole().m_iDataId)
        {
            CGameWorld.FightRole().CopyAttr(m_selRole);
        }

        List<string> listStr = new List<string>();
        // Lists only the attributes that increased. For example, 100 rising to 120 adds a green
        // "name: +20".
        for (int i = 0; i < (int)ERoleAttr.ERA_End; i++)
        {
            int add = m_selRole.GetValidAttr(i) - attr[i];
            if (add > 0)
            {
                listStr.Add(IcColorDB.GetColorFormatStr(Color.green, string.Format("{0}: +{1}", CRoleDefine.GetRoleAttrString(i), add)));
            }
        }

        //刷新界面
        SetInfo(m_selRole, m_selCobj);

        if (null != IcCommonUIManager.Instance.TextEffectUIManage)
        {
            IcCommonUIManager.Instance.TextEffectUIManage.SetEffect(listStr);
        }
    }
}
