/*
 * When the scene object starts, it gets the UI and main cameras from CGameWorld's camera manager
 * and logs a warning for each one that is missing. If the main camera exists, it takes the pose
 * and projection of this object's child camera. Update forwards to OnUpdate, which is empty.
 */
using UnityEngine;

public class IcScene : MonoBehaviour
{
    public string m_sceneName;
    protected Camera m_uiCamera;
    protected Camera m_mainCamera;

    // Use this for initialization
    void Start()
    {
        OnStart();
    }

    // Update is called once per frame
    void Update()
    {
        OnUpdate();
    }

    protected void OnUpdate()
    {

    }

    protected void OnStart()
    {
        m_uiCamera = CGameWorld.GetCameraManager().uiCamera;
        if (!m_uiCamera)
        {
            IcLog.LogWarning("ui camera not found. ");
        }
        m_mainCamera = CGameWorld.GetCameraManager().mainCamera;
        if (!m_mainCamera)
        {
            IcLog.LogWarning("main camera not found. ");
        }
        else
        {
            AdjustMainCamera();
        }
    }

    private void AdjustMainCamera()
    {
        if( m_mainCamera == null)
        {
            return;
        }
        // GetComponentInChildren also searches this object itself. If no camera is found, the main
        // camera stays as it is.
        Camera cam = GetComponentInChildren<Camera>();
        if( cam == null)
        {
            return;
        }

        m_mainCamera.transform.position = cam.transform.position;
        m_mainCamera.transform.rotation = cam.transform.rotation;
        m_mainCamera.fieldOfView = cam.fieldOfView;
        m_mainCamera.nearClipPlane = cam.nearClipPlane;
        m_mainCamera.farClipPlane = cam.farClipPlane;

        // The local camera is disabled after its values are copied, so only the main camera
        // renders the view.
        cam.enabled = false;
    }
}
