/*
 * Drives a task-state badge: an icon that flashes in and out, with extra wind, glow and sliding
 * effects when the task is finished, plus a looping auto-route indicator. SetIconState feeds the
 * StateIcon setter, which starts Fade coroutines and also schedules RemoveState to clear the icon
 * after m_effectTime. SetAutoRout only records a request when turning on; Update applies it once
 * no icon is showing. PutOffShow then delays the show and rechecks IcCommonUIManager before
 * starting the Moving loop. m_iconBool and m_autoRoutBool are the shared flags that order these
 * steps.
 */
using UnityEngine;
using System.Collections;

public class IcTaskStateUI : MonoBehaviour {
    [SerializeField]
    GameObject  m_winds;
    [SerializeField]
    UISprite    m_lWind;
    [SerializeField]
    UISprite    m_rWind;
    [SerializeField]
    UISprite    m_stateIcon;
    [SerializeField]
    UISprite    m_effect;
    [SerializeField]
    Transform   m_finishedEffect;
    /// <summary>
    /// Holds the most recent copy spawned by UpdateFinishedEffect; each finished state spawns a new
    /// one.
    /// </summary>
    GameObject  m_taskFinishedEffect;
    [SerializeField]
    Transform   m_autoRout;
    bool        m_autoRoutEnable    = false;
    /// <summary>
    /// True while the state icon is shown; Update reads it to hold back a pending auto-route
    /// request.
    /// </summary>
    bool        m_iconBool          = false;
    /// <summary>
    /// Pending auto-route request set by SetAutoRout(true) and consumed once by Update.
    /// </summary>
    bool        m_autoRoutBool      = false;
    [SerializeField]
    Transform[] m_moveObjs;
    /// <summary>
    /// Loop counter used only inside Moving.
    /// </summary>
    int         m_index = 0;
    /// <summary>
    /// Start point of the finished-effect slide; the tween ends at the mirrored x, so (-115, 142,
    /// -10) moves to (115, 142, -10).
    /// </summary>
    Vector3     m_startPos = new Vector3(-115, 142, -10);

    [SerializeField]
    float   m_effectTime = 1.5f;
    [SerializeField]
    float m_time = 0.1f;

    bool WindsEnable
    {
        set
        {
            if (m_winds != null)
            {
                m_winds.SetActive(value);
            }
        }
    }//left winds

    string StateIcon
    {
        // A null value hides the icon and clears m_iconBool without scheduling anything, so the
        // RemoveState call that sets null does not restart itself.
        set
        {
            if (m_stateIcon != null)
            {
                if (value == null)
                {
                    m_stateIcon.enabled = false;
                    m_iconBool = false;
                }
                else
                {
                    m_iconBool = true;
                    m_stateIcon.enabled = true;
                    m_stateIcon.spriteName = value;
                    // Starts RemoveState, which sets StateIcon back to null after m_effectTime, so
                    // every shown icon clears itself.
                    RemoveIconState(false);

                    // The finish sprite name equals IcUIDefine.TASK_FINISHED; only that state
                    // fades the winds and glow and spawns the sliding effect.
                    if (value.Equals("city_icon_task_finish"))
                    {
                        DoFade(m_lWind, m_effectTime);
                        DoFade(m_rWind, m_effectTime);
                        DoFade(m_effect, m_effectTime);
                        
                        UpdateFinishedEffect();
                    }
                    
                    DoFade(m_stateIcon, m_effectTime);
                }
            }
        }
    }

    /// <summary>
    /// Chains three steps: the alpha rises to 1 over a third of m_effectTime, EffectCompleted holds
    /// for a third and then fades to 0 over a third, and EffectCompletedEnd deactivates the object.
    /// </summary>
    void UpdateEffectObj()
    {
        if (m_effect != null)
        {
            m_effect.gameObject.SetActive(true);
            iTween.ColorTo(m_effect.gameObject, iTween.Hash("a", 1f, "time", m_effectTime * 0.33f, "oncomplete", "EffectCompleted", "oncompletetarget", gameObject));
        }
    }

    void DoFade(UISprite sp, float time)
    {
        StopCoroutine("Fade");
        StartCoroutine(Fade(sp, time));
    }

    /// <summary>
    /// Fades in, holds, then fades out, each over a third of time; with time 1.5 that is 0.495 s
    /// up, 0.495 s hold and 0.495 s down, about 1.49 s in all.
    /// </summary>
    IEnumerator Fade(UISprite sp, float time)
    {
        if (sp != null)
        {
            if (time > 0)
            {
                sp.alpha = 0;
                float acTime = 0;
                float partTime = time * 0.33f;

                while (acTime < partTime)
                {
                    yield return null;

                    acTime +=Time.deltaTime;

                    // The sprite can be destroyed between frames, so alpha is only written while
                    // it still exists.
                    if (sp != null)
                    {
                        float alpha = Mathf.Lerp(0, 1, acTime / partTime);
                        sp.alpha = alpha;
                    }
                }

                sp.alpha = 1;

                // Keeps full alpha for one third before fading out.
                yield return new WaitForSeconds(partTime);

                acTime = 0;

                while (acTime < partTime)
                {
                    yield return null;

                    acTime += Time.deltaTime;

                    if (sp != null)
                    {
                        float alpha = Mathf.Lerp(1, 0, acTime / partTime);
                        sp.alpha = alpha;
                    }
                }
            }
            // Also reached when time is zero or negative, which hides the sprite at once with no
            // fade.
            sp.alpha = 0;
        }
    }

    void EffectCompleted()
    {
        iTween.ColorTo(m_effect.gameObject, iTween.Hash("a", 0f, "time", m_effectTime * 0.33f, "delay", m_effectTime * 0.33f, "oncomplete", "EffectCompletedEnd", "oncompletetarget", gameObject));
    }

    void EffectCompletedEnd()
    {
        m_effect.gameObject.SetActive(false);
    }

    void UpdateFinishedEffect()
    {
        if (m_finishedEffect != null)
        {
            m_taskFinishedEffect = CUtil.AddChild(gameObject, m_finishedEffect.gameObject);
            m_taskFinishedEffect.transform.localPosition = m_startPos;

            TweenPosition tp = TweenPosition.Begin(m_taskFinishedEffect, m_effectTime, new Vector3(-m_startPos.x, m_startPos.y, m_startPos.z));

            // Destroys the spawned copy when the slide ends, so repeated finishes leave no
            // leftover copies.
            tp.onFinished = OnFinishedTweenPos;
        }
    }

    void OnFinishedTweenPos(UITweener tween)
    {
        if (tween != null)
        {
            CUtil.Destroy(tween.gameObject);
        }
    }

    IEnumerator RemoveState()
    {
        yield return new WaitForSeconds(m_effectTime);

        StateIcon = null;
    }

    public void SetIconState(string state)
    {
        StateIcon = state;
    }
    
    void RemoveIconState(bool isImmediately)
    {
        if (isImmediately)
        {
            m_stateIcon = null;
        }
        else
        {
            StartCoroutine("RemoveState");
        }
    }

    /// <summary>
    /// True defers the show to PutOffShow; false hides the indicator at once and stops the Moving
    /// loop.
    /// </summary>
    bool AutoRoutEnable
    {
        get
        {
            return m_autoRoutEnable;
        }
        set
        {
            if (m_autoRout != null)
            {
                m_autoRoutEnable = value;
                if(m_autoRoutEnable)
                {
                    StartCoroutine("PutOffShow", value);
                }
                else
                {
                    m_autoRout.gameObject.SetActive(value);
                    StopCoroutine("Moving");
                }
            }
        }
    }

    IEnumerator PutOffShow(bool isShow)
    {
        if (m_autoRout != null)
        {
            // Waits half of m_effectTime, 0.75 s by default, then shows only if the manager's flag
            // still matches, so a request turned off during the wait is not shown.
            yield return new WaitForSeconds(m_effectTime * 0.5f);

            if (IcCommonUIManager.Instance.TaskStateAutoRoutEnable == isShow)
            {
                m_autoRout.gameObject.SetActive(isShow);
                StartCoroutine("Moving");
            }
        }
    }

    /// <summary>
    /// Turning off acts immediately, while turning on is left for Update to apply once the icon has
    /// cleared.
    /// </summary>
    public void SetAutoRout(bool isShow)
    {
        m_autoRoutBool = isShow;

        if (!isShow)
        {
            AutoRoutEnable = isShow;
        }
    }

    void Update()
    {
        // The auto-route indicator waits until no icon is shown, for example until RemoveState
        // clears a finished icon; resetting the request means it is applied only once.
        if (m_autoRoutBool && !m_iconBool)
        {
            AutoRoutEnable = m_autoRoutBool;
            m_autoRoutBool = false;
        }
    }


    void Start()
    {
        // Logs an error when IsNull returns false, for example when m_moveObjs is empty.
        if (!IsNull())
        {
            IcLog.LogError("is null", null); 
        }
    }

    /// <summary>
    /// Each cycle hides every object, waits m_time, then reveals them one at a time with m_time
    /// between each; with 3 objects and 0.1 s a cycle takes about 0.4 s.
    /// </summary>
    IEnumerator Moving()
    {
        while (true)
        {
            for (m_index = 0; m_index < m_moveObjs.Length; m_index++)
            {
                m_moveObjs[m_index].gameObject.SetActive(false);
            }
            yield return new WaitForSeconds(m_time);
            for (m_index = 0; m_index < m_moveObjs.Length; m_index++)
            {
                m_moveObjs[m_index].gameObject.SetActive(true);
                yield return new WaitForSeconds(m_time);
            }
            yield return new WaitForSeconds(0);
        }
    }

    bool IsNull()
    {
        int n = 0;
        if (n == m_moveObjs.Length)
            return false;
        for (; n < m_moveObjs.Length; n++)
        {
            if (m_moveObjs[n].gameObject == null)
                return false;
        }
        return true;
    }
}
