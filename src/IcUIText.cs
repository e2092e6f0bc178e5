/*
 * Shows floating text, such as a damage number, on the UI layer, animates it, then returns itself
 * to the UIText pool. Awake instantiates the label prefab as a child. Show places the text in one
 * of three ways: projecting a world point, using a local position, or following a target
 * transform. It then starts one effect coroutine. That coroutine animates the label's scale, local
 * position and alpha, and despawns at the end. OnDespawned resets the per-use state so the pooled
 * object can be shown again.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;


/// <summary>
/// World space to screen space and display damage value effect.
/// </summary>
public enum UITextEffect
{
    LinearUp,
    Parabolic,
    Amplification1,
    Amplification2,
}

public class IcUIText : MonoBehaviour
{
    public const string poolName = "UIText";

    /// <summary>
    /// Without a prefab, m_label stays null. Show then does nothing: no text, no effect and no
    /// despawn.
    /// </summary>
    [SerializeField]
    GameObject m_labelPrefab = null;

    SZUIGridientLabel m_label = null;

    Transform m_target = null;
    
    /// <summary>
    /// Added to the target's position only in FollowTarget, not in the initial placement.
    /// </summary>
    Vector3 offset;

    Vector3 initPos = Vector3.zero;
    Coordinate coordinate = Coordinate.Screen;

    /// <summary>
    /// Added to the label's local position by every effect. It is reset to zero on despawn, so
    /// callers set it for each use.
    /// </summary>
    public Vector3 labelOffset = Vector3.zero;

    public Transform cachedTrans
    {
        get;
        private set;
    }

    void Awake()
    {
        cachedTrans = transform;

        if (m_labelPrefab != null)
        {
            GameObject curTextObj = NGUITools.AddChild(gameObject, m_labelPrefab);
            if (curTextObj != null)
            {
                m_label = curTextObj.GetComponentInChildren<SZUIGridientLabel>();
                m_label.pivot = UIWidget.Pivot.Center;

            }
        }
    }

    /// <summary>
    /// Resets what a previous Show changed. The label's scale and position are not reset, because
    /// each effect sets them again.
    /// </summary>
    void OnDespawned()
    {
        if (m_label != null)
            m_label.alpha = 1;
        
        coordinate = Coordinate.Screen;
        initPos = Vector3.zero;
        m_target = null;

        labelOffset = Vector3.zero;

    }
    /// <summary>
    /// Show ui text by specified effect style.
    /// </summary>
    /// <param name="text"></param>
    /// <param name="origalPos">Position in world or screen space.</param>
    /// <param name="effect"></param>
    /// <param name="coord"></param>
    public void Show(string text, Vector3 origalPos, UITextEffect effect = UITextEffect.LinearUp, Coordinate coord = Coordinate.World)
    {
        // Cancels any running effect, which then never reaches its Despawn, so a repeated Show
        // restarts cleanly.
        StopAllCoroutines();
        if (m_label != null)
        {
            m_label.text = text;
            if (coord == Coordinate.World)
            {
                coordinate = Coordinate.World;
                initPos = origalPos;
                CalcInitToScreen();
            }
            else
            {
                // A non-World position is used directly as the local position and is never
                // re-projected.
                cachedTrans.localPosition = origalPos;
            }
            StartCoroutine(_EffectCoroutine(effect));
        }
    }

    public void Show(string text, Transform target, Vector3 offset, UITextEffect effect = UITextEffect.LinearUp)
    {
        StopAllCoroutines();
        if (m_label != null)
        {
            m_label.text = text;
            m_target = target;
            this.offset = offset;

            // Projects the target through the camera manager's main camera, zeroes z, then maps
            // the point back through the UI camera. m_target must be non-null here.
            Vector3 pos = CGameWorld.GetCameraManager().mainCamera.WorldToScreenPoint(m_target.position);
            pos.z = 0;
            pos = UICamera.mainCamera.ScreenToWorldPoint(pos);
            cachedTrans.position = pos;
            StartCoroutine(_EffectCoroutine(effect));
        }
    }

    public void SetColor(Color upColor, Color downColor)
    {
        if (m_label != null)
        {
            m_label.colorUp = upColor;
            m_label.colorDown = downColor;
        }
    }

    public void SetLabelEffect(UILabel.Effect labelEffect)
    {
        if (m_label != null)
        {
            m_label.effectStyle = labelEffect;
        }
    }
    void FollowTarget()
    {
        // Transform.hasChanged is not cleared here. Once the target has moved, it keeps
        // re-projecting every frame until something else clears the flag.
        if ((m_target != null) && m_target.hasChanged)
        {

            Vector3 pos = m_target.position + offset;
            pos = CGameWorld.GetCameraManager().mainCamera.WorldToScreenPoint(pos);
            pos.z = 0;
            pos = UICamera.mainCamera.ScreenToWorldPoint(pos);
            cachedTrans.position = pos;
        }
    }

    /// <summary>
    /// Keeps a World-mode text pinned to its world point as the camera moves; this path uses
    /// Camera.main.
    /// </summary>
    void CalcInitToScreen()
    {
        if(coordinate == Coordinate.World)
        {
            Vector3 pos = Camera.main.WorldToScreenPoint(initPos);
            pos.z = 0;
            pos = UICamera.mainCamera.ScreenToWorldPoint(pos);
            cachedTrans.position = pos;
        }
    }

    IEnumerator _EffectCoroutine(UITextEffect effect)
    {
        Transform _labelTrans = m_label.transform;
            float t = 0.0f;
            switch (effect)
            {
                case UITextEffect.LinearUp:
                    // Timeline of 0.6 s. From 0 to 0.1 s the scale grows from 5 to 46 while y
                    // rises to 40. From 0.1 to 0.2 s it shrinks to 36 while y rises to 62.5. Then
                    // y rises to 100, with alpha fading from 1 to 0.4 after 0.3 s. Example at t =
                    // 0.45: y = 62.5 + 0.625 × 37.5 ≈ 85.9 and alpha = 0.7.
                    Vector3 _scaleMin = 5f * Vector3.one;
                    Vector3 _scaleMid = 36f * Vector3.one;
                    Vector3 _scaleMax = 46f * Vector3.one;
                    Vector3 _min = new Vector3(0, 40, 0);
                    Vector3 _mid = new Vector3(0, 62.5f, 0);
                    Vector3 _top = new Vector3(0, 100, 0);
                    _labelTrans.localScale = Vector3.one;
                    while (t < 0.6f)
                    {
                        if (t < 0.1f)
                        {
                            float ratio = t / 0.1f;
                            _labelTrans.localScale = Vector3.Lerp(_scaleMin, _scaleMax, ratio);
                            _labelTrans.localPosition = Vector3.Lerp(Vector3.zero, _min, ratio) + labelOffset;
                        }
                        else if (t < 0.2f)
                        {
                            float ratio = (t - 0.1f) / 0.1f;
                            _labelTrans.localScale = Vector3.Lerp(_scaleMax, _scaleMid, ratio);
                            _labelTrans.localPosition = Vector3.Lerp(_min, _mid, ratio) + labelOffset;
                        }
                        else
                        {
                            float ratio = (t - 0.2f) / (0.4f);
                            _labelTrans.localPosition = Vector3.Lerp(_mid, _top, ratio) + labelOffset;

                            if (t > 0.3f)
                            {
                                ratio = (t - 0.3f) / (0.3f);
                                m_label.alpha = Mathf.Lerp(1, 0.4f, ratio);
                            }

                        }

                        t += Time.deltaTime;

                        // Only this effect re-projects the anchor each frame. The other effects
                        // leave it where Show put it.
                        FollowTarget();
                        CalcInitToScreen();
                        yield return null;
                    }
                    break;

                case UITextEffect.Parabolic:
                    _labelTrans.localScale = 20f * Vector3.one;
                    float time_Total = 0.7f;

                    // Random.Range with ints excludes the upper bound and Mathf.Sign(0) is 1. So
                    // 11 of the 20 values send the text right and 10 send it left.
                    int r = Random.Range(-10, 10);//Random

                    while (t < time_Total)
                    {
                        {
                            // offsetX shrinks linearly from 30 to 0 over 0.7 s. offsetY = |sin(4.2
                            // × (0.7 − t))| × 60 starts near 12, peaks at 60 around t ≈ 0.33 and
                            // ends at 0.
                            float offsetX = 30f / time_Total * (time_Total - t) * Mathf.Sign(r);
                            float offsetY = Mathf.Abs(Mathf.Sin(time_Total * (time_Total - t) * 6f) * 60);
                            _labelTrans.localPosition = new Vector3(offsetX, offsetY, 0f) + labelOffset;
                        }
                        t += Time.deltaTime;
                        yield return null;
                    }
                    break;

                case UITextEffect.Amplification1:
                    float time_Total_1 = 0.7f;

                    while (t < time_Total_1)
                    {
                        // Scale starts at 1.49 × 32 ≈ 47.7 and shrinks to 32, while y falls from
                        // 30 to 0 over 0.7 s.
                        float scale = 1f + time_Total_1 * (time_Total_1 - t);
                        float offsetY = 30f / time_Total_1 * (time_Total_1 - t);
                        _labelTrans.localScale = Vector3.one * scale * 32f;
                        _labelTrans.localPosition = (Vector3.up * offsetY) + labelOffset;
                        t += Time.deltaTime;
                        yield return null;
                    }
                    break;
                case UITextEffect.Amplification2:
                    float delta = 0.2f;
                    float normal = 40.0f;
                    float increase = 0.5f;
                    _labelTrans.localScale = Vector3.one * normal;
                    float time = 0;
                    while (time < delta)
                    {
                        yield return null;
                        time += Time.deltaTime;
                        // time/delta runs from 0 to 1 over 0.2 s. PingPong with length 0.5 rises
                        // to 0.5 at 0.1 s and returns to 0, so the scale goes 40 → 60 → 40. It is
                        // then held 0.2 s more.
                        float scale = normal + normal * Mathf.PingPong(time / delta, increase);
                        _labelTrans.localScale = Vector3.one * scale;
                    }
                    _labelTrans.localScale = Vector3.one * normal;
                    yield return new WaitForSeconds(0.2f);
                    break;
                default:
                    break;
            }
        
        // Runs after every effect, including an unlisted one that ends at once, returning this
        // object to the pool named by poolName.
        PoolManager.Pools[poolName].Despawn(cachedTrans);
    }
}
