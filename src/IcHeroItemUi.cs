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

    // The gem view's bar a part, as m_equipSlots.
    [SerializeField]
    private IcGemSlot[] m_gemSlots = new IcGemSlot[(int)EEquipPart.EEP_Max];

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
        updateGemView();
    }

    /// <summary>
    /// The bag row's equip button: the item is checked against the shown role's equipment box,
    /// then asked of the server; the reply puts it on.
    /// </summary>
    public void OnUse(CIsObject pItem)
    {
        if (m_role != null && m_role.GivePetItem(pItem, true))
        {
            m_role.GivePetItem(pItem, false);
        }
        UpdateEquipSlots();
    }

    void Start()
    {
        foreach (IcSlot slot in m_equipSlots)
        {
            if (slot != null)
            {
                UIEventListener.Get(slot.gameObject).onClick += OnClickSlot;
            }
        }
    }

    // A worn item's slot clicked: the fight role takes it off (the reply moves it to the bag).
    void OnClickSlot(GameObject go)
    {
        int i = System.Array.FindIndex(m_equipSlots, s => s != null && s.gameObject == go);
        CIsEquipmentBox pBox = (m_role != null) ? m_role.GetEquipBox() : null;
        if (i >= 0 && m_bFightRole && pBox != null && pBox.m_PetItem[i] != null)
        {
            m_role.GetPetItem((EEquipPart)i, false);
        }
    }

    // The equipment slots and each part's gem bar, from the shown role's gemInfo.
    public void updateGemView()
    {
        UpdateEquipSlots();
        for (int i = 0; i < m_gemSlots.Length; i++)
        {
            if (m_gemSlots[i] != null && m_role != null)
            {
                m_gemSlots[i].setGemInfo(m_role.gemInfo[(EEquipPart)i]);
            }
        }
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
