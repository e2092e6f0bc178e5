/*
 * Turns a tap into a world action. A ray is cast from the screen point through the overriding
 * camera, or else the main camera, and picks the first collider outside the ignored layers. A hit
 * world node gets the tap first and needs no fighting role. Otherwise the fighting role, if it
 * exists, gets a tap-on-role or tap-on-ground gesture carrying the hit point. ConfigRayCaster and
 * RestoreRayCaster bracket a screen that needs its own camera and mask.
 */
using UnityEngine;

/// <summary>
/// 手势：触摸插件交来的点击经射线找到所点之物：世界地图的节点、角色或地面，交给节点或战斗角色。
/// 世界地图等界面临时改用自己的相机与射线忽略的层，关闭时恢复
/// </summary>
public class IcGestureHandler
{
	Camera m_rayCamera;
	int m_ignoreMask = 0;

	public IcGestureHandler()
	{
		// This is an assignment, not +=, so FingerGestures calls only the handler that was
		// constructed last.
		FingerGestures.OnTap = OnTap;
	}

	public void ConfigRayCaster(Camera camera, int ignoreMask)
	{
		m_rayCamera = camera;
		m_ignoreMask = ignoreMask;
	}

	public void RestoreRayCaster()
	{
		m_rayCamera = null;
		m_ignoreMask = 0;
	}

	//点击：点节点打开节点，点角色选中，点地面跑过去
	void OnTap(int fingerIndex, Vector2 position)
	{
		Camera camera = m_rayCamera != null ? m_rayCamera : CGameWorld.GetCameraManager().mainCamera;
		RaycastHit hit;
		// ~m_ignoreMask turns the ignored layers into the layers that are hit, so with a mask of 0
		// every layer is tested.
		if (camera == null || !Physics.Raycast(camera.ScreenPointToRay(position), out hit, float.PositiveInfinity, ~m_ignoreMask))
		{
			return;
		}
		IcWorldNode node = hit.collider.GetComponent<IcWorldNode>();
		if (node != null)
		{
			node.OnTap();
			return;
		}
		IcRole role = CGameWorld.FightRole();
		if (role == null || !role.IsExist())
		{
			return;
		}
		IcEntity entity = hit.collider.GetComponent<IcEntity>();
		GestureParam param = new GestureParam();
		param.m_vector3 = hit.point;
		if (entity != null)
		{
			param.m_type = GestureType.Tap_Role;
			param.m_entity = entity.GetOwner();
			role.OnGesture(param);
		}
		else
		{
			param.m_type = GestureType.Tap_Ground;
			role.OnGesture(param);
			// Besides the gesture, the role runs toward the tap from the screen position rather
			// than from the hit point.
			role.RunOnTouch(position);
		}
	}
}
