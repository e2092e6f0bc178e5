/*
 * Fills one chest panel for a land and chest index from IcWorldMap: money, VIP money, the item
 * lines, a finished/needed star count, and the got state, which shows either the get button or the
 * got mark. The land and index are kept so that AwardSuccess can redraw the same chest and
 * OnTriggerGet can claim it. An unknown land or an out-of-range index leaves the money and item
 * labels unchanged.
 */
using UnityEngine;

/// <summary>
/// Reward chest of a land (copper, silver, gold by index 0..2): what it holds, the stars it needs
/// and whether it was taken. The get button sends the claim (IcWorldMap.SendGetChapterAward) once
/// IcWorldMap.CanGetChapterBox allows it; AwardSuccess refreshes the panel after the server's
/// answer.
/// </summary>
public class IcTreasureAwardUI : MonoBehaviour
{
    #region 成员变量
    #region 序列化成员变量
    [SerializeField]
    private UILabel m_money;
    [SerializeField]
    private UILabel m_vipMoney;
    [SerializeField]
    private UILabel[] m_items = new UILabel[CMapDefine.MAX_ITEM_AWARD];
    [SerializeField]
    private UILabel m_star;
    [SerializeField]
    private GameObject m_getButton;
    [SerializeField]
    private GameObject m_hasGot;
    [SerializeField]
    private GameObject m_closeButton;
    #endregion

    /// <summary>
    /// Set only by SetBaoXiangData; before the first call both are 0.
    /// </summary>
    private int m_landId = 0;
    private int m_index = 0;
    #endregion

    void Start()
    {
        if (m_getButton != null)
        {
            UIEventListener.Get(m_getButton).onClick = OnTriggerGet;
        }
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnTriggerClose;
        }
    }

    #region 公共功能方法
    public void SetBaoXiangData(int landId, int index)
    {
        m_landId = landId;
        m_index = index;

        IcWorldMap map = IcWorldMap.instance;
        stChapterAward[] awards;
        // The index is bounds-checked against that land's chests, so index 2 needs at least three
        // entries.
        if (map.m_oChapterAward.TryGetValue(landId, out awards) && index >= 0 && index < awards.Length)
        {
            stChapterAward award = awards[index];
            SetText(m_money, award.m_iMoney.ToString());
            SetText(m_vipMoney, award.m_vipMoney.ToString());
            for (int i = 0; i < m_items.Length; i++)
            {
                string text = string.Empty;
                // Slots past the award's items, or with an item id of 0 or less, get empty text,
                // which clears lines left over from a previously shown chest.
                stItemInfo info = (award.m_pItems != null && i < award.m_pItems.Length) ? award.m_pItems[i] : null;
                if (info != null && info.m_iItemId > 0)
                {
                    CIsItem item = CGameWorld.GetItemManager().Search(info.m_iItemId);
                    // An item the item manager doesn't know shows its numeric id instead, e.g.
                    // "1005 x3".
                    text = string.Format("{0} x{1}", item != null ? item.Name : info.m_iItemId.ToString(), info.m_iItemNum);
                }
                SetText(m_items[i], text);
            }
        }

        // The star text needs the land in nodeTrace; otherwise the label keeps its old text.
        if (map.nodeTrace.ContainsKey(landId))
        {
            SetText(m_star, string.Format("{0}/{1}", map.GetFinishedStar(landId), map.GetBaoXiangStarNum(landId, index)));
        }

        // A chest already taken hides the get button, so it cannot be claimed again from this
        // panel.
        bool got = map.IsGetChapterBox(landId, index);
        if (m_hasGot != null)
        {
            m_hasGot.SetActive(got);
        }
        if (m_getButton != null)
        {
            m_getButton.SetActive(!got);
        }
    }

    public void AwardSuccess()
    {
        // An inactive panel is not redrawn here; it is filled again by the next SetBaoXiangData.
        if (gameObject.activeSelf)
        {
            SetBaoXiangData(m_landId, m_index);
        }
    }
    #endregion

    private void SetText(UILabel label, string text)
    {
        if (label != null)
        {
            label.text = text;
        }
    }

    private void OnTriggerGet(GameObject go)
    {
        IcWorldMap map = IcWorldMap.instance;
        // The claim carries the land as a short and the index as an sbyte; when the claim is
        // refused while the stars suffice, nothing is shown.
        if (map.CanGetChapterBox((short)m_landId, (sbyte)m_index))
        {
            map.SendGetChapterAward((short)m_landId, (sbyte)m_index);
        }
        else if (map.nodeTrace.ContainsKey(m_landId) && map.GetFinishedStar(m_landId) < map.GetBaoXiangStarNum(m_landId, m_index))
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_ChapterStar);
        }
    }

    private void OnTriggerClose(GameObject go)
    {
        // Closing only hides the panel; its land and index stay for the next use.
        gameObject.SetActive(false);
    }
}
