using UnityEngine;

/// <summary>
/// The hero's doll in the equipment and look panels: one slot a part of the hero's equipment
/// box, shown either with the bag (equip view) or with the gem bag (gem view).
/// </summary>
public class IcHeroItemUi : MonoBehaviour
{
    [SerializeField]
    private IcSlot[] m_equipSlots = new IcSlot[(int)EEquipPart.EEP_Max];

    [SerializeField]
    private GameObject m_equipView;

    [SerializeField]
    private GameObject m_gemView;

    private IcRole m_role;
    private bool m_bFightRole;

    /// <summary>
    /// Shows the equipment of pRole; bFightRole tells whether it is the role that fights (the
    /// main one), whose items the player can take off.
    /// </summary>
    public void UpdateRole(IcRole pRole, bool bFightRole)
    {
        m_role = pRole;
        m_bFightRole = bFightRole;
        UpdateEquipSlots();
    }

    public void OnUse(CIsObject pItem)
    {
        UpdateEquipSlots();
    }

    public void updateGemView()
    {
        UpdateEquipSlots();
    }

    public void OnShowEquipOrGem(bool bShowEquip)
    {
        if (m_equipView != null)
        {
            m_equipView.SetActive(bShowEquip);
        }
        if (m_gemView != null)
        {
            m_gemView.SetActive(!bShowEquip);
        }
    }

    private void UpdateEquipSlots()
    {
        CIsEquipmentBox pBox = (m_role != null) ? m_role.GetEquipBox() : null;
        for (int i = 0; i < m_equipSlots.Length; i++)
        {
            if (m_equipSlots[i] == null)
            {
                continue;
            }
            m_equipSlots[i].ServedObj = (pBox != null) ? pBox.m_PetItem[i] : null;
            m_equipSlots[i].IsEnable = m_bFightRole;
        }
    }
}
