/*
 * Applies temporary and lasting material effects to a role's renderers: tint, highlight, rim
 * outline, alpha set and fade, plus uniform scaling and yaw-only turns. Before it first changes a
 * renderer, it records that renderer's shared material in RmDict and gives the renderer a private
 * copy; Restore destroys the copies and puts the recorded materials back. Tint, highlight, alpha,
 * scale and turn each keep one coroutine handle, so a new request of a kind stops the earlier one
 * of that kind. SetOutline stops every coroutine, and later Restore calls reapply the outline.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IcRoleEffect : MonoBehaviour
{
    /// <summary>
    /// The shaders are static and are looked up only while null; a lookup that finds nothing stays
    /// null and is tried again on the next Awake.
    /// </summary>
    private static Shader highlight;
    private static Shader transparent;
    private static Shader vertexColor;
    private static Shader highLightOutline;
    private static Shader outline;
    private static Shader transparentOutline;
    private static Shader vertexColorOutline;
    
    private Transform m_transform;

    /// <summary>
    /// Maps each processed renderer to the shared material it had before this component first
    /// changed it. A key here means the renderer is using a copy made by this component.
    /// </summary>
    private Dictionary<Renderer, Material> RmDict = new Dictionary<Renderer, Material>();
    private Color mColor = Color.white;
    /// <summary>
    /// True while a tint is in progress; SetHighLight does nothing during that time.
    /// </summary>
    private bool mColored;
    private Coroutine mColorCo;
    private Coroutine mHLCo;
    private Coroutine mTransCo;
    private Coroutine mScaleCo;
    private Coroutine mTurnCo;
    
    public bool isOutline
    {
        get;
        private set;
    }
    
    public IcRole owner;
    
    private void Awake()
    {
        m_transform = gameObject.transform;
        
        if (highlight == null)
        {
            highlight = Shader.Find("Reflective/Diffuse");  //高亮
        }
        if (transparent == null)
        {
            transparent = Shader.Find("Custom/Mobile/Transparent/VertexLit");
        }
        // Several slots share one shader: the vertex-color and transparent-outline slots reuse the
        // transparent shader, and outline and vertexColorOutline use the same shader name.
        if (vertexColor == null)
        {
            vertexColor = transparent;
        }
        if (vertexColorOutline == null)
        {
            vertexColorOutline = Shader.Find("Custom/RimLight");
        }
        if (transparentOutline == null)
        {
            transparentOutline = transparent;
        }
        if (highLightOutline == null)
        {
            highLightOutline = Shader.Find("Custom/Reflective/Diffuse-Rim");
        }
        if (outline == null)
        {
            outline = Shader.Find("Custom/RimLight");
        }
    }
    
    private void OnDestroy()
    {
        // Destroys the current material of each cached renderer, so the copies made here do not
        // outlive the component.
        foreach (KeyValuePair<Renderer, Material> kv in RmDict)
        {
            Renderer renderer = kv.Key;
            CUtil.Destroy(renderer.material);
        }
    }
    
    private Transform effectTrans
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
            
            return m_transform;
        }
    }

    /// <summary>
    /// Returns true only when the renderer was already cached. With insert, a new renderer is
    /// cached and given a copy but still returns false, so callers that act only on true skip that
    /// renderer for the current frame.
    /// </summary>
    private bool CheckRenderer(Renderer ren, bool insert)
    {
        Material mtl;
        if (RmDict.TryGetValue(ren, out mtl))
        {
            return true;
        }

        if (insert)
        {
            RmDict.Add(ren, ren.sharedMaterial);
            
            Material matInst = new Material(ren.sharedMaterial);
            ren.material = matInst;
        }

        return false;
    }

    private bool NeedProcess(Renderer ren)
    {
        if (ren == null)
            return false;
        
        // Renderers tagged Effect are never recolored, faded or restored.
        if (ren.gameObject.tag == "Effect")
            return false;
        
        return true;
    }
    
    /// <summary>
    /// Rebuilds the cache from the current materials, so whatever the renderers show now becomes
    /// the state Restore returns to. A tint with no time limit relies on this to stay.
    /// </summary>
    private void UpdateRendererCache()
    {
        RmDict.Clear();
        
        Renderer[] renderers = effectTrans.GetComponentsInChildren<Renderer>();
        if (renderers != null && renderers.Length > 0)
        {
            for (int i = 0, count = renderers.Length; i < count; ++i)
            {
                Renderer r = renderers[i];
                
                if (!NeedProcess(r))
                    continue;
                
                RmDict.Add(r, r.sharedMaterial);
                
                Material matInst = new Material(r.sharedMaterial);
                r.material = matInst;
            }
        }
    }

    /// <summary>
    /// Scans every renderer now under effectTrans, so it follows the current ride state; renderers
    /// that are not cached are left alone.
    /// </summary>
    public void Restore(bool removeOutline = false)
    {
        Renderer[] renderers = effectTrans.GetComponentsInChildren<Renderer>();
        for (int i = 0, count = renderers.Length; i < count; ++i)
        {
            Renderer r = renderers[i];
            if (!NeedProcess(r))
                continue;

            if (CheckRenderer(r, false))
            {
                CUtil.Destroy(r.material);
                r.sharedMaterial = RmDict[r];
            }
        }

        // Without removeOutline the cache is kept, and an active outline is reapplied in red
        // whatever color it was first set with. That SetOutline call also stops every running
        // coroutine, including one that called Restore. With removeOutline the cache is emptied.
        if (!removeOutline)
        {
            if (isOutline)
            {
                SetOutline(true, Color.red);
            }
        }
        else
        {
            RmDict.Clear();
        }
    }
    
    public void SetColor(Color color, float time)
    {
        // Stops any running highlight or tint before starting the new one.
        if (mHLCo != null)
            StopCoroutine(mHLCo);
        if (mColorCo != null)
            StopCoroutine(mColorCo);
        
        mColorCo = StartCoroutine(ColorCoroutine(color, time));
    }
    
    IEnumerator ColorCoroutine(Color color, float time)
    {
        // Only skinned mesh renderers are tinted.
        SkinnedMeshRenderer[] renderers = effectTrans.GetComponentsInChildren<SkinnedMeshRenderer>();
        if (renderers != null && renderers.Length > 0)
        {
            mColored = true;
            mColor = color;
            
            int count = renderers.Length;
            for (int i = 0; i < count; ++i)
            {
                Renderer r = renderers[i];
                if (!NeedProcess(r))
                    continue;

                CheckRenderer(r, true);
                
                Material mat = r.material;
                // While an outline is active, the rim shader is used so the outline stays visible
                // under the tint.
                mat.shader = isOutline ? vertexColorOutline : vertexColor;
                mat.color = color;
                r.material = mat;
            }

            // A positive time holds the tint and then restores. A zero or negative time keeps the
            // tint by making it the new baseline.
            if (time > 0f)
            {
                yield return new WaitForSeconds(time);
                Restore();
            }
            else
            {
                UpdateRendererCache();
            }
            
            // Cleared after the hold, or at once for a lasting tint, so highlights are blocked
            // only during a timed tint.
            mColored = false;
        }
    }

    /// <summary>设置角色的轮廓描边
    /// </summary>
    public void SetOutline(bool bLine, Color c)
    {
        // Stops every effect coroutine on this component, including any pending Restore at the end
        // of a tint or highlight.
        StopAllCoroutines();
        mColored = false;

        isOutline = bLine;

        if (bLine)
        {
            SkinnedMeshRenderer[] renderers = effectTrans.GetComponentsInChildren<SkinnedMeshRenderer>();
            if (renderers != null && renderers.Length > 0)
            {
                for (int i = 0, count = renderers.Length; i < count; ++i)
                {
                    Renderer r = renderers[i];
                    if (!NeedProcess(r))
                        continue;

                    CheckRenderer(r, true);

                    // Sets the rim color, a rim power of 2.2 and a white base color on the rim
                    // shader.
                    Material mat = r.material;
                    mat.shader = outline;
                    mat.SetColor("_RimColor", c);
                    mat.SetFloat("_RimPower", 2.2f);
                    mat.SetColor("_Color", Color.white);
                    r.material = mat;
                }
            }
        }
        else
        {
            // Restores the original materials and empties the cache. isOutline is already false,
            // so Restore does not reapply the outline.
            Restore(true);
        }
    }

    /// <summary>料带亮的Diffuse效果, 数值越大越亮，效果是临时的，是会还原的, 注意主角和镜子房的材质贴图控制，可以避免过曝光
    /// </summary>
    public void SetHighLight(Color color, float time)
    {
        // Ignored while a tint is running; otherwise it replaces any earlier highlight.
        if (!mColored)
        {
            if (mHLCo != null)
                StopCoroutine(mHLCo);

            mHLCo = StartCoroutine(HLCoroutine(color, time));
        }
    }

    /// <summary>时效性的变换bf角色的颜色
    /// </summary>
    IEnumerator HLCoroutine(Color color, float time)
    {
        SkinnedMeshRenderer[] renderers = effectTrans.GetComponentsInChildren<SkinnedMeshRenderer>();
        if (renderers != null && renderers.Length > 0)
        {
            int count = renderers.Length;
            for (int i = 0; i < count; ++i)
            {
                Renderer r = renderers[i];
                if (!NeedProcess(r))
                    continue;
                
                CheckRenderer(r, true);

                Material mat = r.material;
                mat.shader = isOutline ? highLightOutline : highlight;
                mat.color = color;
                mat.SetColor("_SpecColor", Color.white);
                mat.SetFloat("_Shininess", 0.1f);
                mat.SetFloat("_RimPower", 0.5f);
                r.material = mat;
            }

            // After time seconds, Restore returns the renderers to their cached materials.
            yield return new WaitForSeconds(time);
            Restore();
        }
    }
    
    /// <summary>角色的透明度, mtl要求: lambert, unlit-transparent, lambert-trans, unlit-trans
    /// </summary>
    public void SetAlpha(float alpha, float time, bool dynamicRenderer)
    {
        // Stops any highlight and any earlier alpha change; a running tint keeps going.
        if (mHLCo != null)
            StopCoroutine(mHLCo);
        if (mTransCo != null)
            StopCoroutine(mTransCo);
        
        mTransCo = StartCoroutine(TransCoroutine(alpha, time, dynamicRenderer));
    }
    
    IEnumerator TransCoroutine(float alpha, float time, bool dynamicRenderer)
    {
        // A non-positive time sets the alpha at once and leaves it in place, with no Restore
        // afterwards. Renderers whose original material lacks _Color get gray with the new alpha.
        if (time <= 0f)
        {
            Renderer[] renderers = effectTrans.GetComponentsInChildren<Renderer>();
            if (renderers != null && renderers.Length > 0)
            {
                int count = renderers.Length;
                for (int i = 0; i < count; ++i)
                {
                    Renderer r = renderers[i];
                    if (!NeedProcess(r))
                        continue;

                    CheckRenderer(r, true);
                    
                    // The color comes from the cached original, not the current copy, so repeated
                    // calls do not build on each other.
                    bool hasColor = RmDict[r].HasProperty("_Color");
                    Color c = Color.gray;
                    if (hasColor)
                    {
                        c = RmDict[r].GetColor("_Color");
                    }
                    c.a = alpha;

                    Material mat = r.material;
                    mat.shader = isOutline ? transparentOutline : transparent;
                    mat.color = c;
                    r.material = mat;
                }
            }
            yield break;
        }

        float acTime = 0f;
        // The dynamic path queries renderers every frame, so renderers added during the change are
        // picked up: each is cached on the frame it appears and faded from the next frame on.
        if (dynamicRenderer)
        {
            while (acTime < time)
            {
                yield return null;
                acTime += Time.deltaTime;
                
                Renderer[] renderers = effectTrans.GetComponentsInChildren<Renderer>();
                if (renderers != null && renderers.Length > 0)
                {
                    int count = renderers.Length;
                    for (int i = 0; i < count; ++i)
                    {
                        Renderer r = renderers[i];
                        if (!NeedProcess(r))
                            continue;
                        
                        if (CheckRenderer(r, true))
                        {
                            bool hasColor = RmDict[r].HasProperty("_Color");
                            
                            // Each renderer fades from its original material's alpha, or from 1
                            // without _Color. Example: original alpha 1, target 0 and time 1 s
                            // give 0.75 at 0.25 s. Mathf.Lerp clamps, so a last frame that
                            // overshoots writes exactly alpha.
                            float startAlpha = 1;
                            Color c = Color.gray;
                            if (hasColor)
                            {
                                startAlpha = RmDict[r].color.a;
                                c = RmDict[r].GetColor("_Color");
                            }
                            c.a = Mathf.Lerp(startAlpha, alpha, acTime/time);
                            
                            Material mat = r.material;
                            mat.shader = isOutline ? transparentOutline : transparent;
                            mat.color = c;
                            r.material = mat;
                        }
                    }
                }
            }
        }
        else
        {
            // The fixed path caches all renderers before the first frame and then works on that
            // same array until time runs out.
            Renderer[] renderers = effectTrans.GetComponentsInChildren<Renderer>();
            if (renderers != null && renderers.Length > 0)
            {
                int count = renderers.Length;
                for (int i = 0; i < count; ++i)
                {
                    Renderer r = renderers[i];
                    if (!NeedProcess(r))
                        continue;
                    
                    CheckRenderer(r, true);
                }
                
                while (acTime < time)
                {
                    yield return null;
                    acTime += Time.deltaTime;
                    
                    for (int i = 0; i < count; ++i)
                    {
                        Renderer r = renderers[i];
                        if (!NeedProcess(r))
                            continue;

                        bool hasColor = RmDict.ContainsKey(r) ? RmDict[r].HasProperty("_Color") : false;
                        
                        float startAlpha = 1;
                        Color c = Color.gray;
                        if (hasColor)
                        {
                            startAlpha = RmDict[r].color.a;
                            c = RmDict[r].GetColor("_Color");
                        }
                        c.a = Mathf.Lerp(startAlpha, alpha, acTime/time);
                        
                        Material mat = r.material;
                        mat.shader = isOutline ? transparentOutline : transparent;
                        mat.color = c;
                        r.material = mat;
                    }
                }
            }
        }
    }
    
    /// <summary>渐变alpha, mtl要求: lambert, unlit-transparent, lambert-trans, unlit-trans
    /// </summary>
    /// <param name="from">起始alpha, 小于0时取目标mtl中alpha</param>
    public void Fade(float from, float to, float time, bool dynamicRenderer = false, bool restore = false)
    {
        // No handle is kept, so a new Fade does not stop an earlier one; only SetOutline's
        // StopAllCoroutines ends a fade early.
        StartCoroutine(FadeCoroutine(from, to, time, dynamicRenderer, restore));
    }
    
    IEnumerator FadeCoroutine(float from, float to, float time, bool dynamicRenderer, bool restore)
    {
        // A non-positive time writes to at once. The fallback color here is white rather than
        // gray, and the restore flag is not applied.
        if (time <= 0f)
        {
            Renderer[] renderers = effectTrans.GetComponentsInChildren<Renderer>();
            if (renderers != null && renderers.Length > 0)
            {
                int count = renderers.Length;
                for (int i = 0; i < count; ++i)
                {
                    Renderer r = renderers[i];
                    if (!NeedProcess(r))
                        continue;
                    
                    CheckRenderer(r, true);
                    
                    bool hasColor = RmDict[r].HasProperty("_Color");
                    Color c = Color.white;
                    if (hasColor)
                    {
                        c = RmDict[r].GetColor("_Color");
                    }
                    c.a = to;

                    Material mat = r.material;
                    mat.shader = isOutline ? transparentOutline : transparent;
                    mat.color = c;
                    r.material = mat;
                }
            }
            yield break;
        }

        float acTime = 0f;
        if (dynamicRenderer)
        {
            while (acTime <= time)
            {
                Renderer[] renderers = effectTrans.GetComponentsInChildren<Renderer>();
                if (renderers != null && renderers.Length > 0)
                {
                    int count = renderers.Length;
                    for (int i = 0; i < count; ++i)
                    {
                        Renderer r = renderers[i];
                        if (!NeedProcess(r))
                            continue;
                        
                        if (CheckRenderer(r, true))
                        {
                            bool hasColor = RmDict[r].HasProperty("_Color");
                            
                            Color c = Color.white;
                            if (hasColor)
                            {
                                // A negative from is overwritten by the first original alpha read
                                // here, and that value then holds for every later renderer and
                                // frame. Example: from -1 with an original alpha of 0.8 fades from
                                // 0.8 to to.
                                if (from < 0)
                                {
                                    from = RmDict[r].color.a;
                                }
                                c = RmDict[r].GetColor("_Color");
                            }
                            c.a = Mathf.Lerp(from, to, acTime/time);
                            
                            Material mat = r.material;
                            mat.shader = isOutline ? transparentOutline : transparent;
                            mat.color = c;
                            r.material = mat;
                        }
                    }
                }
                
                // Writes the first frame at progress 0 before waiting, so the fade shows its start
                // value at once. The last frame writes `to`.
                if (acTime >= time)
                    break;
                yield return null;
                // acTime is capped at time, so the loop's last pass writes exactly to and then
                // breaks.
                acTime = Mathf.Min(acTime + Time.deltaTime, time);
            }
        }
        else
        {
            Renderer[] renderers = effectTrans.GetComponentsInChildren<Renderer>();
            if (renderers != null && renderers.Length > 0)
            {
                int count = renderers.Length;
                for (int i = 0; i < count; ++i)
                {
                    Renderer r = renderers[i];
                    if (!NeedProcess(r))
                        continue;
                    
                    CheckRenderer(r, true);
                }
                
                while (acTime <= time)
                {
                    for (int i = 0; i < count; ++i)
                    {
                        Renderer r = renderers[i];
                        if (!NeedProcess(r))
                            continue;
                        
                        bool hasColor = RmDict.ContainsKey(r) ? RmDict[r].HasProperty("_Color") : false;
                        
                        Color c = Color.white;
                        if (hasColor)
                        {
                            if (from < 0)
                            {
                                from = RmDict[r].color.a;
                            }
                            c = RmDict[r].GetColor("_Color");
                        }
                        c.a = Mathf.Lerp(from, to, acTime/time);
                        
                        Material mat = r.material;
                        mat.shader = isOutline ? transparentOutline : transparent;
                        mat.color = c;
                        r.material = mat;
                    }
                    
                    if (acTime >= time)
                        break;
                    yield return null;
                    acTime = Mathf.Min(acTime + Time.deltaTime, time);
                }
            }
        }

        // With restore set, the cached materials return once the fade has finished.
        if (restore)
        {
            Restore();
        }
    }

    /// <summary>变换角色的模型的比例
    /// </summary>
    public void ChangeScale(float scale, float time = 0f)
    {
        // Stops an earlier scale change; the new change starts from whatever scale the earlier one
        // left.
        if (mScaleCo != null)
            StopCoroutine(mScaleCo);

        mScaleCo = StartCoroutine(DoChangeScale(scale, time));
    }

    /// <summary>变换角色的模型的比例
    /// </summary>
    IEnumerator DoChangeScale(float scale, float time)
    {
        if (effectTrans == null)
            yield break;
        
        // The scale is uniform, and the start value is read when the coroutine begins.
        Vector3 from = effectTrans.localScale;
        Vector3 to = new Vector3(scale, scale, scale);
        
        if (time <= 0f)
        {
            effectTrans.localScale = to;
            yield break;
        }

        float acTime = 0f;
        while (acTime < time)
        {
            yield return null;
            if (effectTrans == null)
                yield break;
            
            acTime += Time.deltaTime;
            // Vector3.Lerp clamps, so the last frame lands exactly on the target. Example: from 1
            // to 2 over 0.5 s, the scale is 1.5 after 0.25 s.
            effectTrans.localScale = Vector3.Lerp(from, to, acTime/time);
            
            if (owner != null)
            {
                // AdjustHudHeight is called after each scaling step.
                owner.AdjustHudHeight(true);
            }
        }
    }

    /// <summary>让角色特效渐变转向目标
    /// </summary>
    public void TurnTo(Vector3 dir, float turningSpeed)
    {
        if (mTurnCo != null)
            StopCoroutine(mTurnCo);

        mTurnCo = StartCoroutine(DoTurnTo(dir, turningSpeed));
    }

    /// <summary>让角色渐变转向目标
    /// </summary>
    IEnumerator DoTurnTo(Vector3 dir, float turningSpeed)
    {
        // Returns quietly when the transform is gone, and the loop checks again after every frame.
        if (effectTrans == null)
            yield break;
        
        Quaternion from = effectTrans.rotation;
        Quaternion to = Quaternion.LookRotation(dir);
        
        // turningSpeed is the time in seconds for a full 360-degree turn, so a 90-degree turn with
        // turningSpeed 2 takes 0.5 s. A zero angle or a non-positive speed turns at once.
        float angle = Quaternion.Angle(from, to);
        float rate = angle / 360f;
        float time = turningSpeed * rate;
        if (time <= 0f)
        {
            Vector3 euler = to.eulerAngles;
            // X and Z are zeroed so only yaw is applied and the role stays upright.
            euler.z = 0;
            euler.x = 0f;

            effectTrans.rotation = Quaternion.Euler(euler);
            yield break;
        }
        
        float acTime = 0f;
        while (acTime < time)
        {
            yield return null;
            if (effectTrans == null)
                yield break;
            
            acTime += Time.deltaTime;

            // Slerp always starts from the rotation captured at the start, so progress is linear
            // in time, unlike IcRoleAction.DoRotateTowards.
            Quaternion rot = Quaternion.Slerp(from, to, acTime/time);
            Vector3 euler = rot.eulerAngles;
            euler.z = 0;
            euler.x = 0f;

            effectTrans.rotation = Quaternion.Euler(euler);
        }
    }
}
