/*
 * Shakes the transform of the object it is on for a given time, then runs an optional callback and
 * removes itself. Shake stops any running shake first, so overlapping requests restart rather than
 * stack. In drama, or with touch disabled, it jitters the local position randomly around its
 * starting value; otherwise it pushes the world position back and forth along the amount's
 * direction with a decaying size.
 */
using UnityEngine;

public class IcCameraShake : MonoBehaviour
{
    private Transform mTransform;

    private void Awake()
    {
        mTransform = transform;
    }

    public void Shake(Vector3 amount, float time, IcEventHandler.Handler callback)
    {
        StopAllCoroutines();

        StartCoroutine(ShakeCoroutine(amount, time, callback));
    }

    private System.Collections.IEnumerator ShakeCoroutine(Vector3 amount, float time, IcEventHandler.Handler callback)
    {
        // In drama, or when touch is disabled, use original way to shake camera.
        if (CGameWorld.GetApp().IsDrama() || !CGameWorld.GetApp().enableProcessTouch)
        {
            Vector3 localPos = mTransform.localPosition;

            // Simple wiggling Shake
            while (time > 0.0f)
            {
                yield return null;

                // Time only runs down while the game is unpaused.
                if (Time.timeScale > 0)
                {
                    time -= Time.deltaTime;

                    // Only amount.x sets the range: x and z fall within ±len and y within a tenth
                    // of that, so 0.6 gives y within ±0.06.
                    float len = amount.x;

                    float x = Random.Range(-len, len);
                    float y = Random.Range(len * -0.1f, len * 0.1f);
                    float z = Random.Range(-len, len);
                    mTransform.localPosition = localPos + new Vector3(x, y, z);
                }
            }
       ///
       /// Vibrate Camera in weakening way
       /// This effect is for skill which need camera shaking in large scale
       ///
        }
        else
        {
            float acTime = 0.0f;

            float max = amount.magnitude;
            float sign = -1.0f;

            amount.Normalize();
            float pi_half = Mathf.PI / 2;
            // The cosine falls from 1 to 0 as acTime reaches time. For example, max 0.6 with time
            // 0.3 gives about 0.42 halfway; the sign flips each frame.
            float step = pi_half / time;

            while (acTime < time)
            {
                if (Time.timeScale > 0)
                {
                    float offset = max * Mathf.Cos(acTime * step);
                    Vector3 shake = sign * offset * amount;
                    
                    // Each push is added to the current position, so it builds on the previous
                    // frame's offset.
                    Vector3 position = mTransform.position + shake;
                    mTransform.position = position;
                }

                yield return null;

                acTime += Time.deltaTime;

                sign *= -1.0f;
            }
        }

        if (callback != null)
        {
            callback();
        }

        CUtil.Destroy(this);
    }
}
