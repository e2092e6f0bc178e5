/*
 * Passes a click on this object to IcCommonUIManager's onRole callback with the configured
 * activity index and prefab. If no callback is registered, the click does nothing.
 */
using UnityEngine;

public class IcTriggerButtonEvent : MonoBehaviour {
    [SerializeField]
    private GameObject m_activityPrefab;
    [SerializeField]
    private int m_activityIndex = -1;

    private void Start() {
        
    }

    private void Update() {
        
    }

    private void OnClick() {
        if(null!= IcCommonUIManager.Instance.onRole) {
            IcCommonUIManager.Instance.onRole(m_activityIndex, m_activityPrefab);
        }
    }

    public GameObject GetPrefab() {
        return m_activityPrefab;
    }
}
