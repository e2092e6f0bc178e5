/*
 * A virtual joystick. Drag deltas are summed into an offset, clamped to a circle of radius pixels,
 * and divided by the radius to give a direction of length 0 to 1. The thumb sprite follows the
 * offset, and releasing the press recentres it. A static instance is exposed, and disabling the
 * joystick hides the base and zeroes the direction.
 */
using UnityEngine;

/// <summary>
/// 虚拟摇杆：拖动底盘上的摇杆得到移动方向（单位圆内）
/// </summary>
public class IcJoystick : MonoBehaviour
{
	/// <summary>
	/// This is set in Awake and cleared in OnDestroy only if it still points to this object, so a
	/// newer joystick is not cleared.
	/// </summary>
	public static IcJoystick instance;

	public UISprite background;     //底盘
	public UISprite thumb;          //摇杆
	public float radius = 80f;      //摇杆可移动半径

	Vector2 m_direction = Vector2.zero;
	/// <summary>
	/// This is the summed drag offset in the thumb's local units, and it is kept within radius.
	/// </summary>
	Vector2 m_drag = Vector2.zero;
	Vector3 m_defaultPos;
	bool m_enable = true;

	public Vector2 direction
	{
		get { return m_enable ? m_direction : Vector2.zero; }
	}

	//摇杆是否可用，不可用时隐藏
	public bool enable
	{
		get { return m_enable; }
		set
		{
			m_enable = value;
			if (!value)
			{
				// Disabling also recentres the stick, so a drag in progress leaves no direction
				// behind.
				ResetStick();
			}
			if (background != null)
			{
				background.gameObject.SetActive(value);
			}
		}
	}

	void Awake()
	{
		instance = this;
		m_defaultPos = transform.localPosition;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	//新手引导：记下摇杆默认位置
	public void AddJoystickData()
	{
		// This overwrites the position taken in Awake, so SetJoystickPos returns the joystick here
		// afterwards.
		m_defaultPos = transform.localPosition;
	}

	//进入地图时摇杆回到默认位置
	public void SetJoystickPos()
	{
		transform.localPosition = m_defaultPos;
		ResetStick();
	}

	void OnPress(bool pressed)
	{
		if (!pressed)
		{
			ResetStick();
		}
	}

	void OnDrag(Vector2 delta)
	{
		if (!m_enable)
		{
			return;
		}
		m_drag += delta;
		// For example, with radius 80, a drag of (120, 0) clamps to (80, 0) and gives direction
		// (1, 0), while (40, 0) gives (0.5, 0).
		if (m_drag.magnitude > radius)
		{
			m_drag = m_drag.normalized * radius;
		}
		m_direction = radius > 0f ? m_drag / radius : Vector2.zero;
		if (thumb != null)
		{
			thumb.cachedTransform.localPosition = new Vector3(m_drag.x, m_drag.y, 0f);
		}
	}

	void ResetStick()
	{
		m_drag = Vector2.zero;
		m_direction = Vector2.zero;
		if (thumb != null)
		{
			thumb.cachedTransform.localPosition = Vector3.zero;
		}
	}
}
