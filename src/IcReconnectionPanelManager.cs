using UnityEngine;

/// <summary>
/// Empty placeholder behaviour; neither method does any work.
/// </summary>
public class IcReconnectionPanelManager : MonoBehaviour
{
    #region Unity interface
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    #endregion
}
