/*
 * Times a wait that starts when the panel is enabled or when a callback is added. Once m_fTimeOut
 * seconds have passed, it asks the app to close the wait and calls each registered callback once.
 * Example: enabled at 10 s with the default 15, the callbacks run on the first frame at 25 s or
 * later.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 等待界面（reconnection_panel）：等待服务器回应，超时后关闭并回调 EndWait
/// </summary>
public class IcWaitConnect : MonoBehaviour
{
	public delegate void EndWait();

	public float m_fTimeOut = 15.0f;

	[SerializeField]
	UILabel m_text;

	float m_fStartTime;
	List<EndWait> m_oEndWait = new List<EndWait>();

	void OnEnable()
	{
		m_fStartTime = Time.time;
		if (m_text != null)
		{
			m_text.text = Language.Get("TextWaiting");
		}
	}

	public void AddEndWait(EndWait endWait)
	{
		m_fStartTime = Time.time;
		if (endWait != null && !m_oEndWait.Contains(endWait))
		{
			m_oEndWait.Add(endWait);
		}
	}

	void Update()
	{
		if (Time.time - m_fStartTime < m_fTimeOut)
		{
			return;
		}
		// The list is copied and cleared before the calls, so each callback runs once even if one
		// of them registers a new wait.
		List<EndWait> list = new List<EndWait>(m_oEndWait);
		m_oEndWait.Clear();
		CGameWorld.GetApp().WaitCloseNow();
		for (int i = 0; i < list.Count; ++i)
		{
			list[i]();
		}
	}
}
