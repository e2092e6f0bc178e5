/*
 * One row of the experience-use panel: it shows a creature's name, level and experience bar, and
 * lets the player feed it an experience item by holding a press. While pressed, Update calls
 * UseItemOnce whenever no animation is running. Each call adds one item's experience, capped by
 * GetCanAddMaxExp, works out level-ups against GetLevelExe and starts a coroutine that animates
 * the bar level by level. Uses are counted locally, and SendUseExpForServant sends the total
 * through UseItem when an animation ends with the press released, or when the stack or the cap is
 * reached.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 魂珠经验补充
/// </summary>
public class IcSpecialItemChildUseUI : MonoBehaviour
{
    [SerializeField]
    private UILabel m_name;
    [SerializeField]
    private UILabel m_lvl;
    [SerializeField]
    private UISlider m_slider;
    [SerializeField]
    private GameObject m_slot;
    [SerializeField]
    private GameObject m_templateSlot;
    [SerializeField]
    private UILabel m_useNum;

    private CIsObject m_cObj;               //物品
    private CBaseCreature m_creature;       //对象

    /// <summary>
    /// Baselines for the next use; UseItemOnce and the coroutine advance them after each item so
    /// the increments stack.
    /// </summary>
    private int m_oldLvl;
    private int m_oldExp;
    private int m_useCount;
    private float m_oldSlider;

    /// <summary>
    /// Experience added during the current press, and the cap read at its first use.
    /// </summary>
    private int m_sumExp;
    private int m_maxExp;

    /// <summary>
    /// True while the coroutine animates; it keeps Update from starting the next use.
    /// </summary>
    private bool isEffect;                      //封锁使用物品
    private bool m_pressState;                  //长按使用物品状态
    /// <summary>
    /// Seconds of animation for one item's worth of experience.
    /// </summary>
    private float m_time = 0.1f;                //速度时间

    public string RoleName
    {
        set
        {
            if (null != m_name)
            {
                m_name.text = value;
            }
        }
    }
    private string RoleLvl
    {
        set
        {
            if (m_lvl != null)
            {
                m_lvl.text = value;
            }
        }
    }
    private float RoleSlider
    {
        set
        {
            if (m_slider != null)
            {
                m_slider.sliderValue = value;
            }
        }
    }
    private string UseNum
    {
        set
        {
            if (m_useNum != null)
            {
                m_useNum.text = value;
            }
        }
    }

    /// <summary>
    /// Clear runs first, so a null creature leaves an empty row; the slot shows the creature, not
    /// the item.
    /// </summary>
    public void InitData(CBaseCreature creature, CIsObject cObj)
    {
        Clear();
        if (null == creature)
        {
            return;
        }
        m_creature = creature;
        m_cObj = cObj;

        RoleName = creature.GetName();
        UpdateServantExp();
        CUtil.DeleteAllChildren(m_slot);
        IcSlot oSlot = CUtil.AddChild(m_slot, m_templateSlot).GetComponent<IcSlot>();
        if (null != oSlot)
        {
            oSlot.ServedObj = creature;
            oSlot.IsEnable = false;
            oSlot.IsShowLvl = false;
        }
    }

    public void UpdateServantExp()
    {
        if (null == m_creature)
        {
            return;
        }
        UseNum = string.Empty;
        m_useCount = 0;
        m_oldLvl = m_creature.GetAttr((int)EFighterAttr.FIGHTER_LEVEL);
        m_oldExp = m_creature.GetAttr((int)EFighterAttr.FIGHTER_EXP);
        
        RoleLvl = string.Format("LV.{0}", m_oldLvl);
        // Fill is current experience over the level's requirement, clamped to 0–1, e.g. 150 of 200
        // gives 0.75.
        m_oldSlider = Mathf.Clamp01((float)m_oldExp / CGameWorld.GetRoleManager().GetLevelExe(m_oldLvl));
        RoleSlider = m_oldSlider;
    }

    private void Clear()
    { 
        m_cObj=null;                //物品
        m_creature = null;        //对象
        m_oldLvl=0;
        m_oldExp=0;
        m_useCount=0;
        m_oldSlider=0;
    }

    private void UseItemOnce()
    {
        if (null == m_cObj)
        {
            m_pressState = false;
            return;
        }

        int num = m_cObj.QueryData().GetAttr(0);
        // Once every item in the stack is counted, the total is sent and the object is dropped, so
        // further presses do nothing.
        if (m_useCount >= num)
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("FormatPropUseDone"), m_cObj.QualityName));
            SendUseExpForServant();
            m_cObj = null;
            return;
        }
        // The first use of a press reads the cap and resets the running sum.
        if (m_useCount < 1)
        {
            m_maxExp = CGameWorld.MainRole().GetCanAddMaxExp(m_creature);
            m_sumExp = 0;
        }

        if (m_sumExp >= m_maxExp)
        {
            IcMessageQueue.PushMessage(Language.Get("TextServantLvlErr"));
            SendUseExpForServant();
            return;
        }
            
        // Each use adds the item's m_iVNum0, or whatever is left below the cap if that is less.
        int useExp = Mathf.Min(m_maxExp - m_sumExp, m_cObj.QueryItem().m_iVNum0);
        m_sumExp += useExp;
        int newExp = m_oldExp + useExp;

        int newLvl = m_oldLvl;
        int maxExp = 0;
        // Carries overflow into the following levels; the strict greater-than keeps experience
        // equal to a requirement on that level. E.g. level 3 at 180 of 200 plus 50 gives 230,
        // which becomes level 4 with 30.
        while (true)
        {
            maxExp = CGameWorld.GetRoleManager().GetLevelExe(newLvl);
            if (newExp > maxExp)
            {
                newExp -= maxExp;
                newLvl++;
                continue;
            }
            break;
        }
        m_useCount++;
        UseNum = string.Format("x{0}", m_useCount);
        m_oldExp = newExp;
        float newSlider = Mathf.Clamp01((float)newExp / maxExp);

        StartCoroutine(UpdateServantExp(newLvl, newSlider, m_cObj.QueryItem().m_iVNum0));
    }

    /// <summary>
    /// Animates one segment per level from m_oldLvl to newLvl: the first fills from the current
    /// fraction, middle ones from 0 to 1, and the last up to newSlider. Each segment lasts m_time
    /// scaled by its experience over the item's experience, e.g. 0.1 s × 300/600 = 0.05 s.
    /// </summary>
    private IEnumerator UpdateServantExp(int newLvl, float newSlider, float expSp)
    {
        isEffect = true;
        float exp = 0;
        float toSlider = 0f;
        for (int i = m_oldLvl; i <= newLvl; i++)
        {
            if (i == m_oldLvl)
            {
                if (i == newLvl)
                {
                    exp = (newSlider - m_oldSlider) * CGameWorld.GetRoleManager().GetLevelExe(i);
                    toSlider = newSlider;
                }
                else
                {
                    exp = (1 - m_oldSlider) * CGameWorld.GetRoleManager().GetLevelExe(i);
                    toSlider = 1;
                }
            }
            else
            {
                m_oldSlider = 0;
                toSlider = i < newLvl ? 1 : newSlider;
                exp = toSlider * CGameWorld.GetRoleManager().GetLevelExe(i);
            }
            float useTime = m_time * (exp / expSp);
            iTween.ValueTo(gameObject, iTween.Hash("from", m_oldSlider, "to", toSlider, "time", useTime, "onupdate", "OnSliderUpdate"));
            RoleLvl = string.Format("LV.{0}", i);
            yield return new WaitForSeconds(useTime);
        }
        isEffect = false;
        m_oldLvl = newLvl;
        if (!m_pressState)
        {
            SendUseExpForServant();
        }
    }
    /// <summary>
    /// Called by iTween as the value changes; keeps m_oldSlider in step so the next segment starts
    /// where the bar is.
    /// </summary>
    private void OnSliderUpdate(float val)
    {
        m_oldSlider = val;
        RoleSlider = val;
    }

    private void Update()
    {
        if (m_pressState && !isEffect)
        {
            UseItemOnce();
        }
    }
    /// <summary>
    /// Holding keeps m_pressState true, so Update continues using items between animations.
    /// </summary>
    private void OnPress(bool state)
    {
        m_pressState = state;
    }
    /// <summary>
    /// Sends only when at least one use was counted and the stack still covers the count. Otherwise
    /// it shows the done message and rebuilds the row from the creature's current values. The
    /// counter resets in every case.
    /// </summary>
    private void SendUseExpForServant()
    {
        m_pressState = false;
        if (null != m_creature && null != m_cObj && m_useCount > 0 && CGameWorld.IsGameOnline())
        {
            int num = m_cObj.QueryData().GetAttr(0);
            if (num >= m_useCount)
            {
                CGameWorld.GetItemManager().UseItem(m_cObj, m_useCount, m_creature.m_iDataId);
            }
            else
            {
                IcMessageQueue.PushMessage(string.Format(Language.Get("FormatPropUseDone"), m_cObj.QualityName));
                InitData(m_creature, m_cObj);
            }
        }
        UseNum = string.Empty;
        m_useCount = 0;
    }
}
