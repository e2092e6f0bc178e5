/*
 * Keeps the main camera at a fixed offset from the fight role. Adjust places the camera along
 * rayDir from a point half the role's height above its ground position, aims it there and stores
 * the offset; LateUpdate then eases the camera toward the role's position plus that offset.
 * CalculateCamPosition returns the same target without moving the camera. RefreshValues builds
 * rayDir and the distances from the camera manager; until Adjust runs the offset is zero.
 */
using UnityEngine;

public class IcCameraFollow
{
    private Camera mainCamera;

    /// <summary>
    /// Smoothing time passed to SmoothDamp, in seconds.
    /// </summary>
    public float cameraSmoothing = 0.05f;

    private Transform mainCameraTransform;

    private Vector3 initOffsetToPlayer;

    /// <summary>
    /// Carried across frames by SmoothDamp through its ref parameter.
    /// </summary>
    private Vector3 cameraVelocity = Vector3.zero;

    private Vector3 cameraOffset = Vector3.zero;
    public Vector3 rayDir = Vector3.one;
    public float followDistance = 20.0f;
    public float targetHeight = 2.0f;

	public IcRectBoundary boundary;

    public void Init()
    {
        RefreshValues();
    }

    public void RefreshValues()
    {
        IcCameraManager camMgr = CGameWorld.GetCameraManager();
        if (camMgr != null)
        {
            float x = camMgr.relativeXAngle;
            float y = camMgr.relativeYAngle;
            float z = camMgr.relativeZAngle;

            rayDir = Vector3.forward;
            // Rotating forward by the manager's angles and negating it gives a direction from the
            // target back toward the camera; angles of 0, 0, 0 give (0, 0, -1).
            rayDir = Quaternion.Euler(x, y, z) * rayDir * -1f;

            IcSceneManager smgr = CGameWorld.GetSceneManager();
            CBaseMap curMap = (smgr != null) ? smgr.GetCurrentMap() : null;
            // The main city map uses its own follow distance.
            if (curMap != null && curMap.IsMainCityMap())
            {
                followDistance = camMgr.cityFollowDistance;
            }
            else
            {
                followDistance = camMgr.followDistance;
            }

            targetHeight = camMgr.targetHeight;
        }
        else
        {
            // Without a camera manager, the ray points back, up and to the side.
            rayDir = new Vector3(-1, 1, -1);
        }
    }
	
	public void LateUpdate()
    {
        if (CGameWorld.FightRole() == null || !CGameWorld.FightRole().IsExist())
            return;

        // The main camera transform is fetched on first use and reused afterward.
        if (mainCameraTransform == null)
        {
            mainCamera = CGameWorld.GetCameraManager().mainCamera;
            mainCameraTransform = mainCamera.transform;
        }

        if (mainCameraTransform != null)
        {
            //init cam pos by targetpos pos
            Vector3 curPos = CGameWorld.FightRole().GetPosition();

            curPos += initOffsetToPlayer;

            mainCameraTransform.position = Vector3.SmoothDamp(mainCameraTransform.position, curPos, ref cameraVelocity, cameraSmoothing);
        }
    }

    public Vector3 CalculateCamPosition(Vector3 focusPos)
    {
        if (mainCameraTransform == null)
        {
            mainCamera = CGameWorld.GetCameraManager().mainCamera;
            mainCameraTransform = mainCamera.transform;
        }

        if (mainCameraTransform == null)
            return Vector3.zero;

        //init cam pos by targetpos pos
        Vector3 camPos = focusPos + initOffsetToPlayer;
        return camPos;
    }

    public Vector3 CalculateCamPosition(IcRole role)
    {
        if (role == null)
            return mainCameraTransform.position;
        Vector3 focusPos = role.GetPosition();
        return CalculateCamPosition(focusPos);
    }

    public void Adjust()
    {
        Adjust(followDistance, targetHeight);
    }

    public void Adjust(float distance, float roleHeight)
    {
        if (CGameWorld.FightRole() == null || !CGameWorld.FightRole().IsExist())
            return;

        if (mainCamera == null)
        {
            mainCamera = CGameWorld.GetCameraManager().mainCamera;
            mainCameraTransform = mainCamera.transform;
        }

        if (mainCamera != null)
        {
            Vector3 focusPos = CGameWorld.FightRole().GetPosition();
			Vector3 groundPos;
			// Snaps to the ground position when the scene finds one; otherwise the role's own
			// position is used.
			if( CGameWorld.GetSceneManager().WorldToGroundPosition( focusPos, out groundPos ) )
			{
				focusPos = groundPos;
			}
			
            // With roleHeight 2, the look-at point is 1 unit above the focus position.
            Vector3 targetPos = focusPos + Vector3.up * roleHeight * 0.5f;
			
			//Define a ray for target viewpoint direction
            Ray ray = new Ray(targetPos, rayDir);

            // Ray normalizes its direction, so distance is in world units; with rayDir (-1, 1, -1)
            // and distance 20, each axis moves about 11.55.
            Vector3 camPos = ray.GetPoint(distance);
							  
            mainCamera.transform.position = camPos;
            mainCamera.transform.LookAt(targetPos);
			
			// The offset is measured from the focus point, which LateUpdate and
			// CalculateCamPosition add to later positions.
			initOffsetToPlayer = mainCameraTransform.position - focusPos;
        }
    }
}
