/*
 * Shows one servant row in the FenJie list: its name, a freshly built servant slot, a level or
 * ZhanLi label, and a highlight sprite for the selected state. A click toggles selection. Before
 * selecting, it checks the owning IcFenJieUI's limits, or the local m_bCanAdd flag when there is
 * no owner. It then reports the role and its new state through the shared
 * IcCommonUIManager.OnObjSel event, which IcFenJieUI uses to keep its selected list. m_isClick
 * holds whether the next click selects (true) or deselects (false).
 */
using UnityEngine;

public class IcFenJieServantUI : MonoBehaviour
{
    [SerializeField] private UILabel m_servantName;
    [SerializeField] private UILabel m_servantFight;

    [SerializeField] private GameObject m_servantSlotParent;
    [SerializeField] private GameObject m_servantSlot;

    private IcRole m_role;
    private IcFenJieUI m_fenjieUI;

    private string ServantName
    {
        set
        {
            if (m_servantName != null)
            {
                m_servantName.text = value;
            }
        }
    }

    private string ServantFight
    {
        set
        {
            if (m_servantFight != null)
            {
                m_servantFight.text = value;
            }
        }
    }

    private bool m_isClick = true;
    private bool m_bCanAdd = true;
    /// <summary>
    /// selected comes from whether the owner's list already holds this role, so a redrawn page
    /// keeps its highlight and the next click deselects. With pfenjie null the label shows the
    /// level; otherwise it shows ZhanLi.
    /// </summary>
    public void UpdatServantInfo(IcRole servant, bool selected = false, IcFenJieUI pfenjie = null)
    {
        m_isClick = !selected;
        Effect = selected;
        m_fenjieUI = pfenjie;

        m_role = servant;
        ServantName = servant.GetName();

        if (m_servantSlotParent != null && m_servantSlot != null)
        {
            // Old slot children are removed first, so repeated calls such as page changes leave a
            // single slot under the parent.
            CUtil.DeleteAllChildren(m_servantSlotParent);
            GameObject slotInstance = CUtil.AddChild(m_servantSlotParent, m_servantSlot);
            slotInstance.transform.localPosition = new Vector3(-58, 0, -1);
            IcServantSlot slot = slotInstance.GetComponent<IcServantSlot>();
            if (slot != null)
            {
                slot.InitData(m_role);
            }
        }

        if (pfenjie == null)
        {
            ServantFight = string.Format("Lvl {0}", servant.GetAttr((int)RoleAttribute.RA_LEVEL));
        }
        else
        {
            ServantFight = servant.GetZhanLi().ToString();
        }
    }

    [SerializeField] private UISprite m_effect;
    private bool Effect
    {
        set
        {
            if (m_effect != null)
            {
                m_effect.enabled = value;
            }
        }
    }

    private void OnClick()
    {
        // Limits are checked only when selecting; a deselecting click always goes through.
        if (m_isClick)
        {
            if (m_fenjieUI!=null)
            {
                if (!m_fenjieUI.CanAddServant())
                {
                    return;
                }
            }
            else if (!m_bCanAdd)
            {
                IcMessageQueue.PushMessage(Language.Get("TextCanAdvanceNoSelect"));
                return;
            }
        }

        // The highlight and the event both use the state being entered, and m_isClick is flipped
        // only afterwards. A select click reports true and the following click reports false.
        Effect = m_isClick;
        if (IcCommonUIManager.Instance.OnObjSel != null)
        {
            IcCommonUIManager.Instance.OnObjSel(m_role, m_isClick);
        }
        m_isClick = !m_isClick;
    }

    public void SetCanAdd(bool bCanAdd)
    {
        m_bCanAdd = bCanAdd;
    }
}
