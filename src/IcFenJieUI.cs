/*
 * Drives the FenJie panel: it lists the player's free servants six per page, tracks the selected
 * ones, previews the combined money, FengMoShi and items they yield, and sends the decompose
 * request. UpdateAllServant runs on enable; it clears the selection, resets the preview and
 * rebuilds the sorted free list. Each IcFenJieServantUI row calls CanAddServant before selecting,
 * then raises IcCommonUIManager.OnObjSel, which reaches OnObjSelected to update m_selServant and
 * the preview. m_iAddItem, taken from that preview, is the bag-slot count checked both before
 * adding and before sending. The sure button either shows a warning tip or goes straight to OnObj,
 * which validates and sends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class IcFenJieUI : MonoBehaviour
{
    private const int SERVANT_SECOND = 1;
    private const int SERVANT_THRID = 2;

    private int m_iAddItem = 0;
    private int m_selectIndex = -1;

    [SerializeField]
    private GameObject m_seledObj;
    [SerializeField]
    private GameObject m_noneSeledObj;

    [SerializeField]
    private GameObject m_moneys;
    [SerializeField]
    private GameObject m_items;
    [SerializeField]
    private GameObject m_templateSlot;
    [SerializeField]
    private UIGrid m_grid;

    /// <summary>
    /// Replaced by the main role's servant map on every InitFreeServant; only its values are used
    /// here.
    /// </summary>
    private Dictionary<long, IcRole> m_allServant = new Dictionary<long, IcRole>();

    [SerializeField]
    private GameObject m_previousButton;
    [SerializeField]
    private GameObject m_nextButton;
    [SerializeField]
    private GameObject m_sureButton;

    /// <summary>
    /// Selected roles in click order, without duplicates. It is cleared by UpdateAllServant and
    /// read when rows are redrawn to restore their highlights.
    /// </summary>
    private List<IcRole> m_selServant = new List<IcRole>();

    /// <summary>
    /// Rows for one page, where row i shows list entry page*6+i. UpdateFreeServants stops at the
    /// first null entry, so rows after a gap are never updated.
    /// </summary>
    [SerializeField]
    private IcFenJieServantUI[] m_freeServantUIs = new IcFenJieServantUI[6];
    private List<IcRole> m_freeServant = new List<IcRole>();

    /// <summary>
    /// Zero-based page index; the page label shows it plus one.
    /// </summary>
    private int m_currentPage = 0;
    private int m_iMaxPage = 1;
    [SerializeField]
    private UILabel m_pageLab;

    [SerializeField] private GameObject m_tipParent;
    [SerializeField] private GameObject m_tipChild;
    /// <summary>
    /// Subscribing here and unsubscribing in OnDestroy keeps the shared manager's events from
    /// calling into a destroyed panel.
    /// </summary>
    private void Start()
    {
        IcCommonUIManager.Instance.OnObjSel += OnObjSelected;
        IcCommonUIManager.Instance.OnObj += OnObj;
        InitFreeServantButtons();
    }
    private void OnDestroy()
    {
        IcCommonUIManager.Instance.OnObjSel -= OnObjSelected;
        IcCommonUIManager.Instance.OnObj -= OnObj;
    }

    private void OnEnable()
    {
        UpdateAllServant();
    }

    /// <summary>
    /// The selection is cleared before UpdateSeledRoleInfo, so the preview switches to the empty
    /// view and m_iAddItem drops to 0. It is also cleared before InitFreeServant, so no row is
    /// drawn as selected.
    /// </summary>
    public void UpdateAllServant()
    {
        m_selServant.Clear();
        UpdateSeledRoleInfo();
        InitFreeServant();
        CloseWait();
    }

    private void BeginWait()
    {
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeServant, EndWait);
    }

    public void CloseWait()
    {
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeServant);
    }

    public void EndWait()
    {
    }

    /// <summary>
    /// Handles OnObjSel raised by a row click. obj is cast with as, so anything that is not an
    /// IcRole arrives as null. The Contains checks keep m_selServant free of duplicates, and the
    /// preview is recomputed after every change.
    /// </summary>
    private void OnObjSelected(object obj, bool selected)
    {
        IcRole role = obj as IcRole;
        if (selected)
        {
            if (!m_selServant.Contains(role))
            {
                m_selServant.Add(role);
            }
        }
        else
        {
            if (m_selServant.Contains(role))
            {
                m_selServant.Remove(role);
            }
        }

        UpdateSeledRoleInfo();
    }

    /// <summary>
    /// Called by a row before it selects. It refuses once 6 servants are selected, or when the
    /// preview's distinct item count exceeds the empty bag slots. m_iAddItem here still reflects
    /// the selection without the servant being added.
    /// </summary>
    public bool CanAddServant()
    {
        if (m_selServant.Count >= 6)
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("FormatMuchFenJie"), 6));
            return false;
        }

        if (m_iAddItem > CGameWorld.MainRole().GetEmptyItemCount())
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Rebuilds the reward preview from scratch on each call. For each selected servant, its
    /// RA_COLOR picks a decompose entry: money and FengMoShi are summed, and the three item ids are
    /// merged into dic, skipping ids the item manager cannot find. Example: two servants whose
    /// entries both give item 5 x2 produce dic {5: 4}, so m_iAddItem is 1.
    /// </summary>
    private void UpdateSeledRoleInfo()
    {
        if (m_selServant.Count == 0)
        {
            m_iAddItem = 0;
            m_seledObj.SetActive(false);
            m_noneSeledObj.SetActive(true);
        }
        else
        {
            m_seledObj.SetActive(true);
            m_noneSeledObj.SetActive(false);

            int iMoney = 0; int iFengMoShi = 0;
            Dictionary<int, int> dic = new Dictionary<int, int>();

            for (int i = 0; i < m_selServant.Count; i++)
            {
                int iColor = m_selServant[i].GetAttr((int)RoleAttribute.RA_COLOR);
                stDecomposeInfo decompose = CGameWorld.GetRoleManager().GetRoleDecompose(iColor);
                iMoney += decompose.m_iMoney;
                iFengMoShi += decompose.m_iFengMoShi;

                for (int j = 0; j < 3; j++)
                {
                    if (CGameWorld.GetItemManager().Search(decompose.m_iItemId[j]) == null)
                    {
                        continue;
                    }
                    if (!dic.ContainsKey(decompose.m_iItemId[j]))
                    {
                        dic.Add(decompose.m_iItemId[j], decompose.m_iItemNum[j]);
                    }
                    else
                    {
                        dic[decompose.m_iItemId[j]] += decompose.m_iItemNum[j];
                    }
                }
            }
            // The number of distinct item kinds, not their total amount, is what gets compared
            // with empty bag slots.
            m_iAddItem = dic.Count;
            if (null != m_templateSlot)
            {
                IcSlot slot = null;
                if (null != m_moneys)
                {
                    CUtil.DeleteAllChildren(m_moneys);
                    // With both currencies, the money slot sits at x=-50 and FengMoShi at x=110
                    // after the +160 step. When either total is below 1, only one slot is drawn
                    // and it sits at x=30.
                    int xPos = -50;
                    int yPos = 125;
                    if (iMoney < 1 || iFengMoShi < 1)
                    {
                        xPos = 30;
                    }

                    GameObject atempGO = null;
                    if (iMoney > 0)
                    {
                        atempGO = CUtil.AddChild(m_moneys, m_templateSlot);
                        if (null != atempGO)
                        {
                            atempGO.transform.localPosition = new Vector3(xPos, yPos, 0);
                            slot = atempGO.GetComponent<IcSlot>();
                            slot.SetAwardSlot(EAwardType.eAward_Money, iMoney);
                            xPos += 160;
                        }
                    }

                    if (iFengMoShi > 0)
                    {
                        atempGO = CUtil.AddChild(m_moneys, m_templateSlot);
                        if (null != atempGO)
                        {
                            atempGO.transform.localPosition = new Vector3(xPos, yPos, 0);
                            slot = atempGO.GetComponent<IcSlot>();
                            slot.SetAwardSlot(EAwardType.eAward_Feng_Stone, iFengMoShi);
                            xPos += 160;
                        }
                    }
                }

                if (null != m_items)
                {
                    CUtil.DeleteAllChildren(m_items);
                    // Item slots get no fixed position; m_grid.Reposition lays them out after all
                    // are added.
                    foreach (KeyValuePair<int, int> item in dic)
                    {
                        CIsItem kItem = CGameWorld.GetItemManager().Search(item.Key);
                        if (kItem != null)
                        {
                            slot = CUtil.AddChild(m_items, m_templateSlot).GetComponent<IcSlot>();
                            slot.ServedObj = kItem;
                            slot.Name = kItem.QualityName;
                            slot.Num = item.Value;
                        }
                    }

                    if (m_grid != null)
                    {
                        m_grid.Reposition();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs once from Start; assigning onClick replaces any previous handler rather than adding
    /// one.
    /// </summary>
    private void InitFreeServantButtons()
    {
        if (m_previousButton != null)
        {
            UIEventListener.Get(m_previousButton).onClick = OnTriggerPreviousButton;
        }
        if (m_nextButton != null)
        {
            UIEventListener.Get(m_nextButton).onClick = OnTriggerNextButton;
        }

        if (m_sureButton != null)
        {
            UIEventListener.Get(m_sureButton).onClick = TriggerSureButton;
        }
    }

    /// <summary>
    /// Paging stays within 0 to m_iMaxPage-1; at either end a message is pushed and the page is not
    /// redrawn.
    /// </summary>
    private void OnTriggerPreviousButton(GameObject go)
    {
        if (m_currentPage > 0)
        {
            m_currentPage--;
            UpdateFreeServants();
        }
        else
        {
            IcMessageQueue.PushMessage(Language.Get("TextIsFirstPage"));
        }
    }

    private void OnTriggerNextButton(GameObject go)
    {
        if (m_currentPage + 1 < m_iMaxPage)
        {
            m_currentPage++;
            UpdateFreeServants();
        }
        else
        {
            IcMessageQueue.PushMessage(Language.Get("TextIsEndPage"));
        }
    }

    /// <summary>
    /// Final check before sending: it needs 1 to 6 selected servants and at least m_iAddItem empty
    /// backpack slots. It is also subscribed to the shared OnObj event, so it can run without the
    /// sure button.
    /// </summary>
    private void OnObj(object go)
    {
        if (m_selServant.Count < 1)
        {
            IcMessageQueue.PushMessage(Language.Get("TextClickFJHero"));
            return;
        }
        if (m_selServant.Count > 6)
        {
            IcMessageQueue.PushMessage(Language.Get("TextTooMuchFenJie"));
            return;
        }
        if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < m_iAddItem)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
            return;
        }

        SendDecomposeServant(m_selServant);
    }

    /// <summary>
    /// If any selected servant is above ERC_Blue, a confirmation tip is built under m_tipParent and
    /// no request is sent from here. Otherwise the request path runs directly.
    /// </summary>
    private void TriggerSureButton(GameObject go)
    {
        if (IsContainFourStar())
        {
            if (m_tipParent != null && m_tipChild != null)
            {
                GameObject go1 = CUtil.AddChild(m_tipParent, m_tipChild);
                IcOperateTipUI tipui = go1.GetComponent<IcOperateTipUI>();
                if (tipui != null)
                {
                    tipui.SetInfo(Language.Get("TipFenJieMoreFourStar"));
                }
            }
        }
        else
        {
            OnObj(null);
        }
    }

    /// <summary>
    /// Returns at the first RA_COLOR greater than ERC_Blue, and returns false for an empty
    /// selection.
    /// </summary>
    private bool IsContainFourStar()
    {
        for (int i = 0; i < m_selServant.Count; i++)
        {
            if (m_selServant[i].GetAttr((int)RoleAttribute.RA_COLOR) > (int)ERColor.ERC_Blue)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Packet layout: a short command, an sbyte sub-command, an sbyte count, then one int m_iDataId
    /// per role in list order. Returns false when there is no map net or no packet; otherwise
    /// returns the result of Send.
    /// </summary>
    public bool SendDecomposeServant(List<IcRole> pList)
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort((short)ENetCmd.NetCmd_RoleOperate);
                packet.WriteByte((sbyte)CNetCmd.CG_RoleMsg.CG_MSG_DECOMPOSE_SERVANT);
                packet.WriteByte((sbyte)pList.Count);
                for (int i = 0; i < pList.Count; i++)
                {
                    packet.WriteInt(pList[i].m_iDataId);
                }
                return net.Send(packet);
            }
        }
        return false;
    }

    /// <summary>
    /// Free servants are those for which neither IsZhenServant nor IsHasHelpServant is true. The
    /// list is then sorted and the page count recomputed before the current page is drawn.
    /// </summary>
    private void InitFreeServant()
    {
        m_freeServant.Clear();
        m_allServant = CGameWorld.MainRole().GetAllServant();
        foreach (KeyValuePair<long, IcRole> servant in m_allServant)
        {
            if (!CGameWorld.MainRole().IsZhenServant(servant.Value) && !CGameWorld.MainRole().IsHasHelpServant(servant.Value.m_iDataId))
            {
                m_freeServant.Add(servant.Value);
            }
        }
        Sort();
        UpdateFreeServants();
    }

    /// <summary>
    /// Groups servants by RA_COLOR, orders each group by ascending RA_LEVEL, then concatenates the
    /// groups from color 0 up to ERC_Orange, so lower colors come first. Colors outside that range
    /// are not copied back into m_freeServant. OrderBy is stable, so servants with equal levels
    /// keep their earlier order.
    /// </summary>
    private void Sort()
    {
        Dictionary<int, List<IcRole>> tmpDic = new Dictionary<int, List<IcRole>>();
        for (int i = 0; i < m_freeServant.Count; i++)
        {
            int iColor = m_freeServant[i].GetAttr((int)RoleAttribute.RA_COLOR);
            if (!tmpDic.ContainsKey(iColor))
            {
                List<IcRole> tmpList = new List<IcRole>();
                tmpList.Add(m_freeServant[i]);
                tmpDic.Add(iColor, tmpList);
            }
            else
            {
                tmpDic[iColor].Add(m_freeServant[i]);
            }
        }

        for (int i = 0; i <= (int)ERColor.ERC_Orange; i++)
        {
            if (!tmpDic.ContainsKey(i))
            {
                continue;
            }
            var temp = from role in tmpDic[i]
                       orderby role.GetAttr((int)RoleAttribute.RA_LEVEL)
                       select role;
            tmpDic[i] = temp.ToList();
        }

        m_freeServant.Clear();
        for (int i = 0; i <= (int)ERColor.ERC_Orange; i++)
        {
            if (!tmpDic.ContainsKey(i))
            {
                continue;
            }
            m_freeServant.AddRange(tmpDic[i]);
        }

        // Page count for six rows per page, used by the next button and the page label.
        m_iMaxPage = CUtil.GetMaxPage(m_freeServant.Count, 6);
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

    /// <summary>
    /// Row i shows entry m_currentPage*6+i; for example, page index 1 and row 2 show entry 8. Rows
    /// past the end of the list are hidden, and the selected flag lets a redrawn row keep its
    /// highlight.
    /// </summary>
    private void UpdateFreeServants()
    {
        PageLab = string.Format(Language.Get("FormatPage"), m_currentPage + 1, m_iMaxPage);
        for (int i = 0; i < 6; i++)
        {
            if (m_freeServantUIs[i] == null)
            {
                break;
            }
            int tmpIndex = m_currentPage * 6 + i;
            if (m_freeServant.Count > tmpIndex)
            {
                m_freeServantUIs[i].gameObject.SetActive(true);
                m_freeServantUIs[i].UpdatServantInfo(m_freeServant[tmpIndex], m_selServant.Contains(m_freeServant[tmpIndex]), this);
            }
            else
            {
                m_freeServantUIs[i].gameObject.SetActive(false);
            }
        }
    }
}
