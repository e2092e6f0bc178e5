/*
 * Drives the formation preparing panel. It shows the player's three fight slots and three help
 * slots, plus a paged list of servants that are in neither, and lets the player put a picked
 * servant into a slot or take one off. A pick arrives through the manager's OnRoleSelected
 * callback and is kept in m_selectRole. A later click on a slot button or help position then
 * commits it through TriggerSureButton, or, with nothing picked, removes that slot's occupant.
 * Each accepted request starts a servant wait, and UpdateAllServant, run on enable, rebuilds every
 * view from the main role and closes that wait.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class IcPreparingUI : MonoBehaviour
{
    private const int FIGHT_SERVANT_INDEX = 0;
    private const int HELP_SERVANT_INDEX = 1;
    private const int SERVANT_SECOND = 1;
    private const int SERVANT_THRID = 2;
    /// <summary>
    /// Kind of slot the current action targets: 0 for a fight slot, 1 for a help slot, -1 before
    /// any slot is clicked.
    /// </summary>
    private int m_selectFightOrHelpIndex = -1;

    // 战斗武将
    [SerializeField]
    private GameObject[] m_servantSlotParent = new GameObject[3];
    [SerializeField]
    private GameObject m_servantSlot;
    [SerializeField]
    private GameObject[] m_servantInfo = new GameObject[3];
    [SerializeField]
    private GameObject[] m_servantAddObj = new GameObject[3];
    [SerializeField]
    private GameObject[] m_servantButton = new GameObject[3];
    [SerializeField]
    private UILabel[] m_servantName = new UILabel[3];
    [SerializeField]
    private UILabel[] m_servantFight = new UILabel[3];
    [SerializeField]
    private UILabel m_allFight;
    /// <summary>
    /// Fight slot chosen by a slot button, set only to 1 or 2 here, or -1 while a help slot is the
    /// target.
    /// </summary>
    private int m_selectIndex = -1;

    // 助武
    [SerializeField]
    private GameObject[] m_allJiangs = new GameObject[3];
    /// <summary>
    /// Help slot index taken from OnClickPos, or -1 while a fight slot is the target.
    /// </summary>
    private int m_helpindex = -1;

    // 选择武将部分
    [SerializeField]
    private GameObject m_selServantParent;
    [SerializeField]
    private GameObject m_selServantChild;
    [SerializeField]
    private GameObject m_selEmptyServantChild;
    [SerializeField]
    private UILabel m_selServantTip;
    [SerializeField]
    private UISprite m_selServantFlag;
    [SerializeField]
    private GameObject m_sureButton;
    private bool m_isSelected;
    /// <summary>
    /// Replaced as a whole by GetAllServant on each list build rather than filled in place.
    /// </summary>
    private Dictionary<long, IcRole> m_allServant = new Dictionary<long, IcRole>();
    /// <summary>
    /// Servants offered for selection: those in no fight slot whose data id matches no help slot.
    /// </summary>
    private Dictionary<long, IcRole> m_traceServant = new Dictionary<long, IcRole>();
    /// <summary>
    /// Servant picked from a list and waiting to be placed; cleared on each full refresh and when
    /// the same type is picked again.
    /// </summary>
    private IcRole m_selectRole;

    // 指向效果
    [SerializeField]
    private UISprite m_selectServantEffect;

    // 可替换效果
    private const int REPLACE_FIGHT_01 = 0;
    private const int REPLACE_FIGHT_02 = 1;
    private const int REPLACE_JIBAN_01 = 2;
    private const int REPLACE_JIBAN_02 = 3;
    private const int REPLACE_JIBAN_03 = 4;
    /// <summary>
    /// Markers 0 and 1 belong to the fight positions and 2 to 4 to the help positions;
    /// SetCanReplaceArea ties help marker i to help count i-1 and fight slot i-2.
    /// </summary>
    private const int MAX_REPLACE_NUM = 5;
    [SerializeField]
    private UISprite[] m_replaceEffects = new UISprite[MAX_REPLACE_NUM];

    // 待上阵武将
    [SerializeField]
    private GameObject m_previousButton;
    [SerializeField]
    private GameObject m_nextButton;
    [SerializeField]
    private IcPreparingServantUi[] m_freeServantUIs = new IcPreparingServantUi[6];
    /// <summary>
    /// Zero-based page of m_freeServant shown in the six entries, reset to 0 whenever that list is
    /// rebuilt.
    /// </summary>
    private int m_currentPage;
    [SerializeField]
    private UILabel m_pageLab;
    private List<IcRole> m_freeServant = new List<IcRole>();

    private void Start()
    {
        // init
        InitBaseInfo();
        InitServant();
        InitSelServantButton();
        // Handlers are assigned rather than added, so this panel replaces any previous OnPos and
        // OnRoleSelected receiver on the manager.
        IcCommonUIManager.Instance.OnPos = OnClickPos;
        IcCommonUIManager.Instance.OnRoleSelected = OnSelectServant;
        InitFreeServantButtons();
    }

    private void OnEnable()
    {
        // Unity calls OnEnable before Start, so on first show the views are filled before the
        // click handlers are registered.
        UpdateAllServant();
    }

    private string AllFight
    {
        set
        {
            if (m_allFight != null)
            {
                m_allFight.text = value;
            }
        }
    }

    private void InitBaseInfo()
    {
        AllFight = CGameWorld.MainRole().GetAllZhanLi().ToString();
    }

    private void InitServant()
    {
        // Only the second and third slot buttons get handlers; fight slot 0 has no button action
        // here.
        UIEventListener.Get(m_servantButton[SERVANT_SECOND], -1).onClick = TriggerServantSecond;
        UIEventListener.Get(m_servantButton[SERVANT_THRID], -1).onClick = TriggerServantThrid;
    }

    public void UpdateAllServant()
    {
        InitAllServant();
        UpdateServant();
        UpdateHelpServant();

        InitFreeServant();
        InitBaseInfo();

        // Runs after the views are rebuilt from the current main role, ending a wait started by
        // BeginWait.
        CloseWait();
    }

    private void InitAllServant()
    {
        m_selectRole = null;

        if (m_selectServantEffect != null)
        {
            // The pointer is moved out to x 1200 rather than disabled, while every replace marker
            // is hidden.
            m_selectServantEffect.cachedTransform.localPosition = new Vector3(1200f, 0, 0);
        }

        for (int i = 0; i < MAX_REPLACE_NUM; ++i)
        {
            if (m_replaceEffects[i] != null)
            {
                m_replaceEffects[i].enabled = false;
            }
        }
    }

    private void UpdateServant()
    {
        // FIGHT_SERVANT_INDEX + 3 gives three passes, one per fight slot 0 to 2; an empty slot
        // shows its add object instead of the info block.
        for (int i = 0; i < FIGHT_SERVANT_INDEX + 3; i++)
        {
            IcRole role = CGameWorld.MainRole().GetZhenServant(i);
            if (role != null)
            {
                UpdateServantInfo(role, i);
            }
            else
            {
                m_servantInfo[i].SetActive(false);
                m_servantAddObj[i].SetActive(true);
            }
        }
    }

    private void UpdateServantInfo(IcRole role, int index)
    {
        m_servantInfo[index].SetActive(true);
        m_servantAddObj[index].SetActive(false);

        if (m_servantSlotParent[index] != null && m_servantSlot != null)
        {
            // The container is cleared before adding, so each refresh replaces the previous slot
            // icon instead of stacking another.
            CUtil.DeleteAllChildren(m_servantSlotParent[index]);
            GameObject go = CUtil.AddChild(m_servantSlotParent[index], m_servantSlot);
            go.transform.localPosition = new Vector3(0f, 0f, -1f);
            IcServantSlot servantSlot = go.GetComponent<IcServantSlot>();
            if (servantSlot != null)
            {
                servantSlot.InitData(role);
            }
        }
        m_servantName[index].text = role.QualityName;
        // Shows the localized combat label, a full-width colon and the role's combat value.
        m_servantFight[index].text = string.Format("{0}：{1}", Language.Get("ZhanLi"), role.GetZhanLi());
    }

    private void TriggerServantSecond(GameObject go)
    {
        m_selectFightOrHelpIndex = FIGHT_SERVANT_INDEX;
        m_selectIndex = 1;
        // The help index is reset so the duplicate check in TriggerSureButton sees only fight slot
        // 1 as the target.
        m_helpindex = -1;
        SetJiangInfo();

        // 服务器返回的布阵包有延迟, 触发引导
        if (IcNewGuideManagerUI.Instance != null)
        {
            IcNewGuideManagerUI.Instance.HandleGuild();
        }
    }

    private void TriggerServantThrid(GameObject go)
    {
        m_selectFightOrHelpIndex = FIGHT_SERVANT_INDEX;
        m_selectIndex = 2;
        m_helpindex = -1;
        SetJiangInfo();
    }

    /// <summary>
    /// Shared step after any slot click. With no servant picked, it takes the slot's occupant off,
    /// or asks the player to pick one if the slot is empty. With a servant picked, it tries to
    /// place it. For example, clicking the third button with nothing picked while fight slot 2 is
    /// filled sends a remove request for slot 2.
    /// </summary>
    private void SetJiangInfo()
    {
        CBaseCreature creature;
        if (m_selectFightOrHelpIndex == FIGHT_SERVANT_INDEX)
        {
            creature = CGameWorld.MainRole().GetZhenServant(m_selectIndex);
        }
        else
        {
            // m_helpindex comes from OnClickPos and indexes the help array directly.
            creature = CGameWorld.MainRole().m_pHelpServant[m_helpindex];
        }

        if (m_selectRole == null)
        {
            if (creature != null)
            {
                SetServantOff(null);
            }
            else
            {
                IcMessageQueue.PushMessage(Language.Get("TextClickRightHero"));
            }
        }

        else
        {
            TriggerSureButton(null);
        }

        // The guide highlight is closed after every slot click, whichever branch ran.
        if (IcCommonUIManager.Instance.PreparingPanelManager != null)
        {
            IcCommonUIManager.Instance.PreparingPanelManager.CloseGuideEffect();
        }
    }

    private void OnClickPos(int x, int y)
    {
        m_selectFightOrHelpIndex = HELP_SERVANT_INDEX;
        // Only the y coordinate is used, as the help slot index.
        m_helpindex = y;
        m_selectIndex = -1;
        SetJiangInfo();
    }

    private void UpdateHelpServant()
    {
        for (int i = 0; i < 3; i++)
        {
            if (m_allJiangs[i] != null && m_allJiangs[i].GetComponent<IcPreparingHelpServantUI>() != null)
            {
                // Each of the three help slots, empty or not, is pushed to its widget.
                m_allJiangs[i].GetComponent<IcPreparingHelpServantUI>().UpdateHelpServantData(CGameWorld.MainRole().m_pHelpServant[i]);
            }
        }
    }

    private void BeginWait()
    {
        // Starts a servant-type wait whose callback EndWait has no body, so the wait ends through
        // CloseWait in UpdateAllServant.
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeServant, EndWait);
    }

    public void CloseWait()
    {
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeServant);
    }

    public void EndWait()
    {
    }

    private string SelServantTip
    {
        set
        {
            if (m_selServantTip != null)
            {
                m_selServantTip.text = value;
            }
        }
    }

    private string SelServantFlag
    {
        set
        {
            if (m_selServantFlag != null)
            {
                m_selServantFlag.spriteName = value;
            }
        }
    }

    /// <summary>
    /// Rebuilds the selection list. One empty entry comes first and is wired to SetServantOff, to
    /// take the current occupant off. Then one entry follows per free servant in dictionary order,
    /// and the grid is repositioned.
    /// </summary>
    private void InitServantList()
    {
        if (m_selServantParent == null || m_selServantChild == null)
        {
            return;
        }

        m_selectRole = null;

        CUtil.DeleteAllChildren(m_selServantParent);
        m_traceServant.Clear();

        m_allServant = CGameWorld.MainRole().GetAllServant();
        foreach (var item in m_allServant)
        {
            if (!CGameWorld.MainRole().IsZhenServant(item.Value) && !IsHasHelpServant(item.Value.m_iDataId))                    // 去除助战将领
            {
                m_traceServant.Add(item.Key, item.Value);
            }
        }

        GameObject go = CUtil.AddChild(m_selServantParent, m_selEmptyServantChild);
        UpdateEmptyServant(go);
        UIEventListener.Get(go, -1).onClick = SetServantOff;

        foreach (var item in m_traceServant)
        {
            go = CUtil.AddChild(m_selServantParent, m_selServantChild);
            IcPreparingServantUi ui = go.GetComponent<IcPreparingServantUi>();
            if (ui != null)
            {
                ui.UpdatServantInfo(item.Value, m_selectFightOrHelpIndex, m_helpindex);
            }
        }

        UIGrid grid = m_selServantParent.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }

        SelServantTip = string.Format(Language.Get("FormatFightHero"), m_traceServant.Count);
        // Only index 1 picks the second-slot flag; every other value, including -1 for help slots,
        // shows the third-slot flag.
        SelServantFlag = m_selectIndex == 1 ? "menu_property_icon_second" : "menu_property_icon_thrild";
    }

    /// <summary>
    /// Matches by data id across the three help slots, skipping empty ones, and returns false when
    /// none match.
    /// </summary>
    private bool IsHasHelpServant(int dataId)
    {
        IcPlayer player = CGameWorld.MainRole();
        for (int i = 0; i < 3; ++i)
        {
            if (player.m_pHelpServant[i] != null && player.m_pHelpServant[i].m_iDataId == dataId)
            {
                return true;
            }
        }

        return false;
    }

    private void InitSelServantButton()
    {
        if (m_sureButton != null)
        {
            UIEventListener.Get(m_sureButton, -1).onClick = TriggerSureButton;
        }
    }

    private void TriggerSureButton(GameObject go)
    {
        if (m_selectRole != null)
        {
            // Rejects a servant the main role reports as already placed, checked against the
            // target fight and help indexes.
            if (CGameWorld.MainRole().IsHasExistServant(m_selectRole, m_selectIndex, m_helpindex))
            {
                IcMessageQueue.PushMessage(Language.Get("NoHasSameServant"));
                return;
            }

            // Each request method returns false to abort; only an accepted request starts the
            // wait.
            if (m_selectFightOrHelpIndex == FIGHT_SERVANT_INDEX)
            {
                if (!CGameWorld.MainRole().AddZhenServant(m_selectRole, m_selectIndex))
                {
                    return;
                }
            }
            else
            {
                // The help index is narrowed to sbyte for the help request.
                if (!CGameWorld.MainRole().GiveServantJiang(m_selectRole.m_iDataId, (sbyte)m_helpindex, true))
                {
                    return;
                }
            }
            BeginWait();
        }
        else
        {
            IcMessageQueue.PushMessage(Language.Get("TextClickHero"));
            return;
        }
    }

    private void OnSelectServant(GameObject go, IcRole servant)
    {
        // Picking a servant with the same type id as the current pick toggles it off: the pointer
        // and replace markers are hidden and the pick is cleared.
        if (m_selectRole != null && m_selectRole.GetTypeId() == servant.GetTypeId())
        {
            m_selectServantEffect.enabled = false;
            ClearAreaEffect();
            m_selectRole = null;
            return;
        }

        m_selectRole = servant;

        m_isSelected = true;

        if (m_selectServantEffect != null)
        {
            //选中效果
            m_selectServantEffect.cachedTransform.parent = go.transform;
            // The pointer is re-parented under the clicked entry and centred on it, so it moves
            // with that entry; its enabled flag is switched off and then on.
            m_selectServantEffect.cachedTransform.localPosition = new Vector3(0, 0, 0);
            m_selectServantEffect.enabled = false;
            m_selectServantEffect.enabled = true;
        }

        SetCanReplaceArea();
    }

    private void SetCanReplaceArea()
    {
        // 两个战位
        if (m_replaceEffects[REPLACE_FIGHT_01] != null)
        {
            m_replaceEffects[REPLACE_FIGHT_01].enabled = true;
        }

        if (m_replaceEffects[REPLACE_FIGHT_02] != null)
        {
            m_replaceEffects[REPLACE_FIGHT_02].enabled = true;
        }

        /// 三个助战
        int maxHelpNum = CGameWorld.MainRole().GetMaxHelpIndex();
        for (int i = 2; i < MAX_REPLACE_NUM; ++i)
        {
            if (m_replaceEffects[i] != null)
            {
                if (maxHelpNum < (i - 1))
                {
                    m_replaceEffects[i].enabled = false;
                }
                else if (CGameWorld.MainRole().GetZhenServant(i - 2) == null)
                {
                    m_replaceEffects[i].enabled = false;
                }
                else
                {
                    m_replaceEffects[i].enabled = true;
                }
            }
        }
    }

    private void ClearAreaEffect()
    {
        if (m_replaceEffects[0] != null)
        {
            m_replaceEffects[0].enabled = false;
        }

        if (m_replaceEffects[1] != null)
        {
            m_replaceEffects[1].enabled = false;
        }

        for (int i = 2; i < MAX_REPLACE_NUM; ++i)
        {
            m_replaceEffects[i].enabled = false;
        }
    }

    /// <summary>
    /// Greys out the empty entry when there is nothing to take off: a target kind other than 0 or
    /// 1, an empty fight slot, an unset help index or an empty help slot.
    /// </summary>
    private void UpdateEmptyServant(GameObject go)
    {
        if (m_selectFightOrHelpIndex < 0 || m_selectFightOrHelpIndex > 1)
        {
            SetNotFight(go);
        }

        if (m_selectFightOrHelpIndex == FIGHT_SERVANT_INDEX)
        {
            IcRole role = CGameWorld.MainRole().GetZhenServant(m_selectIndex);
            if (role == null)
            {
                SetNotFight(go);
            }
        }
        else if (m_selectFightOrHelpIndex == HELP_SERVANT_INDEX)
        {
            if (m_helpindex != -1)
            {
                if (CGameWorld.MainRole().m_pHelpServant[m_helpindex] == null)
                {
                    SetNotFight(go);
                }
            }
            else
            {
                SetNotFight(go);
            }
        }
    }

    private void SetNotFight(GameObject go)
    {
        // The entry is tinted grey at 20 percent alpha, while its first label gets full-alpha grey
        // and the no-hero text.
        var col = new Color(0.5f, 0.5f, 0.5f, 0.2f);

        IcCommonUIManager.Instance.SetColor(go.transform, false, col);
        UILabel labName = go.GetComponentInChildren<UILabel>();
        if (labName != null)
        {
            labName.color = new Color(0.5f, 0.5f, 0.5f, 1f);
            labName.text = Language.Get("TextNoFightHero");
        }
    }

    private void SetServantOff(GameObject go)
    {
        if (m_selectFightOrHelpIndex == FIGHT_SERVANT_INDEX)
        {
            // Only fight slots 1 and 2 can be emptied here; slot 0 and out-of-range indexes return
            // without a request.
            if (m_selectIndex < FIGHT_SERVANT_INDEX + 1 || m_selectIndex >= 3)
            {
                return;
            }

            IcRole role = CGameWorld.MainRole().GetZhenServant(m_selectIndex);
            // A request goes out only for a filled slot, and the wait starts only if sending
            // returns true.
            if (role != null && CGameWorld.MainRole().SendRemoveZhenServant((sbyte)m_selectIndex))
            {
                BeginWait();
            }
        }
        else
        {
            // For a help slot, the take-off request is made whenever a help index is set, and the
            // wait starts only if it returns true.
            if (m_helpindex != -1 && CGameWorld.MainRole().GetServantJiang((sbyte)m_helpindex, true))
            {
                BeginWait();
            }
        }
    }


    private void InitFreeServantButtons()
    {
        if (m_previousButton != null)
        {
            UIEventListener.Get(m_previousButton, -1).onClick = OnTriggerPreviousButton;
        }

        if (m_nextButton != null)
        {
            UIEventListener.Get(m_nextButton, -1).onClick = OnTriggerNextButton;
        }
    }

    private void OnTriggerPreviousButton(GameObject go)
    {
        if (m_currentPage > 0)
        {
            -- m_currentPage;
            UpdateFreeServants();
        }
        else
        {
            IcMessageQueue.PushMessage(Language.Get("TextIsFirstPage"));
        }
    }

    private void OnTriggerNextButton(GameObject go)
    {
        // Moves on only while a later page has items: with 13 servants, page 1 advances since 12 <
        // 13, but page 2 stops since 18 is not below 13.
        if ((m_currentPage + 1) * 6 < m_freeServant.Count)
        {
            ++m_currentPage;
            UpdateFreeServants();
        }
        else
        {
            IcMessageQueue.PushMessage(Language.Get("TextIsEndPage"));
        }
    }

    /// <summary>
    /// Uses the same filter as the selection list, then sorts and goes back to the first page.
    /// </summary>
    private void InitFreeServant()
    {
        m_freeServant.Clear();

        m_allServant = CGameWorld.MainRole().GetAllServant();
        foreach (var item in m_allServant)
        {
            if (!CGameWorld.MainRole().IsZhenServant(item.Value) && !IsHasHelpServant(item.Value.m_iDataId))
            {
                m_freeServant.Add(item.Value);
            }
        }

        Sort();

        m_currentPage = 0;
        UpdateFreeServants();
    }

    /// <summary>
    /// Groups free servants into buckets keyed by attribute 43, orders each bucket by attribute 22
    /// descending, then rebuilds the list from bucket 4 down to bucket 0. Only keys 0 to 4 are read
    /// back.
    /// </summary>
    private void Sort()
    {
        var hashStart = new Dictionary<int, List<IcRole>>();
        for (int i = 0; i < m_freeServant.Count; ++i)
        {
            var star = m_freeServant[i].GetAttr((int)EFighterAttrValue.EFighterAttrValue_43);

            if (!hashStart.ContainsKey(star))
            {
                var lstRole = new List<IcRole>();
                lstRole.Add(m_freeServant[i]);
                hashStart.Add(star, lstRole);
            }
            else
            {
                var lstRole = hashStart[star];
                lstRole.Add(m_freeServant[i]);
            }
        }

        for (int i = 4; i >= 0; --i)
        {
            if (!hashStart.ContainsKey(i))
            {
                continue;
            }

            var lstRole = hashStart[i];
            // LINQ orderby is a stable sort, so servants with equal attribute 22 keep their
            // earlier order within a bucket.
            var newLst = from role in lstRole
                         orderby role.GetAttr((int)EFighterAttrValue.EFighterAttrValue_22) descending
                         select role;

            hashStart[i] = newLst.ToList();
        }

        m_freeServant.Clear();
        for (int i = 4; i >= 0; --i)
        {
            if (!hashStart.ContainsKey(i))
            {
                continue;
            }

            m_freeServant.AddRange(hashStart[i]);
        }
    }

    private string PageLab
    {
        set
        {
            if (m_pageLab != null)
            {
                m_pageLab.text = value;
            }
        }
    }

    private void UpdateFreeServants()
    {
        // Page count rounds up: 13 servants give ceil(13 / 6) = 3 pages.
        int MaxPage = Mathf.CeilToInt(m_freeServant.Count / 6f);
        PageLab = string.Format(Language.Get("FormatPage"), m_currentPage + 1, MaxPage);

        for (int i = 0; i < 6; ++i)
        {
            if (m_freeServantUIs[i] == null)
            {
                // A missing entry ends the loop, so entries after it are not updated.
                break;
            }

            // Each page covers six consecutive items: on page 2, entry 0 shows item 12.
            int index = m_currentPage* 6 + i;
            if (m_freeServant.Count > index)
            {
                m_freeServantUIs[i].gameObject.SetActive(true);
                // Every entry is filled as a fight-slot entry, index 0.
                m_freeServantUIs[i].UpdatServantInfo(m_freeServant[index], FIGHT_SERVANT_INDEX);
            }
            else
            {
                m_freeServantUIs[i].gameObject.SetActive(false);
            }
        }
    }
}
