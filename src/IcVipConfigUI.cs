/*
 * Shows the VIP privilege panel. The player can page through VIP levels 0 to 15 with left and
 * right arrows and read each level's privilege text. A footer shows the player's own level and
 * recharge progress toward the next level. Start wires the buttons once. Each OnEnable resets the
 * browsed level m_checkLvl to the player's real VIP level, redraws the footer, and calls
 * SetButton, which redraws the title and neighbour digits and the content. Levels are drawn as one
 * or two digit sprites named "num_" plus the digit.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

//VIP权限展示
public class IcVipConfigUI : MonoBehaviour
{
    [SerializeField]
    private GameObject m_chongZhiButton;

    [SerializeField]
    private GameObject m_leftButton;
    [SerializeField]
    private GameObject m_rightButton;
    [SerializeField]
    private GameObject m_closeButton;

    [SerializeField]
    private UILabel m_contentLabel;

    /// <summary>
    /// Rebuilt for each level's text in SetVipInfo.
    /// </summary>
    private StringBuilder m_sb;

    /// <summary>
    /// Replaced by the list that the VIP config returns through its out parameter.
    /// </summary>
    private List<string> m_contents = new List<string>();

    #region 底部
    [SerializeField]
    private UILabel m_myVip_fillRate;//充值数
    [SerializeField]
    private UISlider m_vip_progress;
    [SerializeField]
    private UISprite m_myVip_num0;
    [SerializeField]
    private UISprite m_myVip_num1;

    [SerializeField]
    private UILabel m_toVip_text;

    [SerializeField]
    private Transform m_toVip_root;

    [SerializeField]
    private UISprite m_toVip_num0;
    [SerializeField]
    private UISprite m_toVip_num1;
    #endregion

    [SerializeField]
    private UISprite m_titleVip_num0;
    [SerializeField]
    private UISprite m_titleVip_num1;
    [SerializeField]
    private UISprite m_leftVip_num0;
    [SerializeField]
    private UISprite m_leftVip_num1;
    [SerializeField]
    private UISprite m_rightVip_num0;
    [SerializeField]
    private UISprite m_rightvip_num1;


    /// <summary>
    /// The level being browsed. It differs from the player's real VIP level, which is read fresh
    /// from the main role when needed.
    /// </summary>
    private int m_checkLvl;

    void Start()
    {
        InitButtons();
    }

    /// <summary>
    /// Shows both arrows again before InitInfo, because SetButton may have hidden one during the
    /// last visit. SetButton hides the arrow at a range end again.
    /// </summary>
    void OnEnable()
    {
        if (m_leftButton != null)
        {
            m_leftButton.SetActive(true);
        }

        if (m_rightButton != null)
        {
            m_rightButton.SetActive(true);
        }
        InitInfo();
    }

    private void InitButtons()
    {
        if (m_chongZhiButton != null)
        {
            UIEventListener.Get(m_chongZhiButton).onClick = TriggerChongZhiButton;
        }

        if (m_leftButton != null)
        {
            UIEventListener.Get(m_leftButton).onClick = TriggerLeftButton;
        }

        if (m_rightButton != null)
        {
            UIEventListener.Get(m_rightButton).onClick = TriggerRightButton;
        }

        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = TriggerCloseButton;
        }
    }

    /// <summary>
    /// Shows a please-wait message while the recharge activity UI is not open. If the shop panel
    /// exists, that panel is swapped for the charge panel and the goto target is set. Otherwise
    /// this panel just closes.
    /// </summary>
    private void TriggerChongZhiButton(GameObject go)
    {
        if (!IcOpActivityManager.IsOpenUI(EActivityUIType.EOpenChongZhi))
        {
            IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
            return;
        }
        if (CGameWorld.GetUIManager().IsHasWindow("shoppanel"))
        {
            IcCommonUIManager.Instance.DeleteWindow("shoppanel");
            IcCommonUIManager.Instance.ShowWindow("chargepanel");
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_FuLi;
        }
        else
        {
            TriggerCloseButton(null);
        }
    }

    private void TriggerLeftButton(GameObject go)
    {
        // No bounds check happens here. The range is kept only because SetButton hides the arrow
        // at each end.
        --m_checkLvl;
        SetButton();
    }
    private void TriggerRightButton(GameObject go)
    {
        ++m_checkLvl;
        SetButton();
    }

    private void TriggerCloseButton(GameObject go)
    {
        // Only hides the panel, so the next show runs OnEnable and resets to the player's level.
        gameObject.SetActive(false);
    }
    private void InitInfo()
    {
        // The footer digits, then the next-level progress, then the browsed level are drawn.
        // m_checkLvl must be set first because SetButton reads it.
        m_sb = new StringBuilder();

        m_checkLvl = CGameWorld.MainRole().GetVipLv();

        SetCurVipLvl(m_checkLvl);
        UpdateNextLevel();
        SetButton();
    }

    private void SetVipInfo()
    {
        SetVipInfo(0);
    }

    private string ContentLab
    {
        set
        {
            if (m_contentLabel != null)
            {
                m_contentLabel.text = value;             
            }
        }
    }

    /// <summary>
    /// Builds the privilege text. Entry 0 is a title with no number, middle entries get "i.\t" and
    /// a newline, and the last entry gets no newline. For example, ["Title","A","B"] becomes
    /// "Title\n1.\tA\n2.\tB". If the lookup fails, the label keeps its previous text.
    /// </summary>
    private void SetVipInfo(int vipLevel)
    {
        m_contents = new List<string>();
        m_sb = new StringBuilder();
        if (CGameWorld.GetVipConfig().GetVipContents(vipLevel, out m_contents))
        {
            for (int i = 0; i < m_contents.Count; ++i)
            {
                if (i == 0)
                {
                    m_sb.AppendFormat("{0}\n", m_contents[i]);
                }
                else if (i == m_contents.Count - 1)
                {
                    m_sb.AppendFormat("{0}.\t{1}", i, m_contents[i]);
                }
                else
                {
                    m_sb.AppendFormat("{0}.\t{1}\n", i, m_contents[i]);
                }
                
            }
            if (m_sb != null)
            {
                ContentLab = m_sb.ToString();
            }
        }
    }

    /// <summary>
    /// Each of these setter pairs sets one digit sprite's name or visibility. Each setter does
    /// nothing when its sprite is not assigned.
    /// </summary>
    private string MyVipNum0
    {
        set
        {
            if (m_myVip_num0 != null)
            {
                m_myVip_num0.spriteName = value;
            }       
        }
    }

    private bool MyVipNum0Enable
    {
        set
        {
            if (m_myVip_num0 != null)
            {
                m_myVip_num0.enabled = value;
            }
        }
    }

    private string MyVipNum1
    {
        set
        {
            if (m_myVip_num1 != null)
            {
                m_myVip_num1.spriteName = value;
            }          
        }
    }

    private bool MyVipNum1Enable
    {
        set
        {
            if (m_myVip_num1 != null)
            {
                m_myVip_num1.enabled = value;
            }
        }
    }

    private string ToVipNum0
    {
        set
        {
            if (m_toVip_num0 != null)
            {
                m_toVip_num0.spriteName = value;
            }       
        }
    }

    private bool ToVipNum0Enable
    {
        set
        {
            if (m_toVip_num0 != null)
            {
                m_toVip_num0.enabled = value;
            }
        }
    }

    private string ToVipNum1
    {
        set
        {
            if (m_toVip_num1 != null)
            {
                m_toVip_num1.spriteName = value;
            }           
        }
    }

    private bool ToVipNum1Enable
    {
        set
        {
            if (m_toVip_num1 != null)
            {
                m_toVip_num1.enabled = value;
            }
        }
    }

    private string TitleVipNum0
    {
        set
        {
            if (m_titleVip_num0 != null)
            {
                m_titleVip_num0.spriteName = value;
            }      
        }
    }

    private bool TitleVipNum0Enable
    {
        set
        {
            if (m_titleVip_num0 != null)
            {
                m_titleVip_num0.enabled = value;
            }
        }
    }

    private string TitleVipNum1
    {
        set
        {
            if (m_titleVip_num1 != null)
            {
                m_titleVip_num1.spriteName = value;
            }
        }
    }

    private bool TitleVipNum1Enable
    {
        set
        {
            if (m_titleVip_num1 != null)
            {
                m_titleVip_num1.enabled = value;
            }

        }
    }

    private string LeftVipNum0
    {
        set
        {
            if (m_leftVip_num0 != null)
            {
                m_leftVip_num0.spriteName = value;
            }                   
        }
    }

    private bool LeftVipNum0Enable
    {
        set
        {
            if (m_leftVip_num0 != null)
            {
                m_leftVip_num0.enabled = value;
 }
        }
    }

    private string LeftVipNum1
    {
        set
        {
            if (m_leftVip_num1 != null)
            {
                m_leftVip_num1.spriteName = value;
            }              
        }
    }

    private bool LeftVipNum1Enable
    {
        set
        {
            if (m_leftVip_num1 != null)
            {
                m_leftVip_num1.enabled = value;
            }

        }
    }

    private string RightVipNum0
    {
        set
        {
            if (m_rightVip_num0 != null)
            {
                m_rightVip_num0.spriteName = value;
            }    
        }
    }

    private bool RightVipNum0Enable
    {
        set
        {
            if (m_rightVip_num0 != null)
            {
                m_rightVip_num0.enabled = value;
            }

        }
    }

    private string RightVipNum1
    {
        set
        {
            if (m_rightvip_num1 != null)
            {
                m_rightvip_num1.spriteName = value;
            }                 
        }
    }

    private bool RightVipNum1Enable
    {
        set
        {
            if (m_rightvip_num1 != null)
            {
                m_rightvip_num1.enabled = value;        
            }

        }
    }

    /// <summary>
    /// Splits the level into tens and units. Level 12 shows num_1 and num_2, and level 7 shows
    /// num_7 alone with the second sprite hidden. A negative level leaves the sprites untouched.
    /// </summary>
    private void SetCurVipLvl(int lvl)
    {
        if (lvl >= 0)
        {
            int num0 = lvl / 10;
            if (num0 > 0)
            {
                MyVipNum0Enable = true;
                MyVipNum0 = "num_" + num0;

                MyVipNum1Enable = true;
                MyVipNum1 = "num_" + (lvl - 10 * num0);
            }
            else
            {
                MyVipNum0Enable = true;
                MyVipNum0 = "num_" + lvl;
                MyVipNum1Enable = false;
            }
        }
    }

    /// <summary>
    /// The whole footer update needs m_toVip_text. It shows progress toward the player's real level
    /// plus one, whatever level is being browsed.
    /// </summary>
    private void UpdateNextLevel()
    {
        if (m_toVip_text != null)
        {
            int currentLvl = CGameWorld.MainRole().GetVipLv();
            int nextLvl = currentLvl + 1;
            //显示vip15的充值进度
            if (nextLvl > 15)
            {
                // Past level 15 there is no next level. The next-level group is hidden, the total
                // recharge appears with the max-level format, and the bar is filled.
                if (m_toVip_root != null)
                {
                    m_toVip_root.gameObject.SetActive(false);
                }
                if (m_toVip_text != null)
                {
                    int fillRate_1 = CGameWorld.MainRole().GetPlayerVar((int)EPlayerIntVar.EPIV_VipMoney);
                    if (m_myVip_fillRate != null)
                    {
                        m_myVip_fillRate.text = string.Format(Language.Get("FormatVipReachMaxLvl"), fillRate_1);
                    }
                    //满级经验条
                    if (m_vip_progress != null)
                    {
                        m_vip_progress.sliderValue = 1;
                    }
                    m_toVip_text.text = Language.Get("VIP_Level_Max_1");
                    return;
                }
            }

            // If the config has no data for the next level, an error is logged and the footer
            // keeps its earlier values.
            stVipLevel stVip =  CGameWorld.GetItemManager().GetVipPower(nextLvl);
            if (stVip == null)
            {
                IcLog.LogError(string.Format("Vip power data of level {0} not found.", nextLvl));               
                return;
            }

            int fillRate = CGameWorld.MainRole().GetPlayerVar((int)EPlayerIntVar.EPIV_VipMoney);
            // This is the amount still needed. With 500 required and 320 recharged, the remainder
            // is 180, the label reads "320/500" and the bar shows 0.64.
            int toNextVipMoney = stVip.m_iMoney - fillRate;
            if (m_myVip_fillRate != null)
            {
                m_myVip_fillRate.text = string.Format("{0}/{1}", fillRate, stVip.m_iMoney);
            }
            //充值经验条
            if (m_vip_progress != null)
            {
                // The float cast keeps this from becoming integer division, which would give 0
                // until the target is reached.
                m_vip_progress.sliderValue = fillRate / (float)stVip.m_iMoney;
            }
            int numS = toNextVipMoney;
            if (m_toVip_text != null)
            {
                m_toVip_text.text = string.Format(Language.Get("VIP_Next_Charge_1"), numS);
                if (m_toVip_root != null)
                {
                    m_toVip_root.gameObject.SetActive(true);
                    Vector3 pos = m_toVip_root.localPosition;
                    // Puts the next-level digits just right of the text's drawn width plus a
                    // 6-unit gap. Text at x 10 with relative width 5 and scale 20 puts them at
                    // 116.
                    pos.x = m_toVip_text.cachedTransform.localPosition.x + m_toVip_text.relativeSize.x * m_toVip_text.cachedTransform.localScale.x;
                    pos.x += 6;
                    m_toVip_root.localPosition = pos;
                }
                // Splits the next level into digits the same way. Level 10 gives num_1 and num_0,
                // and level 3 gives num_3 alone.
                int nextNum0 = nextLvl / 10;
                int nextNum1 = nextLvl - nextNum0 * 10;
                if (nextNum0 > 0)
                {
                    ToVipNum0Enable = true;
                    ToVipNum0 = "num_" + nextNum0;

                    ToVipNum1Enable = true;
                    ToVipNum1 = "num_" + nextNum1;
                }
                else
                {
                    ToVipNum0Enable = true;
                    ToVipNum0 = "num_" + nextNum1;
                    ToVipNum1Enable = false;
                }
            }
        }
    }

    /// <summary>
    /// Redraws everything that depends on the browsed level. The right arrow hides when m_checkLvl
    /// is 15 or more, and the left arrow hides at 0. Only one branch runs, so the other arrow keeps
    /// whatever state it already had. The middle branch shows both arrows.
    /// </summary>
    private void SetButton()
    {
        int current = m_checkLvl;
        int left = m_checkLvl - 1;
        int right = m_checkLvl + 1;

        if (right > 15)
        {
            if (m_rightButton != null)
            {
                m_rightButton.SetActive(false);
            }
        }
        else if (left < 0)
        {
            if (m_leftButton != null)
            {
                m_leftButton.SetActive(false);
            }
        }
        else
        {
            if (m_rightButton != null)
            {
                m_rightButton.SetActive(true);
            }

            if (m_leftButton != null)
            {
                m_leftButton.SetActive(true);
            }
        }

        // Title digits for the browsed level, split as in SetCurVipLvl.
        int num0 = current / 10;
        int num1 = current - num0 * 10;
        if (num0 > 0)
        {
            TitleVipNum0Enable = true;
            TitleVipNum0 = "num_" + num0;
            TitleVipNum1Enable = true;
            TitleVipNum1 = "num_" + num1;
        }
        else
        {
            TitleVipNum0Enable = true;
            TitleVipNum0 = "num_" + num1;
            TitleVipNum1Enable = false;
        }

        // Digits for the level below. At m_checkLvl 0 this gives num0 0 and num1 -1, but the left
        // arrow is hidden by the branch above in that case.
        num0 = left / 10;
        num1 = left - num0 * 10;
        if (num0 > 0)
        {
            LeftVipNum0Enable = true;
            LeftVipNum0 = "num_" + num0;
            LeftVipNum1Enable = true;
            LeftVipNum1 = "num_" + num1;
        }
        else
        {
            LeftVipNum0Enable = true;
            LeftVipNum0 = "num_" + num1;
            LeftVipNum1Enable = false;
        }

        // Digits for the level above. At 15 this becomes 16, which draws num_1 and num_6, and the
        // right arrow is hidden in that case.
        num0 = right / 10;
        num1 = right - num0 * 10;
        if (num0 > 0)
        {
            RightVipNum0Enable = true;
            RightVipNum0 = "num_" + num0;
            RightVipNum1Enable = true;
            RightVipNum1 = "num_" + num1;
        }
        else
        {
            RightVipNum0Enable = true;
            RightVipNum0 = "num_" + num1;
            RightVipNum1Enable = false;
        }

        // Refreshes the privilege text last, for the level now being browsed.
        SetVipInfo(m_checkLvl);
    }
}
