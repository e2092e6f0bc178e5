/*
 * Shows the outcome of a hero or item lottery draw and lets the player draw again or go back. Hero
 * results come from ReadRandJiang (server packet) or ShowAwardJiang (direct call) into
 * m_pResultList. ShowEffect then picks the single or ten layout and starts a coroutine that spawns
 * and animates slots. Item results go through ReadRandItem or ShowAwardItem into m_randItemList,
 * and then ShowItemEffect and SetAwardEffectItem. ClearNowType resets both m_nowJiangType and
 * m_nowItemType before each draw, and SetAgainUI and OnTriggerClick later read them to decide
 * whether the buttons repeat a hero draw or an item draw.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class IcLotteryAwardUI : MonoBehaviour
{
	/// <summary>
	/// Sizes m_SysBtns and bounds the Awake loop; it must match the number of ESysBtn entries
	/// before ESys_Max.
	/// </summary>
	private const int MAX_BUTTON_NUM = 2;
    /// <summary>
    /// The enum value is also the index into m_SysBtns and the index passed to OnTriggerClick, so
    /// element 0 must be the Again button and element 1 the Back button.
    /// </summary>
    private enum ESysBtn
    {
        ESys_Again = 0,
        ESys_Back,
        ESys_Max,
    }
    [SerializeField]
    private GameObject m_AwardOne;
    [SerializeField]
    private GameObject m_AwardTen;
    [SerializeField]
    private GameObject m_objectLists;
    [SerializeField]
    private GameObject m_templateSlot;
    [SerializeField]
    private GameObject[] m_SysBtns = new GameObject[MAX_BUTTON_NUM];
    [SerializeField]
    private GameObject m_sharObj;
    /// <summary>
    /// Set by every public entry point; OnTriggerClick uses it to return to or repeat the draw, so
    /// a button click before any entry call would find it null.
    /// </summary>
    private IcLotteryUI m_pLotteryUI = null;
    /// <summary>
    /// Holds the hero results in draw order; SetAwardEffectJiang reads entries 0 to 9 and rewrites
    /// some of them in place.
    /// </summary>
    private List<stRandJiangResult> m_pResultList = new List<stRandJiangResult>();
    private eRandJiangType m_nowJiangType = eRandJiangType.ERandJiangType_Max;
    [SerializeField]
    private UILabel m_buttonLable;
    [SerializeField]
    private UILabel m_againNeed;
    [SerializeField]
    private UILabel m_modeInfo;
    private GameObject m_EffectObj = null;
    [SerializeField]
    private GameObject m_changeObj;
    private GameObject m_effect = null;
    [SerializeField]
    private GameObject m_getJiangEffect;
    /// true = 抽   false = 招募
    private bool m_bIsZhaoHuan = true;

    /// <summary>
    /// Only meaningful after ReadRandItem; ClearNowType sets it back to ERandItemType_Max before
    /// any other draw is shown.
    /// </summary>
    private eRandItemType m_nowItemType = eRandItemType.ERandItemType_Max;
    private List<stItemInfo> m_randItemList = new List<stItemInfo>();
    [SerializeField]
    private IcModelView m_modeView;

    void Awake()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            // The index overload lets one handler serve both buttons, receiving the button's
            // position in m_SysBtns.
            UIEventListener.Get(m_SysBtns[i], i).onClickIndex += OnTriggerClick;
        }
    }
    private void OnTriggerClick(GameObject g, int iIndex)
    {
        switch ((ESysBtn)iIndex)
        {
            case ESysBtn.ESys_Back:
                {
                    // When the panel was opened from another screen, Back closes the whole lottery
                    // UI and reopens that screen, skipping CloseEffectPanel, so the spawned slots
                    // are left in place.
                    if (IcCommonUIManager.Instance.gotoTarget == EMaterialDefault.EMD_YuanZhengAward)
                    {
                        // 由元征奖励界面打开
                        m_pLotteryUI.OnClose();
                        IcCommonUIManager.Instance.ShowWindow("activitypanel");
                        return;
                    }
                    if (IcCommonUIManager.Instance.gotoTarget == EMaterialDefault.EMD_HeroHuoYue)
                    {
                        // 由英雄活动打开
                        m_pLotteryUI.OnClose();
                        IcCommonUIManager.Instance.ShowWindow("opActivity");
                        return;
                    }
                    else
                    {
                        // Slots and effects are destroyed before switching screens. Jiang type
                        // values below 2 go to the hero screen, and any other value goes to the
                        // item screen.
                        CloseEffectPanel();
                        if ((int)m_nowJiangType < 2)
                        {
                            m_pLotteryUI.ShowJiangUI();
                        }
                        else
                        {
                            m_pLotteryUI.ShowItemUI();
                        }
                    }
                }
                break;
            case ESysBtn.ESys_Again:
                {
                    // Again repeats the draw of the same type through IcLotteryUI. In recruit mode
                    // only the hero-activity case sends a request; from any other source the click
                    // does nothing.
                    if (m_bIsZhaoHuan == true)
                    {
                        if ((int)m_nowJiangType < 2)
                        {
                            m_pLotteryUI.CheckRandJiang(m_nowJiangType);
                        }
                        else
                        {
                            m_pLotteryUI.CheckRandItem(m_nowItemType);
                        }
                    }
                    else
                    {
                        if (IcCommonUIManager.Instance.gotoTarget == EMaterialDefault.EMD_HeroHuoYue)
                        {
                            // 由英雄活动打开
                            IcOpActivityHeroHuoYue.SendHeroZhaoHuan(null);
                        }
                    }
                }
                break;
        }
    }
    /// <summary>
    /// Hides both result layouts and the hero caption and restores the buttons. It does not destroy
    /// spawned slots; ClearResult does that.
    /// </summary>
    private void Clear()
    {
        m_AwardOne.SetActive(false);
        m_AwardTen.SetActive(false);
        m_modeInfo.text = string.Empty;

        SetBackButton(true);
    }
    /// <summary>
    /// 处理将领抽奖
    /// </summary>
    public void ReadRandJiang(IcLotteryUI pLotteryUI, CG_CmdPacket pPacket)
    {
        m_pLotteryUI = pLotteryUI;

        // The packet starts with an error byte. A nonzero value shows the message and returns
        // before any state is touched, so the previous result stays on screen.
        sbyte ErrorID = pPacket.ReadSByte();
        if (ErrorID != 0)
        {			
			Language.ShowToClientMsg((EToClientMsg)ErrorID);
            return;
        }
        ClearNowType();
        // The next byte is the draw type, and it decides how many results follow.
        m_nowJiangType = (eRandJiangType)pPacket.ReadSByte();

        int Num = 1;
        // Only ERandJiangType_Ten reads ten results; any other type value reads exactly one.
        if (m_nowJiangType == eRandJiangType.ERandJiangType_Ten)
        {
            Num = 10;
        }

        ClearResult();
        for (int i = 0; i < Num; i++)
        {
            ReadRandJiangResult(pPacket);
        }
        // ShowEffect must run after the whole list is filled, because it chooses the layout from
        // m_pResultList.Count.
        ShowEffect();
        SetAgainUI();
    }
    private void ClearResult()
    {
        // Destroys the ten-draw effect instance and every spawned slot under m_objectLists, then
        // empties the hero result list.
        if (m_effect != null)
        {
            CUtil.Destroy(m_effect);
            m_effect = null;
        }
        CUtil.DeleteAllChildren(m_objectLists);
        m_pResultList.Clear();
    }

    /// <summary>
    /// Reads one signed short. A positive value is a hero template id; zero or a negative value is
    /// an item id given as its negation, so -305 looks up item 305.
    /// </summary>
    private void ReadRandJiangResult(CG_CmdPacket pPacket)
    {
        stRandJiangResult pResult = new stRandJiangResult();
        short iTypeId = pPacket.ReadShort();
        if (iTypeId > 0)
        {
            // Ids 1001 to 1003 are shifted by 210 before the lookup, so 1002 becomes 1212.
            if (iTypeId >= 1001 && iTypeId <= 1003)
            {
                // 后端武将的typeId....
                iTypeId += 210;
            }
            pResult.m_pObject = CGameWorld.GetRoleManager().FindCreatureTP(iTypeId);
            pResult.m_iNum = 1;
        }
        else
        {
            pResult.m_pObject = CGameWorld.GetItemManager().Search(-iTypeId);
            // The item count is not in the packet; it comes from the role manager for that item
            // id.
            pResult.m_iNum = CGameWorld.GetRoleManager().GetZhaoMuRetItemNum(-iTypeId);
        }
        m_pResultList.Add(pResult);
    }
    /// <summary>
    /// 直接请求显示抽中的将领
    /// </summary>
    public void ShowAwardJiang(IcLotteryUI pLotteryUI, short iTypeId, short iCount = 0)
    {
        Clear();
        m_pLotteryUI = pLotteryUI;
        ClearResult();
        ClearNowType();
        // Marking the draw as a single hero draw makes Back return to the hero screen and
        // ShowEffect pick the single layout.
        m_nowJiangType = eRandJiangType.ERandJiangType_One;
        stRandJiangResult pResult = new stRandJiangResult();
        if (iTypeId > 0)
        {
            if (iTypeId >= 1001 && iTypeId <= 1003)
            {
                // 后端武将的typeId....
                iTypeId += 210;
            }
            pResult.m_pObject = CGameWorld.GetRoleManager().FindCreatureTP(iTypeId);
            pResult.m_iNum = 1;
        }
        else
        {
            pResult.m_pObject = CGameWorld.GetItemManager().Search(-iTypeId);
            if (iCount < 1)
            {
                pResult.m_iNum = CGameWorld.GetRoleManager().GetZhaoMuRetItemNum(-iTypeId);
            }
            else
            {
                pResult.m_iNum = iCount;
            }
        }
        m_pResultList.Add(pResult);
        ShowEffect();
    }

    private void ClearNowType()
    {
        m_nowJiangType = eRandJiangType.ERandJiangType_Max;
        m_nowItemType = eRandItemType.ERandItemType_Max;
    }

    /// <summary>
    /// Sets the Again button caption and the required amount for the current draw type. The amounts
    /// are fixed literals here: 1500 for ten, 160 for one and 500 for the hero-activity recruit.
    /// </summary>
    public void SetAgainUI(bool bIsZhaoHuan = true)
    {
        m_bIsZhaoHuan = bIsZhaoHuan;
        if (m_bIsZhaoHuan == true)
        {
            if ((int)m_nowJiangType < 2)
            {
                if (m_nowJiangType == eRandJiangType.ERandJiangType_Ten)
                {
                    m_buttonLable.text = Language.Get("TextRandTen");
                    m_againNeed.text = string.Format(Language.Get("FormatNeed"), 1500);
                }
                else
                {
                    m_buttonLable.text = Language.Get("TextRandOne");
                    m_againNeed.text = string.Format(Language.Get("FormatNeed"), 160);
                }
            }
            else
            {
                // Reached when the jiang type is 2 or more, as after ClearNowType for an item
                // draw. If the item type is also unset, only an error is logged and the labels
                // keep their old text.
                if ((int)m_nowItemType < 2)
                {
                    if (m_nowItemType == eRandItemType.ERandItemType_Ten)
                    {
                        m_buttonLable.text = Language.Get("TextRandTen");
                        m_againNeed.text = string.Format(Language.Get("FormatNeed"), 1500);
                    }
                    else
                    {
                        m_buttonLable.text = Language.Get("TextRandOne");
                        m_againNeed.text = string.Format(Language.Get("FormatNeed"), 160);
                    }
                }
                else
                {
                    IcLog.LogError("RandJiang Set AgainUI is error !");
                }
            }
        }
        else
        {
            // In recruit mode the labels change only for the hero-activity source; otherwise they
            // keep whatever they showed before.
            if (IcCommonUIManager.Instance.gotoTarget == EMaterialDefault.EMD_HeroHuoYue)
            {
                // 由英雄活动打开
                m_buttonLable.text = Language.Get("TextZhaoHuanAgain");
                m_againNeed.text = string.Format(Language.Get("FormatNeed"), 500);
            }
        }
    }

    /// <summary>
    /// Exactly one result uses the single layout and the model view. Every other count uses the ten
    /// layout, whose coroutine reads indices 0 to 9, so the list must then hold ten entries.
    /// </summary>
    private void ShowEffect()
    {
        Clear();
        ShowGetJiangEffect();
        IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("choujiang"), 1, false);
        if (m_pResultList.Count == 1)
        {
            m_AwardOne.SetActive(true);
            StartCoroutine(SetAwardEffectOneJiang());
        }
        else
        {
            m_AwardTen.SetActive(true);
            ShowAwardEffectObj();
            StartCoroutine(SetAwardEffectJiang(m_effect));
        }
    }
    /// <summary>
    /// The prefab is loaded once and cached. Each call adds a new instance under m_AwardTen and
    /// overwrites m_effect, and ClearResult destroys only the latest one.
    /// </summary>
    private void ShowAwardEffectObj()
    {
        if (null == m_EffectObj)
        {
            m_EffectObj = Resources.Load("ui/effect/award_effect") as GameObject;
        }
        m_effect = CUtil.AddChild(m_AwardTen, m_EffectObj);
        m_effect.transform.localPosition = new Vector3(0, 40, -100);
    }

    /// <summary>
    /// Switches from the single-hero view to the ten layout and shows the converted result as one
    /// slot; index -1 places it in the centre.
    /// </summary>
    private void SetAwardChangeJiang(stRandJiangResult pResult)
    {
        if (pResult == null)
        {
            return;
        }
        m_AwardOne.SetActive(false);
        m_AwardTen.SetActive(true);
        m_changeObj.SetActive(true);
        ShowAwardEffectObj();

        GameObject pObject = NGUITools.AddChild(m_objectLists, m_templateSlot);
        MoveObject(-1, pObject, pResult.m_pObject, pResult.m_iNum);
    }
    private void CloseEffectPanel()
    {
        // The new-guide manager is checked after cleanup so a pending tutorial step can continue
        // once the result panel is gone.
        ClearResult();
        // 检查是否需要进行新手引导
        if (IcNewGuideManagerUI.Instance != null)
        {
            IcNewGuideManagerUI.Instance.HandleGuild();
        }
    }
    /// <summary>
    /// Fills the slot from either an item (icon, count, quality name) or a role info (name only;
    /// the count is ignored), then animates it in. A null slot object or null content does nothing.
    /// </summary>
    private void MoveObject(int iIndex, GameObject pObject, System.Object pObj, int iNum)
    {
        if (null == pObject || pObj == null)
        {
            return;
        }

        IcSlot pSlot = pObject.GetComponent<IcSlot>();
        if (pSlot != null)
        {
            if (pObj is CIsItem)
            {
                CIsItem pItem = pObj as CIsItem;
                pSlot.ServedObj = pItem;
                pSlot.Num = iNum;
                pSlot.Name = pItem.QualityName;
            }
            else if (pObj is IcRoleInfo)
            {
                IcRoleInfo pInfo = pObj as IcRoleInfo;
                pSlot.ServedObj = pInfo;
                pSlot.Name = pInfo.GetName();
            }

            IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("tubiaoshow"), 1, false);
            // Index -1 centres the slot at (0, -150). Otherwise slots form rows of five, 150
            // apart, starting at x=-300 and y=-70; index 7 gives x = -300 + 2*150 = 0 and y = -70
            // - 1*150 = -220.
            if (iIndex < 0)
            {
                TweenPosition.Begin(pObject, 0.2f, new Vector3(0, -150, 0));
            }
            else
            {
                TweenPosition.Begin(pObject, 0.2f, new Vector3(-300 + iIndex % 5 * 150, -70 - iIndex / 5 * 150, 0));
            }
            // The slot spins 270 degrees and grows from 0.01 scale over the same 0.2 seconds as
            // the move, so it lands at full size.
            iTween.RotateBy(pObject, iTween.Hash("amount", new Vector3(0.0f, 0.0f, 270.0f), "islocal", true, "time", 0.2f, "easetype", iTween.EaseType.linear));
            iTween.ScaleFrom(pObject, iTween.Hash("scale", new Vector3(0.01f, 0.01f, 1.0f), "time", 0.2f, "easetype", iTween.EaseType.linear));
        }
        else
        {
            IcLog.LogError("Lottery IcSlot component can not be found in the template.");
        }
    }
    /// <summary>
    /// A turn to 90 degrees on Y puts the slot edge-on, and a turn back to 0 shows it again.
    /// SetAwardEffectJiang swaps the slot content between the two turns to make a flip.
    /// </summary>
    private void RotateObject(GameObject pObject, float iTime, bool bBegin)
    {
        if (null == pObject)
        {
            return;
        }
        if (bBegin == true)
        {
            iTween.RotateTo(pObject, iTween.Hash("rotation", new Vector3(0.0f, 90.0f, 0.0f), "islocal", true, "time", iTime));
        }
        else
        {
            iTween.RotateTo(pObject, iTween.Hash("rotation", new Vector3(0.0f, 0.0f, 0.0f), "islocal", true, "time", iTime));
        }
    }
    private void ShowGetJiangEffect()
    {
        if (null != m_getJiangEffect)
        {
            // Turning the object off and on restarts its effect even if it is already active.
            m_getJiangEffect.SetActive(false);
            m_getJiangEffect.SetActive(true);
        }
    }
    /// <summary>
    /// An item result means a hero delivered as an item. The hero model is shown for two seconds,
    /// and then the result is replaced by item 20100 with a count from GetNeedDebrisNumByStar(-1)
    /// and redrawn as a slot.
    /// </summary>
    private IEnumerator SetAwardEffectOneJiang()
    {
        stRandJiangResult pResult = m_pResultList[0];
        System.Object pObj = pResult.m_pObject;
        if (pObj is CIsItem)
        {
            CIsItem pItem = pObj as CIsItem;
            IcRoleInfo pCre = CGameWorld.GetRoleManager().GetZhaoMuJiangByItemId(pItem.m_iItemID);
            if (pCre != null)
            {
                IcRole pRole = CGameWorld.MainRole().FindServantByTypeId(pCre.GetTypeId());
                if (pRole != null)
                {
                    //志同道合的玩家是同一个对象，而将一个玩家的对象拿过来作为武将会出问题的。如果武将存在重新创建个新的才能用。
                    pRole = CGameWorld.GetRoleManager().CreateRole(pCre.GetTypeId(), 0L, false, true, false);
                    if (m_modeView != null && pRole != null)
                    {
                        pRole.DestroyShow();
                        pRole.CreateShow(false);             
                        m_modeView.role = pRole;
                        m_modeView.RefreshView();
                        // The rank attribute is shown plus one, so a stored rank of 0 displays as
                        // 1.
                        m_modeInfo.text = string.Format(Language.Get("FormatRandHero"), pCre.GetAttr((int)RoleAttributeFix.RLA_RANK) + 1, pCre.QualityName);
                        pRole = null;
                    }
                }
            }
            // The model stays on screen for two seconds before the slot replaces it.
            yield return new WaitForSeconds(2);
            pResult.m_pObject = CGameWorld.GetItemManager().Search(20100);
            pResult.m_iNum = pCre.GetNeedDebrisNumByStar(-1);
            SetAwardChangeJiang(pResult);
        }
        else if (pObj is IcRoleInfo)
        {
            IcRoleInfo pInfo = pObj as IcRoleInfo;
            // A plain hero result creates a role only to show its model; no conversion follows.
            IcRole pRole = CGameWorld.GetRoleManager().CreateRole(pInfo.GetTypeId());
            if (m_modeView != null && pRole != null)
            {
                pRole.DestroyShow();
                pRole.CreateShow(false);
                m_modeView.role = pRole;
                m_modeView.RefreshView();
                m_modeInfo.text = string.Format(Language.Get("FormatRandHero"), pRole.GetAttr((int)RoleAttributeFix.RLA_RANK) + 1, pRole.QualityName);
            }
        }
    }
    /// <summary>
    /// Spawns ten slots 0.2 seconds apart. Item results are first replaced in the list by their
    /// hero info with a count of 1 and recorded in haveServant. After the last slot, those recorded
    /// slots flip to show item 20100 with the hero's fragment count.
    /// </summary>
    private IEnumerator SetAwardEffectJiang(GameObject parent)
    {
        CIsItem pItem = null;
        Dictionary<GameObject, IcRoleInfo> haveServant = new Dictionary<GameObject, IcRoleInfo>();
        for (int i = 0; i < 10; i++)
        {
            GameObject itemObj = NGUITools.AddChild(m_objectLists, m_templateSlot);
            if (m_pResultList[i].m_pObject is CIsItem)
            {
                pItem = m_pResultList[i].m_pObject as CIsItem;
                IcRoleInfo pCre = CGameWorld.GetRoleManager().GetZhaoMuJiangByItemId(pItem.m_iItemID);
                m_pResultList[i].m_pObject = pCre;
                m_pResultList[i].m_iNum = 1;
                // Keys are freshly created slot objects, so Add never meets a duplicate key.
                haveServant.Add(itemObj, pCre);
            }
            MoveObject(i, itemObj, m_pResultList[i].m_pObject, m_pResultList[i].m_iNum);
            yield return new WaitForSeconds(0.2f);
        }
        yield return new WaitForSeconds(0.2f);
        m_changeObj.SetActive(true);
        float iRotateTime = 0.3f;
        IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("tubiaoshow"), 1, false);
        // All recorded slots begin the first half of the flip together, and one wait of
        // iRotateTime covers them all.
        foreach (KeyValuePair<GameObject, IcRoleInfo> pPair in haveServant)
        {
            RotateObject(pPair.Key, iRotateTime, true);
        }
        yield return new WaitForSeconds(iRotateTime);
        // Item 20100 is looked up once and shared by every converted slot.
        pItem = CGameWorld.GetItemManager().Search(20100);
        foreach (KeyValuePair<GameObject, IcRoleInfo> pPair in haveServant)
        {
            IcSlot pSlot = pPair.Key.GetComponent<IcSlot>();
            if (null == pSlot)
            {
                continue;
            }
            pSlot.ServedObj = pItem;
            pSlot.Num = pPair.Value.GetNeedDebrisNumByStar(-1);
            pSlot.Name = pItem.QualityName;
            RotateObject(pPair.Key, iRotateTime, false);
        }
    }
    /// <summary>
    /// 处理道具抽奖
    /// </summary>
    public void ReadRandItem(IcLotteryUI pLotteryUI, CG_CmdPacket pPacket)
    {
        Clear();

        m_pLotteryUI = pLotteryUI;

        sbyte ErrorID = pPacket.ReadSByte();
        if (ErrorID != 0)
        {
			Language.ShowToClientMsg((EToClientMsg)ErrorID);
            return;
        }
        ClearNowType();
        m_nowItemType = (eRandItemType)pPacket.ReadSByte();

        int Num = 1;
        if (m_nowItemType == eRandItemType.ERandItemType_Ten)
        {
            Num = 10;
        }
        m_randItemList.Clear();
        for (int i = 0; i < Num; i++)
        {
            stItemInfo pItemInfo = new stItemInfo();
            pItemInfo.m_iItemId = pPacket.ReadShort();
            pItemInfo.m_iItemNum = 1;
            m_randItemList.Add(pItemInfo);
        }
        ShowItemEffect();
        SetAgainUI();
    }

    /// <summary>
    /// Items always use the ten layout and its effect, even for a single item. m_changeObj is
    /// hidden because no conversion step follows.
    /// </summary>
    private void ShowItemEffect()
    {
        ClearResult();
        ShowGetJiangEffect();
        IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("choujiang"), 1, false);
        ShowAwardEffectObj();
        m_AwardTen.SetActive(true);
        m_changeObj.SetActive(false);
        StartCoroutine(SetAwardEffectItem());
    }

    private IEnumerator SetAwardEffectItem()
    {
        CIsItem pItem = null;
        // Ids that find no item are skipped without a slot, but the grid index still uses i, so
        // skipped entries leave gaps.
        for (int i = 0; i < m_randItemList.Count; i++)
        {
            stItemInfo pInfo = m_randItemList[i];
            pItem = CGameWorld.GetItemManager().Search(pInfo.m_iItemId);
            if (pItem == null)
            {
                continue;
            }
            GameObject itemObj = NGUITools.AddChild(m_objectLists, m_templateSlot);
            if (null == itemObj)
            {
                continue;
            }
            IcSlot pSlot = itemObj.GetComponent<IcSlot>();
            pSlot.ServedObj = pItem;
            pSlot.Name = pItem.QualityName;
            pSlot.Num = pInfo.m_iItemNum;
            // Result slots are shown disabled, which stops them from acting as normal item slots.
            pSlot.IsEnable = false;
            // A list of one item is centred with index -1; longer lists use the five-per-row grid.
            if (m_randItemList.Count < 2)
            {
                MoveItemObject(-1, itemObj);
            }
            else
            {
                MoveItemObject(i, itemObj);
            }
            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// Uses the same placement and spin-in animation as MoveObject but without filling the slot,
    /// since SetAwardEffectItem has already done that.
    /// </summary>
    private void MoveItemObject(int iIndex, GameObject pObject)
    {
        if (null == pObject)
        {
            return;
        }

        IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("tubiaoshow"), 1, false);
        if (iIndex < 0)
        {
            TweenPosition.Begin(pObject, 0.2f, new Vector3(0, -150, 0));
        }
        else
        {
            TweenPosition.Begin(pObject, 0.2f, new Vector3(-300 + iIndex % 5 * 150, -70 - iIndex / 5 * 150, 0));
        }
        iTween.RotateBy(pObject, iTween.Hash("amount", new Vector3(0.0f, 0.0f, 270.0f), "islocal", true, "time", 0.2f, "easetype", iTween.EaseType.linear));
        iTween.ScaleFrom(pObject, iTween.Hash("scale", new Vector3(0.01f, 0.01f, 1.0f), "time", 0.2f, "easetype", iTween.EaseType.linear));
    }

    /// <summary>
    /// Neither draw type is set after ClearNowType and SetAgainUI is not called, so the button
    /// captions keep their previous text.
    /// </summary>
    public void ShowAwardItem(IcLotteryUI pLotteryUI, short iTypeId, short iCount = 1)
    {
        Clear();
        m_pLotteryUI = pLotteryUI;
        ClearNowType();
        m_randItemList.Clear();
        stItemInfo pItemInfo = new stItemInfo();
        pItemInfo.m_iItemId = iTypeId;
        pItemInfo.m_iItemNum = iCount;
        m_randItemList.Add(pItemInfo);
        ShowItemEffect();
    }

    /// <summary>
    /// 设置返回按钮的状态
    /// </summary>
    /// <param name="bInit">true则在初始位置，false则在左边</param>
    public void SetBackButton(bool bInit = true)
    {
        // The share object and the Again button are shown or hidden together. The Back button sits
        // at x=145 beside them, or moves to x=0 when they are hidden.
        m_sharObj.SetActive(bInit);
        m_SysBtns[(int)ESysBtn.ESys_Again].SetActive(bInit);
        if (bInit == false)
        {
            m_SysBtns[(int)ESysBtn.ESys_Back].transform.localPosition = new Vector3(0, -398, 0);
        }
        else
        {
            m_SysBtns[(int)ESysBtn.ESys_Back].transform.localPosition = new Vector3(145, -398, 0);
        }
    }
}
