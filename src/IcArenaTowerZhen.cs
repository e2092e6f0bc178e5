/*
 * Builds a lineup of up to ten servants for an arena tower floor, in one of two modes chosen by
 * UpdateInfo. With a target role it is a challenge lineup restored from saved data ids; without
 * one it is a defend (ZhuShou) lineup that starts empty. Each IcArenaChange slot holds one
 * servant, and SetServant fills a slot and recomputes the total combat power. ShowSelectPanel
 * remembers m_iNowSelectIndex, so a later SetServant without an index lands in that slot. Sending
 * goes through GetMyServantList, which builds the ten data ids and mirrors the lineup into
 * IcArenaTower before the challenge or defend request.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcArenaTowerZhen : MonoBehaviour 
{
    /// <summary>
    /// Number of buttons wired in Awake. Indexes match EBtnType, so m_buttons[2] is Challenge and
    /// m_buttons[3] is ZhuShou.
    /// </summary>
    private const int MAX_BTN_NUM = 4;

    private enum EBtnType
    {
        Close = 0,              // 关闭
        AutoChange = 1,         // 自动更换
        Challenge = 2,          // 挑战
        ZhuShou = 3,            // 助守

        Max,
    }

    [SerializeField]
    private UILabel m_nowFloor = null;

    [SerializeField]
    private UILabel m_nowFightingCapacity = null;

    [SerializeField]
    private UILabel m_challenge2 = null;

    [SerializeField]
    private IcZhenServant m_pTarServant = null;

    [SerializeField]
    private GameObject m_pZhuShouObj = null;                                     // 助守界面

    [SerializeField]
    private IcServantSelect m_pSelectPanel = null;

    [SerializeField]
    private GameObject[] m_buttons = new GameObject[MAX_BTN_NUM];

    /// <summary>
    /// Ten lineup slots; the loops below hard-code 10, so the array must keep at least ten entries.
    /// </summary>
    [SerializeField]
    private IcArenaChange[] m_myServants = new IcArenaChange[10];

    /// <summary>
    /// True in defend mode (no target role) and false in challenge mode. It decides what Close does
    /// and which action button is shown.
    /// </summary>
    private bool m_bZhuShuo = true;

    /// <summary>
    /// Slot picked through ShowSelectPanel, with -1 meaning none; SetServant called without an
    /// index does nothing while it is -1.
    /// </summary>
    private int m_iNowSelectIndex = -1;                                     // 当前选中伙伴的下标
      
    void Awake()
    {
        for (int i = 0; i < MAX_BTN_NUM; ++i)
        {
            // The index given to UIEventListener comes back as iIndex and is cast to EBtnType in
            // OnTraggerBtn.
            UIEventListener.Get(m_buttons[i], i).onClickIndex += OnTraggerBtn;
        }
    }

    private void OnTraggerBtn(GameObject go, int iIndex)
    {
        switch ((EBtnType)iIndex)
        {
            case EBtnType.Close:
                // In defend mode Close leaves the whole arena tower; in challenge mode it returns
                // to the main view and moves the stairs view.
                if (m_bZhuShuo)
                {
                    IcCommonUIManager.Instance.ArenaTower.OnClose();
                }
                else
                {
                    IcCommonUIManager.Instance.ArenaTower.ShowMainUI();
                    CStairsCen.Instance.MoveToUp(false);
                }
                
                break;

            case EBtnType.AutoChange:
                AutoSetServantList();
                break;

            case EBtnType.Challenge:
                SendChallengeArenaTower();
                break;

            case EBtnType.ZhuShou:
                ZhuShouArenaTower();
                break;
        }
    }

    public void UpdateInfo(IcRole pRole = null)
    {
        Clear();

        // A null role means defend mode, which hides the target display and the Challenge button
        // and shows the ZhuShou button and panel.
        m_bZhuShuo = (null == pRole);
        m_pTarServant.gameObject.SetActive(!m_bZhuShuo);
        m_buttons[2].SetActive(!m_bZhuShuo);
        m_buttons[3].SetActive(m_bZhuShuo);

        m_pZhuShouObj.SetActive(m_bZhuShuo);

        m_nowFloor.text = string.Format(Language.Get("FloorSerial"), IcArenaTower.Instance.m_iNowCeng);

        if (!m_bZhuShuo)
        {
            if (null != pRole)
            {
                m_pTarServant.UpdateInfo(pRole, true);
            }

            // Only challenge mode restores the last saved lineup; defend mode keeps the slots that
            // Clear emptied.
            InitAllMyServants();
        }
    }

    private void InitAllMyServants()
    {
        // Saved ids are read in slot order, so entry i fills slot i. An id that yields no servant
        // leaves its slot empty, and entries past ten are ignored.
        List<int> pList = CGameWorld.GetUIDataManager().GetSaveArenaTowerDataId();
        for (int i = 0; i < pList.Count && i < 10; ++i)
        {
            IcRole pRole = CGameWorld.MainRole().GetServantByDataId(pList[i]);
            if (null != pRole)
            {
                SetServant(pRole, i);
            }
        }
    }

    private void Clear()
    {
        m_bZhuShuo = true;
        m_nowFloor.text = string.Empty;
        m_nowFightingCapacity.text = string.Empty;
        m_pSelectPanel.gameObject.SetActive(false);
        // After Clear, a SetServant call without an index is ignored until a slot is chosen again.
        m_iNowSelectIndex = -1;

        ClearAllServant();
    }

    private void ClearAllServant()
    {
        for (int i = 0; i < 10; ++i)
        {
            IcArenaChange pServant = m_myServants[i];
            if (null != pServant)
            {
                pServant.UpdateInfo(null, i);
            }
        }
    }

    /// <summary>
    /// Recomputed in full from every non-null slot after each SetServant, rather than adjusted by
    /// the difference.
    /// </summary>
    private void UpdateZhanLi()
    {
        int iZhanLi = 0;

        for (int i = 0; i < 10; ++i)
        {
            IcArenaChange pServant = m_myServants[i];
            if (null != pServant)
            {
                iZhanLi += pServant.GetZhanLi();
            }
        }

        m_nowFightingCapacity.text = iZhanLi.ToString();
    }

    // 打开伙伴选择UI
    public void OpenSelectServantUI(int iIndex)
    {
        if (iIndex < 0 || iIndex >= 10)
        {
            return ;
        }

        ShowSelectPanel(iIndex);
    }

    // 设置伙伴信息
    public void SetServant(IcRole pServant, int iIndex = -1)
    {
        // A negative index falls back to the slot chosen in ShowSelectPanel. This is how
        // IcArenaTowerPanel.SetServant(pRole) fills the slot the selection panel was opened for.
        if (iIndex < 0)
        {
            iIndex = m_iNowSelectIndex;
        }

        if (iIndex < 0 || iIndex >= 10)
        {
            return ;
        }

        IcArenaChange pArenaChange = m_myServants[iIndex];
        if (null != pArenaChange)
        {
            pArenaChange.UpdateInfo(pServant, iIndex);
        }

        UpdateZhanLi();
    }

    // 显示伙伴选择UI
    public void ShowSelectPanel(int iIndex)
    {
        if (null == m_pSelectPanel)
        {
            return;
        }

        m_iNowSelectIndex = iIndex;
        m_pSelectPanel.SelectType = EServantSelectType.Type_ArenaTower;
        m_pSelectPanel.gameObject.SetActive(true);
    }

    // 按战力排好序的伙伴列表
    public List<IcRole> GetServantListByZhanLi()
    {
        // Candidates are the main role's servants at level 40 or higher that are not already in a
        // slot, sorted with IcServantSelect.Compare.
        List<IcRole> pServants = CGameWorld.MainRole().GetServantRoleList(false);
        List<IcRole> pList = new List<IcRole>();

        for (int i = 0; i < pServants.Count; ++i)
        {
            IcRole pServant = pServants[i];
            if (pServant == null)
            {
                continue;
            }

            if(pServant.GetAttr(eCreatureAttr.Level) < 40)
            {
                continue;
            }

            // Servants already in a slot are skipped, so the same servant cannot appear twice in
            // the lineup.
            if (!IsHaveSameServant(pServant))
            {
                pList.Add(pServant);
            }
        }

        pList.Sort(IcServantSelect.Compare);

        return pList;
    }

    // 是否已经添加
    private bool IsHaveSameServant(IcRole pRole)
    {
        if (null == pRole)
        {
            return false;
        }

        for (int i = 0; i < 10; ++i)
        {
            IcArenaChange pServant = m_myServants[i];
            if (null != pServant && pServant.IsSameRole(pRole))
            {
                return true;
            }
        }

        return false;
    }

    // 自动更换伙伴
    public void AutoSetServantList()
    {
        // Slots are emptied first so IsHaveSameServant does not exclude the current lineup. The
        // first ten sorted candidates then fill slots 0 to 9; with 7 candidates, for example,
        // slots 7 to 9 stay empty.
        ClearAllServant();

        List<IcRole> pList = GetServantListByZhanLi();
        for (int i = 0; i < pList.Count && i < 10; ++i)
        {
            SetServant(pList[i], i);
        }
    }

    // 助守擂台
    private void ZhuShouArenaTower()
    {
        List<int> pArrDataId;
        if (!GetMyServantList(out pArrDataId))
        {
            return ;
        }

        IcArenaTower.Instance.SendZhuShouArenaTower(pArrDataId);
    }

    /// <summary>
    /// Returns ten ids that keep slot positions: an empty slot gives 0 and a filled slot gives its
    /// servant's data id. Servants only in slots 0 and 3, for example, give ids at indexes 0 and 3
    /// and zeros elsewhere.
    /// </summary>
    private bool GetMyServantList(out List<int> pList)
    {
        int iOkNum = 0;
        pList = new List<int>();

        for (int i = 0; i < 10; ++i)
        {
            // Each IcArenaTower slot is reset to null before it is set, so servants from an
            // earlier send do not linger.
            IcArenaTower.Instance.SetMyServant(i, null);

            IcArenaChange pServantChange = m_myServants[i];
            if (null == pServantChange)
            {
                pList.Add(0);
            }
            else
            {
                IcRole pServant = pServantChange.GetRole();
                if (pServant == null)
                {
                    pList.Add(0);
                }
                else
                {
                    pList.Add(pServant.m_iDataId);

                    ++iOkNum;

                    IcArenaTower.Instance.SetMyServant(i, pServant);
                }
            }
        }

        // With no servant placed, a prompt is shown and the false result stops both send paths.
        if (iOkNum < 1)
        {
            IcMessageQueue.PushMessage(Language.Get("Msg_ChooseZhuShouHero"));
            return false;
        }
        
        return true;
    }

    // 挑战
    private void SendChallengeArenaTower()
    {
        List<int> pArrDataId;
        if (!GetMyServantList(out pArrDataId))
        {
            return;
        }
        // Only the challenge path saves the ids, and InitAllMyServants restores them the next time
        // challenge mode opens.
        CGameWorld.GetUIDataManager().SaveArenaTowerDataId(pArrDataId);
        IcArenaTower.Instance.SendChallengeArenaTower(IcArenaTower.Instance.m_iNowCeng, pArrDataId);
    }
}
