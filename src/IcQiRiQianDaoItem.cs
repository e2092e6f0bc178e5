/*
 * Shows one day's cell in a daily reward list. UpdateInfo clears the cell, then shows the day
 * number, the reward slot and at most one status marker. A click requests that day's reward unless
 * the cell is marked as claimed.
 */
using UnityEngine;

public class IcQiRiQianDaoItem : MonoBehaviour 
{
	[SerializeField] private GameObject m_slot;				//=========奖励底板
	[SerializeField] private GameObject m_templateSlot;		//=========奖励道具

	[SerializeField] private GameObject m_tip;				//=========提示标记
	[SerializeField] private GameObject m_state;			//=========完成标记
	[SerializeField] private GameObject m_oldState;			//=========以往完成标记

	[SerializeField] private UILabel m_lableDay;			//=========第几天
	private int m_iDay = -1;
	private int m_iNowDay = -1;

	//=========更新信息
	public void UpdateInfo(int iDay, stItemInfo pInfo, bool bFinished, int iNowDay)
	{
		Clear();

		// Days are zero-based, so iDay 0 is displayed as "1".
		m_lableDay.text = (iDay + 1).ToString();
		m_iDay = iDay;
		m_iNowDay = iNowDay;
		//=========更新奖励物品
		IcSlot temp = CUtil.AddChild(m_slot, m_templateSlot).GetComponent<IcSlot>();
		if (null != temp)
		{
			temp.SetAwardSlot((EAwardType)pInfo.m_iItemId, pInfo.m_iItemNum, false);
			temp.IsEnable = false;
		}
		//=========更新标记
		if (bFinished) //=========领取了
		{
			m_state.SetActive(true);
		}
		else if (iNowDay > iDay)	//=========以往该天数的
		{
			m_oldState.SetActive(true);
		}
		else if (iNowDay == iDay)  //=========当前可领取
		{
			m_tip.SetActive(true);
		}
	}

	//=========清除信息
	private void Clear()
	{
		m_iDay = -1;
		m_iNowDay = -1;
		m_tip.SetActive(false);
		m_state.SetActive(false);

		//=========以往完成标记
		m_oldState.SetActive(false);

		m_lableDay.text = string.Empty;
		CUtil.DeleteAllChildren(m_slot);
	}

	private void OnClick()
	{
		// The request sends the day values stored by UpdateInfo. Before any UpdateInfo, both
		// values are still -1.
		if (m_state.activeSelf)
			return;

		//=========请求更新
		CGameWorld.MainRole().SendGetQiRiQianDao(m_iDay, m_iNowDay);
	}
}
