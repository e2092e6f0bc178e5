/*
 * Fills the panel from the land's secret-area list at the given index. The chosen entry is stored
 * in the UI data manager as NowMiJingData. SetFightMijing later reads that shared value, not this
 * component's field, to pick the fight id. A fight's done mark comes from one bit of the player's
 * record for the area, indexed by fight position.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Secret-area (秘境) panel of a land: the area's name, description, star requirement, its five
/// fights (done ones marked) and its awards. The start button asks the server to open the area
/// (IcPlayer.SendLookMijing); the server answers with the fight to play, which SetFightMijing
/// enters as a client map.
/// </summary>
public class IcMiJingUI : MonoBehaviour
{
    #region 成员变量
    #region 序列化成员变量
    [SerializeField]
    private UILabel m_name;
    [SerializeField]
    private UILabel m_desc;
    [SerializeField]
    private UILabel m_needStar;
    [SerializeField]
    private UILabel[] m_fightNames = new UILabel[CRoleDefine.MAX_MIJING_NUM];
    [SerializeField]
    private GameObject[] m_fightDone = new GameObject[CRoleDefine.MAX_MIJING_NUM];
    [SerializeField]
    private UILabel[] m_awards = new UILabel[CRoleDefine.AWARD_MIJING_NUM];
    [SerializeField]
    private GameObject m_startButton;
    [SerializeField]
    private GameObject m_closeButton;
    #endregion

    /// <summary>
    /// The entry currently shown; it stays null until SetBaseInfo succeeds.
    /// </summary>
    private stMiJingData m_data = null;
    #endregion

    void Start()
    {
        if (m_startButton != null)
        {
            UIEventListener.Get(m_startButton).onClick = OnTriggerStart;
        }
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnTriggerClose;
        }
    }

    #region 公共功能方法
    public void SetBaseInfo(int landId, int index)
    {
        List<stMiJingData> list = CGameWorld.GetRoleManager().GetLandMijing(landId);
        // A missing list or an out-of-range index hides the panel and leaves the previous
        // NowMiJingData unchanged.
        if (list == null || index < 0 || index >= list.Count)
        {
            gameObject.SetActive(false);
            return;
        }

        m_data = list[index];
        CGameWorld.GetUIDataManager().NowMiJingData = m_data;

        SetText(m_name, m_data.strName);
        SetText(m_desc, m_data.strDesc);
        // Shows the chapter stars earned over the stars needed, for example "12/15".
        SetText(m_needStar, string.Format("{0}/{1}", CGameWorld.MainRole().GetChapterStar(landId), m_data.iNeedStar));

        stMiJingPlayer player = CGameWorld.MainRole().FindMiJing(m_data.iId);
        // The loop is bounded by both lengths, so labels beyond the entry's fight names keep their
        // old text.
        for (int i = 0; i < m_fightNames.Length && i < m_data.strFgtName.Length; i++)
        {
            SetText(m_fightNames[i], m_data.strFgtName[i]);
            if (m_fightDone[i] != null)
            {
                // Fight i is marked done when bit 1 << i is set; for i = 2, the value tested is 4.
                // With no player record, no fight is marked.
                m_fightDone[i].SetActive(player != null && player.IsCheckEven(1 << i));
            }
        }

        for (int i = 0; i < m_awards.Length && i < m_data.iAwardType.Length; i++)
        {
            string award = string.Empty;
            // An award type of 0 is an empty slot. Otherwise the item's name is shown, or its raw
            // type id if the item is not found, followed by the count, as in "name x5".
            if (m_data.iAwardType[i] != 0)
            {
                CIsItem item = CGameWorld.GetItemManager().Search(m_data.iAwardType[i]);
                award = string.Format("{0} x{1}", item != null ? item.Name : m_data.iAwardType[i].ToString(), m_data.iAwardVals[i]);
            }
            SetText(m_awards[i], award);
        }
    }

    public void SetFightMijing(int iFightIdx)
    {
        stMiJingData data = CGameWorld.GetUIDataManager().NowMiJingData;
        // Rejects missing data, an out-of-range index and a fight id of zero or less.
        if (data == null || iFightIdx < 0 || iFightIdx >= data.iFightId.Length || data.iFightId[iFightIdx] <= 0)
        {
            return;
        }

        gameObject.SetActive(false);
        CGameWorld.GetSceneManager().ChangeToClientMap(data.iFightId[iFightIdx]);
    }
    #endregion

    private void SetText(UILabel label, string text)
    {
        if (label != null)
        {
            label.text = text;
        }
    }

    private void OnTriggerStart(GameObject go)
    {
        // This only sends the request. The panel stays open until the server's answer reaches
        // SetFightMijing.
        CGameWorld.MainRole().SendLookMijing();
    }

    private void OnTriggerClose(GameObject go)
    {
        gameObject.SetActive(false);
    }
}
