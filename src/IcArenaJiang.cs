/*
 * Shows one creature in a single slot with its name and level, replacing whatever slot the
 * container held before.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;

public class IcArenaJiang : MonoBehaviour {

    [SerializeField]
    GameObject m_slot;

    [SerializeField]
    GameObject m_templateSlot;

    [SerializeField]
    UILabel m_name;

    [SerializeField]
    UILabel m_level;

    public void UpdateInfo(CBaseCreature pRole)
    {
        // Removing old children first means repeated calls do not stack slots.
        CUtil.DeleteAllChildren(m_slot);

        GameObject obj = CUtil.AddChild(m_slot, m_templateSlot);
        IcSlot slot = obj.GetComponent<IcSlot>();
        if(null != slot)
        {
            slot.ServedObj = pRole;
        }

        m_name.text = pRole.GetName();
        m_level.text = string.Format(Language.Get("LvlFormat"), pRole.GetAttr(22));
    }
}
