/*
 * A target slot in the fuse screen. It shows the chosen object with its name and five stars, and
 * remembers the IcFuseItem it came from and the select type. Clicking it asks the IcFuseUI to
 * cancel that item's selection and then empties the slot. UpdateFinishedInfo shows a result item
 * with a strength level instead, without binding a UI or source item, so clicks on that result do
 * nothing.
 */
using UnityEngine;

public class IcFuseSelect : MonoBehaviour
{
    [SerializeField]
    private UILabel m_name;
    [SerializeField]
    private GameObject m_slot;
    [SerializeField]
    private GameObject m_templateSlot;
    [SerializeField]
    private GameObject m_starObject;
    [SerializeField]
    private UISprite[] m_stars = new UISprite[5];

    /// <summary>
    /// Set by UpdateInfo and reset to Main by Clear.
    /// </summary>
    private IcFuseUI.ESelectType m_pNowType;
    /// <summary>
    /// Public and read by IsEmpty; null means the slot holds nothing.
    /// </summary>
    public CIsObject m_pNowObj = null;
    private IcFuseUI m_pNowUI;
    /// <summary>
    /// The list entry that filled this slot, used on click to cancel its selection; null for a
    /// finished result.
    /// </summary>
    public IcFuseItem m_pSelItem = null;
    
	// Use this for initialization
    void Start()
    {
        Clear();
    }

    public void Clear()
    {
        m_name.text = string.Empty;
        m_starObject.SetActive(false);
        CUtil.DeleteAllChildren(m_slot);
        
        m_pNowObj = null;
        m_pNowUI = null;
        m_pSelItem = null;
        m_pNowType = IcFuseUI.ESelectType.Main;
    }

    public bool UpdateInfo(CIsObject pObj, IcFuseUI pUI, IcFuseUI.ESelectType type, IcFuseItem pItem = null)
    {
        if (null == pObj || null == pUI)
        {
            return false;
        }
        m_pNowObj = pObj;
        m_pNowUI = pUI;
        m_pSelItem = pItem;
        m_pNowType = type;
        m_name.text = pObj.QualityName;

        m_starObject.SetActive(true);
        // A colour value of 7 still fills only 5 stars, so indexing m_stars stays in range. Filled
        // stars use size 20 and empty ones size 17.
        int star = Mathf.Min(5, pObj.QueryData().GetAttr((int)RoleAttribute.RA_ItemColor));     // 防错
        for (int i = 0; i < 5; i++)
        {
            if (i < star)
            {
                m_stars[i].transform.localScale = new Vector3(20.0f, 20.0f, 1.0f);
                m_stars[i].spriteName = "combat_icon_win_star";
            }
            else
            {
                m_stars[i].transform.localScale = new Vector3(17.0f, 17.0f, 1.0f);
                m_stars[i].spriteName = "combat_icon_lose_star";
            }
        }

        // The slot copy is display-only, with IsEnable off and its stars hidden.
        IcSlot temp = CUtil.AddChild(m_slot, m_templateSlot).GetComponent<IcSlot>();
        if (null != temp)
        {
            temp.ServedObj = pObj;
            temp.IsEnable = false;
            temp.HileStar();
        }
        return true;
    }

    public bool IsEmpty()
    {
        return null == m_pNowObj;
    }

    /// <summary>
    /// Acts only while bound to a UI and a source item. It passes false as the second argument and
    /// then clears both the display and the binding.
    /// </summary>
    private void OnClick()
    {
        if (null != m_pNowUI && null != m_pSelItem)
        {
            m_pNowUI.CancelSelectWing(m_pSelItem, false);
            Clear();
        }
    }

    public void UpdateFinishedInfo(CIsItem pItem, int iMaxStrengthLvl, int iStar)
    {
        if (null == pItem) return;
        m_name.text = pItem.QualityName;

        m_starObject.SetActive(true);
        // Uses the same clamp and star sizes as UpdateInfo. Unlike that method, this one leaves
        // m_pNowObj, m_pNowUI and m_pSelItem as they were.
        iStar = Mathf.Min(5, iStar);
        for (int i = 0; i < 5; i++)
        {
            if (i < iStar)
            {
                m_stars[i].transform.localScale = new Vector3(20.0f, 20.0f, 1.0f);
                m_stars[i].spriteName = "combat_icon_win_star";
            }
            else
            {
                m_stars[i].transform.localScale = new Vector3(17.0f, 17.0f, 1.0f);
                m_stars[i].spriteName = "combat_icon_lose_star";
            }
        }

        IcSlot temp = CUtil.AddChild(m_slot, m_templateSlot).GetComponent<IcSlot>();
        if (null != temp)
        {
            temp.ServedObj = pItem;
            temp.IsEnable = false;
            temp.StrengthLvl = iMaxStrengthLvl;
        }
    }
}
