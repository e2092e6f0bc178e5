/*
 * Drives the join-guild panel. Start wires the search, create and close buttons, hides the row
 * template, draws the guild list already held, and asks the server for a list. SetGuildInfo
 * rebuilds the rows from the guild data manager whenever a list arrives. Creating a guild first
 * stores the name and declaration in the UI data manager and then asks the server to check the
 * name, so the stored info is ready when that answer comes back.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 加入公会界面（guildpanel）：公会列表（查找、申请加入）与创建公会
/// </summary>
public class IcGuildEnter : MonoBehaviour
{
	[SerializeField]
	UILabel m_guildInfo;
	[SerializeField]
	UIInput m_searchInput;                  //查找关键字
	[SerializeField]
	GameObject m_searchButton;
	[SerializeField]
	UIInput m_nameInput;                    //创建：公会名称
	[SerializeField]
	UIInput m_xuanYanInput;                 //创建：公会宣言
	[SerializeField]
	GameObject m_createButton;
	[SerializeField]
	GameObject m_closeButton;
	[SerializeField]
	GameObject m_guildList;                 //列表父节点
	[SerializeField]
	IcGuildItemUI m_guildItem;              //列表行模板

	/// <summary>
	/// This holds only the cloned rows, never the template, so clearing it leaves the template in
	/// place for the next rebuild.
	/// </summary>
	List<GameObject> m_items = new List<GameObject>();

	void Start()
	{
		if (m_searchButton != null)
		{
			UIEventListener.Get(m_searchButton).onClick = go => Search();
		}
		if (m_createButton != null)
		{
			UIEventListener.Get(m_createButton).onClick = go => Create();
		}
		if (m_closeButton != null)
		{
			UIEventListener.Get(m_closeButton).onClick = go => Close();
		}
		if (m_guildItem != null)
		{
			m_guildItem.gameObject.SetActive(false);
		}
		SetGuildInfo();
		Search();
	}

	void Search()
	{
		string key = m_searchInput != null ? m_searchInput.text : string.Empty;
		// The key may be empty. The request always asks for entries 0 to
		// IcRankingPanelManage.LOOK_PAIHANG_MAX.
		CGameWorld.GetGuildDataManage().LookAllGuilds(key, 0, IcRankingPanelManage.LOOK_PAIHANG_MAX);
	}

	//创建：先检查名称，名称可用时以 GuildCreateInfo 创建
	void Create()
	{
		string name = m_nameInput != null ? m_nameInput.text : string.Empty;
		if (string.IsNullOrEmpty(name))
		{
			IcMessageQueue.PushMessage(Language.Get("TextPleaseInputName"));
			return;
		}
		stGuildCreateInfo info = stGuildCreateInfo.Default;
		info.strName = name;
		info.strXuanYan = m_xuanYanInput != null ? m_xuanYanInput.text : string.Empty;
		// This must be stored before CheckGuildName is sent, because the reply to the check is
		// handled away from this panel.
		CGameWorld.GetUIDataManager().GuildCreateInfo = info;
		CGameWorld.GetGuildDataManage().CheckGuildName(CGameWorld.MainRole().m_iDataId, name);
	}

	//公会列表到达：每个公会一行
	public void SetGuildInfo()
	{
		if (m_guildInfo != null)
		{
			// This shows the player's guild id, or nothing when the id is 0 or less.
			m_guildInfo.text = CGameWorld.MainRole().m_iGuildId > 0 ? CGameWorld.MainRole().m_iGuildId.ToString() : string.Empty;
		}
		foreach (GameObject item in m_items)
		{
			CUtil.Destroy(item);
		}
		m_items.Clear();
		if (m_guildList == null || m_guildItem == null)
		{
			return;
		}
		foreach (stGuildData data in CGameWorld.GetGuildDataManage().GetGuildList())
		{
			GameObject go = CUtil.AddChild(m_guildList, m_guildItem.gameObject);
			// The template is kept inactive, so each clone has to be switched on after it is
			// copied.
			go.SetActive(true);
			go.GetComponent<IcGuildItemUI>().SetGuildInfo(data);
			m_items.Add(go);
		}
		UIGrid grid = m_guildList.GetComponent<UIGrid>();
		if (grid != null)
		{
			grid.Reposition();
		}
	}

	public void Close()
	{
		IcCommonUIManager.Instance.DeleteWindow(IcUIDefine.GUILD_PANEL);
		// The panel is removed first, and then the window for the current map type is shown again.
		IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
	}
}
