/*
 * Carries a camera rotation, field of view and valid flag; location is computed on each read as
 * the follow camera's position for the fight role, or zero after logging an error.
 */
using UnityEngine;

public struct CameraInfo {
	
	public bool valid;
	public Quaternion rotation;
	public float fieldOfView;
	
	public CameraInfo(bool bValid,  Quaternion rot, float fov) 
	{
		valid = bValid;
		rotation = rot;
		fieldOfView = fov;
	}
	
	public Vector3 location {
		get{
			IcRole role = CGameWorld.FightRole();
			if (role == null) {
	            IcLog.LogError("Fight role is null.");
			}else{
				IcCameraFollow cam = CGameWorld.GetCameraManager().GetFollowCamera();
				if (cam != null)
				{					
					return cam.CalculateCamPosition(role);
				}else{
					IcLog.LogError("Camera follow not found.");
				}
			}
			return Vector3.zero;
		}
	}
}
