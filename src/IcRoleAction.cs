/*
 * Plays timed motions on a role by starting one coroutine per request: fades, timed moves, an
 * endless drift, a parabolic jump, a rise-and-fall, delayed state changes, animation pauses and
 * turns. Each works on actionTrans, which is the owner's ride transform once that ride is loaded
 * and this object's own transform otherwise. Coroutines are not stored, so several calls can run
 * on the same transform at once. Most report completion through an OnActionEnd callback that
 * receives the caller's param.
 */
using UnityEngine;
using System.Collections;

public class IcRoleAction : MonoBehaviour
{
    private Transform mTrans;
    private Renderer[] renderers;
    
    public IcRole owner;
    
    void Awake()
    {
        mTrans = transform;
    }
    
    /// <summary>
    /// Evaluated on every access, so a ride that finishes loading during an action redirects the
    /// later frames of that action to the ride.
    /// </summary>
    Transform actionTrans
    {
        get
        {
            if (owner != null)
            {
                IcRide ride = owner.GetRide();
                if (ride != null && ride.loaded)
                {
                    return ride.cachedTransform;
                }
            }
            
            return mTrans;
        }
    }
    
    /// <summary>渐变
    /// 需要角色身上有lambert, unlit-transparent材质, 否则会报错
    /// 建议添加动态(lambert-trans, unlit-trans, vertex-lit)透明材质, 否则该接口不会生效
    /// </summary>
    public void Fade(float begin, float end, float duration, OnActionEnd callback, object param)
    {
        StartCoroutine(DoFade(begin, end, duration, callback, param));
    }

    /// <summary>位移动画
    /// </summary>
    public void Translate(Vector3 begin, Vector3 end, float duration, OnActionEnd callback = null, object param = null)
    {
        actionTrans.position = begin;
        StartCoroutine(DoTranslate(begin, end, duration, callback, param));
    }

    /// <summary>位移
    /// </summary>
    public void Translate(Vector3 begin, Vector3 dir)
    {
        actionTrans.position = begin;
        // Unlike the other moves, this one has no duration and no callback; DoClimb keeps moving
        // until its coroutine stops or the transform compares null.
        StartCoroutine(DoClimb(begin, dir));
    }

    /// <summary>跳跃
    /// </summary>
    public void Jump(Vector3 begin, Vector3 end, float factor, float duration, OnActionEnd callback, object param)
    {
        actionTrans.position = begin;
        StartCoroutine(DoJump(begin, end, factor, duration, callback, param));
    }

    /// <summary>上升下落
    /// </summary>
    public void Updown(Vector3 begin, float height, float duration, OnActionEnd callback, object param)
    {
        actionTrans.position = begin;
        StartCoroutine(DoUpdown(begin, height, duration, callback, param));
    }
    
    public void ChangeState(IcRole role, eAnimatorState eState)
    {
        StartCoroutine(DoChangeState(role, eState));
    }
    
    /// <summary>停止指定时间的动画播放
    /// </summary>
    public void StopAnimation(IcRole role, float time)
    {
        StartCoroutine(DoStopAnimation(role, time));
    }
    
    /// <summary>让角色渐变转向目标
    /// </summary>
    public void RotateTowards(Vector3 targetDir, float time)
    {
        StartCoroutine(DoRotateTowards(targetDir, time));
    }

    /// <summary>渐变动画
    /// </summary>
    IEnumerator DoFade(float begin, float end, float duration, OnActionEnd callback, object param)
    {
        // Renderers are fetched again for each fade, so the fade covers whatever is under
        // actionTrans at that moment. Writing material.color changes each renderer's own material
        // instance, not the shared asset.
        renderers = actionTrans.GetComponentsInChildren<Renderer>();
        if (renderers != null && renderers.Length > 0)
        {
            float t = 0f;
            // t is progress from 0 to 1 and grows by deltaTime/duration each frame, so the first
            // frame shows begin. With duration 0 the step is infinite and the loop runs once.
            // After the loop the alpha is set exactly to end.
            while (t < 1f)
            {
                for (int i = 0; i < renderers.Length; i++)
                {
                    Color col = renderers[i].material.color;
                    col.a = Mathf.Lerp(begin, end, t);
                    renderers[i].material.color = col;
                }
                
                yield return null;
                t += Time.deltaTime / duration;
            }
            
            for (int i = 0; i < renderers.Length; i++)
            {
                Color col = renderers[i].material.color;
                col.a = end;
                renderers[i].material.color = col;
            }
        }
        
        if (callback != null)
        {
            callback(param);
        }
    }

    /// <summary>平移动画
    /// </summary>
    IEnumerator DoTranslate(Vector3 begin, Vector3 end, float duration, OnActionEnd callback, object param)
    {
        float t = 0f;
        while (t < 1f)
        {
            Vector3 position = Vector3.Lerp(begin, end, t);
            actionTrans.position = position;
            
            yield return null;
            t += Time.deltaTime / duration;
        }
        
        actionTrans.position = end;
        
        if (callback != null)
        {
            callback(param);
        }
    }

    /// <summary>直线动画
    /// </summary>
    IEnumerator DoClimb(Vector3 begin, Vector3 dir)
    {
        if (actionTrans == null) yield break;
        
        actionTrans.position = begin;
        while (true)
        {
            if (actionTrans == null) yield break;
            
            float deltaT = Time.deltaTime;
            // dir is a velocity in units per second, scaled by the frame time.
            Vector3 pos = actionTrans.position + dir * deltaT;
            actionTrans.position = pos;
            
            yield return null;
        }
    }

    /// <summary>重力跳跃动画
    /// </summary>
    IEnumerator DoJump(Vector3 begin, Vector3 end, float factor, float duration, OnActionEnd callback, object param)
    {
        actionTrans.position = begin;
        
        // The parabola component does the movement; this coroutine only waits for duration,
        // removes the component and then fires the callback.
        IcMotionParabola motion = gameObject.AddComponent<IcMotionParabola>();
        motion.a = factor;
        motion.autoDestory = false;
        motion.destination = end;
        motion.constraint = IcMotion.eMotionConstraint.ConstraintTime;
        motion.time = duration;
        
        yield return new WaitForSeconds(duration);
        
        CUtil.Destroy(motion);
        
        if (callback != null)
        {
            callback(param);
        }
    }

    /// <summary>上升下落
    /// </summary>
    IEnumerator DoUpdown(Vector3 begin, float height, float duration, OnActionEnd callback, object param)
    {
        actionTrans.position = begin;
        // A zero or negative height or duration returns at once, with no gravity change and no
        // callback.
        if (height < float.Epsilon || duration < float.Epsilon)
        {
            yield break;
        }
        // t is half the duration, and v and a are chosen so the height peaks at t and falls back
        // to 0 at duration. Example: height 2 and duration 1 give t 0.5, v 8 and a -16, so h is 2
        // at 0.5 s and 0 at 1 s.
        float t = 0.5f * duration;
        float v = 2f * height / t;
        float a = v / t * -1f;
        
        // Gravity stays off for the whole arc and is switched back on before the final snap to
        // begin.
        owner.useGravity = false;
        
        float acTime = 0f;
        while (acTime < duration)
        {
            yield return null;
            acTime += Time.deltaTime;
            
            // h0 is 0
            // v_t = v+a*t
            // h_t = h0+v*t+0.5*a*t*t
            float h = acTime * (v + 0.5f * a * acTime);
            Vector3 position = begin + Vector3.up * h;
            if (actionTrans != null)
            {
                actionTrans.position = position;
            }
        }
        
        owner.useGravity = true;
        
        if (actionTrans != null)
        {
            actionTrans.position = begin;
        }
        
        if (callback != null)
        {
            callback(param);
        }
    }
    
    IEnumerator DoChangeState(IcRole role, eAnimatorState eState)
    {
        if (role == null)
            yield break;
        
        // Waits one frame before changing the state.
        yield return null;
        
        role.ChangeState(eState);
    }
    
    IEnumerator DoStopAnimation(IcRole role, float time)
    {
        if (role == null)
            yield break;
        
        //stop animation
        yield return null;

        // A non-positive time ends after the one-frame wait and leaves the animation untouched.
        if (time > 0f)
        {
            role.StopAnimation();
            yield return new WaitForSeconds(time);
            role.ResumeAnimation();
        }
    }
    
    IEnumerator DoRotateTowards(Vector3 targetDir, float time)
    {
        targetDir.Normalize();
        Quaternion toTarget = Quaternion.LookRotation(targetDir);
        if (time > float.Epsilon)
        {
            float acTime = 0f;
            Quaternion rot = actionTrans.rotation;
            while (acTime < time)
            {
                yield return null;
                acTime += Time.deltaTime;
                
                // rot is fed back each frame, so each Slerp starts from the previous result and
                // the turn closes faster than a linear blend. The final line snaps to the exact
                // target, and a time near zero snaps at once.
                rot = Quaternion.Slerp(rot, toTarget, acTime/time);
                actionTrans.rotation = rot;
            }
        }
        
        actionTrans.rotation = toTarget;
    }

    /// <summary>
    /// Receives the param that was passed to the action that finished.
    /// </summary>
    public delegate void OnActionEnd(object obj);
}
