/*
 * Shows one servant either as a list entry (bIsUp true) or as a deploy slot (bIsUp false). A list
 * entry forwards clicks through the shared IcCommonUIManager OnObj delegate, and a deploy slot
 * asks m_yuanZhengSelectUI to remove its role. UpdateInfo always starts from Clear, then fills
 * name, fight value, level, icon and slider from the role. SetHasChuZhan toggles the deployed
 * marker and turns the collider off, so a deployed entry stops receiving clicks.
 */
using UnityEngine;

public class IcActivityYuanZhengServantUI : MonoBehaviour
{
    private BoxCollider m_collider;

    [SerializeField]
    private GameObject m_slot;

    [SerializeField]
    private GameObject m_templateSlot;

    [SerializeField]
    private UILabel m_name;

    [SerializeField]
    private UILabel m_fight;

    [SerializeField]
    private UILabel m_level;

    [SerializeField]
    private UISlider m_slider;

    [SerializeField]
    private UISprite m_icon;

    [SerializeField]
    private GameObject m_isFightedObj;

    [SerializeField]
    private GameObject m_isMecenaryObj;

    private IcRole m_pCre;

    /// <summary>
    /// True blocks clicks on a list entry; it is set for the player's own Mecenary or, in YuanZheng
    /// mode, for a role whose IsYuanZheng is true.
    /// </summary>
    private bool m_isFighted;

    [SerializeField]
    private GameObject m_fightHeroData;

    [SerializeField]
    private GameObject m_fightHeroNoData;

    [SerializeField]
    private GameObject m_hasChuZhan;

    [SerializeField]
    private IcActivityYuanZhengSelectUI m_yuanZhengSelectUI;

    private int m_index;

    /// <summary>
    /// Slot index handed back to UpdateNoChuZhanData when a filled deploy slot is clicked.
    /// </summary>
    private int m_chuZhanIndex;

    private bool m_bIsUp = true;

    private bool m_bIsYuanZheng = true;

    private bool ColliderEnable
    {
        set
        {
            if (this.m_collider != null)
            {
                this.m_collider.enabled = value;
            }
        }
    }

    private string Name
    {
        set
        {
            if (this.m_name != null)
            {
                this.m_name.text = value;
            }
        }
    }

    private string Fight
    {
        set
        {
            if (this.m_fight != null)
            {
                this.m_fight.text = value;
            }
        }
    }

    private string Lvl
    {
        set
        {
            if (this.m_level != null)
            {
                this.m_level.text = value;
            }
        }
    }

    private float Slider
    {
        set
        {
            if (this.m_slider != null)
            {
                this.m_slider.sliderValue = value;
            }
        }
    }

    private string Icon
    {
        set
        {
            if (null != this.m_icon)
            {
                // An empty or null name hides the sprite instead of showing a blank one.
                this.m_icon.enabled = !string.IsNullOrEmpty(value);
                this.m_icon.spriteName = value;
            }
        }
    }

    private void Awake()
    {
        // The collider is fetched first because Clear writes ColliderEnable.
        this.m_collider = base.GetComponent<BoxCollider>();
        this.Clear();
    }

    private void Clear()
    {
        this.m_pCre = null;
        this.m_isFighted = false;
        this.Name = null;
        this.Fight = null;
        this.Lvl = null;
        this.Slider = 0f;
        this.Icon = string.Empty;
        this.HasChuZhanEnable = false;
        this.ColliderEnable = true;
        if (null != this.m_isFightedObj)
        {
            this.m_isFightedObj.SetActive(false);
        }
        if (null != this.m_isMecenaryObj)
        {
            this.m_isMecenaryObj.SetActive(false);
        }
    }

    public void UpdateInfo(IcRole pCre, bool bIsUp, int iListIndex, bool bIsYuanZheng = true)
    {
        this.Clear();
        // With no role, only a deploy slot changes, switching to its no-data object; m_bIsUp and
        // m_chuZhanIndex keep their earlier values.
        if (pCre == null)
        {
            if (!bIsUp)
            {
                if (this.m_fightHeroData != null)
                {
                    this.m_fightHeroData.SetActive(false);
                }
                if (this.m_fightHeroNoData != null)
                {
                    this.m_fightHeroNoData.SetActive(true);
                }
            }
            return;
        }
        this.m_pCre = pCre;
        this.m_chuZhanIndex = iListIndex;
        this.m_bIsUp = bIsUp;
        if (bIsUp)
        {
            if (null != this.m_slot && null != this.m_templateSlot)
            {
                // Old slot children are deleted so repeated calls keep a single slot.
                CUtil.DeleteAllChildren(this.m_slot);
                IcSlot component = CUtil.AddChild(this.m_slot, this.m_templateSlot).GetComponent<IcSlot>();
                if (null != component)
                {
                    component.ServedObj = pCre;
                    component.IsEnable = false;
                }
            }
            // The own-Mecenary check comes first and shows the Mecenary marker; the IsYuanZheng
            // marker applies only in YuanZheng mode.
            if (CGameWorld.GetGuildDataManage().FindMyMecenary(pCre.m_iDataId) != null)
            {
                this.m_isFighted = true;
                this.m_isMecenaryObj.SetActive(true);
            }
            else if (bIsYuanZheng)
            {
                this.m_isFighted = pCre.IsYuanZheng;
                this.m_isFightedObj.SetActive(this.m_isFighted);
            }
        }
        else
        {
            bool active = pCre != null;
            if (this.m_fightHeroData != null)
            {
                this.m_fightHeroData.SetActive(active);
            }
            if (this.m_fightHeroNoData != null)
            {
                this.m_fightHeroNoData.SetActive(!active);
            }
        }
        this.Name = pCre.GetName();
        this.Fight = pCre.GetZhanLi().ToString();
        this.Lvl = string.Format("Lv{0}", pCre.GetAttr(22));
        this.Icon = pCre.IconSprite;
        if (this.m_slider != null)
        {
            // YuanZheng mode shows m_iYzHpPercentage as a 0..1 fraction, for example 45 gives 0.45
            // and 150 clamps to 1; ShiLian mode always shows a full bar.
            if (bIsYuanZheng)
            {
                this.Slider = Mathf.Clamp01((float)pCre.m_iYzHpPercentage / 100f);
                return;
            }
            this.Slider = 1f;
        }
    }

    public bool HasChuZhanEnable
    {
        set
        {
            if (this.m_hasChuZhan != null)
            {
                this.m_hasChuZhan.SetActive(value);
            }
        }
    }

    private void OnClick()
    {
        if (this.m_bIsUp)
        {
            if (this.m_isFighted)
            {
                return;
            }
            // With no delegate registered, the click does nothing.
            if (IcCommonUIManager.Instance.OnObj != null)
            {
                IcCommonUIManager.Instance.OnObj(this.m_pCre);
                return;
            }
        }
        else
        {
            if (this.m_pCre == null)
            {
                IcMessageQueue.PushMessage(Language.Get("TextSelectFightHero"));
                return;
            }
            // The slot hides its data before the panel empties m_chuZhanRole at this index and
            // redraws all slots through UpdateZhanLi.
            if (null != this.m_fightHeroData)
            {
                this.m_fightHeroData.SetActive(false);
            }
            if (this.m_yuanZhengSelectUI != null)
            {
                this.m_yuanZhengSelectUI.UpdateNoChuZhanData(this.m_pCre, this.m_chuZhanIndex);
            }
        }
    }

    public void SetHasChuZhan(bool bFight)
    {
        // Disabling the collider stops further clicks; a later UpdateInfo calls Clear, which
        // re-enables it and hides the marker.
        this.HasChuZhanEnable = bFight;
        this.ColliderEnable = !bFight;
    }
}
