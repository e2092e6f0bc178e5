using UnityEngine;

/// <summary>
/// 手势射线设置：世界地图等界面临时改用自己的相机与层掩码，关闭时恢复
/// </summary>
public class IcGestureHandler
{
	Camera m_rayCamera;
	int m_rayMask = ~0;

	public void ConfigRayCaster(Camera camera, int mask)
	{
		m_rayCamera = camera;
		m_rayMask = mask;
	}

	public void RestoreRayCaster()
	{
		m_rayCamera = null;
		m_rayMask = ~0;
	}
}
