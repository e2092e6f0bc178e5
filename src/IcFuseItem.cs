/*
 * A single entry in the fuse list. It shows one object's slot, name and up to five star sprites,
 * and toggles its own selection by asking the owning IcFuseUI to select it or cancel it. The flag
 * and highlight change only when that call returns true, and UpdateInfo must bind the UI and
 * object first.
 */
using UnityEngine;

public class IcFuseItem : MonoBehaviour
{
    [SerializeField]
    private GameObject m_Slot;
    [SerializeField]
    private GameObject m_templateSlot;
    [SerializeField]
    private UILabel m_name;
    [SerializeField]
    private UISprite[] m_stars = new UISprite[5];
    [SerializeField]
    private UISprite m_selectEffect;
    
    private bool bIsClick = false;

    private IcFuseUI m_pFuseUI;
    private CIsObject m_pNowObj;

    private void Clear()
    {
        bIsClick = false;
        m_pFuseUI = null;
        m_pNowObj = null;
        m_selectEffect.enabled = bIsClick;
        CUtil.DeleteAllChildren(m_Slot);
        m_name.text = string.Empty;
        for (int i = 0; i < 5; i++)
        {
            // Every star is reset to the empty sprite at size 40; filled stars are drawn at size
            // 50.
            m_stars[i].transform.localScale = new Vector3(40.0f, 40.0f, 1.0f);
            m_stars[i].spriteName = "combat_icon_lose_star";
        }
    }

    public void UpdateInfo(IcFuseUI pUI, CIsObject pObject)
    {
        Clear();
        if (null == pUI || null == pObject) return;
        m_pFuseUI = pUI;
        m_pNowObj = pObject;

        IcSlot temp = CUtil.AddChild(m_Slot, m_templateSlot).GetComponent<IcSlot>();
        if (null != temp)
        {
            temp.ServedObj = pObject;
            temp.IsEnable = false;
            temp.HileStar();
        }

        m_name.text = pObject.QualityName;
        // The star count is the item-colour attribute, filling stars from index 0 upward.
        int star = pObject.QueryData().GetAttr((int)RoleAttribute.RA_ItemColor);
        for (int i = 0; i < star; i++)
        {
            m_stars[i].transform.localScale = new Vector3(50.0f, 50.0f, 1.0f);
            m_stars[i].spriteName = "combat_icon_win_star";
        }
    }

    /// <summary>
    /// Runs on NGUI's click message. When the UI or object is missing on a select, only a log line
    /// is written and the flag still flips.
    /// </summary>
    private void OnClick()
    {
        if (bIsClick)
        {
            if (null == m_pFuseUI)
            {
                return;
            }
            // Passes true as the second argument, whereas IcFuseSelect's own click passes false.
            if (!m_pFuseUI.CancelSelectWing(this, true))
            {
                return;
            }
        }
        else
        {
            if (null != m_pFuseUI && null != m_pNowObj)
            {
                if (!m_pFuseUI.SelectWing(m_pNowObj, this))
                {
                    return;
                }
            }
            else
            {
                IcLog.Log("fuseUI or nowObj is null !");
            }
        }

        bIsClick = !bIsClick;
        m_selectEffect.enabled = bIsClick;
    }

    /// <summary>
    /// Lets the owner clear the highlight without calling back into IcFuseUI.
    /// </summary>
    public void CancelSelect()
    {
        bIsClick = false;
        m_selectEffect.enabled = bIsClick;
    }
}
