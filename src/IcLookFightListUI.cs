/*
 * Shows a popup with another player's arena summary. UpdateInfo fills whichever icon and labels
 * are assigned from an stArenaLookData, rebuilds up to three servant slots from a template, and
 * activates the popup. Clicking the close object deactivates it again. The ranking panel manager
 * calls UpdateInfo through ShowLookPlayerUI.
 */
using UnityEngine;

public class IcLookFightListUI : MonoBehaviour 
{
	[SerializeField] private GameObject m_closeObj;
	[SerializeField] private GameObject m_lookServants;
	[SerializeField] private GameObject m_templateSlot;

	[SerializeField] private UISprite m_lookHeroIcon;					//=========主角图标
	[SerializeField] private UILabel m_lookHeroName;					//=========主角名称
	[SerializeField] private UILabel m_lookHeroLvl;						//=========主角等级
	[SerializeField] private UILabel m_lookWinNum;						//=========连胜次数
	[SerializeField] private UILabel m_lookFight;						//=========主角战力
	[SerializeField] private UILabel m_lookGuild;						//=========主角宗门
	[SerializeField] private IcScreenText m_lookRank;					//=========主角排名

	private void Start()
	{
		// The handler is assigned with =, so it replaces any onClick already on this listener
		// instead of adding to it.
		if (null != m_closeObj)
			UIEventListener.Get(m_closeObj, -1).onClick = CloseLookPlayerUI;
	}

	//=========刷新UI
	public void UpdateInfo(stArenaLookData pData)
	{
		// A null payload returns before activation, so the popup keeps whatever visibility it
		// already had.
		if (pData == null)
			return;

		gameObject.SetActive(true);
		//=========刷新英雄图标
		if (null != m_lookHeroIcon)
			m_lookHeroIcon.spriteName = pData.m_iTypeId.ToString();
		//=========刷新英雄名字
		if (null != m_lookHeroName)
			m_lookHeroName.text = pData.m_szName;
		//=========刷新英雄等级
		if (null != m_lookHeroLvl)
			m_lookHeroLvl.text = string.Format(Language.Get("LvlFormat"), pData.m_iLevel);
		//=========刷新连胜次数
		if (null != m_lookWinNum)
			m_lookWinNum.text = pData.m_iWinNum.ToString();
		//=========刷新英雄战力
		if (null != m_lookFight)
			m_lookFight.text = pData.m_iZhanLi.ToString();
		//=========刷新英雄宗门
		if (null != m_lookGuild)
		{
			if (string.IsNullOrEmpty(pData.m_szGuildName))
				m_lookGuild.text = Language.Get("TextNoGuild");
			else
				m_lookGuild.text = pData.m_szGuildName;
		}

		//=========刷新英雄排名
		if(m_lookRank != null)
		{
			m_lookRank.pivot = UIWidget.Pivot.Left;
			// The content string is a fixed "10_0_0_" prefix followed by the rank, so rank 7
			// becomes "10_0_0_7" for IcScreenText to render.
			m_lookRank.content = 10 + "_0_0_" + pData.m_iRank;
		}

		//=========移除随从们
		CUtil.DeleteAllChildren(m_lookServants);
		//=========刷新随从们数据和模型
		for (int i = 0; i < 3; ++i)
		{
			// Indices 0 to 2 are read unchecked, so m_oServant must hold at least three entries.
			if (pData.m_oServant[i] != null)
			{
				GameObject go = CUtil.AddChild(m_lookServants, m_templateSlot);
				// Slots sit 132 units apart around zero, at x = -132, 0 and 132 for indices 0, 1
				// and 2. A null servant leaves its position empty instead of shifting the others.
				go.transform.localPosition = new Vector3(-132 + i * 132, 0, 0);
				IcSlot temp = go.GetComponent<IcSlot>();
				if (null != temp)
				{
					temp.ServedObj = pData.m_oServant[i];
					temp.IsEnable = false;
					// For example, a BracketsName of "[A]" with GetAttr(22) returning 15 produces
					// "[A]Lv15".
					temp.Name = string.Format("{0}Lv{1}", pData.m_oServant[i].BracketsName, pData.m_oServant[i].GetAttr(22));
				}
			}
		}
	}

	//=========关闭UI
	private void CloseLookPlayerUI(GameObject go)
	{
		gameObject.SetActive(false);
	}
}
