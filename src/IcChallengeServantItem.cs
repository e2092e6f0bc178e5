/*
 * Shows one servant slot in the challenge selection: either the servant's icon, name with quality
 * and level, or a waiting message. The selection overload picks among four waiting texts based on
 * whether the slot belongs to this player and whose turn it is. Two of those texts carry a
 * countdown that Update lowers once a second, stopping at zero. On the player's own turn the
 * clickable effect is shown, and clicking it fires the shared OnObj callback. Both UpdateInfo
 * overloads begin with Clear, so no earlier icon or text remains.
 */
using UnityEngine;

public class IcChallengeServantItem : MonoBehaviour
{
    [SerializeField]
	GameObject m_haveObject;
	[SerializeField]
	GameObject m_servantObj;
	[SerializeField]
	GameObject m_templateSlot;
	[SerializeField]
    UILabel m_lableName;
    [SerializeField]
    UILabel m_lableLvl;
    [SerializeField]
    UILabel m_lableFight;
    [SerializeField]
    GameObject m_waitObject;
    [SerializeField]
    UILabel m_lableText;
    [SerializeField]
    GameObject m_pEffect;
    /// <summary>
    /// Accumulates frame time; when it passes one second, Update calls UpdateMiao and restarts it
    /// at zero.
    /// </summary>
    private float _fTime = 0f;

    void Awake()
    {
        IsHave = false;
    }
    /// <summary>
    /// IcChallengeServant reads this to decide whether to show its VS sprite; the selection
    /// overload sets it true when given a role.
    /// </summary>
    [HideInInspector]
    public bool IsHave { get; set; }

    void Start()
    {
        UIEventListener.Get(m_pEffect).onClick = ClickSelect;
    }

    void Update()
    {
        _fTime += Time.deltaTime;
        if (_fTime > 1f)
        {
            _fTime = 0f;
            UpdateMiao();
        }

    }

    #region 等待显示
    private bool m_bMyInfo = false;
    private bool m_bDownTime = false;
    private int m_downTime = 0;
    
    private void UpdateMiao()
    {
        if (m_bDownTime)
        {
            // Example: starting from 15, the label shows 14, 13 and so on, then stays at 0.
            m_downTime--;
            if (m_downTime < 0)
            {
                m_downTime = 0;
            }
            if (m_bMyInfo)
            {
                m_lableText.text = string.Format(Language.Get("Text_SelectHeroToFight"), m_downTime);
            }
            else
            {
                m_lableText.text = string.Format(Language.Get("TextDuiFangSelecting"), m_downTime);
            }
        }
    }
    #endregion

	#region 清空
    private void Clear()
    {
        m_haveObject.SetActive(false);
        // Removes the slot added by an earlier UpdateInfo before a new one is added.
        CUtil.DeleteAllChildren(m_servantObj);
        m_lableName.text = string.Empty;
        m_lableLvl.text = string.Empty;
        m_lableFight.text = string.Empty;
        m_waitObject.SetActive(false);
        m_lableText.text = string.Empty;
        // Hidden here, so the click target exists only in the own-turn case that turns it back on.
        m_pEffect.SetActive(false);
        m_bMyInfo = false;
        m_bDownTime = false;
        m_downTime = 0;
    }
	#endregion
    /// <summary>
    /// 更新选择选择时
    /// </summary>
    public void UpdateInfo(CBaseCreature pRole, bool bMy, int iEndTime, bool bIsMySelect)
    {
        Clear();
        m_bMyInfo = bMy;
        if (pRole != null)
        {
            IsHave = true;
            m_haveObject.SetActive(true);
            IcSlot icSlot = CUtil.AddChild(m_servantObj, m_templateSlot).GetComponent<IcSlot>();
            if ( null != icSlot )
            {
                icSlot.ServedObj = pRole;
                icSlot.IsShowLvl = false;
                icSlot.IsEnable = false;
            }
            m_lableName.text = string.Format("{0}[ff00ff]+{1}[-]", pRole.QualityName, pRole.GetShowQuality());
            m_lableLvl.text = string.Format(Language.Get("FormatLvl"), pRole.GetAttr((int)EAttributeType.eAttributeGrade));
            m_lableFight.text = pRole.GetZhanLi().ToString();
        }
        else
        {
            m_waitObject.SetActive(true);
            // Own slot: a countdown on this player's turn, otherwise a wait message. Opponent
            // slot: a wait message on this player's turn, otherwise the opponent's countdown.
            if (bMy)
            {
                if (bIsMySelect)
                {
                    // iEndTime is taken as the starting number of seconds, which UpdateMiao then
                    // counts down.
                    m_downTime = iEndTime;
                    m_bDownTime = true;
                    m_pEffect.SetActive(true);
                    m_lableText.text = string.Format(Language.Get("Text_SelectHeroToFight"), m_downTime);
                }
                else
                {
                    m_lableText.text = Language.Get("Text_WaitDuiFangSelectHero");
                }
            }
            else
            {
                if (bIsMySelect)
                {
                    m_lableText.text = Language.Get("Text_DuiFangWaiting");
                }
                else
                {
                    m_downTime = iEndTime;
                    m_bDownTime = true;
                    m_lableText.text = string.Format(Language.Get("TextDuiFangSelecting"), m_downTime);
                }
            }
        }
    }

    /// <summary>
    /// 更新对战结果时
    /// </summary>
    public void UpdateInfo(CBaseCreature pRole)
    {
        // The fight result version sets neither IsHave nor the fight value label.
        Clear();
        if (pRole != null)
        {
            m_haveObject.SetActive(true);
            IcSlot icSlot = CUtil.AddChild(m_servantObj, m_templateSlot).GetComponent<IcSlot>();
            if (null != icSlot)
            {
                icSlot.ServedObj = pRole;
                icSlot.IsShowLvl = false;
                icSlot.IsEnable = false;
            }
            m_lableName.text = string.Format("{0}[ff00ff]+{1}[-]", pRole.QualityName, pRole.GetShowQuality());
            m_lableLvl.text = string.Format(Language.Get("FormatLvl"), pRole.GetAttr((int)EAttributeType.eAttributeGrade));
        }
    }

    private void ClickSelect(GameObject go)
    {
        // Only this player's own slot reacts to clicks.
        if ( !m_bMyInfo )
        {
            return;
        }
        if (IcCommonUIManager.Instance.OnObj != null)
        {
            IcCommonUIManager.Instance.OnObj(null);
        }
    }
}
