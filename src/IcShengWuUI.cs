/*
 * Runs an equipment strengthening panel. SetInfo binds a role and an item and shows name, strength
 * level, attribute values and the material and money cost of the next level. Two buttons call
 * CheckStrength, either for one level or for as many levels as GetCanStrengLvl finds affordable.
 * CheckStrength checks limits, money and material on the client and then sends the request.
 * SetStrengthSuccess is called with the result; it reports newly opened attribute slots, restarts
 * the effect, plays a sound and shows floating gains, using m_iOldEndNum saved by CheckStrength
 * before the request.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 神物界面
/// </summary>
public class IcShengWuUI : MonoBehaviour {
    /// <summary>
    /// The values double as the click index registered in InitButtons, so button 0 in m_allButtons
    /// strengthens one level and button 1 strengthens to the affordable maximum.
    /// </summary>
    private enum Button_Type {
        BT_Strenght,
        BT_Strength_End,
        BT_Max
    }
    
    private const int MAX_BUTTON_NUM = 2;
    [SerializeField]
    private IcMakePanelManage m_makePanelManage;
    [SerializeField]
    GameObject m_materialDefaultParent;
    [SerializeField]
    GameObject m_materialDefaultPrefab;
    /// <summary>
    /// Number of end attributes at send time; SetStrengthSuccess subtracts it from the new count to
    /// report slots opened by strengthening.
    /// </summary>
    private int m_iOldEndNum; //强化之前附加属性个数
    private int m_needItemId;   //需要道具
    private IcRole              m_selRole;                  // 选择的角色
    private CIsObject           m_selCobj;                  // 选择物品
    private CIsObject           m_saveCobj ;                // 保存物品
    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[ MAX_BUTTON_NUM ];
    [SerializeField]
    private UILabel m_itemName;
    [SerializeField]
    private UILabel m_itemStrengthLvl;
    [SerializeField]
    private UILabel m_itemAttr;
    [SerializeField]
    private UILabel m_itemAttrA;
    [SerializeField]
    private UILabel m_itemMatNum;
    [SerializeField]
    private UILabel m_needMonwy;

    [SerializeField]
    private GameObject m_slotSelParent;
    [SerializeField]
    private GameObject m_slotMatParent;
    [SerializeField]
    private GameObject m_slotMoney;
    [SerializeField]
    private GameObject m_slotPrefab;
    /// <summary>
    /// These slots are created on first use and kept, so later refreshes update the same instances.
    /// </summary>
    private IcSlot m_selItemSlot = null;
    private IcSlot m_matSlot = null;
    private IcSlot m_moneySlot = null;
    /// <summary>
    /// 成功的效果
    /// </summary>
    [SerializeField]
    private GameObject m_Effect;
    /// <summary>
    /// 状态
    /// </summary>
    
    private EToClientMsg m_eToMsg = EToClientMsg.Msg_None;
    /// <summary>
    /// 装备增加属性显示优化
    /// </summary>
    private Dictionary<int, int> m_newDict = new Dictionary<int, int>();

    void Start() {
        InitButtons();
    }
    /// <summary>
    /// Each button is registered with its array index as the click index; OnDestroy removes the
    /// same handler so the listeners stop calling into a destroyed panel.
    /// </summary>
    private void InitButtons() {
        for ( int i = 0; i < MAX_BUTTON_NUM; i++ ) {
            if ( m_allButtons[ i ] != null ) {
                UIEventListener.Get( m_allButtons[ i ], i ).onClickIndex += OnTriggerButton;
            }
        }
    }
    void OnDestroy() {
        for ( int i = 0; i < MAX_BUTTON_NUM; i++ ) {
            if ( m_allButtons[ i ] != null ) {
                UIEventListener.Get( m_allButtons[ i ], i ).onClickIndex -= OnTriggerButton;
            }
        }
    }
    /// <summary>
    /// Index 1 passes GetCanStrengLvl's count. A count of 0 still reaches CheckStrength, which
    /// raises it to 1 and then reports the missing money, material or maximum level.
    /// </summary>
    void OnTriggerButton( GameObject go, int index ) {
        if ( !CGameWorld.CanClick ) {
            return;
        }
        switch( ( Button_Type )index ) {
            case Button_Type.BT_Strenght: {
                    // 强化1级
                    CheckStrength();
                } break;
            case Button_Type.BT_Strength_End: {
                    // 最大等级
                    int iNum = GetCanStrengLvl ();
                    if( iNum >= 0 ) {
                        CheckStrength ((short)iNum);
                    }
                } break;
            default:
                break;
        }
    }
    #region 服务器请求和消息
    /// <summary>
    /// Clamps the level count to at least 1 and to what remains below the global maximum; e.g.
    /// level 18 of 20 asking for 5 is cut to 2, while level 20 gives 0 and the max-level message.
    /// </summary>
    bool CheckStrength(short iNum = 1) {
        if ( m_selCobj == null ) {
            return false;
        }
        if ( iNum < 1 ) {
            iNum = 1;
        }
        int iSrcLvl = m_selCobj.QueryData().GetAttr( ERoleAttr.ERA_StrengthPoint );
        int iMaxLvl = CGameWorld.GetStrengthMaxlvl();
        if ( iSrcLvl + iNum > iMaxLvl ) {
            iNum = ( short )( iMaxLvl - iSrcLvl );
        }
        if ( iNum < 1 ) {
            Language.ShowToClientMsg( EToClientMsg.Msg_Err_MaxLvl );
            return false;
        }
        int iItemId = 0;
        int iItemCount = 0;
        // Returns the money for iNum levels at once and fills the material id and count through
        // the refs. A money need of zero or less skips the gold check, and a zero id or count
        // skips the material check.
        int iNeedMonwy = CGameWorld.GetItemManager().GetStrengthNeed( m_selCobj, ref iItemId, ref iItemCount, iNum );
        if ( iNeedMonwy > 0 && iNeedMonwy > CGameWorld.MainRole().GetSaveAttr( 0 ) ) {
            Language.ShowToClientMsg( EToClientMsg.Msg_Err_Gold );
            return false;
        }
        // When material is short, a default entry for it opens the material popup; otherwise the
        // material error is shown. Either way nothing is sent.
        if ( iItemId > 0 && iItemCount > 0 && CGameWorld.MainRole().GetItemContainer( EItemContainer.ITEM_PACK ).Count( iItemId ) < iItemCount ) {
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
				Language.ShowToClientMsg(EToClientMsg.Msg_Err_Item);
			}
            return false;
        }
        // Saved before sending so SetStrengthSuccess can tell how many end attribute slots the
        // strengthening opened.
        m_iOldEndNum = m_selCobj.QueryData().m_iCountEndAttr;
        CNet pNet = CGameWorld.GetApp().MapNet;
        if ( null != pNet ) {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if ( null != pPacket ) {
                // Request layout: command short, strengthen sub-action byte, object id int, role
                // data id int (0 without a role), level count short.
                pPacket.WriteShort( ( short )ECommand.ECMD_CS_LOCALACTION );
                pPacket.WriteByte( ( sbyte )CS_LOCALACTION.CS_STRENGTH );
                pPacket.WriteInt( ( int )m_selCobj.m_oId );
                pPacket.WriteInt( ( null != ( CBaseCreature )m_selRole ) ? m_selRole.m_iDataId : 0 );
                pPacket.WriteShort( iNum );
                // The waiting state and task check run only after a successful send. The guide
                // step and the true result follow whenever the checks passed, even if no network
                // or packet was available.
                if ( pNet.Send( pPacket ) ) {
                    if ( IcCommonUIManager.Instance.MakePanelManage != null ) {
                        IcCommonUIManager.Instance.MakePanelManage.BeginWait();
                    }
                    CGameWorld.GetTaskManager().CheckFinishedUITask();
                }
            }
        }
        if ( IcNewGuideManagerUI.Instance != null ) {
            IcNewGuideManagerUI.Instance.HandleGuild();
        }
        return true;
    }
    /// <summary>
    /// Counts consecutive affordable levels: pass i asks the cost of i + 1 levels at once and stops
    /// at the first total that exceeds the player's money or backpack material. E.g. with five
    /// levels left, where four are unaffordable but three are affordable, it returns 3. No levels
    /// left returns 0, and no item returns -1, which the caller ignores.
    /// </summary>
    int GetCanStrengLvl() {
        if ( m_selCobj == null ) {
            return -1;
        }
        int iItemId = 0;
        int iItemCount = 0;
        int iNeedMonwy = 0;
        IcPlayer pPlayer = CGameWorld.MainRole();
        int iUseMonwy = pPlayer.GetSaveAttr( 0 );
        int iMaxLvl = CGameWorld.GetStrengthMaxlvl() - m_selCobj.QueryData().GetAttr( ERoleAttr.ERA_StrengthPoint );
        int i = 0;
        for ( ; i < iMaxLvl; i++ ) {
            iItemId = 0;
            iItemCount = 0;
            iNeedMonwy = CGameWorld.GetItemManager().GetStrengthNeed( m_selCobj, ref iItemId, ref iItemCount, i + 1 );
            if ( iNeedMonwy > iUseMonwy || pPlayer.GetBackPack().Count( iItemId ) < iItemCount ) {
                break;
            }
        }
        return i;
    }
    /// <summary>
    /// 清空显示
    /// </summary>
    public void SetInfo() {
        // Blanks the labels and both item slots; the money label and money slot keep their last
        // values.
        ItemName = string.Empty;
        ItemAttr = string.Empty;
        ItemAttrA = string.Empty;
        ItemStrengthLvl = string.Empty;
        ItemMatNum = "0";
        if ( null != m_selItemSlot ) {
            m_selItemSlot.ServedObj = null;
            m_selItemSlot.staticLable = Language.Get( "TextNone" );
        }
        if ( null != m_matSlot ) {
            m_matSlot.ServedObj = null;
            m_matSlot.staticLable = Language.Get( "TextNone" );
        }
    }
    /// <summary>
    /// 显示装备
    /// </summary>
    /// <param name="role"></param>
    /// <param name="cobj"></param>
    public void SetInfo( IcRole role, CIsObject cobj ) {
        // Clear resets the references and hides the effect before the new pair is stored, so a
        // null item shows the empty state.
        Clear();
        m_selRole = role;
        m_selCobj = cobj;
        m_saveCobj = cobj;
        if ( m_selCobj == null ) {
            SetInfo();
        }
        else {
            SetItemInfo();
        }
    }
    
    private void Clear()
    {
        if (null != m_Effect)
        {
            m_Effect.SetActive(false);
        }

        m_selRole = null;
        m_selCobj = null;
        m_saveCobj = null;
    }
    string ItemName {
        set {
            if ( m_itemName != null ) {
                m_itemName.text = value;
            }
        }
    }
    string ItemStrengthLvl {
        set {
            if ( m_itemStrengthLvl != null ) {
                m_itemStrengthLvl.text = value;
            }
        }
    }
    string ItemAttr {
        set {
            if ( m_itemAttr != null ) {
                m_itemAttr.text = value;
            }
        }
    }
    string ItemAttrA {
        set {
            if ( m_itemAttrA != null ) {
                m_itemAttrA.text = value;
            }
        }
    }
    string ItemMatNum {
        set {
            if ( m_itemMatNum != null ) {
                m_itemMatNum.text = value;
            }
        }
    }
    string NeedMoney {
        set {
            if ( m_needMonwy != null ) {
                m_needMonwy.text = value;
            }
        }
    }
    /// <summary>
    /// Needs both a role and an item; otherwise the labels keep whatever they showed before. The
    /// level reads as current strength points over the fight role's total level.
    /// </summary>
    void SetItemInfo() {
        if ( m_selRole == null || m_selCobj == null ) {
            return;
        }
        ItemName = m_selCobj.QualityName;
        ItemStrengthLvl = string.Format( "{0}/{1}", m_selCobj.QueryData().GetAttr( ERoleAttr.ERA_StrengthPoint ), CGameWorld.FightRole().GetAttr( eRoleAttr.eRA_alllevel ) );
        int iAttr = m_selCobj.QueryItem().m_iRoleAttr1;
        int iValue = 0;
        int iData = 0;
        // Items whose attributes are minjie and constitution show half the attribute sum, and half
        // of the attribute sum plus the enhance sum. Other items show all-defend, and all-defend
        // plus defendpercent / 100 with integer division; e.g. 200 and 550 give 200 and 205.
        if ( iAttr == ( int )eRoleAttr.eRA_minjie && ( int )m_selCobj.QueryItem().m_iRoleAttr2 == ( int )eRoleAttr.eRA_constitution ) {
            iValue = m_selCobj.QueryData().GetAttrSum()/2;
            iData = (m_selCobj.QueryData().GetAttrSum() + m_selCobj.QueryData().GetEnhanceSum())/2;
            ItemAttr = string.Format( "{0}   {1}", CRoleDefine.GetRoleAttrString( iAttr ), iValue );
            ItemAttrA = iData.ToString();
        }
        else {
            iValue = m_selCobj.QueryData().GetAttr( eRoleAttr.eRA_alldefend );
            iData = m_selCobj.QueryData().GetAttr( eRoleAttr.eRA_alldefend ) + m_selCobj.QueryData().GetAttr( eRoleAttr.eRA_defendpercent )/100;
            ItemAttr = string.Format( "{0}   {1}", CRoleDefine.GetRoleAttrString( iAttr ), iValue );
            ItemAttrA = iData.ToString();
        }
        if ( null == m_slotSelParent || null == m_slotMatParent || null == m_slotPrefab ) {
            return;
        }
        if ( null == m_selItemSlot ) {
            GameObject pSelSlot = CUtil.AddChild( m_slotSelParent, m_slotPrefab );
            // The selected-item slot gets a fixed local position once at creation; later calls
            // only change what it serves.
            pSelSlot.transform.localPosition = new Vector3( 83, 100, 0 );
            m_selItemSlot = pSelSlot.GetComponent< IcSlot >();
        }
        if ( null != m_selItemSlot ) {
            m_selItemSlot.ServedObj = m_selCobj;
            m_selItemSlot.IsEnable = false;
        }
        SetStrengthMat();
    }
    void SetStrengthMat() {
        if ( null == m_slotMatParent || null == m_slotPrefab ) {
            return;
        }
        if ( m_selCobj != null ) {
            CItemManager pMg = CGameWorld.GetItemManager();
            // The cost row is looked up for the item at its current strength points, which is the
            // next level to buy.
            stNewEnhanceInfo info = pMg.GetNewEnhanceInfo( m_selCobj.m_pItem, m_selCobj.QueryData().GetAttr( ERoleAttr.ERA_StrengthPoint ) );
            CIsItem pItem = m_selCobj.m_pItem;
            if ( info != null ) {
                EAwardType eType = EAwardType.eAward_None;
                CIsItem item = null;
                item = pMg.Search( info.m_iItemId );
                int iNum = 0;
                if ( item != null ) {
                    // The award type passed to the slot is the negated material id. Purple
                    // strength-type items take the needed count from m_iValue rather than
                    // m_iItemCount.
                    eType = (EAwardType)(-info.m_iItemId);
                    iNum = info.m_iItemCount;
                    // 紫色装备强化特殊材料
                    if( CItemDefine.IsStrengthType( pItem.m_eType ) && pItem.m_eQLvl == EIsQuality.EIS_Purple )
                    {
                        iNum = info.m_iValue;
                    }
                    if ( null == m_matSlot ) {
                        m_matSlot = CUtil.AddChild( m_slotMatParent, m_slotPrefab ).GetComponent< IcSlot >();
                        if( null != m_matSlot) {
                            m_matSlot.SlotScale = true;
                        }
                    }
                    if ( null != m_matSlot ) {
                        m_matSlot.SetAwardSlot( eType, 0, true );
                        int iCount = CGameWorld.MainRole().GetBackPack().Count(info.m_iItemId);
                        Color color = iCount >= iNum ? Color.green : Color.red;
                        // "N0" adds group separators and no decimals, e.g. 12345 becomes "12,345"
                        // in an English culture; the owned count turns red when it is below the
                        // need.
                        ItemMatNum = string.Format( "{0}/{1}", IcColorDB.GetColorFormatStr( color, iCount.ToString( "N0" ) ), iNum.ToString( "N0" ) );
                    }
                }
                // 银子
                if ( null == m_moneySlot ) {
                    // The money award type is set only when the slot is created; later calls
                    // update just the label.
                    m_moneySlot = CUtil.AddChild( m_slotMoney, m_slotPrefab ).GetComponent< IcSlot >();
                    if( null != m_moneySlot) {
                        m_moneySlot.SlotScale = true;
                        m_moneySlot.SetAwardSlot( EAwardType.eAward_Money, 0, true );
                    }
                }
                if ( null != m_moneySlot ) {
                    // The cost of one more level is the next level times the coefficient; e.g. 9
                    // points and coefficient 100 need 1000.
                    int iNeedMonwy = ( m_selCobj.QueryData().GetAttr( ERoleAttr.ERA_StrengthPoint ) + 1 ) * info.m_iCoef;
                    int iHave = CGameWorld.MainRole().GetSaveAttr( 0 );
                    Color color = iHave >= iNeedMonwy ? Color.green : Color.red;
                    NeedMoney = string.Format( "{0}/{1}", IcColorDB.GetColorFormatStr( color, iHave.ToString( "N0" ) ), iNeedMonwy.ToString( "N0" ) );
                }
            }
        }
    }
    /// <summary>
    /// 强化成功
    /// </summary>
    /// <param name="pPacket"></param>
    public void SetStrengthSuccess( CIsObject pObject, int iAddLvl ) {
        // Ignores results for any item other than the selected one.
        if( m_selCobj.m_oId != pObject.m_oId) {
            return;
        }
        CIsItem pItem = pObject.QueryItem();
        // Only amulet and huiji items report slots opened by strengthening; e.g. one end attribute
        // before and two now pushes a message with 1.
        if ( pItem.m_eType == EIsType.EIS_Amulets || pItem.m_eType == EIsType.EIS_Huiji ) {
            // 强化可能出现的开孔信息
            int iAttrNum = pObject.QueryData().m_iCountEndAttr - m_iOldEndNum;
            if( iAttrNum > 0) {
                IcMessageQueue.PushMessage( string.Format( Language.Get( "FormatOpenEndAttr" ), iAttrNum ) );
            }
        }
        ShowEffect( true );
        SetAttrEffect( pObject, iAddLvl );
    }
    private void ShowEffect( bool bSuccess ) {
        if( bSuccess ) {
            if (null != m_Effect)
            {
                // Turning the effect off first restarts it even when it is already active.
                m_Effect.SetActive(false);
                m_Effect.SetActive(true);
            }
            IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("qiang03"), 1f, false, eAudioType.SoundUI);
        }
    }
    /// <summary>
    /// 装备强化效果
    /// </summary>
    /// <param name="cObj"></param>
    /// <param name="iAddLvl"></param>
    private void SetAttrEffect( CIsObject cObj, int iAddLvl ) {
        // Both gains are the item's EDA_HP and EDA_MP values times iAddLvl / 100, e.g. 300 with 5
        // gives 15. Minjie and constitution items show the average of the two under the first
        // attribute; other items show only the EDA_HP-based gain. The dictionary is cleared first,
        // so a single line is produced.
        m_newDict.Clear();
        if ( cObj != null ) {
            CIsData cData = cObj.QueryData();
            int iValue = cData.GetAttr( EDataAttr.EDA_HP ) * iAddLvl / 100;
            int iAttr = cData.GetAttr( EDataAttr.EDA_MP ) * iAddLvl / 100;

            int iRoleAttr = cObj.m_pItem.m_iRoleAttr1;
            if ( cObj.m_pItem.m_iRoleAttr1 == ( int )eRoleAttr.eRA_minjie && cObj.m_pItem.m_iRoleAttr2 == ( int )eRoleAttr.eRA_constitution ) {
                if ( m_newDict.ContainsKey( iRoleAttr ) ) {
                    m_newDict[ iRoleAttr ] += ( iValue + iAttr ) / 2;
                }
                else {
                    m_newDict.Add( iRoleAttr, (iValue+iAttr)/2 );
                }
            }else{
				if (m_newDict.ContainsKey(iRoleAttr))
				{
					m_newDict[iRoleAttr] += iValue;
				}
				else
				{
					m_newDict.Add(iRoleAttr, iValue);
				}
            }
        }
        List< string > ltInfo = new List< string >();
        foreach ( var line in m_newDict ) {
            Color clColor = Color.green;
            string strInfo = string.Format( "{0}: +{1}", CRoleDefine.GetRoleAttrString( line.Key ), line.Value );
            ltInfo.Add( IcColorDB.GetColorFormatStr( clColor, strInfo ) );
        }
        if( null != IcCommonUIManager.Instance.TextEffectUIManage) {
            IcCommonUIManager.Instance.TextEffectUIManage.SetEffect( ltInfo,-1 );
        }
    }
    #endregion
}
