/*
 * Shows one recruitable role as a list item: its name, icon, occupation flag, an optional overlay
 * sprite and a centred row of rarity stars. InitData must be called first, because it stores the
 * role that SetRoleStar, OnClick and OnFirstClick read. It asks the role manager once whether the
 * role can be recruited. That flag turns on an effect sprite, which Update spins every frame, and
 * it decides whether a click sends a recruit request or only reports the selection through
 * IcCommonUIManager.
 */
using UnityEngine;

public class IcRecruitItemUI : MonoBehaviour
{
    [SerializeField]
    UILabel m_name;
    [SerializeField]
    UISprite m_sprite;
    [SerializeField]
    UISprite m_roleHorT;
    [SerializeField]
    UISprite[] m_stars = new UISprite[MAX_STAR_NUM];
    [SerializeField]
    UISprite m_flag;
    [SerializeField]
    UILabel m_xinSuo;
    [SerializeField]
    UILabel m_fullXianSuo;
    [SerializeField]
    UISlider m_slider;
    [SerializeField]
    UISprite m_effect;

    IcRoleInfo m_creature;

    [SerializeField]
    UIAtlas m_normalAtlas;
    UIAtlas m_grayAtlas;
    [SerializeField]
    GameObject m_grayObj;


    #region UI 更新



    /// <summary>
    /// Registers the atlases of the icon and flag sprites with the UI data manager; if either
    /// sprite is missing, neither atlas is registered.
    /// </summary>
    void CacheAtlas()
    {
        if(m_sprite != null && m_flag != null)
        {
            CGameWorld.GetUIDataManager().SetAtlas(m_sprite.atlas);
            CGameWorld.GetUIDataManager().SetAtlas(m_flag.atlas);
        }
    }

    public string RoleName
    {
        set
        {
            if(null != m_name)  m_name.text = value;
        }
    }

    public string RoleIcon
    {
        set
        {
            if(null != m_sprite)    m_sprite.spriteName = value;
        }
    }
    string RoleFlag //战法工
    {
        set
        {
            if(m_flag != null) m_flag.spriteName = value;
        }
    }

    string RoleXinSUo  //信物
    {
        set
        {
            if(m_xinSuo != null) m_xinSuo.text = value;
        }
    }

    string RoleFullXianSuo //魂点
    {
        set
        {
            if (m_fullXianSuo != null) m_fullXianSuo.text = value;
        }
    }

    float RoleSlider
    {
        set
        {
            if (m_slider != null) m_slider.sliderValue = value;
        }
    }

    bool Effect
    {
        set
        {
            if (m_effect != null) m_effect.enabled = value;
        }
    }

    #endregion

    #region 函数定义

    public float m_speed = 5.0f;
    const int MAX_STAR_NUM = 5;
    const string ZHAN_STRING = "icon_005";
    const string GONG_STRING = "icon_006";
    const string FA_STRING = "icon_007";

    bool m_isCanRecruit = false; //角色可以招募

    int star_space = 14;

    /// <summary>
    /// Order matters: the atlases are registered and the labels and effect are cleared first, then
    /// the role's data is applied, and SetRoleStar can read the rarity only after m_creature is
    /// set.
    /// </summary>
    public void InitData(IcRoleInfo creature, UIAtlas atlas)
    {
        CacheAtlas();

        InitOriginalData();

        m_grayAtlas = atlas;
        m_creature = creature;
        RoleName = creature.GetName();
        RoleIcon = creature.IconSprite;
        RoleFlag = GetFlagToString(creature.GetAttr((int)RoleAttributeDefine.ROLE_ATTR_OCCUPATION));
        string horSprite = creature.IconHorSprite;
        // The overlay sprite is shown only when the role supplies a sprite name for it; otherwise
        // it is hidden.
        if(m_roleHorT != null)
        {
            if(!string.IsNullOrEmpty(horSprite))
            {
                m_roleHorT.spriteName = horSprite;
                m_roleHorT.MakePixelPerfect(); // 使用 图中图 设置原始尺寸
                m_roleHorT.enabled = true;
            }
            else
            {
                m_roleHorT.enabled = false;
            }
        }

        SetRoleStar();
        m_isCanRecruit = CGameWorld.GetRoleManager().IsCanRecruit(creature);
        Effect = m_isCanRecruit;
        UpdateUI();
    }

    /// <summary>
    /// Maps occupation 1, 2 and 3 to the three flag icons; any other value gives an empty sprite
    /// name.
    /// </summary>
    string GetFlagToString(int index)
    {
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
        }
        return str;
    }

    /// <summary>
    /// Shows rarity + 1 stars centred on x = 0, spaced star_space apart. For 3 stars mid is 1,
    /// giving -14, 0, 14; for 4 stars mid is 2 and the half-step offset gives -21, -7, 7, 21. Slots
    /// past the count are hidden, and the loop stops at the first empty slot.
    /// </summary>
    void SetRoleStar()
    {
        int starn = m_creature.GetAttr((int)RoleAttributeDefine.ROLE_ATTR_RARE) + 1;
        for(int i = 0;i< MAX_STAR_NUM;i++)
        {
            if(m_stars[i] == null)
            {
                break;
            }
            if (i >= starn)
            {
                m_stars[i].enabled = false;
            }
            else
            {
                m_stars[i].enabled = true;
                if (starn % 2 != 0)
                {
                    int mid = starn / 2;
                    m_stars[i].cachedTransform.localPosition = new Vector3((i - mid) * star_space, 0, 0);
                }
                else
                {
                    int mid = starn / 2;
                    m_stars[i].cachedTransform.localPosition = new Vector3((i - mid + 0.5f) * star_space, 0, 0);
                }
            }
        }
    }

    /// <summary>
    /// Clears both labels and hides the effect, so the item starts from a neutral state before
    /// InitData applies a role.
    /// </summary>
    void InitOriginalData()
    {
        // 把灰色图片还原成正常
        CGameWorld.GetUIDataManager().SetSpritesAtlas(m_grayObj, false);

        RoleXinSUo = string.Empty;
        RoleFullXianSuo = string.Empty;
        Effect = false;
    }

    void UpdateUI()
    {

    }

    /// <summary>
    /// Gives every UISprite found under go the supplied atlas; does nothing when either argument is
    /// null.
    /// </summary>
    void SetSpritesAtlas(GameObject go, UIAtlas atlas)
    {
        if (go != null && atlas != null)
        {
            UISprite[] sprites = go.GetComponentsInChildren<UISprite>();
            if (sprites != null && sprites.Length > 0)
            {
                for (int i = 0, max = sprites.Length; i < max; ++i)
                {
                    sprites[i].atlas = atlas;
                }
            }
        }
    }

    /// <summary>
    /// A recruitable role sends a recruit request with its type id, and only while the game is
    /// online; any other click is forwarded to the selection callback if one is registered.
    /// </summary>
    void OnClick()
    {
        if (m_isCanRecruit && m_creature != null)
        {
            if (CGameWorld.IsGameOnline())
            {
                CGameWorld.GetRoleManager().SendAddServant((short)m_creature.GetTypeId());
            }
        }
        else
        {
            if (IcCommonUIManager.Instance.OnCreatureSelected != null)
            {
                IcCommonUIManager.Instance.OnCreatureSelected(gameObject, m_creature);
            }
        }
    }

    /// <summary>
    /// Always reports the selection, whatever the recruit state.
    /// </summary>
    public void OnFirstClick()
    {
        if (IcCommonUIManager.Instance.OnCreatureSelected != null)
        {
            IcCommonUIManager.Instance.OnCreatureSelected(gameObject, m_creature);
        }
    }


    /// <summary>
    /// Turns the effect about its local back axis by m_speed degrees each frame, so the spin speed
    /// depends on the frame rate.
    /// </summary>
    void Update()
    {
        if(m_isCanRecruit && m_effect != null)
        {
            m_effect.cachedTransform.Rotate(Vector3.back * m_speed, Space.Self);
        }
    }
    #endregion
}
