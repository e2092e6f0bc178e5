/*
 * Forwards Unity's level-loaded callback to the scene manager, passing this object.
 */
using UnityEngine;

public class IcUnityScene : MonoBehaviour
{
    void OnLevelWasLoaded(int level)
    {
        CGameWorld.GetSceneManager().OnLevelWasLoadedCB(gameObject);
    }
}
