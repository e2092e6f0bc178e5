/*
 * Central host for transient UI feedback. It shows floating text lines with a backing effect, a
 * level-up effect, pop-up tips spawned from prefabs, confirm dialogs for buying stamina-like
 * resources or VIP shop items, and a reusable coin tooltip. Start registers the component with
 * IcCommonUIManager, and OnDestroy clears it. The floating text coroutines share m_clone, the
 * current backing effect. A new request destroys it and stops all running coroutines before
 * starting over. Each label is moved by iTween, and the OnComplete, OnAlphaUpdate and
 * OnCompleteAlpha callbacks fade and destroy it.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class IcTextEffectUI : MonoBehaviour {

    [SerializeField]
    private UIFont m_font;
    [SerializeField]
    private GameObject effectPrefab;
    [SerializeField]
    private GameObject effectPrefab2;
    [SerializeField]
    private GameObject effectPrefab3;
    /// <summary>
    /// The backing effect currently on screen, destroyed when a new effect starts or after the text
    /// sequence ends.
    /// </summary>
    private GameObject m_clone;
    private float time;
    [SerializeField]
    private GameObject m_itemOrJiangPrefab;
    [SerializeField]
    private GameObject m_addStuffPrefab;
    [SerializeField]
    private GameObject m_addBuyPrefab;
    [SerializeField]
    private GameObject m_selectionTipPrefab;

	[SerializeField]
	private float m_moveYDistance = 100;
	[SerializeField]
	private float m_moveTime = 1.5f;
	[SerializeField]
	private float m_perTime = 0.5f;

    /// <summary>
    /// Extra wait after the last label before the backing effect is removed. The absolute value is
    /// used, so a negative setting still waits.
    /// </summary>
    public float m_effectDestoryTime = 3f;

	[SerializeField]
	private GameObject m_coinTip;
	/// <summary>
	/// The next three fields are cached on the first SetCoinTip call and reused afterwards.
	/// </summary>
	private UILabel m_textTip;
	private UISprite m_coinBg;
	private GameObject m_coinObj;

    private void Start() {
        IcCommonUIManager.Instance.TextEffectUIManage = this;
    }

    private void OnDestroy() {
        IcCommonUIManager.Instance.TextEffectUIManage = null;
    }

    /// <summary>
    /// Stopping all coroutines also stops any pending removal of the old effect, which is why it is
    /// destroyed here first.
    /// </summary>
    public void SetEffectZhanLi(List<string> list, int index = 0) {
        if (m_clone != null) {
            CUtil.Destroy(m_clone);
            StopAllCoroutines();
            StartCoroutine(SetTextEffectZhanLi(list, index));
        }
        else {
            StartCoroutine(SetTextEffectZhanLi(list, index));
        }
    }

    /// <summary>
    /// Spawns one label per string, m_perTime seconds apart, and moves each one vertically over
    /// m_moveTime. The backing effect is created only when both prefabs are assigned: index 0 picks
    /// the first prefab and any other index picks the second. An empty list returns before anything
    /// is created.
    /// </summary>
    public IEnumerator SetTextEffectZhanLi(List<string> list, int index) {
        if(0 == list.Count) {
            yield break;
        }

        if (effectPrefab != null && effectPrefab2 != null) {
            if (index == 0) {
                m_clone = CUtil.AddChild(gameObject, effectPrefab);
            }
            else {
                m_clone = CUtil.AddChild(gameObject, effectPrefab2);
            }
            m_clone.transform.localPosition = new Vector3(0, 0, -500);
        }
        for (int i = 0; i < list.Count; i++) {
            UILabel lbl = CreateLableZhanLi();
            lbl.text = list[i];

			// Counts parts split on '-'. Example: "a-b-c" has 3 parts, more than 2, so the label
			// moves down to -120. "a-b" has 2 parts and moves up to 120.
			int indof = list[i].Split(new char[]{'-'}).Length;
			if(indof > 2){
				m_moveYDistance = -120;
			}else{
				m_moveYDistance = 120;
			}
            iTween.MoveTo(lbl.gameObject,
                            iTween.Hash("y", m_moveYDistance, "time", m_moveTime, "islocal", true, "easetype", iTween.EaseType.linear,
                                   "OnComplete", "OnComplete", "oncompletetarget", gameObject, "oncompleteparams", lbl));
            

            yield return new WaitForSeconds(m_perTime);
        }
        yield return new WaitForSeconds(Mathf.Abs(m_effectDestoryTime));
        if (m_clone != null) {
            CUtil.Destroy(m_clone);
        }

    }

    /// <summary>
    /// Each update moves alpha a deltaTime fraction of the way toward 0. Example: at 60 fps alpha 1
    /// drops by about 1.7 percent per frame. The label is destroyed once alpha falls below 0.2.
    /// </summary>
    private void OnAlphaUpdateZhanLi(UILabel lbl) {
        lbl.alpha = Mathf.Lerp(lbl.alpha, 0f, Time.deltaTime);
        if (lbl.alpha < 0.2) {
            CUtil.Destroy(lbl.gameObject);
        }
    }

    private UILabel CreateLableZhanLi() {
        UILabel lbl = NGUITools.AddWidget<UILabel>(gameObject);
		// This key marks the label so OnComplete gives it the slower fade-out path.
		lbl.textKey = "zhanliupdate";
        lbl.font = m_font;
        lbl.cachedTransform.localScale = new Vector3(40, 40, 1);
        lbl.cachedTransform.localPosition = new Vector3(0, 0, -100);
        lbl.pivot = UIWidget.Pivot.Top;
        lbl.effectStyle = UILabel.Effect.Outline;
        return lbl;
    }

    /// <summary>
    /// index is not read. The method replaces any running effect with effectPrefab3 and plays the
    /// level-up sound.
    /// </summary>
    public void SetEffect(int index) {
        if (m_clone != null) {
            CUtil.Destroy(m_clone);
            StopAllCoroutines();
        }
        if (effectPrefab3 != null) {
            m_clone = CUtil.AddChild(gameObject, effectPrefab3);
            IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("LevelUp"), 1f, false, eAudioType.SoundUI);
        }
    }

    public void SetEffect(List<string> list,int index = 0) {
        if(null!= m_clone) {
            CUtil.Destroy(m_clone);
			StopAllCoroutines();
            StartCoroutine(SetTextEffect(list, index));
        }
        else {
            StartCoroutine(SetTextEffect(list, index));
        }
    }

    /// <summary>
    /// Same sequence as SetTextEffectZhanLi, but with a fixed m_moveYDistance. The fade starts
    /// halfway through each move, so a label is transparent by the time the move ends.
    /// </summary>
    public IEnumerator SetTextEffect(List<string> list, int index) {
        if (0 == list.Count) {
            yield break;
        }

        if (effectPrefab != null && effectPrefab2 != null) {
            if (index == 0) {
                m_clone = CUtil.AddChild(gameObject, effectPrefab);
            }
            else {
                m_clone = CUtil.AddChild(gameObject, effectPrefab2);
            }
            m_clone.transform.localPosition = new Vector3(0, 0, -500);
        }
        for (int i = 0; i < list.Count; i++) {
            UILabel lbl = CreateLable();
            lbl.text = list[i];
            iTween.MoveTo(lbl.gameObject,
                            iTween.Hash("y", m_moveYDistance, "time", m_moveTime, "islocal", true, "easetype", iTween.EaseType.linear,
                                   "oncomplete", "OnComplete", "oncompletetarget", gameObject, "oncompleteparams", lbl));
            
            iTween.ColorTo(lbl.gameObject,
                iTween.Hash("color", new Color(1, 1, 1, 0), "time", m_moveTime / 2, "delay", m_moveTime / 2, "easetype", iTween.EaseType.easeInQuad,
                  "onupdate", "OnAlphaUpdate", "onupdatetarget", gameObject, "onupdateparams", lbl));
            yield return new WaitForSeconds(m_perTime);
        }
        yield return new WaitForSeconds(Mathf.Abs(m_effectDestoryTime));
        if (m_clone != null) {
            CUtil.Destroy(m_clone);
        }
    }

    /// <summary>
    /// Labels marked zhanliupdate fade over 0.8 s after a 0.1 s delay and are destroyed by
    /// OnCompleteAlpha. Any other label is destroyed as soon as its move finishes.
    /// </summary>
    private void OnComplete(UILabel lbl) {
        if (lbl.textKey == "zhanliupdate") {
            iTween.ColorTo(lbl.gameObject,
            iTween.Hash("color", new Color(1, 1, 1, 0), "time", 0.8f, "delay", 0.1f, "easetype", iTween.EaseType.easeInQuad,
                  "onupdate", "OnAlphaUpdateZhanLi", "onupdatetarget", gameObject, "onupdateparams", lbl,
                   "oncomplete", "OnCompleteAlpha", "oncompletetarget", gameObject, "oncompleteparams", lbl));
            time = 0;
        }
        else {
            CUtil.Destroy(lbl.gameObject); 
        }
    }

    /// <summary>
    /// The label may already be gone if OnAlphaUpdateZhanLi destroyed it below 0.2 alpha.
    /// </summary>
    private void OnCompleteAlpha(UILabel lbl) {
        if (lbl != null) {
            CUtil.Destroy(lbl.gameObject);
        }
    }

    /// <summary>
    /// Alpha follows progress along the move. Example: with distance 120, a label at y = 60 has
    /// alpha 0.5. Lerp clamps its factor, so positions past the target give 0.
    /// </summary>
    private void OnAlphaUpdate(UILabel lbl) {
        lbl.alpha =
                Mathf.Lerp(1, 0, lbl.cachedTransform.localPosition.y / m_moveYDistance);
    }

    private UILabel CreateLable() {
        UILabel lbl = NGUITools.AddWidget<UILabel>(gameObject);
        lbl.font = m_font;
        lbl.cachedTransform.localScale = new Vector3(40, 40, 1);
        lbl.cachedTransform.localPosition = new Vector3(0, 0, -500);
        lbl.pivot = UIWidget.Pivot.Top;
        lbl.effectStyle = UILabel.Effect.Outline;
        return lbl;
    }

    /// <summary>
    /// Spawns a tip that destroys itself, passing it the message, the current panel name and the
    /// material type.
    /// </summary>
    public void SetItemOrJiangFull(string msg,string currentPanel,EMaterialDefault emd) {
        if(null!= m_itemOrJiangPrefab) {
            GameObject obj = CUtil.AddChild(gameObject, m_itemOrJiangPrefab);
            obj.transform.localPosition = new Vector3(0, 0, -500);
            IcGradeGuildUI cIcGradeGuildUI = obj.GetComponent<IcGradeGuildUI>();
            if(null!= cIcGradeGuildUI) {
                cIcGradeGuildUI.isNeedDestroy = true;
                cIcGradeGuildUI.SetTipInfo(msg,currentPanel,emd);
            }
        }
    }

    public void SetAddStuff(int iShopIndex) {
        if(null!= m_addStuffPrefab) {
            GameObject obj = CUtil.AddChild(gameObject, m_addStuffPrefab);
            obj.transform.localPosition = new Vector3(0, 0, -500);
            IcAddStuffUI m_cIcAddStuffUI = obj.GetComponent<IcAddStuffUI>();
            if(null!= m_cIcAddStuffUI) {
                m_cIcAddStuffUI.SetStuffInfo(iShopIndex);
            }
        }
    }

    /// <summary>
    /// Uses the buy-type prefab, not the add-stuff prefab chosen by the shop-index overload.
    /// </summary>
    public void SetAddStuff(EGemBuyType iType) {
        if (null != m_addBuyPrefab) {
            GameObject obj = CUtil.AddChild(gameObject, m_addBuyPrefab);
            obj.transform.localPosition = new Vector3(0, 0, -500);
            IcBuyTypeUI m_cIcAddStuffUI = obj.GetComponent<IcBuyTypeUI>();
            if (null != m_cIcAddStuffUI) {
                m_cIcAddStuffUI.UpdateInfo(iType);
            }
        }
    }

    public void SetSelectionTip(string msg,int iItemId) {
        if(null!= m_selectionTipPrefab) {
            GameObject obj = CUtil.AddChild(gameObject, m_selectionTipPrefab);
            // z of -490 places this tip just behind the other pop-ups at -500.
            obj.transform.localPosition = new Vector3(0, 0, -490);
            IcAddSelectionUI cIcAddSelectionUI = obj.GetComponent<IcAddSelectionUI>();
            if(null!= cIcAddSelectionUI) {
                cIcAddSelectionUI.SetInfo(msg, iItemId);
            }
        }
    }

    public void AutoNoneEnoughTip(string msg,int iItemId) {
        // Confirming calls AutoTipSure, which reads its first argument as an int choosing the
        // purchase case.
        IcMessageBox.ShowMessage(msg,Language.Get("OK"),Language.Get("Cancel"),AutoTipSure,null,iItemId);
    }

    private void NoneEnoughSelectionBuy(object[] arg) {
        StartCoroutine(SelectionBuyAtor(arg));
    }

    /// <summary>
    /// Waits one frame before opening the dialog. arg[0] must be the message and arg[1] a boxed int
    /// item id.
    /// </summary>
    private IEnumerator SelectionBuyAtor(object[] arg) {
        yield return null;
        string msg = arg[0].ToString();
        int iItemId = (int)arg[1];
        IcMessageBox.ShowMessage(msg, Language.Get("OK"), Language.Get("Cancel"), AutoTipSure, null, iItemId);
    }

    private void NoneEnoughSelectionBack(object[] arg) {
        CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_WorldMapPanel;
        IcCommonUIManager.Instance.SetWindow("worldmapui", false);
        IcCommonUIManager.Instance.ShowWindow("equippanel", EWindowOpenType.EWT_None, false);
    }

    /// <summary>
    /// Case 2 buys Tili and case 3 buys Naili through the gem exchange, but only after the VIP
    /// money is taken. Cases 8 and 9 buy one VIP shop item of that id while today's purchases
    /// remain. Other values do nothing.
    /// </summary>
    private void AutoTipSure(object[] arg) {
        int index = (int)arg[0];
        switch(index) {
            case 2:
                int giveDmM = 0;// = money in this type.
                int iExchangeTi = 0;// = tili to add
                // A false result means no exchange is available, and nothing is sent.
                if(CGameWorld.MainRole().GetGemBuyTypeNeed(EGemBuyType.Tili, ref giveDmM, ref iExchangeTi)){
                    if(!CGameWorld.MainRole().TryUseVipMoney(giveDmM)){
                        Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gem);
                        return;
                    }
                    CGameWorld.MainRole().SendGemBuyType(EGemBuyType.Tili, iExchangeTi);
                }

            break;
            case 3:
                int giveDmM2 = 0;// = money in this type.
                int iExchangeTi2 = 0;// = naili to add
                if(CGameWorld.MainRole().GetGemBuyTypeNeed(EGemBuyType.Naili, ref giveDmM2, ref iExchangeTi2)){
                    if(!CGameWorld.MainRole().TryUseVipMoney(giveDmM2)){
                        Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gem);
                        return;
                    }
                    CGameWorld.MainRole().SendGemBuyType(EGemBuyType.Naili, iExchangeTi2);
                }
            break;
			case 8:
				stVipShopData vipData = CGameWorld.GetItemManager().GetVipShopItem(8);
				// 999 stands for unlimited when GetBuyNumMax returns 0 or less. Otherwise the
				// value is the maximum minus the count used, for example 5 - 5 = 0, which shows
				// the daily-limit message.
				int contxt1 = 999;
				int iForceNum = vipData.GetBuyNumMax(CGameWorld.MainRole().GetVipLv());
				if(iForceNum>0)
				{
					contxt1 = iForceNum - CGameWorld.MainRole().GetCheckPlayerVarDec(vipData.m_iValueIndex, vipData.m_iVarNumIndex);
				}
				if(contxt1 > 0)
				{
					vipData.SendBuyVipShopItem(1);
				}
				else
				{
					IcMessageQueue.PushMessage(Language.GetToClientMsg(EToClientMsg.Msg_Err_DayNoNum));
				}
				break;
			case 9:
				stVipShopData vipData9 = CGameWorld.GetItemManager().GetVipShopItem(9);
				int contxt9 = 999;
				int iForceNum9 = vipData9.GetBuyNumMax(CGameWorld.MainRole().GetVipLv());
				if(iForceNum9>0)
				{
					contxt9 = iForceNum9 - CGameWorld.MainRole().GetCheckPlayerVarDec(vipData9.m_iValueIndex, vipData9.m_iVarNumIndex);
				}
				if(contxt9 > 0)
				{
					vipData9.SendBuyVipShopItem(1);
				}
				else
				{
					IcMessageQueue.PushMessage(Language.GetToClientMsg(EToClientMsg.Msg_Err_DayNoNum));
				}
				break;
            default:
                break;
        }
    }

    public void UpdateAddStuff() {
        // Refreshes the first add-stuff pop-up found among the children, if one is open.
        IcAddStuffUI cIcAddStuffUI = gameObject.GetComponentInChildren<IcAddStuffUI>();
        if (null != cIcAddStuffUI) {
            cIcAddStuffUI.UpdateInfo();
        }
    }

	/// <summary>
	/// The tooltip object is created on the first call and then shown, hidden and moved on later
	/// calls. The call returns early if the prefab lacks a label or sprite.
	/// </summary>
	public void SetCoinTip(Vector3 vPos, ECoinType eType, bool bShow)
	{
		if (null == m_coinTip) {
			return;
		}
		if(null==m_coinObj) {
			m_coinObj = CUtil.AddChild(gameObject, m_coinTip);
		}
		if(null==m_coinObj) {
			return;
		}
		if(null==m_textTip) {
			m_textTip = m_coinObj.GetComponentInChildren<UILabel>();
		}
		if(null==m_coinBg) {
			m_coinBg = m_coinObj.GetComponentInChildren<UISprite>();
		}
		if(null==m_textTip || null==m_coinBg) {
			return;
		}
		if(!bShow) {
			m_coinObj.SetActive(bShow);
			return;
		} else {
			m_coinObj.SetActive(bShow);
		}
		// set tip info and pos;
		m_coinObj.transform.localPosition = new Vector3(vPos.x, vPos.y-40, -500);
		// The text key is built from the coin type's numeric value, for example type 2 gives
		// FormatIconTip_2.
		m_textTip.text = Language.Get(string.Format("FormatIconTip_{0}", (int)eType));
		float fRSize = m_textTip.relativeSize.x;
		// Background width is the label's relative width times its scale plus 20. Example:
		// relative width 3 at scale 20 gives 80.
		m_coinBg.cachedTransform.localScale = new Vector3(fRSize*m_textTip.cachedTransform.localScale.x+20, 30, 1); 
	}
}
