/*
 * Shows one servant in a slot: icon, career flag, level text, an optional extra badge sprite and a
 * row of centred stars. InitData pulls these values from a creature, and SetRoleStar lays out the
 * stars from its Star attribute. A click reports the stored role to the common UI manager's
 * OnRoleSelected callback. This only happens when IsNeedClick is set and a role was given through
 * the IcRole overload.
 */
using UnityEngine;

public class IcServantSlot : MonoBehaviour {

    [SerializeField]
    private UISprite m_sprite;
    [SerializeField]
    private UISprite m_flag;
    [SerializeField]
    private UILabel m_roleLvl;
    [SerializeField]
    private UISprite m_roleHorT;

    private IcRole m_role;
    private CBaseCreature m_creature;

    /// <summary>
    /// Sprite names for career values 1, 2 and 3. Any other career value leaves the flag sprite
    /// name empty.
    /// </summary>
    private const string ZHAN_STRING = "icon_005";
    private const string GONG_STRING = "icon_006";
    private const string FA_STRING = "icon_007";

    public string RoleIcon {
        set {
            if(null!= m_sprite) {
                m_sprite.spriteName = value;
            }
        }
    }

    private string RoleFlag {
        set {
            if(null!= m_flag) {
                m_flag.spriteName = value;
            }
        }
    }

    private string RoleLvl {
        set {
            if(null!= m_roleLvl) {
                m_roleLvl.text = value;
            }
        }
    }

    /// <summary>
    /// update the servant information
    /// </summary>
    public void InitData(IcRole role) {
        // Stores the role for OnClick. The creature overload alone leaves m_role unchanged.
        m_role = role;
        CBaseCreature creature = role as CBaseCreature;
        InitData(creature);
    }

    public void InitData(CBaseCreature creature) {
        m_creature = creature;
        RoleIcon = creature.IconSprite;
        RoleFlag = GetFlagToString(creature.GetAttr(EExtPro.Career));
        // Builds the level text, for example level 12 gives "Lv12".
        RoleLvl = string.Format("Lv{0}",creature.GetAttr(EExtPro.Level).ToString());
        string sprite = creature.IconHorSprite;
        if (null != m_roleHorT) {
            // An empty or null badge name hides the badge instead of showing a stale sprite.
            // MakePixelPerfect resizes it to the new sprite.
            if (!string.IsNullOrEmpty(sprite)) {
                m_roleHorT.spriteName = sprite;
                m_roleHorT.MakePixelPerfect();
                m_roleHorT.enabled = true;
            } else {
                m_roleHorT.enabled = false;
            }
        }
        SetRoleStar();
    }

    [SerializeField]
    private UILabel m_name;
    public string Name {
        set {
            if(null!= m_name) {
                m_name.text = value;
            }
        }
    }

    private string GetFlagToString(int index) {
        string str = string.Empty;
        switch (index) {
            case 1:
                str = ZHAN_STRING;
                break;
            case 2:
                str = GONG_STRING;
                break;
            case 3:
                str = FA_STRING;
                break;
            default:
                break;
        }
        return str;
    }

    private const int MAX_STAR_NUM = 5;
    /// <summary>
    /// Shows the Star attribute plus one stars, up to MAX_STAR_NUM, and centres them on x = 0 with
    /// star_space between centres. Example: attribute 2 gives 3 stars (odd, middle 1) at -14, 0 and
    /// 14. Attribute 3 gives 4 stars (even, middle 2) at -21, -7, 7 and 21. The loop stops at the
    /// first unassigned slot, so slots after it are never hidden or moved.
    /// </summary>
    private void SetRoleStar() {
        int star = m_creature.GetAttr(EExtPro.Star) + 1;
        for (int i = 0; i < MAX_STAR_NUM; i ++) {
            if (null == m_stars[i]) {
                break;
            }

            if (i >= star) {
                m_stars[i].enabled = false;
            }
            else {
                m_stars[i].enabled = true;
                if (0 != star % 2) {
                    int middle = star / 2;

                    m_stars[i].cachedTransform.localPosition = new Vector3((i - middle)* star_space, 0,0);
                }
                else {
                    int middle = star / 2;

                    m_stars[i].cachedTransform.localPosition = new Vector3(( i - middle+0.5f)* star_space, 0, 0);
                }
            }
        }
    }

    /// <summary>
    /// Off by default, so a slot ignores clicks until a caller enables it.
    /// </summary>
    private bool m_isNeedClick;
    public bool IsNeedClick{
        get{ return m_isNeedClick;}
        set { m_isNeedClick = value;}
    }

    [SerializeField]
    private UISprite[] m_stars = new UISprite[MAX_STAR_NUM];
    private int star_space = 14;

    /// <summary>
    /// Click handler for the slot. It needs a role stored through InitData(IcRole) and a registered
    /// callback before it does anything.
    /// </summary>
    private void OnClick() {
        if(IsNeedClick &&
            null!= m_role &&
            null!= IcCommonUIManager.Instance.OnRoleSelected) {
            IcCommonUIManager.Instance.OnRoleSelected(gameObject, m_role);
        }
    }
}
