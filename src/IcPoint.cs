/*
 * Empty component that holds no state and does nothing each frame.
 */
using UnityEngine;

public class IcPoint : MonoBehaviour
{

    public IcPoint()
    {

    }

    void Start()
    {
    }

    void Update()
    {

    }
}
