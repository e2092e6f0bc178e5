/*
 * Builds a row of combo-skill buttons for the fight role and hides it again after a timeout. Init
 * puts global ahead of the role's candidate next states, and InitializeButton turns each entry
 * into a button, placing them in random order, slides in a background and sizes m_collider over
 * the row. A non-zero m_collider size marks the row as shown. Once the m_startTime deadline
 * passes, Update clears the row and DelayShow zeroes the collider half a second later. A skill
 * click caches that state's QTE skill as the next combo, while the global button hides the row at
 * once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using stVector2 = UnityEngine.Vector2;
using stVector3 = UnityEngine.Vector3;

public class IcSkillAppend : MonoBehaviour
{
    public UIAtlas atlas;
    /// <summary>
    /// Every sprite built here comes from this atlas, and each requested sprite name must exist in
    /// it because GetSprite's outer rect is read without a null check.
    /// </summary>
    public UIAtlas m_fightUIAtlas;

    /// <summary>
    /// Its size doubles as the shown flag: CreateClickBoxCollider makes it non-zero, and
    /// ReAdjustCollider sets it back to zero.
    /// </summary>
    public BoxCollider m_collider;
    public Transform point;              //特效终点位置

    /// <summary>
    /// Deadline, in time since level load, after which Update hides the row; it is set to now plus
    /// m_durTime whenever the row is built or global is clicked.
    /// </summary>
    private float m_startTime;
    private float m_endTime;

    private IcUIManager.AnimatorState mAnimatorState;

    private bool m_IsClickOrNot = false;

    private bool m_delayShowPending = false;

    /// <summary>
    /// Entries of the current row: global first, then the role's candidates in the order returned.
    /// </summary>
    private List<eAnimatorState> m_lists = new List<eAnimatorState>();

    /// <summary>
    /// Working copy of m_lists that InitializeButton uses up while picking random button slots.
    /// </summary>
    private List<eAnimatorState> m_changeList = new List<eAnimatorState>();

    public float m_startDuration = 0.30f;
    public float m_endDuration = 0.50f;

    /// <summary>
    /// Seconds the row stays after being built, or after a global click, before Update hides it.
    /// </summary>
    public float m_durTime = 1.0f;

    private void OnEnable()
    {
  

    }

    private void OnDisable()
    {
        // If the object is deactivated while DelayShow waits, the coroutine ends and the flag
        // would stay set, so Update would never start another.
        m_delayShowPending = false;
   
    }

    private void IntoAnimatorState(eAnimatorState eState)
    {
        // A null or empty candidate list clears any current row instead of building one.
        List<eAnimatorState> lists = GetListAnimatorState(eState);

        SetDifferentSkillButton(lists);

        if (lists != null && lists.Count != 0)
        {
            Init(lists);
        }
        else
        {
            ReJudgeSkill();
        }
    }

    private List<eAnimatorState> GetListAnimatorState(eAnimatorState eState)
    {
        //这里拿到的是下一个动作

        return CGameWorld.FightRole().GetNextSklStateCandidate(eState);
    }

    private void SetDifferentSkillButton(List<eAnimatorState> list)
    {
    }

    private void Init(List<eAnimatorState> lt)
    {
        // Because global always goes first, a row built from Init always has at least two buttons.
        m_lists.Clear();

        m_lists.Add(eAnimatorState.global);
        for (int i = 0; i < lt.Count; i++)
        {
            m_lists.Add(lt[i]);
        }

        InitializeButton();
    }

    /// <summary>
    /// m_startTime is the hide deadline; once it passes, a frame with a non-zero m_collider
    /// clears the buttons and starts DelayShow unless one is already pending.
    /// </summary>
    private void Update()
    {
        m_endTime = Time.timeSinceLevelLoad;

        // DelayShow waits 0.5 s before zeroing the collider, so only one is started for that wait.
        if (m_endTime > m_startTime)
        {
            if (m_collider != null && m_collider.size != Vector3.zero && !m_delayShowPending)
            {
                ReJudgeSkill();

                m_delayShowPending = true;
                StartCoroutine("DelayShow");
            }

            m_IsClickOrNot = false;
        }
    }

    private void InitializeButton()
    {
        // A hide left over from the previous row must not zero the new row's collider. Stopping
        // the coroutine by name works only because DelayShow is also started by name.
        StopCoroutine("DelayShow");
        m_delayShowPending = false;

        m_changeList.Clear();

        CUtil.DeleteAllChildren(this.gameObject);

        for (int k = 0; k < m_lists.Count; k++)
        {
            m_changeList.Add(m_lists[k]);
        }

        // A row holding only global has nothing to offer, so the row is cleared and the click area
        // collapsed, but the deadline is still reset.
        if (m_changeList.Count == 1 && m_changeList[0] == eAnimatorState.global)
        {
            ReJudgeSkill();

            ReAdjustCollider();

            m_startTime = Time.timeSinceLevelLoad + m_durTime;

            return;
        }
        else
        {
            // max is fixed while m_changeList shrinks, so i counts slots and each pass draws a
            // random remaining entry; Remove drops one occurrence, so each entry gets one button.
            // With [global, skl1, skl2] the draws might put skl2 in slot 0, global in 1 and skl1
            // in 2.
            for (int i = 0, max = m_changeList.Count; i < max; i++)
            {
                eAnimatorState state = m_changeList[Random.Range(0, m_changeList.Count)];

                CreateServerButton(state, i, max);

                m_changeList.Remove(state);
            }

            // The background is parented to this object's parent, so clearing the row leaves it
            // alone; DelayScale removes it.
            CreateDynamicBg("fight_bg_dynamic_button");

            CreateClickBoxCollider();
        }

        m_startTime = Time.timeSinceLevelLoad + m_durTime;
    }

    private void ButtonClick(GameObject go)
    {
        eAnimatorState state = go.GetComponent<IcAnimationStateOption>().state;

        ReSort(state, go.transform);

        m_IsClickOrNot = true;
    }

    private void ReSort(eAnimatorState state, Transform t)
    {
        // Each skill case works the same way for its own state. A missing QTE skill ends the click
        // with no effect. Otherwise the skill is cached as the next combo and a trail runs from
        // the clicked button to point. The row itself stays until the deadline.
        switch (state)
        {
            case eAnimatorState.skl2:
                {
                    CBaseSkill qteSkill = CGameWorld.FightRole().GetQTESkill(eAnimatorState.skl2);

                    if (qteSkill == null)
                    {
                        return;
                    }
                    CGameWorld.FightRole().CacheNextComboSkill(qteSkill);

                    CreateTrailObject(t);
                    break;
                }
            case eAnimatorState.skl3:
                {
                    CBaseSkill qteSkill = CGameWorld.FightRole().GetQTESkill(eAnimatorState.skl3);

                    if (qteSkill == null)
                    {
                        return;
                    }
                    CGameWorld.FightRole().CacheNextComboSkill(qteSkill);

                    CreateTrailObject(t);

                    break;
                }
            case eAnimatorState.skl1:
                {
                    CBaseSkill qteSkill = CGameWorld.FightRole().GetQTESkill(eAnimatorState.skl1);

                    if (qteSkill == null)
                    {
                        return;
                    }
                    CGameWorld.FightRole().CacheNextComboSkill(qteSkill);

                    CreateTrailObject(t);

                    break;
                }
            case eAnimatorState.skl4:
                {
                    CBaseSkill qteSkill = CGameWorld.FightRole().GetQTESkill(eAnimatorState.skl4);

                    if (qteSkill == null)
                    {
                        return;
                    }
                    CGameWorld.FightRole().CacheNextComboSkill(qteSkill);

                    CreateTrailObject(t);
                    break;
                }
            case eAnimatorState.skl5:
                {
                    CBaseSkill qteSkill = CGameWorld.FightRole().GetQTESkill(eAnimatorState.skl5);

                    if (qteSkill == null)
                    {
                        return;
                    }
                    CGameWorld.FightRole().CacheNextComboSkill(qteSkill);

                    CreateTrailObject(t);
                    break;
                }
            case eAnimatorState.skl6:
                {
                    CBaseSkill qteSkill = CGameWorld.FightRole().GetQTESkill(eAnimatorState.skl6);

                    if (qteSkill == null)
                    {
                        return;
                    }
                    CGameWorld.FightRole().CacheNextComboSkill(qteSkill);

                    CreateTrailObject(t);
                    break;
                }
            // Global hides the row immediately: the collider is zeroed, the buttons are removed
            // and the deadline is pushed out.
            case eAnimatorState.global:
                {
                    ReAdjustCollider();

                    ReJudgeSkill();

                    m_startTime = Time.timeSinceLevelLoad + m_durTime;
                    break;
                }
        }
    }

    private void ReJudgeSkill()
    {
        // The collider is left untouched here, so a caller that wants the row hidden also calls
        // ReAdjustCollider or waits for DelayShow.
        CUtil.DeleteAllChildren(this.gameObject);

        m_lists.Clear();
        m_changeList.Clear();
    }

    private IEnumerator DelayShow()
    {
        yield return new WaitForSeconds(0.5f);

        m_delayShowPending = false;
        ReAdjustCollider();
    }

    private void ReAdjustCollider()
    {
        if (m_collider != null)
        {
            m_collider.size = Vector3.zero;
        }
    }

    /// <summary>
    /// Every matching entry is replaced in place, but buttons already on screen are not rebuilt.
    /// </summary>
    private void Refresh(eAnimatorState state, eAnimatorState replace)
    {
        for (int k = 0, max = m_lists.Count; k < max; k++)
        {
            if (m_lists[k] == state)
            {
                m_lists[k] = replace;
            }
        }
    }

    private void RemoveState(eAnimatorState state)
    {
        RemoveState(state, eAnimatorState.global);
    }

    /// <summary>
    /// global stands for "no second state", which is why the one-argument overload passes it. Each
    /// Remove drops only the first match.
    /// </summary>
    private void RemoveState(eAnimatorState state, eAnimatorState st)
    {
        m_lists.Remove(state);

        if (st != eAnimatorState.global)
        {
            m_lists.Remove(st);
        }
    }

    private bool GetAnimatorState(eAnimatorState state)
    {
        foreach (eAnimatorState counter in m_lists)
        {
            if (counter == state)
            {
                return true;
            }
        }
        return false;
    }

    private void CreateServerButton(eAnimatorState state, int index, int max)
    {
        GameObject go = NGUITools.AddChild(this.gameObject);

        go.name = state.ToString();

        UISprite buttonSprite = NGUITools.AddWidget<UISprite>(go);

        buttonSprite.type = UISprite.Type.Sliced;

        buttonSprite.name = "Background";

        buttonSprite.depth = 1;

        buttonSprite.atlas = m_fightUIAtlas;

        // skl4 and skl5 reuse the skl2 and skl3 sprites. Every other state, global included, needs
        // a sprite named after it.
        if (state == eAnimatorState.skl4)
        {
            buttonSprite.spriteName = eAnimatorState.skl2.ToString();
        }
        else if (state == eAnimatorState.skl5)
        {
            buttonSprite.spriteName = eAnimatorState.skl3.ToString();
        }
        else buttonSprite.spriteName = state.ToString();

        Rect rectOuter = m_fightUIAtlas.GetSprite(buttonSprite.spriteName).outer;

        buttonSprite.transform.localScale = new Vector3(rectOuter.width, rectOuter.height, 1f);

        buttonSprite.MakePixelPerfect();

        BoxCollider collider = NGUITools.AddWidgetCollider(go);

        collider.center = new Vector3(0, 0, -1);

        collider.size = new Vector3(
            buttonSprite.transform.localScale.x,
            buttonSprite.transform.localScale.y,
            0);

        UIButton button = go.AddComponent<UIButton>();

        button.tweenTarget = buttonSprite.gameObject;

        button.hover = new Color(1.0f, 1.0f, 1.0f);

        button.pressed = new Color(1.0f, 1.0f, 1.0f);

        UIButtonScale scale = go.AddComponent<UIButtonScale>();

        scale.hover = Vector3.one;

        scale.pressed = new Vector3(1.05f, 1.05f, 1.05f);

        scale.duration = 0.1f;

        go.AddComponent<UIButtonSound>();

        go.AddComponent<IcAnimationStateOption>();

        AddEffectComponent(go);

        // Centers the row on this object: x = (index - (max - 1) / 2) * (width + 50). With max 3
        // and width 100, the buttons sit at -150, 0 and 150.
        go.transform.localPosition = new Vector3((index - (max - 1) / 2.0f) * (go.GetComponentInChildren<BoxCollider>().size.x + 50), 0, 0);
        IcAnimationStateOption component = go.GetComponentInChildren<IcAnimationStateOption>();

        if (component != null)
        {
            component.target = this.gameObject;

            component.state = state;

            component.functionName = "ButtonClick";
        }
    }

    /// <summary>
    /// Width is the sum of each child's collider width plus 20, and height comes from the last
    /// child, so three 100-wide buttons give 360. Every child must carry a BoxCollider.
    /// </summary>
    private void CreateClickBoxCollider()
    {
        if (m_collider == null)
        {
            return;
        }

        float length = 0;

        float height = 0;

        for (int i = 0, max = this.transform.childCount; i < max; i++)
        {
            Transform child = this.transform.GetChild(i);

            Vector3 size = child.GetComponent<BoxCollider>().size;

            length += size.x + 20;

            height = size.y;
        }

        m_collider.center = new Vector3(0, 0, 1);

        Vector3 v = new Vector3(length, height, 0);

        m_collider.size = v;

        m_collider.GetComponent<BoxCollider>().size = v;
    }

    private void AddEffectComponent(GameObject go)
    {
        // Each button fades in from transparent and grows from near zero to full size over
        // m_startDuration.
        TweenColor tweenColor = go.AddComponent<TweenColor>();
        tweenColor.method = UITweener.Method.EaseInOut;
        tweenColor.from = new Color(1f, 1f, 1f, 0f);
        tweenColor.to = new Color(1f, 1f, 1f, 1f);
        tweenColor.duration = m_startDuration;

        TweenScale tweenScale = go.AddComponent<TweenScale>();
        tweenScale.method = UITweener.Method.EaseInOut;
        tweenScale.from = new Vector3(0.001f, 0.001f, 0.001f);
        tweenScale.to = Vector3.one;
        tweenScale.duration = m_startDuration;
    }

    private void CreateDynamicBg(string spriteName)
    {
        GameObject go = transform.parent.gameObject;

        GameObject goBg = NGUITools.AddChild(go);

        // The background starts 700 units to the right at the row's height, then slides to the
        // row's x while stretching to three times its width over 0.15 s.
        goBg.transform.localPosition = new Vector3(700, transform.localPosition.y, 1);

        Rect rectOuter = m_fightUIAtlas.GetSprite(spriteName).outer;

        UISprite buttonSprite = NGUITools.AddWidget<UISprite>(goBg);

        buttonSprite.type = UISprite.Type.Sliced;

        buttonSprite.name = "Background";

        buttonSprite.atlas = m_fightUIAtlas;

        buttonSprite.spriteName = spriteName.ToString();

        buttonSprite.transform.localScale = new Vector3(rectOuter.width * 3, rectOuter.height, 1f);

        buttonSprite.MakePixelPerfect();

        TweenScale.Begin(goBg, 0.15f, new Vector3(3, 1, 1));

        TweenPosition.Begin(goBg, 0.15f, new Vector3(transform.localPosition.x, transform.localPosition.y, 1));

        TweenColor tweenColor = goBg.AddComponent<TweenColor>();
        tweenColor.method = UITweener.Method.EaseInOut;
        tweenColor.from = new Color(1f, 1f, 1f, 0f);
        tweenColor.to = new Color(1f, 1f, 1f, 1f);
        tweenColor.duration = 0.15f;

        // The background lasts about 0.3 s: it tweens in over the first 0.15 s, then DelayScale
        // fades it out over the next 0.15 s and destroys it.
        StartCoroutine("DelayScale", goBg);
    }

    private IEnumerator DelayScale(GameObject go)
    {
        yield return new WaitForSeconds(0.15f);

        TweenColor.Begin(go, 0.15f, new Color(1f, 1f, 1f, 0f));

        yield return new WaitForSeconds(0.15f);

        CUtil.Destroy(go);

    }

    private void CreateTrailObject(Transform t)
    {
        // Without an IcMovingEffect among the parents, the skill is still cached but no trail is
        // shown.
        IcMovingEffect movingEffect = CUtil.FindInParents<IcMovingEffect>(this.gameObject);

        if (movingEffect != null)
        {
            movingEffect.AddMovingEffect(t, point);
        }
    }
}
