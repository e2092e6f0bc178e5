/*
 * A clickable reward card on the combat settlement screen, which flips over to reveal an item. A
 * click needs both m_bCanClick and the global CGameWorld.CanClick. If SetBuyInfo set a gem cost,
 * the click first shows a confirmation box. The click then reports the card's index to the parent
 * IcCombatSettlementUI and sends a draw request that depends on the current map type. A flip
 * shrinks one face's x scale after a 1 second delay; the completion callback swaps which face is
 * active and grows the other face back to full width. UpdateItem fills the front face with an item
 * slot, which is created once and then reused.
 */
using UnityEngine;

public class IcCombatSettlementCardUI : MonoBehaviour
{
    [SerializeField]
    private int m_index = 0;
    [SerializeField]
    private GameObject m_front;
    [SerializeField]
    private GameObject m_back;
    [SerializeField]
    private GameObject m_effectCard;
    public  bool m_bCanClick;
    [SerializeField]
    private GameObject m_selectedEffect;
    public bool m_bIsBack = false;

    [SerializeField]
    private GameObject     m_Slot;                  //翻牌格子预制                           
    public IcSlot          m_pNowSlot;              //当前格子

    [SerializeField]
    private GameObject     m_buyObject;             //花费钻石提醒物件
    [SerializeField]
    private UILabel        m_lableBuy;              //花费显示
    private int            m_iNeedGem;              //需要钻石数目 

    /// <summary>
    /// Width the outgoing face shrinks to before the faces swap; the grow-back tween returns the
    /// other face to 1.
    /// </summary>
    private float m_scaleX = 0.01f;

    void Start()
    {
        // The gem cost is cleared at start, so the buy hint stays hidden until SetBuyInfo is
        // called with a positive amount.
        SetBuyInfo(0);
    }

    public void OnClick()
    {
        if (false == m_bCanClick)
        {
            return;
        }

        if (true == CGameWorld.CanClick)
        {          
            // A paid flip reaches SendOnClick only through the message box callback. A free flip
            // calls it directly with null, since the argument is never read.
            if (m_iNeedGem > 0)
            {
                string strNeedGem = string.Format(Language.Get("Msg_UseZhuanShiFanPai"), m_iNeedGem); 
                IcMessageBox.ShowMessage(strNeedGem, SendOnClick);
            }
            else
            {
                SendOnClick(null);
            }
        }
    }

    void SendOnClick(object[] arg)
    { 
        // This is set before any checks, so it happens even when no request ends up being sent.
        CGameWorld.GetApp().m_updateRoleAI = true;
        IcCombatSettlementUI ui = CUtil.FindInParents<IcCombatSettlementUI>(gameObject);
        if (null != ui && null != m_back)
        {
            // The parent learns the picked index before a request goes out, even if that send
            // later fails.
            ui.SetSelectedIndex(m_index);

            CBaseMap curMap =  CGameWorld.GetMap();
            // On courage-sea maps the role's own request is used, and the card is locked only if
            // that call returns true. The other two map types send a packet and leave m_bCanClick
            // unchanged.
            if (curMap.IsCourageSeaMap())
            {
                if (CGameWorld.MainRole().SendGetCourageCard())
                {
                    m_bCanClick = false;
                }
            }
            else
            {
                if (curMap.IsClientDungeonMap())
                {
                    SendGetCardAward();
                }
                else if (curMap.IsNormalTeamMap())
                {
                    SendGetTeamCardAward();
                }
                else
                {
                    IcLog.LogError("now map is null!");
                    return;
                }           
            }      
        }
    }

    /// <summary>
    /// Sends command 1112 with the stage get op. The EWaitTypeGetCard wait starts only when Send
    /// returns true, so a failed send leaves no wait running.
    /// </summary>
    public void SendGetCardAward()
    {
        CNet mapNet = CGameWorld.GetApp().MapNet;
        if (mapNet != null)
        {
            CG_CmdPacket writer = mapNet.BeginWrite();
            if (writer != null)
            {
                writer.WriteShort(1112);
                writer.WriteByte((int)CMD_STAGE_OP.CMD_STAGE_GET);
                if (mapNet.Send(writer))
                {
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGetCard);
                }
            }
        }
    }

    /// <summary>
    /// Same sequence as SendGetCardAward, but with command 1009 and the team draw-card op.
    /// </summary>
    public void SendGetTeamCardAward()
    {
        CNet mapNet = CGameWorld.GetApp().MapNet;
        if (mapNet != null)
        {
            CG_CmdPacket writer = mapNet.BeginWrite();
            if (writer != null)
            {
                writer.WriteShort(1009);
                writer.WriteByte((int)CMD_TEAM_OP.CMD_TEAM_OP_DRAW_CARD);
                if (mapNet.Send(writer))
                {
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGetCard);
                }
            }
        }
    }

    /// <summary>
    /// Can be called on every card; only the card whose m_index equals the parent's m_selectIndex
    /// spawns the effect and flips. Passing -1 lets ShowFront's guard through unless this card's
    /// own index is -1.
    /// </summary>
    public void SetClickEffect()
    {
        IcCombatSettlementUI ui = CUtil.FindInParents<IcCombatSettlementUI>(gameObject);
        if (null != ui && null != m_back)
        {
            if (m_index == ui.m_selectIndex)
            {
                if(m_effectCard != null)
                {
                    GameObject effectObj = CUtil.AddChild(gameObject, m_effectCard) as GameObject;
                    Transform trans = effectObj.transform;
                    trans.localPosition = new Vector3(0f, 0f, -10);
                    trans.localScale = Vector3.one;
                }
                ShowFront(-1);
            }          
           
        }
    }

    /// <summary>
    /// Second half of the front flip: swap the faces, grow the front back to full width over 0.1s,
    /// and show the selection effect.
    /// </summary>
    void OnCompleteToFront()
    {
        if (null != m_front && null != m_back)
        {
            m_front.SetActive(true);
            m_back.SetActive(false);
            iTween.ScaleTo(m_front, iTween.Hash("x", 1f, "time", 0.1f));
            if (null != m_selectedEffect)
            {
                m_selectedEffect.SetActive(true);                
            }            
        }
    }

    /// <summary>
    /// Flips every card except the one whose index equals iIndex. The timing is a 1s delay, a 0.1s
    /// shrink of the back, then a 0.1s grow in OnCompleteToFront, so the front is fully shown about
    /// 1.2s after the call.
    /// </summary>
    public void ShowFront(int iIndex)
    {
        if (m_index != iIndex)
        {
            m_bIsBack = false;
            iTween.ScaleTo(m_back, iTween.Hash("x", m_scaleX, "time", .1f, "delay", 1f, "oncomplete", "OnCompleteToFront", "oncompletetarget", gameObject));
        }   
    }   

    /// <summary>
    /// Has no index guard, unlike ShowFront. m_bIsBack is set immediately, before the animation
    /// finishes.
    /// </summary>
    public void ShowBack()
    {
        m_bIsBack = true;
        iTween.ScaleTo(m_front, iTween.Hash("x", m_scaleX, "time", .1f, "delay", 1f, "oncomplete", "OnCompleteToBack", "oncompletetarget", gameObject));
           
    }

    void OnCompleteToBack()
    {
        if (null != m_front && null != m_back)
        {
            m_front.SetActive(false);
            m_back.SetActive(true);
            iTween.ScaleTo(m_back, iTween.Hash("x", 1f, "time", 0.1f));
        }        
    }

    /// <summary>
    /// The slot prefab is instantiated under the front face only on the first call and reused after
    /// that. It is shown disabled, with the count and the item's quality name.
    /// </summary>
    public void UpdateItem(int itemId, int iItemNum)
    {
        if (null == m_Slot)
        {
            IcLog.LogError("get card slot is null");
        }

        if (null == m_pNowSlot)
        {
            GameObject slot = CUtil.AddChild(m_front, m_Slot) as GameObject;
            slot.transform.localPosition = new Vector3(0, 0, -10);
            m_pNowSlot = slot.GetComponent<IcSlot>();
        }

        CIsItem itemObj = CGameWorld.GetItemManager().Search(itemId);
        if (itemObj != null)
        {
            m_pNowSlot.ServedObj = itemObj;
            m_pNowSlot.IsEnable = false;
            m_pNowSlot.Num = iItemNum;
            m_pNowSlot.Name = itemObj.QualityName;
        }
        else
        {
            IcLog.LogError(string.Format("Can't find '{0}' item", itemId));
        }
    }

    /// <summary>
    /// A positive count shows the buy marker and its number; zero or a negative count hides it, and
    /// OnClick then skips the confirmation. Expects m_buyObject and m_lableBuy to be assigned.
    /// </summary>
    public void SetBuyInfo(int iNum = 0)
    {
        m_iNeedGem = iNum;
        if (iNum > 0)
        {
            m_buyObject.SetActive(true);
            m_lableBuy.text = iNum.ToString(); 
        }
        else
        {
           m_buyObject.SetActive(false);
        }
    }
}
