/*
 * Destroys its game object lifeTime seconds after Start; changing lifeTime later has no effect.
 */
using UnityEngine;

public class IcDestroySelf : MonoBehaviour
{
    public float lifeTime = 1.0f;

    void Start()
    {
        Destroy(gameObject, lifeTime);
    }
}
