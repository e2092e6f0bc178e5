/*
 * Builds the list of team boss stages, highlights one, and drives the map detail panel and team
 * requests for it. Start fills the stage list and selects a default stage by the player's level,
 * then subscribes to onIndexObj so that clicks on stage rows change the selection. The selected
 * stage is kept in m_pBossInfo, which SetCurrentTeam and ShowTeamSelect use. CheckWorldTeam runs
 * last and can replace that selection with a pending world boss and open the team select view.
 * OnDestroy removes the onIndexObj subscription.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 组队界面
/// </summary>
public class IcTeamPanelManage : MonoBehaviour
{
    #region 静态字段
    const string EASY_ICON = "icon_003";
    const string NORMAL_ICON = "icon_004";
    const string HARD_ICON = "icon_005";
    #endregion

    #region 序列化字段
    [SerializeField]
    private GameObject m_bossLevels;
    [SerializeField]
    private GameObject m_bossLevel;
    [SerializeField]
    private UISprite m_teamLevelEffect;

    [SerializeField]
    private GameObject m_selectDungeonMap;

    [SerializeField]
    private IcTeamSelectedUI m_teamSelectUI;
    #endregion

    #region 字段
    private CBigBossBaseInfo m_pBossInfo;
    private GameObject[] m_mapBossObjs;
    #endregion

    #region 方法
    void Start()
    {
		//隐藏掉 
		m_teamSelectUI.gameObject.SetActive(false);
		
        InitButtons();
        InitBossLevelList();
        // Subscribed after InitBossLevelList, which calls TriggerSelectedLevel directly for the
        // default stage.
        IcCommonUIManager.Instance.onIndexObj += TriggerSelectedLevel;
        CheckWorldTeam();
    }

    void OnDestroy()
    {
        IcCommonUIManager.Instance.onIndexObj -= TriggerSelectedLevel;
    }

    private void InitBossLevelList()
    {
        if (m_bossLevels == null && m_bossLevel == null)
        {
            return;
        }
        //因为展示数量不一致 所以最后几条做判断
        List<CBigBossBaseInfo> list = CGameWorld.GetSceneManager().FindBigBossList(EBigBossType.Team);
        // Trims the row count based on two activities: one less when the LV65 activity is closed,
        // one less when LV55 is closed, and one more when LV55 is closed while LV65 is open. For
        // example, 6 stages with LV55 closed and LV65 open leave 4 rows. Only the first count
        // entries of the list are shown.
        int count = list.Count;
        if (!IcOpActivityManager.IsOpenUI(EActivityUIType.EDuoRenXunBao_LV65))
        {
            count--;
        }
        if (!IcOpActivityManager.IsOpenUI(EActivityUIType.EDuoRenXunBao_LV55))
        {
            count--;
        }
        if (!IcOpActivityManager.IsOpenUI(EActivityUIType.EDuoRenXunBao_LV55) && IcOpActivityManager.IsOpenUI(EActivityUIType.EDuoRenXunBao_LV65))
        {
            count--;
        }
        m_mapBossObjs = new GameObject[count];

        int i = 0;
        for (; i < count; ++i)
        {
            GameObject go = CUtil.AddChild(m_bossLevels, m_bossLevel);
            m_mapBossObjs[i] = go;
            IcTeamLevelUI levelUI = go.GetComponent<IcTeamLevelUI>();
            if (null != levelUI)
            {
                levelUI.UpdateData(list[i]);
            }
        }

        if (m_bossLevels.GetComponent<UIGrid>() != null)
        {
            m_bossLevels.GetComponent<UIGrid>().Reposition();
        }

        int lvl = CGameWorld.MainRole().GetLevel();

        // Picks the last stage whose following stage is still within the player's level. For
        // example, with opening levels 30, 45, 55 and player level 50, at i = 1 the next level 55
        // exceeds 50, so stage index 1 is selected. With one row the loop is skipped and index 0
        // is used.
        for (i = 0; i < count - 1; i++)
		{
			if(list[i+1].m_iFbLvl > lvl)
			{
				break;
			}
		}
        TriggerSelectedLevel(list[i].m_iId, m_mapBossObjs[i]);
    }

    private void TriggerSelectedLevel(int iId, GameObject go)
    {
        // onIndexObj also carries the daily task list's rows (IcTaskItemUI): only a stage row is this panel's.
        if (go.GetComponent<IcTeamLevelUI>() == null)
        {
            return;
        }
        // The stage is looked up again by id rather than taken from the clicked row.
        m_pBossInfo = CGameWorld.GetSceneManager().FindBigBoss(iId);
        if (m_teamLevelEffect != null)
        {
            // The highlight sprite is moved under the clicked row, 59 units below its origin.
            // Switching it off and on runs the widget's disable and enable handling again after
            // the move.
            m_teamLevelEffect.cachedTransform.parent = go.transform;
            m_teamLevelEffect.cachedTransform.localPosition = new Vector3(0, -59, 0);
            m_teamLevelEffect.enabled = false;
            m_teamLevelEffect.enabled = true;
        }
        UpdateDungeonInfo();
    }

    private void UpdateDungeonInfo()
    {
        if (m_selectDungeonMap != null)
        {
            IcTeamMapUI mapInfo = m_selectDungeonMap.GetComponent<IcTeamMapUI>();
            if (mapInfo != null)
            {
                mapInfo.InitMap(m_pBossInfo.m_iMapId);
            }
        }
    }

    /// <summary>
    /// 设置当前组队为活动组队
    /// </summary>
    /// <param name="bQuick">是否快速匹配</param>
    public void SetCurrentTeam(bool bQuick)
    {
        if (m_pBossInfo == null)
        {
            return;
        }

        IcTeamManager teamManager = CGameWorld.GetTeamManager();
        if (teamManager == null)
        {
            return;
        }

        // Sends a create request for the selected stage, or a quick-match request with 0 as the
        // second argument; in both cases the stage id is narrowed to short.
        if (!bQuick)//自己组队
        {
            if (!teamManager.SendCreateFriendBigBoss((short)m_pBossInfo.m_iId))
            {
                return;
            }
        }
        else//快速匹配组队
        {
            if (!teamManager.SendAddBigBoss((short)m_pBossInfo.m_iId, 0))
            {
                return;
            }
        }
    }

    /// <summary>
    /// 展示组队选择界面
    /// </summary>
    /// <param name="bQuick">快速匹配/自己创建</param>
    public void ShowTeamSelect(bool bQuick)
    {
        if (m_pBossInfo == null)
        {
            return;
        }
        if (m_teamSelectUI != null)
        {
            // Activates the view, then passes the quick flag and the selected stage to InitDate.
            m_teamSelectUI.gameObject.SetActive(true);
            m_teamSelectUI.InitDate(bQuick, m_pBossInfo, false);
        }
    }

    [SerializeField]
    GameObject m_buttonClose;
    void  InitButtons()
    {
        if (m_buttonClose != null)
        {
            UIEventListener.Get(m_buttonClose).onClick = TriggerButtonClose;
        }
    }

    void TriggerButtonClose(GameObject go)
    {
        // When the panel is registered as the "teamPanel" window, it is closed through the window
        // manager and the window for the current map type is shown again. Otherwise the object is
        // simply destroyed.
        if (CGameWorld.GetUIManager().GetWindow("teamPanel") != null)
        {
            IcCommonUIManager.Instance.DeleteWindow("teamPanel");
            IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
        }
        else
        {
            CUtil.Destroy(gameObject);
        }
    }

    private void CheckWorldTeam()
    {
        // The pending world boss is cleared once taken, so it opens the team select view only
        // once.
        if (CGameWorld.GetTeamManager().m_bIsWorldAdd)//世界boss
        {
            if (IcCommonUIManager.Instance.worldBoss == null)
            {
                return;
            }
            m_pBossInfo = IcCommonUIManager.Instance.worldBoss;
            IcCommonUIManager.Instance.worldBoss = null;
            ShowTeamSelect(CGameWorld.GetTeamManager().IsQuickTeam);
        }
    }
    #endregion
}
