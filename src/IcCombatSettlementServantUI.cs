/*
 * Shows one servant's level, exp gained and exp bar on the settlement screen. InitAddExp and
 * InitExp pick the role from either the fight or the zhen servant list, set the icon and the
 * starting bar, and work out an end state. InitAddExp derives the end state from the old values
 * plus the gain; InitExp reads it from the role's current attributes. CalculateExp then tweens the
 * exp number up from 0 and sets the final level text at once. It animates the bar either in a
 * single tween or, across level-ups, through UpdateServantExp, which fills one level per segment.
 * The setter properties skip any widget left unassigned.
 */
using UnityEngine;
using System.Collections;

public class IcCombatSettlementServantUI : MonoBehaviour
{
    [SerializeField]
    private UISprite m_icon;
    [SerializeField]
    private UILabel m_lvl;
    [SerializeField]
    private UILabel m_exp;
    [SerializeField]
    private UISlider m_slider;

    [SerializeField]
    private GameObject m_lvlUpPrefab;

    /// <summary>
    /// Total exp gained between the start and end states, floored at 1; the number label counts up
    /// to this value.
    /// </summary>
    private int m_expValue;

    private IcRole m_role;

    /// <summary>
    /// Write-only setters that do nothing when the widget is not assigned.
    /// </summary>
    private string Icon
    {
        set
        {
            if (null != m_icon)
            {
				m_icon.spriteName = value;
            }
        }
    }

    private string Lvl
    {
        set
        {
            if (null != m_lvl)
            {
                m_lvl.text = value;
            }
        }
    }

    private string Exp
    {
        set
        {
            if (null != m_exp)
            {
                m_exp.text = value;
            }
        }
    }

    private float Slider
    {
        set
        {
            if (null != m_slider)
            {
                m_slider.sliderValue = value;
            }
        }
    }

    /// <summary>
    /// Only one level-up is considered. Example: if the requirement for oldLvl is 100, oldExp is 80
    /// and addExp is 50, then 130 &gt;= 100, so endLvl becomes oldLvl+1 and endExp becomes 30. The
    /// bar starts at 80/100 = 0.8.
    /// </summary>
    public void InitAddExp(int index, int oldLvl, int oldExp, int addExp,bool isSaoDang = false)
    {
        IcRole role = null;
        if (isSaoDang == false)
        {
            role = CGameWorld.MainRole().GetFightServant(index);
        }
        else
        {
            role = CGameWorld.MainRole().GetZhenServant(index);
        }
        
        if (role == null)
        {
            return;
        }
        m_role = role;
        Icon = role.IconSprite;
        Lvl = oldLvl.ToString();

        float slider = ((float)oldExp) / ((float)(CGameWorld.GetRoleManager().GetLevelExe(oldLvl)));
        Slider = slider; 

        int endLvlSP = CGameWorld.GetRoleManager().GetLevelExe(oldLvl);
        int endLvl = oldLvl;
        int endExp = oldExp;

        if( oldExp + addExp >= endLvlSP)
        {
            endLvl ++;
            endExp = oldExp + addExp - endLvlSP;            
        }
        else
        {
            endExp = oldExp + addExp;
        }

        CalculateExp(role, oldLvl, oldExp, endLvl, endExp, slider, 0f);
    }

    /// <summary>
    /// The end state comes from the role's current Lvl and Exp, so lvl and exp are the before
    /// values. With the defaults 0 and 0, CalculateExp returns immediately after the icon, level
    /// and bar are set.
    /// </summary>
    public void InitExp(int index, int lvl = 0, int exp = 0, float delayTime = 0f,bool isSaoDang = false)
    {
        IcRole role = null;
        if (isSaoDang == false)
        {
            role = CGameWorld.MainRole().GetFightServant(index);
        }
        else
        {
            role = CGameWorld.MainRole().GetZhenServant(index);
        }

        if (role == null)
        {
            return;
        }
        m_role = role;
        Icon = role.IconSprite;
        Lvl = lvl.ToString();

        float slider = ((float)exp) / ((float)(CGameWorld.GetRoleManager().GetLevelExe(lvl)));
        Slider = slider;      

        int endLvl = role.GetAttr(RA.Lvl);
        int endExp = role.GetAttr(RA.Exp);

        CalculateExp(role, lvl, exp, endLvl, endExp, slider, delayTime);
    }

    void CalculateExp(IcRole role, int startLvl, int startExp, int endLvl, int endExp, float startSlider, float delayTime)
    {
        // With no start state there is nothing to animate; the exp label and bar are left as they
        // are.
        if (startLvl <= 0 && startExp <= 0)
        {
            return;
        }


        m_expValue = 0;

        // Example: start at level 3 with 40 exp, end at level 5 with 10 exp, and requirements of
        // 100 and 120 for levels 3 and 4. The total is 100+120+10-40 = 190.
        for (int i = startLvl; i < endLvl; i++)
        {
            m_expValue += CGameWorld.GetRoleManager().GetLevelExe(i);
        }
        m_expValue += endExp;
        m_expValue -= startExp;

        if(m_expValue < 1)
        {
            m_expValue = 1;
        }

        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", m_expValue, "time", 1f, "delay", delayTime, "onupdate", "OnUpdateExp"));

        float endSlider = ((float)endExp) / ((float)(CGameWorld.GetRoleManager().GetLevelExe(endLvl)));

        // The level label jumps to the final level at once, while the bar and the number are still
        // animating.
        Lvl = endLvl.ToString();

        // If the end level is below the start, only the number tween runs and the bar stays at its
        // starting fill.
        if (endLvl < startLvl)
        {
            return;
        }
        else if (endLvl == startLvl)
        {
            iTween.ValueTo(gameObject, iTween.Hash("from", startSlider, "to", endSlider, "time", 1f, "delay", delayTime, "onupdate", "OnSliderUpdate"));
        }
        else
        {
            if (null != m_lvlUpPrefab)
            {
                GameObject lvlUpObj = CUtil.AddChild(gameObject, m_lvlUpPrefab) as GameObject;
                if (null != lvlUpObj)
                {
                    lvlUpObj.transform.localPosition = new Vector3(0f, 40, -10);
                }
            }

            // Sums the bar's travel in exp units: what remains of the start level, every full
            // middle level, and the filled part of the end level. The coroutine divides each part
            // by this sum, so the segments together last 1 second. Example: a start fill of 0.6 on
            // 100 and an end fill of 0.25 on 150 give 40+37.5 = 77.5, so the segments last about
            // 0.52s and 0.48s.
            float exp = 0;

            for (int i = startLvl; i <= endLvl; i++)
            {
                if (i == startLvl)
                {
                    exp += ((1 - startSlider) * CGameWorld.GetRoleManager().GetLevelExe(startLvl));
                }
                else if(i == endLvl)
                {
                    exp += (endSlider * CGameWorld.GetRoleManager().GetLevelExe(endLvl));
                }
                else
                {
                    exp += CGameWorld.GetRoleManager().GetLevelExe(i);
                }
            }

            StartCoroutine(UpdateServantExp(startLvl, startSlider, endLvl, endSlider, exp, delayTime));           
        }
    }

    void OnUpdateExp(float val)
    {
        Exp = ((int)val).ToString();
    }

    void OnSliderUpdate(float val)
    {
        Slider = val;
    }

    /// <summary>
    /// Runs after the last bar segment. It sets the bar from the role's current attributes, which
    /// after InitAddExp may differ from the end state that was animated.
    /// </summary>
    void OnSliderComplete()
    {
        if (null == m_role)
        {
            return;
        }
        int lvl = m_role.GetAttr(RA.Lvl);
        int exp = m_role.GetAttr(RA.Exp);
        Slider = (((float)exp) / ((float)CGameWorld.GetRoleManager().GetLevelExe(lvl)));
    }

    IEnumerator UpdateServantExp(int oldLvl, float oldSlider, int currectlvl, float currectSlider, float expSp, float delayTime)
    {
        // Waits the same delay the number tween uses, so both animations start together.
        yield return new WaitForSeconds(delayTime);

        float exp = 0;

        for (int i = oldLvl; i <= currectlvl; i++)
        {
            if (i == oldLvl)
            {
                exp = ((1 - oldSlider) * CGameWorld.GetRoleManager().GetLevelExe(oldLvl));

                iTween.ValueTo(gameObject, iTween.Hash("from", oldSlider, "to", 1, "time", 1f * (exp / expSp), "onupdate", "OnSliderUpdate"));
            }
            else if(i == currectlvl)
            {
                exp = currectSlider * CGameWorld.GetRoleManager().GetLevelExe(currectlvl);

                // Segments after the first start the bar at 0.01; the first segment starts at the
                // saved fill.
                iTween.ValueTo(gameObject, iTween.Hash("from", 0.01f, "to", currectSlider, "time", 1f * (exp / expSp), "onupdate", "OnSliderUpdate", "oncomplete", "OnSliderComplete"));
            }
            else
            {
                exp = CGameWorld.GetRoleManager().GetLevelExe(i);

                iTween.ValueTo(gameObject, iTween.Hash("from", 0.01f, "to", 1, "time", 1f * (exp / expSp), "onupdate", "OnSliderUpdate"));                
            }
            // Waiting for this segment's duration makes the segments play back to back, so each
            // level's fill ends before the next one begins.
            yield return new WaitForSeconds(1f * (exp / expSp));
            
        }
    }

}
