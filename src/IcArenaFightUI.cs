/*
 * Shows the arena fight's role name, countdown and challenge info, and runs at most one countdown
 * coroutine at a time. StartCountdown stops any running countdown, turns auto fight on through the
 * callback, then ticks the label once per second and calls the time-out callback when it reaches
 * zero. StopCorout cancels the countdown without calling back.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 竞技场战斗界面（arenaFightUI）：双方角色、限时倒计时、挑战信息
/// </summary>
public class IcArenaFightUI : MonoBehaviour
{
	[SerializeField]
	UILabel m_roleName;
	[SerializeField]
	UILabel m_countDown;
	[SerializeField]
	UILabel m_challengeInfo;

	Coroutine m_countDownCoroutine;

	void Awake()
	{
		IcCommonUIManager.Instance.ArenaFightUI = this;
	}

	void OnDestroy()
	{
		if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.ArenaFightUI == this)
		{
			IcCommonUIManager.Instance.ArenaFightUI = null;
		}
	}

	public void SetFigntRole()
	{
		IcRole role = CGameWorld.FightRole();
		if (m_roleName != null && role != null)
		{
			m_roleName.text = role.GetName();
		}
	}

	//开打：自动战斗打开，倒计时结束回调 onTimeOut
	public void StartCountdown(int iSeconds, Action<bool> onAutoFight, Action onTimeOut)
	{
		StopCorout();
		if (onAutoFight != null)
		{
			onAutoFight(true);
		}
		m_countDownCoroutine = StartCoroutine(CountDown(iSeconds, onTimeOut));
	}

	IEnumerator CountDown(int iSeconds, Action onTimeOut)
	{
		// With 3 seconds the label shows 3, 2 and 1, each for a second, then the time-out runs;
		// zero or less runs the time-out during the StartCountdown call itself.
		for (int left = iSeconds; left > 0; --left)
		{
			if (m_countDown != null)
			{
				m_countDown.text = CUtil.GetFromTimeNum(left, false);
			}
			yield return new WaitForSeconds(1f);
		}
		m_countDownCoroutine = null;
		if (onTimeOut != null)
		{
			onTimeOut();
		}
	}

	public void StopCorout()
	{
		if (m_countDownCoroutine != null)
		{
			StopCoroutine(m_countDownCoroutine);
			m_countDownCoroutine = null;
		}
	}

	public void UpdateChallengeInfo(int iRank, int iTimer)
	{
		if (m_challengeInfo != null)
		{
			m_challengeInfo.text = string.Format("{0} {1}", iRank, CUtil.GetFromTimeNum(iTimer, false));
		}
	}
}
