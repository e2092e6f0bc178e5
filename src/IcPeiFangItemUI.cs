/*
 * One row of the recipe picker: it shows a recipe item in a slot with its name and level, and a
 * button that selects or cancels it. IcSelectPeiFangUI calls SetInfo with the item and the current
 * selection; a click closes the picker and tells the EquipHeChengPanel to take the recipe or clear
 * it.
 */
using UnityEngine;

/// <summary>
/// 配方子项脚本
/// </summary>
public class IcPeiFangItemUI : MonoBehaviour 
{
    [SerializeField]
    private GameObject m_select;

    private IcSelectPeiFangUI m_peiFangUI = null;

    private CIsObject m_cObject = null;                             //物品对象

    /// <summary>
    /// True when this row's item is the current selection; it picks the button text and whether a
    /// click selects or clears.
    /// </summary>
    private bool bSelect = false;

    [SerializeField]
    private UILabel m_itemName;

    [SerializeField]
    private UILabel m_itemCategory;

    [SerializeField]
    private UILabel m_buttonLab;

    [SerializeField]
    private GameObject m_slotParent;

    [SerializeField]
    private GameObject m_slotPrefab;

    // Use this for initialization
    void Start()
    {
        InitButton();
    }

    private void InitButton()
    {
        if (m_select != null)
        {
            UIEventListener.Get(m_select).onClick = TriggerSelectEvent;
        }
    }

    private void TriggerSelectEvent(GameObject go)
    {
        if(m_peiFangUI == null || m_cObject == null)
        {
            return;
        }

        // Only level values 1 to 3 can be chosen; any other value shows a message and leaves the
        // picker open.
        if (m_cObject.QueryItem().m_iVNum0 < 1 || m_cObject.QueryItem().m_iVNum0 >= 4)
        {
            IcMessageQueue.PushMessage(Language.Get("Msg_NotHasPeiFang"));
            return;
        }

        m_peiFangUI.FinishSelectPeiFang();

        if (!bSelect)
        {
            if (IcCommonUIManager.Instance.EquipHeChengPanel != null)
            {
                IcCommonUIManager.Instance.EquipHeChengPanel.SetSelectPeiFang(m_cObject);
            }
        }
        else
        {
            if (IcCommonUIManager.Instance.EquipHeChengPanel)
            {
                IcCommonUIManager.Instance.EquipHeChengPanel.ClearPeiFang();
            }
        }
    }

    /// <summary>
    /// 设置配方信息
    /// </summary>
    public void SetInfo(IcSelectPeiFangUI peiFangUI, CIsObject cObj, CIsObject selObj)
    {
        // bSelect becomes true only when both objects exist with the same m_oId, and false when
        // either is null; two different items leave its previous value.
        if(cObj == null || selObj == null)
        {
            bSelect = false;
        }
        if (cObj != null && selObj != null && cObj.m_oId == selObj.m_oId)
        {
            bSelect = true;
        }

        m_peiFangUI = peiFangUI;
        m_cObject = cObj;
        SetBaseInfo();
    }

    private string ItemName
    {
        set
        {
            if (m_itemName != null)
            {
                m_itemName.text = value;
            }
        }
    }

    private string ItemCategory
    {
        set
        {
            if (m_itemCategory != null)
            {
                m_itemCategory.text = value;
            }
        }
    }

    private string ButtonLab
    {
        set
        {
            if (m_buttonLab != null)
            {
                m_buttonLab.text = value;
            }
        }
    }

    /// <summary>
    /// 设置物品的基本信息
    /// </summary>
    private void SetBaseInfo()
    {
        if (m_cObject == null)
        {
            return;
        }

        if (m_slotParent == null || m_slotPrefab == null)
        {
            return;
        }

        // Each call adds a new slot child without removing earlier ones.
        GameObject go = CUtil.AddChild(m_slotParent, m_slotPrefab);

        if (go != null)
        {
            IcSlot slot = go.GetComponent<IcSlot>();

            if (slot != null)
            {
                slot.ServedObj = m_cObject;
            }
        }

        ItemName = m_cObject.QualityName;

        ItemCategory = GetPinStringBaseCategory(m_cObject.QueryItem().m_iVNum0);

        // A selected row offers Cancel, which clears the recipe when clicked.
        ButtonLab = bSelect ? Language.Get("Cancel") : Language.Get("Text_Select");
    }

    private string GetPinStringBaseCategory(int iPin)
    {

        // The level is shown as stored. An m_iVNum0 of 2 is formatted as the Chinese numeral for
        // 2.
        string strPin = CUtil.GetChinaNumber(iPin);
        strPin = string.Format(Language.Get("TextRecipeLevel"), strPin);
        return strPin;
    }
}
