/*
 * Shows a gem purchase panel for one EGemBuyType. UpdateInfo fills the labels, slot and icon, and
 * records the buy entry and today's purchase index in fields. The Buy button reads those fields to
 * open a confirmation box, and AgreeBuy spends the gems and sends the purchase. Close clears the
 * static Instance and destroys the panel.
 */
using UnityEngine;

public class IcBuyTypeUI : MonoBehaviour {

	/// <summary>
	/// Matches the Buy and Close entries of EButtonType; each button's array position is its click
	/// index.
	/// </summary>
	const int MAX_BUTTON_NUM = 2;

	enum EButtonType
	{
		Buy,
		Close,
		Max
	}

	public static IcBuyTypeUI Instance { get; set; }

	[SerializeField] UILabel m_labelBuyType;
    [SerializeField] UILabel m_labelBuyDesc;
	[SerializeField] UILabel m_labelBuyNeedGem;
	[SerializeField] UILabel m_labelBuyAddNum;
	[SerializeField] UISprite m_spriteAddType;
	[SerializeField] GameObject m_slot;
	[SerializeField] GameObject m_slotPrefab;
    [SerializeField] GameObject[] m_buttons = new GameObject[MAX_BUTTON_NUM];

	IcSlot			m_nowSlot;
	stGemBuyInfo 	m_pBuyInfo = null;
	/// <summary>
	/// Purchases already made today for this type, used as the index into the per-purchase price
	/// and amount arrays; -1 until UpdateInfo runs.
	/// </summary>
	int				m_iBuyIndex = -1;

	// Use this for initialization
	void Start () {
		Instance = this;
		for(int i = 0; i < MAX_BUTTON_NUM; ++i){
			if(null != m_buttons[i]){
				// The index i is passed back to OnTriggerButton, so m_buttons[0] acts as Buy and
				// m_buttons[1] as Close.
				UIEventListener.Get(m_buttons[i],i).onClickIndex += OnTriggerButton;
			}
		}	
	}

	void OnTriggerButton(GameObject go, int iIndex){
		switch((EButtonType)iIndex){
		case EButtonType.Buy:
			// Only indexes 0 to 9 are accepted, so once ten purchases have been made today the
			// button does nothing.
			if(m_pBuyInfo == null || m_iBuyIndex < 0 || m_iBuyIndex >= 10){
				return;
			}
			int iNeedGem = m_pBuyInfo.m_iNeedGem[m_iBuyIndex];
			int iAddNum = m_pBuyInfo.m_iAddNum[m_iBuyIndex];
			string szText = string.Format(Language.Get("UseMoney_BuyType"),iNeedGem,iAddNum,IcSlot.GetAwardName(m_pBuyInfo.m_iAwardType));
			// Nothing is spent here; AgreeBuy runs only if the player confirms, and it reads the
			// fields again at that time.
			IcMessageBox.ShowMessage(szText,AgreeBuy);
			break;
		case EButtonType.Close:
			Instance = null;
			CUtil.Destroy(gameObject);
			break;
		}
	}


	public void UpdateInfo(EGemBuyType iType){
		m_pBuyInfo = CGameWorld.GetItemManager().FindGemBuyInfo(iType);
		if(m_pBuyInfo == null){
			return;
		}
        m_labelBuyType.text = m_pBuyInfo.m_szName;
        SetDescribe();

        if(null == m_nowSlot && null != m_slot && null != m_slotPrefab)
		{
			m_nowSlot = CUtil.AddChild(m_slot,m_slotPrefab).GetComponent<IcSlot>() ;
		}
		if(null != m_nowSlot)
		{
			m_nowSlot.SetAwardSlot(m_pBuyInfo.m_iAwardType,0,false);
		}

		m_spriteAddType.spriteName = m_pBuyInfo.m_szIcon;
		m_spriteAddType.MakePixelPerfect();

		m_iBuyIndex = CGameWorld.MainRole().GetBuyNumByDay(iType);
		// When the count is out of range, the gem and amount labels keep their earlier text.
		if(m_iBuyIndex < 0 || m_iBuyIndex >= 10){
			return;
		}

		// N0 adds group separators and no decimals, e.g. 1200 shows as 1,200 under an English
		// culture.
		m_labelBuyNeedGem.text = m_pBuyInfo.m_iNeedGem[m_iBuyIndex].ToString("N0");
		m_labelBuyAddNum.text = m_pBuyInfo.m_iAddNum[m_iBuyIndex].ToString("N0");
	}

    void SetDescribe()
    {
        if (m_pBuyInfo == null)
        {
            return;
        }
        switch (m_pBuyInfo.m_iType)
        {
            case EGemBuyType.Tili:
                int iTiLiDownTime = CGameWorld.MainRole().GetPlayerDownTime(EPlayerTime.EPlayerTime_TiLi);
                int iTiLiNum = CGameWorld.MainRole().GetSaveAttr((int)ERoleAttr.ERA_TiLi);
                // Recovery time is shown only while a countdown runs and stamina is under 100;
                // endurance below uses the same rule with a cap of 30.
                if (iTiLiDownTime > 0 && iTiLiNum < 100)
                {
                    m_labelBuyDesc.text = string.Format("{0} {1}", Language.Get("RECOVER_TIME"), CUtil.GetFromTimeNum(iTiLiDownTime, false));
                }
                else
                {
                    m_labelBuyDesc.text = Language.Get("TextTiLiFull");
                }
                break;
            case EGemBuyType.Naili:
                int iNaiLiDownTime = CGameWorld.MainRole().GetPlayerDownTime(EPlayerTime.EPlayerTime_NaiLi);
                int iNaiLiNum = CGameWorld.MainRole().GetSaveAttr((int)ERoleAttr.ERA_NaiLi);
                if (iNaiLiDownTime > 0 && iNaiLiNum < 30)
                {
                    m_labelBuyDesc.text = string.Format("{0} {1}", Language.Get("RECOVER_TIME"), CUtil.GetFromTimeNum(iNaiLiDownTime, false));
                }
                else
                {
                    m_labelBuyDesc.text = Language.Get("TextNaiLiFull");
                }
                break;
            default:
                m_labelBuyDesc.text = m_pBuyInfo.m_szDesc;
                break;
        }
    }

	void AgreeBuy(params object[] args){
		int iNeedGem = m_pBuyInfo.m_iNeedGem[m_iBuyIndex];
		// If the gem deduction fails, an error message is queued and no request is sent.
		if(!CGameWorld.MainRole().TryUseVipMoney(iNeedGem)){
            IcMessageQueue.PushMessage(Language.GetToClientMsg(EToClientMsg.Msg_Err_Gem));
			return;
		}
		
		CGameWorld.MainRole().SendGemBuyType(m_pBuyInfo.m_iType,m_iBuyIndex);
	}
}
