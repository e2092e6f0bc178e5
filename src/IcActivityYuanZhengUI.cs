using UnityEngine;

/// <summary>
/// The expedition (yuan zheng) panel of the activities: its 15 stages, each with a box, the
/// detail of a stage and the line-up of the heroes that go. Saved attribute 24 holds the stage
/// the player may challenge; the stages below it are done and their boxes open.
/// </summary>
public class IcActivityYuanZhengUI : MonoBehaviour
{
    [SerializeField]
    private IcActivityYuanZhengLvlUI[] m_lvls = new IcActivityYuanZhengLvlUI[15];

    [SerializeField]
    private IcActivityYuanZhengLvlBox[] m_boxes = new IcActivityYuanZhengLvlBox[15];

    [SerializeField]
    private IcActivityYuanZhengLvlDetailUI m_lvlDetail;

    [SerializeField]
    private IcActivityYuanZhengSelectUI m_selectUI;

    void Awake()
    {
        for (int i = 0; i < m_lvls.Length; i++)
        {
            if (m_lvls[i] != null)
            {
                UIEventListener.Get(m_lvls[i].gameObject, i).onClickIndex += ClickLvl;
            }
        }
    }

    void Start()
    {
        UpdateLvlInfo();
    }

    /// <summary>
    /// Shows the stages and boxes against the stage the player may challenge. The client keeps
    /// no unclaimed box: a box opens once its stage is done.
    /// </summary>
    public void UpdateLvlInfo()
    {
        int iNowLvl = CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrType.ESaveType_YuanZheng);
        for (int i = 0; i < m_lvls.Length; i++)
        {
            if (m_lvls[i] != null)
            {
                m_lvls[i].SetInfo(i, iNowLvl, false);
            }
        }
        for (int i = 0; i < m_boxes.Length; i++)
        {
            if (m_boxes[i] != null)
            {
                m_boxes[i].UpdateInfo(i, iNowLvl, false);
            }
        }
        if (m_lvlDetail != null && m_lvlDetail.gameObject.activeSelf)
        {
            m_lvlDetail.SetInfo(iNowLvl);
        }
    }

    public void ShowYuanZhengSelect()
    {
        if (m_lvlDetail != null)
        {
            m_lvlDetail.gameObject.SetActive(false);
        }
        if (m_selectUI != null)
        {
            m_selectUI.gameObject.SetActive(true);
            m_selectUI.ShowYuanZhengInfo();
        }
    }

    public void AddRoleToFightList(IcRole pRole)
    {
        if (m_selectUI != null)
        {
            m_selectUI.UpdateChuZhanData(pRole);
        }
    }

    private void ClickLvl(GameObject go, int iIndex)
    {
        if (m_lvlDetail != null)
        {
            m_lvlDetail.gameObject.SetActive(true);
            m_lvlDetail.SetInfo(iIndex);
        }
    }
}
