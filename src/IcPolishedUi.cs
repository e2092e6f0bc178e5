/*
 * Drives a panel that re-rolls an equipment piece's end attributes through the server. UpdateItem
 * is the entry point: it caches the item, owner role and item-manage panel, draws each end
 * attribute against its maximum, and stores in m_iMsg whether a polish may be requested. The two
 * click handlers send a request only when m_iMsg says success. UpdatePolished then applies the
 * returned gains to the item's data, runs UpdateItem again to rebuild the view, and shows the
 * change with a sound and floating text. The cached fields stay in use until the next UpdateItem,
 * which clears them first.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 装备洗炼
/// </summary>
public class IcPolishedUi : MonoBehaviour {

    /// <summary>
    /// Both buttons take the same path through SendPolishedItem; only the polish type byte in the
    /// request differs, and UpdatePolished reads extra result records back only for the quick type.
    /// </summary>
    public void ClickPolished() {
        SendPolishedItem( EPolishedType.POLISHED_COMMAN );
    }
    public void ClickQuickPolished() {
        SendPolishedItem( EPolishedType.POLISHED_QUICK );
    }

    /// <summary>
    /// 装备洗炼
    /// </summary>
    private const int MAX_POLISHED_NUM = 2;
    /// <summary>
    /// 需要的银子
    /// </summary>
    [SerializeField]
    private UILabel m_NeedMoney;
    /// <summary>
    /// 别属性显示
    /// </summary>
    [SerializeField]
    private UILabel[] m_oRoleAttr = new UILabel[MAX_POLISHED_NUM * 4];
    /// <summary>
    /// 需要的道具
    /// </summary>
    [SerializeField]
    private GameObject m_needItem;
    /// <summary>
    /// 道具
    /// </summary>
    CIsObject m_pNowItem;
    /// <summary>
    /// 角色
    /// </summary>
    IcRole m_pNowRole;
    /// <summary>
    /// 消息提示
    /// </summary>
    EToClientMsg m_iMsg = EToClientMsg.Msg_Fail;
    /// <summary>
    /// 材料默认
    /// </summary>
    [SerializeField]
    GameObject m_materialDefaultParent;
    /// <summary>
    /// Prefab placed under m_materialDefaultParent by ReadPolishedFail when a missing material has
    /// a default entry.
    /// </summary>
    [SerializeField]
    GameObject m_materialDefaultPrefab;
    /// <summary>
    /// 村料不足的管理
    /// </summary>
    IcMakeItemManage m_pItemManage;
    /// <summary>
    /// Reused by SetAttrEffect on every call and cleared at its start, so it never carries totals
    /// from an earlier polish.
    /// </summary>
    Dictionary<int, int> m_newDict = new Dictionary<int , int>();

    /// <summary>
    /// Resets every cached reference and label, so a rejected or null item leaves an empty panel
    /// and m_iMsg at Msg_Fail, which blocks SendPolishedItem.
    /// </summary>
    void ClearItem() {
        m_pItemManage = null;
        m_pNowItem = null;
        m_pNowRole = null;
        m_NeedMoney.text = string.Empty;
        m_iMsg = EToClientMsg.Msg_Fail;
        for ( int i = 0; i < MAX_POLISHED_NUM; i++ ) {
            for ( int j = 0; j < 4; j++ ) {
                if ( null != m_oRoleAttr[i * 4 + j] ) {
                    m_oRoleAttr[i * 4 + j].text = string.Empty;
                }
            }
        }
        // Removes the material slot added by the previous UpdateItem; without this each refresh
        // would stack another slot.
        CUtil.DeleteAllChildren( m_needItem );
    }
    /// <summary>
    /// Clears, in both label groups, every slot whose position j lies outside [iBegin, iEnd). A
    /// begin below 1 is raised to 4, so every j is below it and all eight labels are cleared; e.g.
    /// iBegin 0 and iEnd 2 clear all, while iBegin 2 and iEnd 3 keep only labels 2 and 6.
    /// </summary>
    void ClearAttr(int iBegin, int iEnd) {
        if (iBegin < 1) {
            iBegin = 4;
        }
        for ( int i = 0; i < MAX_POLISHED_NUM; i++ ) {
            for ( int j = 0; j < 4; j++ ) {
                if ( j < iBegin || j >= iEnd ) {
                    if ( null != m_oRoleAttr[i * 4 + j] ) {
                        m_oRoleAttr[i * 4 + j].text = string.Empty;
                    }
                }
            }
        }
    }
    /// <summary>
    /// 选择一件道具
    /// </summary>
    /// <param name="pObj"></param>
    public void UpdateItem(IcMakeItemManage pItemManage,CIsObject pObj,IcRole pRole) {
        // Clearing first means every early return below leaves the panel blank and m_iMsg at
        // Msg_Fail.
        ClearItem();
        if ( pObj == null ) {
            return;
        }
        // Items that cannot be equipped are rejected before anything is cached, so later clicks
        // see a null item and do nothing.
        if ( !pObj.QueryItem().TryEquip() ) {
            return;
        }
        m_pItemManage = pItemManage;
        m_pNowItem = pObj;
        m_pNowRole = pRole;



        CIsItem pItem = pObj.QueryItem();
        CIsData pItemData = pObj.QueryData();
        CIsAttrData attrData = null;
        CItemManager pItemManager = CGameWorld.GetItemManager();
        if ( null != pItem && null != pItemData ) {
            string strAttr = string.Empty;
            int iEndAttrNum = pItemData.m_iCountEndAttr;
            int iRealNum = 0;
            // An end attribute at or above its maximum is drawn green and does not count. Any
            // attribute below its maximum sets m_iMsg to success and raises iRealNum, so one
            // improvable attribute is enough to allow polishing.
            if ( iEndAttrNum > 0 ) {
                for ( int i = 0; i < iEndAttrNum; i++ ) {
                    attrData = pItemData.m_endAttr[ i ];
                    if ( null != m_oRoleAttr[ i ] && attrData.m_iIndex > 0 ) {
                        if ( attrData.m_iValid >= attrData.m_pAttr.m_iAttrNum.Max ) {
                            strAttr = string.Format( "[00ff00]{0}[-]", attrData.m_iValid );
                        }
                        else {
                            m_iMsg = EToClientMsg.Msg_Succes;
                            iRealNum++;
                            strAttr = string.Format( "{0}", attrData.m_iValid );
                        }
                        m_oRoleAttr[ i ].text = string.Format("{0}:{1}"
                            ,CRoleDefine.GetRoleAttrString(attrData.m_iIndex),strAttr);
                        // The maximum goes to the same slot in the second group; e.g. end
                        // attribute 1 has its value in label 1 and its cap in label 5.
                        m_oRoleAttr[ i + MAX_POLISHED_NUM * 2 ].text = string.Format("[00ffff]最大值 {0}[-]", attrData.m_pAttr.m_iAttrNum.Max);
                    }
                }
            }
            int iOtherAttrNum = 0;
            // 装备和珍兽显示未开孔的 其他的属性
            if (CItemDefine.IsStrengthType(pItem.m_eType)) {
                // Only strength-type items list attributes not yet open at the item's level; they
                // go in gray into the free slots after the end attributes.
                List<stOtherAttr> lsstOtherAttr = null;
                lsstOtherAttr = pItemManager.GetNotOpenOtherAttr( pItem.m_iItemID, pItemData.GetAttr( eRoleAttr.eRA_level ) );

                if (lsstOtherAttr != null && lsstOtherAttr.Count > 0) {
                    CIsObjectAttr attrInfo = null;
                    stOtherAttr oAttr = null;
                    // Fills slots from iEndAttrNum up to slot 3 only; e.g. with one end attribute
                    // and five unopened entries, entries 0 to 2 go to labels 1 to 3 and the rest
                    // are not shown. iOtherAttrNum counts only entries whose attribute definition
                    // was found.
                    for (int i = iEndAttrNum; (i < lsstOtherAttr.Count + iEndAttrNum) && (i < 4); i++) {
                        oAttr = lsstOtherAttr[i - iEndAttrNum];
                        if (oAttr != null) {
                            attrInfo = pItemManager.FindObjectAttr(oAttr.m_iAttrId);
                            if (attrInfo != null) {
                                iOtherAttrNum++;
                                strAttr = string.Format("{0}:{1}({2})", CRoleDefine.GetRoleAttrString(attrInfo.m_iIndex),
                                    oAttr.m_iAttrNum,
                                    string.Format(Language.Get("StrengthOpenLvl"), oAttr.m_iOpenLvl));
                                m_oRoleAttr[i].text = IcColorDB.GetColorFormatStr(IcColorDB.gray, strAttr);
                            }
                        }
                    }
                }
            }
            
            // Reached when no end attribute is below its cap, including items without end
            // attributes. With two capped end attributes and one unopened entry, ClearAttr(2, 3)
            // empties labels 0, 1, 3, 4, 5 and 7, keeping labels 2 and 6, and then label 0 gets
            // the red hint. With no end attributes, the raised begin clears all labels before the
            // hint.
            if (iRealNum <= 0) {
                m_iMsg = EToClientMsg.Msg_Err_NoEndAttr;
                ClearAttr( iEndAttrNum, iEndAttrNum + iOtherAttrNum );
                // 提示可开孔
                m_oRoleAttr[0].text = IcColorDB.GetColorFormatStr(IcColorDB.red, Language.Get("TextPolishedNum"));
                return;
            }
        }
        // Also stops here when the item or its data was null, since m_iMsg is then still Msg_Fail
        // from ClearItem.
        if ( m_iMsg != EToClientMsg.Msg_Succes ) {
            return;
        }
        // The cost table is keyed by the item's part and quality level; a missing row sets the
        // status back to Msg_Fail, so no request can be sent.
        stPolishedInfo pInfo = pItemManager.GetPolishedInfo( pObj.QueryItem().m_ePart,pObj.QueryItem().m_eQLvl);
        if ( pInfo == null ) {
            m_iMsg = EToClientMsg.Msg_Fail;
            return;
        }
        IcPlayer pPlayer = CGameWorld.MainRole();
        // The cast applies to m_iCoef alone, before it is multiplied by the use level; e.g.
        // coefficient 50 and use level 30 need 1500, which is compared with the player's saved
        // attribute 0.
        int iMoney = ( int )pInfo.m_iCoef * pItem.m_iUseLvl;
        if ( iMoney > pPlayer.GetSaveAttr( 0 ) ) {
            // Overwrites the success status, so a click now shows the gold error instead of
            // sending.
            m_iMsg = EToClientMsg.Msg_Err_Gold;
            m_NeedMoney.text = string.Format( "[ff0000]{0}[-]", iMoney );
        }
        else {
            m_NeedMoney.text = string.Format( "[00ff00]{0}[-]", iMoney );
        }
        // pItem is reused here for the material item of the cost row; the slot shows it as "name x
        // count" together with the backpack count of that material.
        pItem = pItemManager.Search(pInfo.m_iItemId );
        if ( pItem != null ) {
            GameObject pSlotObj = NGUITools.AddChild( m_needItem, pItemManage.m_slot );
            IcSlot pSlot = pSlotObj.GetComponent< IcSlot >();
            if ( null != pSlot ) {
                pSlot.ServedObj = pItem;
                pSlot.Name = string.Format( "{0}x{1}", pItem.QualityName, pInfo.m_iItemCount );
                pSlot.NumZero = CGameWorld.MainRole().GetBackPack().Count( pInfo.m_iItemId );
            }
        }
    }

    /// <summary>
    /// 洗练
    /// </summary>
    /// <param name="iType"></param>
    private void SendPolishedItem(EPolishedType iType) {
        // Requires a current item and a success status from the last UpdateItem; any other status
        // is shown through ReadPolishedFail.
        if ( !CGameWorld.CanClick ) {
            return;
        }
        if ( m_pNowItem == null ) {
            return;
        }
        if ( m_iMsg != EToClientMsg.Msg_Succes ) {
            ReadPolishedFail( m_iMsg );
            return;
        }
        // The cost row and material are looked up again at click time, so the backpack check uses
        // current counts; having too little of the material pushes a message and sends nothing.
        stPolishedInfo info = CGameWorld.GetItemManager().GetPolishedInfo( m_pNowItem.QueryItem().m_ePart, m_pNowItem.QueryItem().m_eQLvl );
        CIsItem item = CGameWorld.GetItemManager().Search( info.m_iItemId );
        if ( item == null ) {
            return;
        }
        if ( CGameWorld.MainRole().GetBackPack().Count( info.m_iItemId ) < info.m_iItemCount ) {
            // 该道具已经不足,暂时让它活着
            IcMessageQueue.PushMessage( string.Format( Language.Get( "FormatNoEnough" ), item.QualityName ) );
            return;
        }

        CNet pNet = CGameWorld.GetApp().MapNet;
        if ( null != pNet ) {
            // Request layout: command short, polish sub-action byte, object id int, polish type
            // byte, then the role data id, or 0 when no role is bound.
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if ( null != pPacket ) {
                pPacket.WriteShort( ( short )ECommand.ECMD_CS_LOCALACTION );
                pPacket.WriteByte( ( sbyte )CS_LOCALACTION.CS_POLISHED );
                pPacket.WriteInt( ( int )m_pNowItem.m_oId );
                pPacket.WriteByte( ( sbyte )iType );
                pPacket.WriteInt( null != m_pNowRole ? m_pNowRole.m_iDataId : 0 );
                // BeginWait runs only after a successful send, on the manage panel cached by
                // UpdateItem.
                if ( pNet.Send( pPacket ) ) {
                    m_pItemManage.BeginWait();
                }
            }
        }
    }
    /// <summary>
    /// 错误消息
    /// </summary>
    /// <param name="iMsg"></param>
    private void ReadPolishedFail(EToClientMsg iMsg) {
        // Only a material error for a current item whose material has a default entry opens the
        // material popup instead of a message. Every other status, including a material error with
        // no current item or no default entry, is shown as a client message.
        bool bShow = false;
        if ( iMsg == EToClientMsg.Msg_Err_Item ) {
            if ( m_pNowItem != null ) {
                stPolishedInfo pInfo =  CGameWorld.GetItemManager().GetPolishedInfo( m_pNowItem.QueryItem().m_ePart, m_pNowItem.QueryItem().m_eQLvl );
                int iItemId = pInfo.m_iItemId;
                if ( CGameWorld.GetItemManager().GetMaterialDefault( iItemId ).m_iId > 0 ) {
                    if ( null != m_materialDefaultParent && m_materialDefaultPrefab != null ) {
                        GameObject pObj = CUtil.AddChild( m_materialDefaultParent, m_materialDefaultPrefab );
                        IcMaterialDefaultUI pUi = pObj.GetComponent< IcMaterialDefaultUI >();
                        if ( null != pUi ) {
                            pUi.SetMaterialDeafault( iItemId, "makenewpanel" );
                        }
                    }
                }
                else {
                    bShow = true;
                }
            }
            else {
                bShow = true;
            }
        }
        else {
            bShow = true;
        }
        if ( bShow ) {
            Language.ShowToClientMsg( iMsg );
        }
    }
    /// <summary>
    /// Fields are read in a fixed order: type, result, index, amount, role id, object id. A result
    /// other than success, or a negative index, stops before the amount is read. A reply whose
    /// object id differs from the cached one, or whose role id differs when a role is bound, is
    /// dropped without changes.
    /// </summary>
    public void UpdatePolished( CG_CmdPacket pPacket, IcMakeItemInfo itemInfo ) {
        if ( m_pNowItem == null || m_pNowItem.QueryData() == null) {
            return;
        }
        EPolishedType iType = ( EPolishedType )pPacket.ReadSByte();
        EToClientMsg iMsg = ( EToClientMsg )pPacket.ReadSByte();
        if ( iMsg != EToClientMsg.Msg_Succes ) {
            ReadPolishedFail(iMsg);
            return;
        }
        sbyte iIndex = pPacket.ReadSByte();
        if ( iIndex < 0 ) {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullEndAttr);
            return;
        }
        int iAttrNum = pPacket.ReadShort();
        int iRoleId = pPacket.ReadInt();
        int iObjId  = pPacket.ReadInt();
        if ( iObjId != m_pNowItem.m_oId ) {
            return;
        }
        if ( m_pNowRole !=null ) {
            if ( iRoleId != m_pNowRole.m_iDataId ) {
                return;
            }
            // 分离
            if ( m_pNowRole.m_pHoster != null && m_pNowRole.m_iHelpIndex >= 0 ) {
                m_pNowRole.m_pHoster.AttachOrDetachServant(false, m_pNowRole);
            }
            // The item leaves the role's equip box, and a helper role leaves its host, while the
            // data still holds the old values. They are attached again after all gains are added,
            // so the detach sees the old values and the attach sees the new ones.
            m_pNowRole.GetEquipBox().PetDetachItem(m_pNowItem);
        }
        CIsData pItemData = m_pNowItem.QueryData();
        // The first record is applied before the quick loop; the returned index selects the end
        // attribute slot directly.
        pItemData.m_endAttr[ iIndex ].AddAttr( iAttrNum );
        sbyte iAllIndex = iIndex;
        int iAllAttrNum = iAttrNum;
        // A quick polish carries up to 150 further records of result, index and amount. A
        // full-attribute result ends the loop quietly, other failures are reported, and a negative
        // index also ends it. Only the last applied record is kept in iAllIndex and iAllAttrNum,
        // so the effect shows that gain alone.
        if ( iType == EPolishedType.POLISHED_QUICK ) {
            for ( int i = 0; i < 150; i++ ) {
                iMsg = (EToClientMsg)pPacket.ReadSByte();
                if (iMsg != EToClientMsg.Msg_Succes) {
                    if (iMsg != EToClientMsg.Msg_Err_FullEndAttr) {
                        ReadPolishedFail(iMsg);
                    }
                    break;
                }
                iIndex = pPacket.ReadSByte();
                if ( iIndex < 0 ) {
                    break;
                }
                iAttrNum = pPacket.ReadShort();
                pItemData.m_endAttr[ iIndex ].AddAttr( iAttrNum );
                iAllIndex = iIndex;
                iAllAttrNum = iAttrNum;
            }
        }
        if ( m_pNowRole != null ) {
            m_pNowRole.GetEquipBox().PetAttachItem( m_pNowItem );
            // 附加
            if ( m_pNowRole.m_pHoster != null && m_pNowRole.m_iHelpIndex >= 0 ) {
                m_pNowRole.m_pHoster.AttachOrDetachServant(true, m_pNowRole);
            }
            // If the polished role is the current fight role, the fight role copies the refreshed
            // attributes.
            if( m_pNowRole.m_iDataId == CGameWorld.FightRole().m_iDataId) {
                CGameWorld.FightRole().CopyAttr(m_pNowRole);
            }
        }
        if ( null != itemInfo && m_pNowItem != null ) {
            itemInfo.InitData( m_pNowItem );
        }
        // Rebuilds the view and status from the new data. This also resets m_iMsg, so a polish
        // that brings every attribute to its cap blocks the next click.
        UpdateItem( m_pItemManage,m_pNowItem,m_pNowRole );
        ShowPolishedEffect(    iAllIndex , iAllAttrNum );
    }
    /// <summary>
    /// 装备洗练UI
    /// </summary>
    /// <param name="iIndex"></param>
    /// <param name="iNum"></param>
    private void ShowPolishedEffect( sbyte iIndex , int iNum) {
        // Redraws end attribute labels 0 to 3 as UpdateItem does, but without counting improvable
        // ones, and adds a green "+N" to slot iIndex; e.g. index 1 with value 40 and gain 3 reads
        // the name, then "40" and a green "+3". These writes replace what UpdateItem just put in
        // the same labels, including its hint in label 0.
        if ( m_pNowItem == null ) {
            return;
        }
        IcCommonUIManager.Instance.PlaySingleSound( IcAudioData.Query( "qiang03" ), 1f, false, eAudioType.SoundUI );
        CIsData pItemData = m_pNowItem.QueryData();
        CIsAttrData attrData = null;
        string strAttr = string.Empty;
        for ( int i = 0; i < pItemData.m_iCountEndAttr; i++ ) {
            attrData = pItemData.m_endAttr[ i ];
            if ( null != m_oRoleAttr[ i ] && attrData.m_iIndex > 0 ) {
                if ( attrData.m_iValid >= attrData.m_pAttr.m_iAttrNum.Max ) {
                    strAttr = string.Format( "[00ff00]{0}[-]", attrData.m_iValid );
                }
                else {
                    strAttr = string.Format( "{0}", attrData.m_iValid );
                }
                if ( iIndex == i ) {
                    strAttr = string.Format( "{0}  [00ff00]+{1}[-]", strAttr, iNum );
                }
                m_oRoleAttr[ i ].text = string.Format( "{0}:{1}", CRoleDefine.GetRoleAttrString( attrData.m_iIndex ), strAttr );
            }
        }
        SetAttrEffect(iIndex, iNum);
    }

    /// <summary>
    /// 装备成功显示效果
    /// </summary>
    /// <param name="iIndex"></param>
    /// <param name="iNum"></param>
    private void SetAttrEffect( int iIndex, int iNum ) {
        // Only the slot equal to iIndex adds to the dictionary, so at most one entry, keyed by
        // attribute type, yields a single green "name: +N" line for the text effect manager.
        m_newDict.Clear();
        CIsData pItemData = m_pNowItem.QueryData();
        CIsAttrData attrData = null;
        string strAttr = string.Empty;
        for ( int i = 0; i < pItemData.m_iCountEndAttr; i++ ) {
            attrData = pItemData.m_endAttr[ i ];
            if ( null != m_oRoleAttr[ i ] && attrData.m_iIndex > 0 ) {
                if ( iIndex == i ) {
                    if ( m_newDict.ContainsKey( attrData.m_iIndex ) ) {
                        m_newDict[ attrData.m_iIndex ] += iNum;
                    }
                    else {
                        m_newDict.Add( attrData.m_iIndex, iNum );
                    }
                }
            }
        }
        List< string > ltInfo = new List< string >();
        foreach ( KeyValuePair< int, int > line in m_newDict ) {
            Color clColor = Color.green;
            string strInfo = string.Format( "{0}: +{1}", CRoleDefine.GetRoleAttrString( line.Key ), line.Value );
            ltInfo.Add( IcColorDB.GetColorFormatStr( clColor, strInfo ) );
        }
        if ( null != IcCommonUIManager.Instance.TextEffectUIManage ) {
            IcCommonUIManager.Instance.TextEffectUIManage.SetEffect( ltInfo, -1 );
        }
    }
}
