using System.Collections;
using UnityEngine;

public class IcCoroutine
{
	IEnumerator m_routine;
	Coroutine m_coroutine;
	bool m_bRunning = false;

	public IcCoroutine(IEnumerator routine, bool autoStart = true)
	{
		m_routine = routine;
		if (autoStart)
		{
			Start();
		}
	}

	public void Start()
	{
		MonoBehaviour host = CGameWorld.GetCoroutineManager();
		if (m_bRunning || host == null || m_routine == null)
		{
			return;
		}
		m_bRunning = true;
		m_coroutine = host.StartCoroutine(Wrap());
	}

	// The routine's first step waits for the host's next run, so it starts after the constructor
	// returns and a caller's field already holds this coroutine.
	IEnumerator Wrap()
	{
		yield return null;
		yield return m_routine;
		m_bRunning = false;
	}

	public void Stop()
	{
		MonoBehaviour host = CGameWorld.GetCoroutineManager();
		if (m_bRunning && host != null && m_coroutine != null)
		{
			host.StopCoroutine(m_coroutine);
		}
		m_bRunning = false;
	}
}
