/*
 * Counts hits that keep arriving within three seconds of each other. Each positive Increase pushes
 * the reset deadline forward. Update must be called regularly, and once Time.time passes the
 * deadline it zeroes the count; zero or negative amounts are ignored.
 */
using UnityEngine;

#region AttackCounter

public class IcDamageCounter
{
	private int m_hit = 0;
	private float m_resetTime = 0; // 重置计数器的时间
	float m_interval = 3f; // 计数器重置的时间间隔

	public IcDamageCounter()
	{

	}
	
	public void Increase(int num)
	{
		if (num > 0)
		{
			m_resetTime = Time.time + m_interval;
			m_hit += num;
		}
	}
	
	public int GetHitCount()
	{
		return m_hit;
	}

	public void Update()
	{
		if (m_hit != 0 && m_resetTime < Time.time)
		{
			Reset();
		}
	}
	
	public void Reset()
	{
		m_hit = 0;
	}
}
#endregion
