/*
 * A row of the equipment list: shows the item in a slot with its name and quality text, forwards
 * checkbox changes to the merge panel, and takes its tick from the item's m_bCompositeSelect flag,
 * which the panel keeps up to date.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;

//作用：装备合成UI
public class IcHeChengItemUI : MonoBehaviour
{    
    [SerializeField]
    private UICheckbox                  m_checkBox;
    private IcEquipHeChengPanel         m_hechengPanel;
    private CIsObject                   m_cObject;   //保存数据

    [SerializeField]
    private UILabel                     m_itemName;
    [SerializeField]
    private UILabel                     m_itemCategory;
    [SerializeField]
    private GameObject                  m_slotParent;
    [SerializeField]
    private GameObject                  m_slotPrefab;

    void Start()
    {
        InitCheckBox();
    }

    void InitCheckBox()
    {
        if (m_checkBox != null)
        {
            m_checkBox.onStateChange = CheckBoxStateChange;
        }
    }
    /// <summary>
    /// Ignored until SetInfo has supplied both the panel and the item.
    /// </summary>
    void CheckBoxStateChange(bool bChange)
    {        
        if (m_hechengPanel == null || m_cObject == null)
        {
            return;
        }

        m_hechengPanel.SetSpecificEquip(m_cObject, this, bChange);
    }
    public void SetItemState(bool bState)
    {
        if (m_checkBox != null)
        {
            m_checkBox.isChecked = bState;
        }
    }

    /// <summary>
    /// Meant to be called once per row; each call adds another slot under m_slotParent.
    /// </summary>
    public void SetInfo(IcEquipHeChengPanel hechengPanel, CIsObject cObj)
    {
        m_hechengPanel = hechengPanel;
        m_cObject = cObj;

        SetBaseInfo();
    }

    String ItemName
    {
        set
        {
            if (m_itemName!= null)
            {
                m_itemName.text = value;
            }
        }
    }
    String ItemCategory
    {
        set
        {
            if (m_itemCategory != null)
            {
                m_itemCategory.text = value;
            }
        }
    }
    void SetBaseInfo()
    {
        if(m_cObject==null)
        {
            return;
        }

        if (m_slotParent == null || m_slotPrefab == null)
        {
            return;
        }

        GameObject slotInst=CUtil.AddChild(m_slotParent,m_slotPrefab);
        if (slotInst != null)
        {
            IcSlot slot = slotInst.GetComponent<IcSlot>();
            if (slot != null)
            {
                slot.ServedObj = m_cObject;
            }
        }

        ItemName = m_cObject.QualityName;
        ItemCategory = GetPinStringBaseCategory(m_cObject.QueryItem().m_iCategory);

        // The tick mirrors whether the item already sits in a merge slot.
        Boolean bState = m_cObject.m_bCompositeSelect;
        SetItemState(bState);
    }

    /// <summary>
    /// Lets the panel resync this row after slots change; does nothing before an item is set.
    /// </summary>
    public void SetItemState()
    {
        if (m_cObject != null)
        {
            Boolean bState = m_cObject.m_bCompositeSelect;
            SetItemState(bState);
        }
    }

    /// <summary>
    /// Formats the quality number as a Chinese numeral into the localized quality text.
    /// </summary>
    string GetPinStringBaseCategory(int iPin)
    {
        String chinaNum = CUtil.GetChinaNumber(iPin);
        chinaNum = string.Format(Language.Get("Text_QualityNum"), chinaNum);
        return chinaNum;
    }
}
