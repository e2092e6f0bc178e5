/*
 * Shows one help-servant slot in one of three states: locked, open but empty, or filled with a
 * creature and its attribute bonus. UpdateHelpServantData stores the creature and re-evaluates the
 * state. m_limitLvl, set in the inspector, is both the unlock threshold and the selector for the
 * bonus formula. Clicks on the collider raise IcCommonUIManager.OnPos with m_limitLvl and
 * m_fghtIndex, and the collider is disabled while the slot is locked.
 */
using UnityEngine;

public class IcPreparingHelpServantUI : MonoBehaviour
{
    [SerializeField]
    private int m_limitLvl = -1;
    [SerializeField]
    private int m_fghtIndex = -1;

    /// <summary>
    /// State indices for SetPartEnable; any other value is ignored there.
    /// </summary>
    private const int UNREACH_LEVEL_INDEX = 0;
    private const int REACH_LEVEL_UNDATA_INDEX = 1;
    private const int REACH_LEVEL_DATA_INDEX = 2;

    [SerializeField]
    private BoxCollider m_collider;
    /// <summary>
    /// Percentage rate from GetNewEvenNum for this slot, kept from the last update that had a
    /// creature.
    /// </summary>
    private int iRate = 0;

    [SerializeField]
    private GameObject m_servantSlotParent;
    [SerializeField]
    private GameObject m_servantSlot;

    [SerializeField]
    private GameObject m_unOpenPart;
    [SerializeField]
    private GameObject m_openPart;
    [SerializeField]
    private GameObject m_dataPart;

    [SerializeField]
    private UILabel m_addValue;

    [SerializeField]
    private UISprite m_roleIcon;

    private CBaseCreature m_creature;

    private void Start()
    {
        InitButton();
    }

    private void InitButton()
    {
        if (m_collider != null)
        {
            UIEventListener.Get(m_collider.gameObject).onClick = OnTriggerButton;
        }
    }

    /// <summary>
    /// Forwards the slot's inspector settings; while OnPos is unset, a click does nothing.
    /// </summary>
    private void OnTriggerButton(GameObject go)
    {
        if (IcCommonUIManager.Instance.OnPos != null)
        {
            IcCommonUIManager.Instance.OnPos(m_limitLvl, m_fghtIndex);
        }
    }

    private bool ColliderEnable
    {
        set
        {
            if (m_collider != null)
            {
                m_collider.enabled = value;
            }
        }
    }

    private void InitData()
    {
        // The slot unlocks when GetMaxHelpIndex is at least m_limitLvl+1; for example, m_limitLvl
        // 1 needs 2. An unlocked slot with no creature shows the open, empty part.
        if (CGameWorld.MainRole().GetMaxHelpIndex() < m_limitLvl + 1)
        {
            SetPartEnable(UNREACH_LEVEL_INDEX);
            ColliderEnable = false;
        }
        else
        {
            ColliderEnable = true;
            if (null == m_creature)
            {
                SetPartEnable(REACH_LEVEL_UNDATA_INDEX);
            }
            else
            {
                SetPartEnable(REACH_LEVEL_DATA_INDEX);
                if (m_servantSlotParent != null && m_servantSlot != null)
                {
                    // Existing children are cleared first, so each update leaves a single
                    // IcServantSlot.
                    CUtil.DeleteAllChildren(m_servantSlotParent);
                    GameObject slotInstance = CUtil.AddChild(m_servantSlotParent, m_servantSlot);
                    slotInstance.transform.localPosition = new Vector3(0, 0, -1);
                    IcServantSlot slot = slotInstance.GetComponent<IcServantSlot>();
                    if (slot != null)
                    {
                        slot.InitData(m_creature);
                    }
                }

                // iRate is used as a percentage. In case 0, Strong 200 with iRate 15 gives
                // 200*15*0.01 = 30, shown as +30. Cases 1 and 2 average two attributes first:
                // PhyCrit 100, MagicCrit 60 and iRate 10 give (1000+600)/2*0.01 = 8. The int cast
                // drops any fraction, and any other m_limitLvl leaves the label unchanged.
                iRate = m_creature.GetNewEvenNum(m_limitLvl);
                switch (m_limitLvl)
                {
                    case 0:
                        AddValue = string.Format("+{0}", (int)(m_creature.GetValidAttr((int)EShuXingDef.Strong) * iRate * 0.01f));
                        break;
                    case 1:
                        AddValue = string.Format("+{0}", (int)((m_creature.GetValidAttr((int)EShuXingDef.PhyCrit) * iRate + m_creature.GetValidAttr((int)EShuXingDef.MagicCrit) * iRate) / 2 * 0.01f));
                        break;
                    case 2:
                        AddValue = string.Format("+{0}", (int)((m_creature.GetValidAttr((int)EShuXingDef.CritResis) * iRate + m_creature.GetValidAttr((int)EShuXingDef.Tenacity) * iRate) / 2 * 0.01f));
                        break;
                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Only one state is switched on per call. The parts of the other states are turned off.
    /// </summary>
    private void SetPartEnable(int index)
    {
        if (index < UNREACH_LEVEL_INDEX || index > REACH_LEVEL_DATA_INDEX)
        {
            return;
        }
        // If any of the three parts is unassigned, nothing is toggled.
        if (m_unOpenPart == null || m_openPart == null || m_dataPart == null)
        {
            return;
        }
        // The activeSelf checks skip redundant SetActive calls. The default branch handles
        // REACH_LEVEL_DATA_INDEX, the only value left after the range check.
        switch (index)
        {
            case UNREACH_LEVEL_INDEX:
                if (!m_unOpenPart.activeSelf)
                {
                    m_unOpenPart.SetActive(true);
                }
                if (m_openPart.activeSelf)
                {
                    m_openPart.SetActive(false);
                }
                if (m_dataPart.activeSelf)
                {
                    m_dataPart.SetActive(false);
                }
                break;
            case REACH_LEVEL_UNDATA_INDEX:
                if (m_unOpenPart.activeSelf)
                {
                    m_unOpenPart.SetActive(false);
                }
                if (!m_openPart.activeSelf)
                {
                    m_openPart.SetActive(true);
                }
                if (m_dataPart.activeSelf)
                {
                    m_dataPart.SetActive(false);
                }
                break;
            default:
                if (m_unOpenPart.activeSelf)
                {
                    m_unOpenPart.SetActive(false);
                }
                if (!m_dataPart.activeSelf)
                {
                    m_dataPart.SetActive(true);
                }
                if (m_openPart.activeSelf)
                {
                    m_openPart.SetActive(false);
                }
                break;
        }
    }

    private string AddValue
    {
        set
        {
            if (m_addValue != null)
            {
                m_addValue.text = value;
            }
        }
    }

    private string RoleIcon
    {
        set
        {
            if (m_roleIcon != null)
            {
                m_roleIcon.spriteName = value;
            }
        }
    }

    /// <summary>
    /// Passing null shows the empty open state when the slot is unlocked.
    /// </summary>
    public void UpdateHelpServantData(CBaseCreature role)
    {
        m_creature = role;
        InitData();
    }
}
