/*
 * Handles the MingKe panel for one item. UpdateItem stores the manager, role and item, then
 * redraws the before and after quality, attribute and cap labels plus the material slot. The two
 * buttons wired in Start send a request for 1 or 10 steps after checking the cap and the backpack
 * count of item 20019. MingKeReturn then reads the server reply, adds the gained count to the
 * local object, and refreshes this panel, the caller's item info and the role's shown item before
 * floating the gains. m_pNowItem and m_pItemManage must be set through UpdateItem before any
 * button or reply is handled.
 */
using UnityEngine;
using System.Collections.Generic;


//转移界面: 目前值处理明刻
public class IcTransferUi : MonoBehaviour 
{
    private const int ID_TRANSFER_BEFOR = 0;// 更改前
	private const int ID_TRANSFER_AFTER = 1;// 更改后
    private const int MAX_TRANSFER_NUM = 2;

    // 原品质
    [SerializeField]
    private UILabel[] m_itemQuality = new UILabel[MAX_TRANSFER_NUM];
    // 转移
    [SerializeField]
    private UILabel[] m_roleAttr = new UILabel[MAX_TRANSFER_NUM];
    // 最大明刻数
    [SerializeField]
    private UILabel[] m_roleAttrMax = new UILabel[MAX_TRANSFER_NUM];
    // 材料消耗
    [SerializeField]
    private GameObject m_needItem;
    // 转移按钮
    [SerializeField]
    private GameObject[] m_buttons = new GameObject[MAX_TRANSFER_NUM];

    private IcRole m_pNowRole;
    private CIsObject m_pNowItem;

    [SerializeField]
    private GameObject m_materialDefaultParent = null;
    [SerializeField]
    private GameObject m_materialDefaultPrefab = null;

    private IcMakeItemManage m_pItemManage;

    private Dictionary<int, int> m_newDict = new Dictionary<int, int>();

	// Use this for initialization
	void Start () 
	{
        // Button 0 requests one step and button 1 requests ten.
        UIEventListener.Get(m_buttons[0]).onClick = ClickMingKe;
        UIEventListener.Get(m_buttons[1]).onClick = ClickMingKeTen;
	}
    void ClickMingKe(GameObject go)
    {
        MingKeItem(1);
    }
    void ClickMingKeTen(GameObject go)
    {
        MingKeItem(10);
    }
    void MingKeItem(int iNum)
    {
        if (!CGameWorld.CanClick)
        {
            return;
        }

        // The count is kept within 1..10, which also lets it fit the single byte written to the
        // packet.
        if (iNum < 1)
        {
            iNum = 1;
        }
        if (iNum > 10)
        {
            iNum = 10;
        }
        // Nothing is sent once the current count reaches the item's cap.
        if (m_pNowItem.QueryData().m_iMingKeNum >= m_pNowItem.QueryItem().m_iMingKeMax)
        {
            //明刻数已满
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullMingKe);
            return;
        }
        int iNeed = m_pNowItem.GetMingKeNeedNum();
        int idd = 20019;
        // Each step needs GetMingKeNeedNum units of item 20019, so ten steps at 3 each require 30
        // in the backpack.
        if (CGameWorld.MainRole().GetBackPack().Count(idd) < iNum * iNeed)
        {   //显示材料不足，在强化材料上面
            CItemManager ItemManager = CGameWorld.GetItemManager();
            stMaterialDefault stDefult = ItemManager.GetMaterialDefault(idd);
            if (stDefult.m_iId > 0)
            {

                if (null != m_materialDefaultParent && null != m_materialDefaultPrefab)
                {
                    GameObject go = CUtil.AddChild(m_materialDefaultParent, m_materialDefaultPrefab);
                    IcMaterialDefaultUI iu = go.GetComponent<IcMaterialDefaultUI>();
                    if (null != iu)
                    {
                        iu.SetMaterialDeafault(idd, "makenewpanel");
                    }
                }
            }
            else
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_Item);
            }

            return;
        }
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (null != pNet)
        {
            CG_CmdPacket pPackage = pNet.BeginWrite();
            if (null != pPackage)
            {
                // Uses the same command as strengthening but with the MingKe subtype: item object
                // id, role data id or 0, then the step count as a byte.
                pPackage.WriteShort((short)ECmdType.CMD_REQ_ITEM_SETRENGTH);
                pPackage.WriteByte((sbyte)EItemSpecial.ITEM_SPECIAL_MINGKE);
                pPackage.WriteInt((int)m_pNowItem.m_oId);
                if (m_pNowRole != null)
                {
                    pPackage.WriteInt(m_pNowRole.m_iDataId);
                }
                else
                {
                    pPackage.WriteInt(0);
                }
                pPackage.WriteByte((sbyte)iNum);
                if (pNet.Send(pPackage))
                {
                    m_pItemManage.BeginWait();
                } 
            }
        }
    }
    public void MingKeReturn(CG_CmdPacket pPacket,IcMakeItemInfo itemInfo)
    {
        // The reply starts with a result code. On success it carries one more byte and then the
        // new total count.
        EToClientMsg btRst = (EToClientMsg)pPacket.ReadSByte();
        if (btRst == EToClientMsg.Msg_OK)
        {
            int btType = pPacket.ReadSByte();
            short iModify = pPacket.ReadShort();
            short iNowMingKeNum = m_pNowItem.QueryData().m_iMingKeNum;
            // The server sends the new total, so the gain is the difference: 12 locally and 15 in
            // the reply add 3. A gain of 0 or less shows the MingKe_Msg text and changes nothing.
            short iAddMingKeNum = (short)( iModify - iNowMingKeNum );
            if (iAddMingKeNum > 0)
            {
                // The local object is updated before the redraw, so the labels and the caller's
                // info panel show the new count.
                m_pNowItem.AddMingKe(iAddMingKeNum);
                UpdateAllItem();
                SetAttrEffect(iAddMingKeNum);
                IcMessageQueue.PushMessage(Language.Get("TextMingKeSucces"));
                if (null != itemInfo && null != m_pNowItem)
                {
                    itemInfo.InitData(m_pNowItem);
                }
                // The role's shown item effect is refreshed only when the role can show this item.
                if (null != m_pNowRole && m_pNowRole.IsCanShowItem(m_pNowItem.QueryItem(), false))
                {
                    m_pNowRole.SetShowItemType(m_pNowItem.QueryItem(), m_pNowItem.GetMingKeEffectLvl(), false);
                }
            }
            else
            {
                IcMessageQueue.PushMessage(Language.Get("MingKe_Msg"));
            }
        }
        else if (btRst == EToClientMsg.Msg_Err_Item)
        {
            // A missing-material reply shows the same material guide as the local check in
            // MingKeItem.
            int id = 20019;
            CItemManager ItemManager = CGameWorld.GetItemManager();
            stMaterialDefault stDefult = ItemManager.GetMaterialDefault(id);
            if (stDefult.m_iId > 0)
            {
                if (null != m_materialDefaultParent && null != m_materialDefaultPrefab)
                {
                    GameObject go = CUtil.AddChild(m_materialDefaultParent, m_materialDefaultPrefab);
                    IcMaterialDefaultUI iu = go.GetComponent<IcMaterialDefaultUI>();
                    if (null != iu)
                    {
                        iu.SetMaterialDeafault(id, "makenewpanel");
                    }
                }
            }
            else
            {
                Language.ShowToClientMsg(btRst);
            }
        }
        else
        {
            Language.ShowToClientMsg(btRst);
        }

        // UpdateCaiLiao only adds a child, so the slot is emptied first to keep a single material
        // entry; this runs after every reply.
        CUtil.DeleteAllChildren(m_needItem);
        UpdateCaiLiao();
    }
    //清除数据
    private void ClearItem()
    {
        for (int i = 0; i < MAX_TRANSFER_NUM; ++i)
        {
            m_itemQuality[i].text = string.Empty;
            m_roleAttr[i].text = string.Empty;
            m_roleAttrMax[i].text = string.Empty;
        }

        CUtil.DeleteAllChildren(m_needItem);

    }
    //更新属性
    public void UpdateItem(IcMakeItemManage pManage, CIsObject pItem, IcRole pRole)
    {
        m_pItemManage = pManage;
        m_pNowRole = pRole;
        m_pNowItem = pItem;
        UpdateAllItem();
    }

    private void UpdateAllItem()
    {
        ClearItem();
        if (m_pNowItem == null)
        {
            return;
        }
        CIsData pData = m_pNowItem.QueryData();
        CIsItem pItem = m_pNowItem.QueryItem();
        int attrType = -1;
        // The first quality label adds the fill ratio, rounded to a whole percent: 30 of a 60 cap
        // shows "50".
        m_itemQuality[0].text = string.Format("{0}({1}%)", m_pNowItem.GetMingKeQualityString(false), ((float)pData.m_iMingKeNum / (float)pItem.m_iMingKeMax * 100f).ToString("F0"));
        attrType = pItem.m_iRoleAttr1;
        // Each attribute line shows its value (attribute 2 or 3 of the data) and, in green, the
        // current MingKe count.
        m_roleAttr[0].text = string.Format("{0}:{1}[00ff00](+{2})[-]", CRoleDefine.GetRoleAttrString(attrType), pData.GetAttr(2), pData.m_iMingKeNum);
        m_roleAttrMax[0].text = string.Format(Language.Get("FormatMaxMingKe"), pItem.m_iMingKeMax);
        attrType = pItem.m_iRoleAttr2;
        // The second row is filled only when the item has a second attribute type.
        if (attrType > 0)
        {
            m_roleAttr[1].text = string.Format("{0}:{1}[00ff00](+{2})[-]", CRoleDefine.GetRoleAttrString(attrType), pData.GetAttr(3), pData.m_iMingKeNum);
            m_roleAttrMax[1].text = string.Format(Language.Get("FormatMaxMingKe"), pItem.m_iMingKeMax);
        }
        m_itemQuality[1].text = m_pNowItem.GetMingKeQualityString(true);
        UpdateCaiLiao();
    }
    //所需材料
    private void UpdateCaiLiao()
    {
        CIsItem pItem = CGameWorld.GetItemManager().Search(20019);
        if (null != pItem)
        {
            // Uses the slot prefab from the stored manager, so UpdateItem must have run. The label
            // shows the per-step need, not the ten-step total.
            GameObject oNeedItem = NGUITools.AddChild(m_needItem, m_pItemManage.m_slot);
            IcSlot itemSlot = oNeedItem.GetComponent<IcSlot>();
            if (null != itemSlot)
            {
                itemSlot.ServedObj = pItem;
                int iNeedCount = m_pNowItem.GetMingKeNeedNum();                
                itemSlot.Name = string.Format("{0}x{1}", pItem.QualityName, iNeedCount);
                itemSlot.NumZero = CGameWorld.MainRole().GetBackPack().Count(20019);
            }
        }
    }
    /// <summary>
    /// 强化获得的属性
    /// </summary>
    private void SetAttrEffect(int iAddMingKeNum)
    {
        m_newDict.Clear();
        if (m_pNowItem != null)
        {
            int iRoleAttr1 = m_pNowItem.m_pItem.m_iRoleAttr1;
            // The map is cleared first, so the ContainsKey branch only matters when both attribute
            // types share one id. Each listed attribute gains the added count itself; 3 steps show
            // "+3".
            if (m_newDict.ContainsKey(iRoleAttr1))
            {
                m_newDict[iRoleAttr1] += iAddMingKeNum;
            }
            else
            {
                m_newDict.Add(iRoleAttr1, iAddMingKeNum);
            }

            // The second attribute is included only when its current value is positive.
            if (m_pNowItem.QueryData().GetAttr(3) > 0)
            {
                iRoleAttr1 = m_pNowItem.m_pItem.m_iRoleAttr2;
                if (m_newDict.ContainsKey(iRoleAttr1))
                {
                    m_newDict[iRoleAttr1] += iAddMingKeNum;
                }
                else
                {
                    m_newDict.Add(iRoleAttr1, iAddMingKeNum);
                }
            }
        }

        List<string> texts = new List<string>();
        foreach (var iter in m_newDict)
        {
            Color c = Color.green;
            string strTxt = string.Format("{0}: +{1}", CRoleDefine.GetRoleAttrString(iter.Key), iter.Value);
            texts.Add(IcColorDB.GetColorFormatStr(c, strTxt));
        }
        // The lines go to the floating text manager only if it exists.
        if (IcCommonUIManager.Instance.TextEffectUIManage != null)
        {
            IcCommonUIManager.Instance.TextEffectUIManage.SetEffect(texts, -1);
        }
    }
}
