/*
 * Drives a team-picking panel with two modes: YuanZheng when m_pNowShiLian is null, and ShiLian
 * when it holds a stHeroShiLianInfo. The Show methods rebuild the list of owned servants in rows
 * of three, restore saved picks, redraw the deploy slots and set the title. Clicks on list entries
 * reach UpdateChuZhanData through the IcCommonUIManager OnObj delegate registered in Awake. Clicks
 * on filled deploy slots call UpdateNoChuZhanData. Both keep m_chuZhanRole and the list markers in
 * step. The deploy button saves the picked data ids and changes map, and the other button adds a
 * guild Mecenary or opens a Mecenary selection window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IcActivityYuanZhengSelectUI : MonoBehaviour
{
    private const int MAX_THREE_SERVANT_NUM = 3;

    private const int MAX_YUANZHENG_HERO_NUM = 6;

    private const int MAX_SHILIAN_HERO_NUM = 4;

    [SerializeField]
    private GameObject m_close;

    [SerializeField]
    private GameObject m_chuZhengButton;

    [SerializeField]
    private GameObject m_yongBingButton;

    [SerializeField]
    private GameObject m_selectServantParent;

    [SerializeField]
    private GameObject m_selectServantPrefab;

    [SerializeField]
    private GameObject m_servants;

    [SerializeField]
    private GameObject m_tempalteServant;

    [SerializeField]
    private UILabel m_noServantLab;

    [SerializeField]
    private UILabel m_title;

    [SerializeField]
    private UILabel m_allFight;

    /// <summary>
    /// Deploy slot views; UpdateZhanLi pairs element i with m_chuZhanRole[i] when drawing them.
    /// </summary>
    [SerializeField]
    private IcActivityYuanZhengServantUI[] m_yzServants = new IcActivityYuanZhengServantUI[6];

    /// <summary>
    /// Parallel to m_allServants: element i is the list view showing m_allServants[i], used to set
    /// or clear its deployed marker.
    /// </summary>
    private IcActivityYuanZhengServantUI[] m_noChuZhanServants;

    /// <summary>
    /// Candidates shown in the list, sorted by Compare and rebuilt by each Show call.
    /// </summary>
    private List<IcRole> m_allServants = new List<IcRole>();

    /// <summary>
    /// Deploy slots, where null means empty; YuanZheng mode can fill all six, while ShiLian mode
    /// fills only the first four because of IsHasEmptyRole.
    /// </summary>
    private IcRole[] m_chuZhanRole = new IcRole[6];

    /// <summary>
    /// Null selects YuanZheng mode; non-null selects ShiLian mode and supplies its type and map id.
    /// </summary>
    private stHeroShiLianInfo m_pNowShiLian;

    private bool NoServantLanEnable
    {
        set
        {
            if (this.m_noServantLab != null)
            {
                this.m_noServantLab.enabled = value;
            }
        }
    }

    private string Title
    {
        set
        {
            if (this.m_title != null)
            {
                this.m_title.text = value;
            }
        }
    }

    private string AllFight
    {
        set
        {
            if (this.m_allFight != null)
            {
                this.m_allFight.text = value;
            }
        }
    }

    private void Awake()
    {
        // Assignment replaces any delegate already registered on the shared manager, so the last
        // panel to wake receives the clicks that IcActivityYuanZhengServantUI.OnClick forwards.
        IcCommonUIManager.Instance.OnObj = new IcCommonUIManager.ObjDelegate(this.OnObj);
        this.InitButtons();
    }

    public void ShowYuanZhengInfo()
    {
        // The mode must be reset first, since IsHasEmptyRole, UpdateZhanLi and SetBaseInfo all
        // read it; slots are emptied before UpdateYuanZhengInfo refills them from saved ids.
        this.m_pNowShiLian = null;
        this.ClearChuZhanRole();
        this.UpdateYuanZhengInfo();
        this.UpdateZhanLi();
        this.SetBaseInfo();
    }

    private void OnObj(object obj)
    {
        // An argument that is not an IcRole is passed on as null.
        this.UpdateChuZhanData(obj as IcRole);
    }

    private void InitButtons()
    {
        if (this.m_close != null)
        {
            UIEventListener.Get(this.m_close).onClick = new UIEventListener.VoidDelegate(this.TriggerCloseButton);
        }
        if (this.m_chuZhengButton != null)
        {
            UIEventListener.Get(this.m_chuZhengButton).onClick = new UIEventListener.VoidDelegate(this.TriggerChuZhengButton);
        }
        if (this.m_yongBingButton != null)
        {
            UIEventListener.Get(this.m_yongBingButton).onClick = new UIEventListener.VoidDelegate(this.TriggerYongBingButton);
        }
    }

    private void TriggerCloseButton(GameObject go)
    {
        base.gameObject.SetActive(false);
    }

    private void TriggerChuZhengButton(GameObject go)
    {
        // An empty team is rejected before the mode decides which deploy path runs.
        if (!this.HasAnyRole())
        {
            IcMessageQueue.PushMessage(Language.Get("TextFightListEmpty"));
            return;
        }
        if (this.m_pNowShiLian != null)
        {
            this.ShiLianChuZhan();
            return;
        }
        this.YuanZhengChuZhan();
    }

    private void TriggerYongBingButton(GameObject go)
    {
        // Checks run in order: activity open, guild membership, then mode-specific Mecenary
        // handling; each failure shows a message and stops.
        if (!IcOpActivityManager.IsOpenUI(EActivityUIType.EGuildMecenary))
        {
            IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
            return;
        }
        int iGuildId = CGameWorld.MainRole().m_iGuildId;
        if (iGuildId < 1)
        {
            IcMessageQueue.PushMessage(Language.Get("TextYouDontAddGuild"));
            return;
        }
        if (this.m_pNowShiLian != null)
        {
            // In ShiLian mode, save attribute 34 is used directly as the Mecenary id; 0 or below
            // means none is chosen, so the full list is requested instead.
            int saveAttr = CGameWorld.MainRole().GetSaveAttr(34);
            if (saveAttr > 0)
            {
                if (!this.IsHasEmptyRole())
                {
                    IcMessageQueue.PushMessage(Language.Get("TextNoPlace"));
                    return;
                }
                IcRole shiLianMecenary = CGameWorld.GetGuildDataManage().m_pShiLianMecenary;
                // If the cached Mecenary is not loaded yet, only a request is sent and this click
                // adds nothing to the slots.
                if (shiLianMecenary == null)
                {
                    CGameWorld.GetGuildDataManage().SendGetMecenaryInfo(saveAttr, ESelectMecenaryType.Type_ShiLian);
                }
                else if (this.IsHaveRole(shiLianMecenary))
                {
                    IcMessageQueue.PushMessage(Language.Get("TextMecenaryHaveFight"));
                }
                else
                {
                    this.UpdateChuZhanData(shiLianMecenary);
                }
            }
            else
            {
                CGameWorld.GetGuildDataManage().SendShowAllMecenary();
                // Registers CallbackUI with the UI data manager; CallbackUI then reads the list
                // through GetAllMecenary.
                CGameWorld.GetUIDataManager().CallBackUI(new IcUIDataManager.Callback(this.CallbackUI), new object[0]);
            }
        }
        else
        {
            // Save attribute 32 packs two numbers: the remainder by 1000 gates use and the
            // quotient is the id requested. For example, 7042 gives remainder 42 (passes) and id
            // 7, while 7000 gives remainder 0 and shows the dead message.
            int mecenaryInfo = CGameWorld.MainRole().GetSaveAttr(32);
            if (mecenaryInfo > 0)
            {
                if (mecenaryInfo % 1000 < 1)
                {
                    IcMessageQueue.PushMessage(Language.Get("TextMecenaryIsDead"));
                    return;
                }
                if (!this.IsHasEmptyRole())
                {
                    IcMessageQueue.PushMessage(Language.Get("TextNoPlace"));
                    return;
                }
                IcRole yuanZhengMecenary = CGameWorld.GetGuildDataManage().m_pYuanZhengMecenary;
                if (yuanZhengMecenary == null)
                {
                    CGameWorld.GetGuildDataManage().SendGetMecenaryInfo(mecenaryInfo / 1000, ESelectMecenaryType.Type_YuanZheng);
                }
                else if (this.IsHaveRole(yuanZhengMecenary))
                {
                    IcMessageQueue.PushMessage(Language.Get("TextMecenaryHaveFight"));
                }
                else
                {
                    this.UpdateChuZhanData(yuanZhengMecenary);
                }
            }
            else
            {
                CGameWorld.GetGuildDataManage().SendShowAllMecenary();
                CGameWorld.GetUIDataManager().CallBackUI(new IcUIDataManager.Callback(this.CallbackUI), new object[0]);
            }
        }
    }

    private void CallbackUI(object[] args)
    {
        // The selection window opens only when some entry passes IsContainOthersMecenary; an empty
        // list shows the message without scanning.
        List<stGuildMecenary> allMecenary = CGameWorld.GetGuildDataManage().GetAllMecenary();
        if (allMecenary.Count == 0 || !this.IsContainOthersMecenary(allMecenary))
        {
            IcMessageQueue.PushMessage(Language.Get("TextNoMecenaryCanSelect"));
            return;
        }
        this.SelYongBingList();
    }

    public void SelYongBingList()
    {
        if (this.m_selectServantParent == null || this.m_selectServantPrefab == null)
        {
            return;
        }
        // A new window is added under m_selectServantParent each time this runs, and its Mecenary
        // type follows the current mode.
        GameObject selectWindow = CUtil.AddChild(this.m_selectServantParent, this.m_selectServantPrefab);
        IcServantSelect component = selectWindow.GetComponent<IcServantSelect>();
        if (component != null)
        {
            component.SelectType = EServantSelectType.Type_Mecenary;
            if (this.m_pNowShiLian == null)
            {
                component.MecenaryType = ESelectMecenaryType.Type_YuanZheng;
            }
            else
            {
                component.MecenaryType = ESelectMecenaryType.Type_ShiLian;
            }
            component.UpdateInfo();
        }
    }

    private bool IsContainOthersMecenary(List<stGuildMecenary> mecenaryList)
    {
        // An entry counts only if its owner data id differs from the main role's and its
        // creature's attribute 22 is 20 or more; the first match returns true.
        int iDataId = CGameWorld.MainRole().m_iDataId;
        for (int i = 0; i < mecenaryList.Count; i++)
        {
            if (mecenaryList[i].m_iRoleDataId != iDataId && mecenaryList[i].m_pCre.GetAttr(22) >= 20)
            {
                return true;
            }
        }
        return false;
    }

    private void YuanZhengChuZhan()
    {
        IcPlayer pPlayer = CGameWorld.MainRole();
        // CheckCanYuanZheng alone decides whether to proceed; a false result returns silently
        // here.
        if (!pPlayer.CheckCanYuanZheng())
        {
            return;
        }
        // Both player lists are cleared and refilled from the slots; a slot whose
        // m_iYzHpPercentage is 0 or less stays on screen but is left out of both lists and the
        // saved ids.
        pPlayer.ClearFightServant();
        pPlayer.ClearYuanZhengHero();
        List<int> list = new List<int>();
        for (int i = 0; i < 6; i++)
        {
            if (this.m_chuZhanRole[i] != null && this.m_chuZhanRole[i].m_iYzHpPercentage > 0)
            {
                pPlayer.AddServantToFightList(this.m_chuZhanRole[i]);
                pPlayer.AddYuanZhengHero(this.m_chuZhanRole[i]);
                list.Add(this.m_chuZhanRole[i].m_iDataId);
            }
        }
        // These saved ids are what UpdateYuanZhengInfo restores the next time the panel opens.
        CGameWorld.GetUIDataManager().SaveYuanZhengDataId(list);
        // Save attribute 24 selects the monster set requested from the trial manager.
        int saveAttr = CGameWorld.MainRole().GetSaveAttr(24);
        stYuanZhengMonster yuanZhengMonsters = CGameWorld.GetTrialManager().GetYuanZhengMonsters(saveAttr);
        if (yuanZhengMonsters != null)
        {
            CBaseMap map = CGameWorld.GetMap();
            // When already on the matching YuanZheng map, the activity panel is closed, the map
            // window shown and the map reset in place instead of being reloaded.
            if (map.IsYuanZhengMap() && yuanZhengMonsters.m_iMapId == map.m_iId)
            {
                IcCommonUIManager.Instance.DeleteWindow("activitypanel");
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
                map.ResetYuanZheng();
            }
            else
            {
                CGameWorld.GetSceneManager().ChangeToClientMap(yuanZhengMonsters.m_iMapId, true, false);
            }
        }
        else
        {
            IcLog.LogError("yuanzheng monster is null !", null);
        }
    }

    private void UpdateYuanZhengInfo()
    {
        // Only servants whose attribute 22 is at least 20 are listed in this mode.
        this.m_allServants.Clear();
        CUtil.DeleteAllChildren(this.m_servants);
        Dictionary<long, IcRole> allServant = CGameWorld.MainRole().GetAllServant();
        using (Dictionary<long, IcRole>.Enumerator enumerator = allServant.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<long, IcRole> current = enumerator.Current;
                if (current.Value.GetAttr(22) >= 20)
                {
                    this.m_allServants.Add(current.Value);
                }
            }
        }
        this.m_allServants.Sort(new Comparison<IcRole>(IcActivityYuanZhengSelectUI.Compare));
        int maxPage = CUtil.GetMaxPage(this.m_allServants.Count, 3);
        this.NoServantLanEnable = ((maxPage != 0) ? false : true);
        // Allocated at full count before the rows are built, so UpdateChuZhanData and
        // UpdateNoChuZhanData can index it in step with m_allServants.
        this.m_noChuZhanServants = new IcActivityYuanZhengServantUI[this.m_allServants.Count];
        for (int i = 0; i < maxPage; i++)
        {
            IcZhuZhanThree component = CUtil.AddChild(this.m_servants, this.m_tempalteServant).GetComponent<IcZhuZhanThree>();
            if (null != component)
            {
                component.ClearYuanZheng();
                for (int j = 0; j < 3; j++)
                {
                    // Row i holds indices i*3 to i*3+2; for example, with seven servants in three
                    // rows, the last row gets index 6 only and breaks at 7.
                    int index = i * 3 + j;
                    if (index >= this.m_allServants.Count)
                    {
                        break;
                    }
                    component.UpdateYuanZhengInfo(this.m_allServants[index], j, true);
                    this.m_noChuZhanServants[index] = component.GetYuanZhengServant(j);
                }
            }
        }
        this.m_servants.GetComponent<UIGrid>().Reposition();
        List<int> saveYuanZhengDataId = CGameWorld.GetUIDataManager().GetSaveYuanZhengDataId();
        // Restoring runs after the list is built because UpdateChuZhanData marks entries through
        // m_noChuZhanServants. Ids below 1 are skipped. An id not found among own servants falls
        // back to the cached YuanZheng Mecenary when its data id matches, and only roles with
        // m_iYzHpPercentage above 0 are placed.
        for (int k = 0; k < saveYuanZhengDataId.Count; k++)
        {
            if (saveYuanZhengDataId[k] >= 1)
            {
                IcRole icRole = CGameWorld.MainRole().GetServantByDataId(saveYuanZhengDataId[k]);
                if (icRole == null && CGameWorld.GetGuildDataManage().m_pYuanZhengMecenary != null && saveYuanZhengDataId[k] == CGameWorld.GetGuildDataManage().m_pYuanZhengMecenary.m_iDataId)
                {
                    icRole = CGameWorld.GetGuildDataManage().m_pYuanZhengMecenary;
                }
                if (icRole != null && icRole.m_iYzHpPercentage > 0)
                {
                    this.UpdateChuZhanData(icRole);
                }
            }
        }
    }

    public void SetBaseInfo()
    {
        if (this.m_pNowShiLian != null)
        {
            // Types 0 and 1 have their own titles; any other type, including negatives, gets the
            // third.
            switch (this.m_pNowShiLian.m_iType)
            {
            case 0:
                this.Title = Language.Get("TextTieXueShaChang");
                return;
            case 1:
                this.Title = Language.Get("TextLieShouZhiYuan");
                return;
            default:
                this.Title = Language.Get("TextShiSiLianMeng");
                return;
            }
        }
        else
        {
            this.Title = Language.Get("TextYongChuangLianYu");
        }
    }

    /// <summary>
    /// Sort order puts roles FindMyMecenary does not find before those it finds, then IsYuanZheng
    /// false before true, then higher GetZhanLi first, with nulls first of all. For example, an own
    /// role with IsYuanZheng false and 500 precedes an own role with IsYuanZheng true and 900.
    /// </summary>
    private static int Compare(IcRole x, IcRole y)
    {
        if (x == null)
        {
            if (y == null)
            {
                return 0;
            }
            return -1;
        }
        else
        {
            if (y == null)
            {
                return 1;
            }
            bool xKey = null == CGameWorld.GetGuildDataManage().FindMyMecenary(x.m_iDataId);
            bool yKey = null == CGameWorld.GetGuildDataManage().FindMyMecenary(y.m_iDataId);
            if (xKey && !yKey)
            {
                return -1;
            }
            if (!xKey && yKey)
            {
                return 1;
            }
            xKey = x.IsYuanZheng;
            yKey = y.IsYuanZheng;
            if (!xKey && yKey)
            {
                return -1;
            }
            if (xKey && !yKey)
            {
                return 1;
            }
            int xZhanLi = x.GetZhanLi();
            int yZhanLi = y.GetZhanLi();
            if (xZhanLi > yZhanLi)
            {
                return -1;
            }
            if (xZhanLi < yZhanLi)
            {
                return 1;
            }
            return 0;
        }
    }

    private void ClearChuZhanRole()
    {
        for (int i = 0; i < 6; i++)
        {
            this.m_chuZhanRole[i] = null;
        }
    }

    /// <summary>
    /// Redraws each deploy slot view with the list flag false and the YuanZheng-mode flag, summing
    /// GetZhanLi of filled slots that have a view; for example, slots at 500 and 300 show 800.
    /// </summary>
    private void UpdateZhanLi()
    {
        int total = 0;
        for (int i = 0; i < this.m_yzServants.Length; i++)
        {
            if (null != this.m_yzServants[i])
            {
                this.m_yzServants[i].UpdateInfo(this.m_chuZhanRole[i], false, i, this.m_pNowShiLian == null);
                if (this.m_chuZhanRole[i] != null)
                {
                    total += this.m_chuZhanRole[i].GetZhanLi();
                }
            }
        }
        this.AllFight = total.ToString();
    }

    /// <summary>
    /// Runs when a filled deploy slot is clicked. The list entry matching by GetId gets its marker
    /// cleared and its collider re-enabled, then the slot at index is emptied and all slots
    /// redrawn. An index of 6 or more only clears the marker.
    /// </summary>
    public void UpdateNoChuZhanData(IcRole role, int index)
    {
        if (this.m_noChuZhanServants == null)
        {
            return;
        }
        for (int i = 0; i < this.m_noChuZhanServants.Length; i++)
        {
            if (role.GetId() == this.m_allServants[i].GetId())
            {
                if (this.m_noChuZhanServants[i] != null)
                {
                    this.m_noChuZhanServants[i].SetHasChuZhan(false);
                    break;
                }
                break;
            }
        }
        if (index < 6 && this.m_chuZhanRole[index] != null)
        {
            this.m_chuZhanRole[index] = null;
            this.UpdateZhanLi();
        }
    }

    /// <summary>
    /// Fills the first empty slot and marks the role's list entry, found by GetId, as deployed. In
    /// ShiLian mode that slot is always among the first four, since IsHasEmptyRole checked only
    /// those. A role absent from the list, such as a Mecenary, still gets a slot. Nothing happens
    /// before a list has been built.
    /// </summary>
    public void UpdateChuZhanData(IcRole role)
    {
        if (this.IsHasEmptyRole())
        {
            if (this.m_noChuZhanServants == null)
            {
                return;
            }
            for (int i = 0; i < this.m_noChuZhanServants.Length; i++)
            {
                if (role.GetId() == this.m_allServants[i].GetId())
                {
                    IcActivityYuanZhengServantUI component = this.m_noChuZhanServants[i].GetComponent<IcActivityYuanZhengServantUI>();
                    if (component != null)
                    {
                        component.SetHasChuZhan(true);
                    }
                    break;
                }
            }
            for (int j = 0; j < 6; j++)
            {
                if (this.m_chuZhanRole[j] == null)
                {
                    this.m_chuZhanRole[j] = role;
                    this.UpdateZhanLi();
                    return;
                }
            }
            return;
        }
        IcMessageQueue.PushMessage(Language.Get("TextNoPlace"));
    }

    private bool IsHasEmptyRole()
    {
        // ShiLian mode limits the team to slots 0 to 3; for example, with those four filled it
        // returns false even if slots 4 and 5 are empty.
        int slots = 6;
        if (this.m_pNowShiLian != null)
        {
            slots = 4;
        }
        for (int i = 0; i < slots; i++)
        {
            if (this.m_chuZhanRole[i] == null)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when at least one slot is filled.
    /// </summary>
    private bool HasAnyRole()
    {
        // Checks all six slots regardless of mode.
        for (int i = 0; i < 6; i++)
        {
            if (this.m_chuZhanRole[i] != null)
            {
                return true;
            }
        }
        return false;
    }

    private bool IsHaveRole(IcRole pRole)
    {
        if (pRole == null)
        {
            return false;
        }
        for (int i = 0; i < 6; i++)
        {
            // Compares references, so another IcRole instance with the same data id does not count
            // as present.
            if ((object)this.m_chuZhanRole[i] == (object)pRole)
            {
                return true;
            }
        }
        return false;
    }

    public void ShowShiLianInfo(stHeroShiLianInfo pInfo)
    {
        // The mode is stored before the null check, so a null pInfo switches later checks to
        // YuanZheng mode while leaving the list and slots as they were.
        this.m_pNowShiLian = pInfo;
        if (pInfo == null)
        {
            return;
        }
        this.ClearChuZhanRole();
        this.UpdateShiLianInfo();
        this.UpdateZhanLi();
        this.SetBaseInfo();
    }

    private void UpdateShiLianInfo()
    {
        CUtil.DeleteAllChildren(this.m_servants);
        if (this.m_pNowShiLian == null)
        {
            return;
        }
        this.m_allServants.Clear();
        // ShiLian mode lists every role GetServantRoleList(false) returns, with no attribute-22
        // filter.
        this.m_allServants = CGameWorld.MainRole().GetServantRoleList(false);
        this.m_allServants.Sort(new Comparison<IcRole>(IcActivityYuanZhengSelectUI.Compare));
        int maxPage = CUtil.GetMaxPage(this.m_allServants.Count, 3);
        this.NoServantLanEnable = ((maxPage != 0) ? false : true);
        this.m_noChuZhanServants = new IcActivityYuanZhengServantUI[this.m_allServants.Count];
        // Saved ids for this ShiLian type pick which listed servants are placed again.
        List<int> saveShiLianDataId = CGameWorld.GetUIDataManager().GetSaveShiLianDataId(this.m_pNowShiLian.m_iType);
        List<IcRole> list = new List<IcRole>();
        for (int i = 0; i < maxPage; i++)
        {
            IcZhuZhanThree component = CUtil.AddChild(this.m_servants, this.m_tempalteServant).GetComponent<IcZhuZhanThree>();
            if (null != component)
            {
                component.ClearZhuZhan();
                for (int j = 0; j < 3; j++)
                {
                    int index = i * 3 + j;
                    if (index >= this.m_allServants.Count)
                    {
                        break;
                    }
                    component.UpdateYuanZhengInfo(this.m_allServants[index], j, false);
                    if (saveShiLianDataId.Contains(this.m_allServants[index].m_iDataId))
                    {
                        list.Add(this.m_allServants[index]);
                    }
                    this.m_noChuZhanServants[index] = component.GetYuanZhengServant(j);
                }
            }
        }
        this.m_servants.GetComponent<UIGrid>().Reposition();
        // Applied after the rows exist so entries can be marked; saved servants are placed in list
        // order, and any beyond the four free slots trigger the no-place message.
        for (int k = 0; k < list.Count; k++)
        {
            this.UpdateChuZhanData(list[k]);
        }
    }

    private void ShiLianChuZhan()
    {
        if (this.m_pNowShiLian == null)
        {
            return;
        }
        IcPlayer icPlayer = CGameWorld.MainRole();
        // The daily count key is 4 plus the type; for example, type 1 checks GetDoEven(8, 5), and
        // a result below 1 shows the no-count message.
        int id = 4 + this.m_pNowShiLian.m_iType;
        if (icPlayer.GetDoEven(8, id) < 1)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_DayNoNum);
            return;
        }
        // At least one empty backpack cell is required before changing map.
        if (icPlayer.GetBackPack().GetEmptyItemCount() < 1)
        {
            if (IcCommonUIManager.Instance.TextEffectUIManage != null)
            {
                IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), "activitypanel", EMaterialDefault.EMD_Back);
            }
            return;
        }
        // Unlike YuanZheng mode, slots are taken regardless of m_iYzHpPercentage and the YuanZheng
        // hero list is left untouched.
        icPlayer.ClearFightServant();
        List<int> list = new List<int>();
        for (int i = 0; i < 6; i++)
        {
            if (this.m_chuZhanRole[i] != null)
            {
                icPlayer.AddServantToFightList(this.m_chuZhanRole[i]);
                list.Add(this.m_chuZhanRole[i].m_iDataId);
            }
        }
        CGameWorld.GetUIDataManager().SaveShiLianDataId(this.m_pNowShiLian.m_iType, list);
        CGameWorld.GetSceneManager().ChangeToClientMap(this.m_pNowShiLian.m_iMapId, true, false);
    }
}
