/*
 * Shows one row of the ranking list. UpdateInfo (CRankData boards), UpdateInfoKuaGuoFu (stPkData
 * boards) and UpdateGuildInfo (guild board) each set the shared rank badge, icon, level, name and
 * rank number. ShowType then activates the sub-panel in m_oUIs that matches the board index, and a
 * per-board helper fills that sub-panel's labels. Clicking the icon looks up the player stored in
 * m_pItemData and hands the result to the panel manager's popup. The stPkData path clears
 * m_pItemData, and the guild path does not set it.
 */
using UnityEngine;

public class IcRankItem : MonoBehaviour
{
	[SerializeField] private UISprite m_rank_bg;
	[SerializeField] private UISprite m_hero_bg;
	[SerializeField] private UILabel m_txt_rank;
	[SerializeField] private UILabel m_txt_lvl;
	[SerializeField] private UILabel m_txt_name;
	[SerializeField] private UILabel m_txt_guild_name;
	[SerializeField] private UIAtlas m_servantAtlas;
	[SerializeField] private UIAtlas m_guildAtlas;
	private CRankData m_pItemData;

	//=========排行榜等级界面专用
	[SerializeField] private UILabel m_txt_exp;

	//=========排行榜战力界面专用
	[SerializeField] private UILabel m_txt_zhanli;
	
	//=========排行榜锦标赛界面专用
	[SerializeField] private UILabel m_txt_zhanli_shilian;
	[SerializeField] private UILabel m_txt_ceng;
	
	//=========排行榜PVP界面专用
	[SerializeField] private UILabel m_txt_win_num;
		
	//=========排行榜公会界面专用
	[SerializeField] private UILabel m_guildLvl;
	
	//=========排行榜圣殿界面专用
	[SerializeField] private UILabel m_txt_shengDian_num;
	//=========排行榜国战跨服界面专用
	[SerializeField] private GameObject m_ensign;
	[SerializeField] private UISprite m_ensignIcon;
	[SerializeField] private UILabel m_txt_zhanli_Guo;
	[SerializeField] private UIButton m_tiaozhanGuo;

	[SerializeField] private UILabel m_txt_zhanli_Fu;
	[SerializeField] private UIButton m_tiaozhanFu;
	
	/// <summary>
	/// This array is indexed by Button_Type value. ShowType activates only entry iIndex,
	/// deactivates every other entry, and skips indices beyond the array length.
	/// </summary>
	[SerializeField] private GameObject[] m_oUIs = new GameObject[8];
	
	void Start()
	{
		UIEventListener.Get(m_hero_bg.gameObject, -1).onClick = LookInfo;
	}

	public void UpdateInfo(int iIndex, CRankData pItem, int iRank)
	{
		// The row is left untouched unless iIndex is a board below BT_Max and iRank is 0 to 9,
		// since LOOK_PAIHANG_MAX is 10.
		if (iIndex < 0 || iIndex >= (int)IcRankingPanelManage.Button_Type.BT_Max)
			return;
		if (pItem == null)
			return;
		if (iRank < 0 || iRank >= IcRankingPanelManage.LOOK_PAIHANG_MAX)
			return;

		// This value is stored so that LookInfo can request this player by name.
		m_pItemData = pItem;
		///=====排行
		if (iRank < 3)
			m_rank_bg.spriteName = string.Format("qizhi0{0}", iRank + 1);
		else
			m_rank_bg.spriteName = "qizhi04";
		///=====英雄图标
		m_hero_bg.atlas = m_servantAtlas;
		m_hero_bg.spriteName = pItem.m_iTypeId.ToString();
		// The icon is forced to 90 by 90 whatever the sprite's own size.
		m_hero_bg.cachedTransform.localScale = new Vector3(90, 90, 1);
		///=====英雄等级
		m_txt_lvl.text = pItem.m_iLvl.ToString();
		///=====英雄名称
		m_txt_name.text = pItem.m_szName;
		///=====排行榜名次
		m_txt_rank.text = (iRank + 1).ToString();
		///=====英雄公会
		if (string.IsNullOrEmpty(pItem.m_szGuildName))
			m_txt_guild_name.text = IcColorDB.GetColorFormatStr(Color.gray, Language.Get("TextNoAddGuild"));
		else
			m_txt_guild_name.text = IcColorDB.GetColorFormatStr(Color.yellow, pItem.m_szGuildName);

		//=========根据类型显示对应的UI
		ShowType(iIndex);
		//=========更新对应UI的数据
		switch ((IcRankingPanelManage.Button_Type)iIndex)
		{
			case IcRankingPanelManage.Button_Type.BT_LvlRank:
				UpdateLvlInfo(pItem);
				break;
			case IcRankingPanelManage.Button_Type.BT_ZhanLiRank:
				UpdateZhanLiInfo(pItem);
				break;
			case IcRankingPanelManage.Button_Type.BT_ShiLianRank:
				UpdateShiLianInfo(pItem);
				break;
			case IcRankingPanelManage.Button_Type.BT_JingJiRank:
				UpdatePvpInfo(pItem);
				break;
			case IcRankingPanelManage.Button_Type.BT_ShengDianRank:
				UpdateShengDianInfo(pItem);
				break;
		}
	}

	void LookInfo(GameObject go)
	{
		if (m_pItemData == null)
			return;

		// The lookup uses the stored name, and a null reply shows nothing.
		stArenaLookData pData = CGameWorld.MainRole().SendLookPlayerInfo(0, m_pItemData.m_szName);
		if (null != pData)
			IcCommonUIManager.Instance.RankingPanelManage.ShowLookPlayerUI(pData);
	}

	public void UpdateInfoKuaGuoFu(int iIndex,int type, stPkData pItem, int iRank)
	{
		// The field is cleared before the guards run, so the icon click does nothing on these rows
		// even when the call is rejected.
		m_pItemData = null;
		if (iIndex < 0 || iIndex >= (int)IcRankingPanelManage.Button_Type.BT_Max)
			return;
		if (pItem == null)
			return;
		if (iRank < 0 || iRank >= IcRankingPanelManage.LOOK_PAIHANG_MAX)
			return;

		///=====排行
		if (iRank < 3)
			m_rank_bg.spriteName = string.Format("qizhi0{0}", iRank + 1);
		else
			m_rank_bg.spriteName = "qizhi04";
		///=====英雄图标
		m_hero_bg.atlas = m_servantAtlas;


		// Icon and level come from the first entry of m_iPkJiangInfo, so that array must hold at
		// least one entry.
		m_hero_bg.spriteName = pItem.m_iPkJiangInfo[0].iTypeId.ToString();

		m_hero_bg.cachedTransform.localScale = new Vector3(90, 90, 1);
		///=====英雄等级

		m_txt_lvl.text = pItem.m_iPkJiangInfo[0].iLvl.ToString();
		///=====英雄名称
		m_txt_name.text = pItem.m_iName;
		///=====排行榜名次
		m_txt_rank.text = (iRank + 1).ToString();


		switch ((IcRankingPanelManage.Button_Type)iIndex)
		{
			case IcRankingPanelManage.Button_Type.BT_GuoZhanRank:
				// The type value chooses the helper: -74 leads to UpdateKuaGuo and -73 to
				// UpdateKuaGuoTop20. These are the values the panel manager sends for its tabs and
				// the MingRen button. Any other type fills only the shared fields.
				if(type == -74)
				{
					UpdateKuaGuo(pItem);
				}
				else if(type == -73)
				{
					UpdateKuaGuoTop20(pItem);
				}
				break;
			case IcRankingPanelManage.Button_Type.BT_KuaFuRank:
				UpdateKuaFu(pItem);
				break;
		}
		// With type -73 the shown sub-panel becomes index 1, the BT_ZhanLiRank panel, which holds
		// the m_txt_zhanli label written by UpdateKuaGuoTop20. Every other type shows the panel
		// for iIndex.
		if(type == -73)
		{
			iIndex = 1;
		}
			//=========根据类型显示对应的UI
		ShowType(iIndex);
	}

	//=========刷新公会情况
	public void UpdateGuildInfo(stGuildData pData, int iRank, int iMyIndex)
	{
		//=========根据类型显示对应的UI
		ShowType((int)IcRankingPanelManage.Button_Type.BT_GongHuiRank);

		///=====排行
		if (iRank < 3)
			m_rank_bg.spriteName = string.Format("qizhi0{0}", iRank + 1);
		else
			m_rank_bg.spriteName = "qizhi04";
		///=====帮会图标
		m_hero_bg.atlas = m_guildAtlas;
		// Guild flags map as 0 to "5", 1 to "4" and 2 to "3"; 3 and any other value give "2".
		m_hero_bg.spriteName = GetGuildFlag(pData.m_iFlag);
		m_hero_bg.cachedTransform.localScale = new Vector3(90, 90, 1);
		///=====帮会等级
		m_txt_lvl.text = "";
		///=====帮会名称
		m_txt_name.text = pData.m_iStrName;
		///=====排行榜名次
		m_txt_rank.text = (iRank + 1).ToString();
		// Guild rows clear the level and guild-name labels. The guild level appears instead in the
		// guild sub-panel through GuildLvl.
		m_txt_guild_name.text = "";

		UpdateGuildInfo(pData);
	}

	///=========获得帮会图标
	private string GetGuildFlag(int flag)
	{
		// The default case sets the result, so an empty string is never returned.
		string result = string.Empty;
		switch (flag)
		{
			case 0:
				result = "5";
				break;
			case 1:
				result = "4";
				break;
			case 2:
				result = "3";
				break;
			case 3:
			default:
				result = "2";
				break;
		}
		return result;
	}

	private void ShowType(int iIndex)
	{
		for (int i=0; i<(int)IcRankingPanelManage.Button_Type.BT_Max; ++i)
		{
			if (i < m_oUIs.Length)
			{
				if (iIndex == i)
					m_oUIs[i].SetActive(true);
				else
					m_oUIs[i].SetActive(false);
			}
		}
	}

	///=========等级信息
	void UpdateLvlInfo(CRankData pItem)
	{
		//=========获得最大经验
		int iExeNum = CGameWorld.GetRoleManager().GetLevelExe(pItem.m_iLvl);
		// Shows current experience over the total needed for this level, for example "350/1000".
		m_txt_exp.text = string.Format("{0}/{1}", pItem.m_iExp, iExeNum);
	}
	///=========战力信息
	void UpdateZhanLiInfo(CRankData pItem)
	{
		m_txt_zhanli.text = pItem.m_iZhanLi.ToString();
	}
	///=========试炼信息
	void UpdateShiLianInfo(CRankData pItem)
	{
		m_txt_zhanli_shilian.text = pItem.m_iZhanLi.ToString();
		m_txt_ceng.text = string.Format(Language.Get("FormatCeng"), pItem.m_iShiLian);
	}
	///=========PVP积分信息
	void UpdatePvpInfo(CRankData pItem)
	{
		m_txt_win_num.text = string.Format(Language.Get("GuildTextShengChang"), pItem.m_iPvPWinNum);
	}

	///=========公会等级
	string GuildLvl
	{
		// This property is write-only, and the value is dropped when no guild level label is
		// assigned.
		set
		{
			if (m_guildLvl != null)
			{
				m_guildLvl.text = value;
			}
		}
	}

	///=========帮会信息
	void UpdateGuildInfo(stGuildData pItem)
	{
		GuildLvl = string.Format(Language.Get("LvlFormat"), pItem.m_iLvl);
	}

	///=========圣殿信息
	void UpdateShengDianInfo(CRankData pItem)
	{
		m_txt_shengDian_num.text = string.Format(Language.Get("Text_ShengDianNum"), pItem.m_iShengDian);
	}
	///=========国战跨服界面
	void UpdateKuaGuo(stPkData pItem)
	{
		// The guild name is hidden and the ensign shown, because these rows display the combat
		// power label instead.
		NGUITools.SetActive(m_txt_guild_name.gameObject, false);
		NGUITools.SetActive(m_ensign, true);
		m_txt_zhanli_Guo.text = pItem.m_iZhanLi.ToString();
	}

	void UpdateKuaGuoTop20(stPkData pItem)
	{
		NGUITools.SetActive(m_txt_guild_name.gameObject, false);
		NGUITools.SetActive(m_ensign, true);
		m_txt_zhanli.text = pItem.m_iZhanLi.ToString();

	}

	///=========跨服界面
	void UpdateKuaFu(stPkData pItem)
	{
	}

	//挑战
	private void TiaoZhan()
	{
		// The ranking window is deleted before the target window opens.
		IcCommonUIManager.Instance.DeleteWindow("rankingpanel");
		IcCommonUIManager.Instance.ShowWindow("kuafupanel", EWindowOpenType.EWT_None, false);
	}
}
