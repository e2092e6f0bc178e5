/*
 * Wires the failure panel's confirm button so that a click resurrects the fight role through
 * OnResurrect(0).
 */
using UnityEngine;

public class IcTrialFailed : MonoBehaviour
{
    [SerializeField]
    private UIButton m_sureButton;

    private void Awake()
    {
        if (m_sureButton != null)
        {
            UIEventListener.Get(m_sureButton.gameObject).onClick = OnClickSure;
        }
    }
    private void OnClickSure( GameObject go )
    {
        CGameWorld.FightRole().OnResurrect(0);
    }
}
