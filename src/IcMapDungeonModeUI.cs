/*
 * Shows one difficulty of the current dungeon: its challenge count, the stars the main role earned
 * on it, and whether it is open. Start reads the dungeon id from the shared UI manager and fills
 * the info. It opens the mode only if the role has at least one star on the next lower difficulty.
 * m_index is the difficulty value this instance stands for, set in the inspector.
 */
using System;
using UnityEngine;

public class IcMapDungeonModeUI : MonoBehaviour
{
    [SerializeField]
    private UILabel     m_tiaoZhanCount = null;
    private int         m_dungeonId;
    private const string FULL_STAR = "icon_001";
    private const string EMPTY_STAR = "icon_002";
    [SerializeField]
    private GameObject  m_modeOpenObj;
    [SerializeField]
    private GameObject  m_modeCloseObj;
    [SerializeField]
    private UISprite[]  m_stars = new UISprite[3];
    [SerializeField]
    private int         m_index = -1;

    void Start()
    {
        m_dungeonId = IcCommonUIManager.Instance.DungeonId;
        UpdateModeInfo();
        if (iSExistPreviousMap())
        {
            SetOpen(true);
        }
        else
        {
            SetOpen(false);
        }
    }

    private string TiaoZhanCount
    {
        set
        {
            if (null != m_tiaoZhanCount)
            {
                m_tiaoZhanCount.text = value;
            }
        }
    }

    private void UpdateModeInfo()
    {
        int score = 0;
        // m_index is cast straight to the difficulty enum; a missing setting leaves the label and
        // stars unchanged.
        IcMapSetting setting = CGameWorld.GetSceneManager().GetMapSetting(m_dungeonId, (eDungeonDifficulty)m_index);
        if (setting != null)
        {
            // A limit of 0 means unlimited. Otherwise the text takes two values: the role's count
            // for this stage id and the limit.
            if (setting.limitNum == 0)
            {
                TiaoZhanCount = Language.Get("Dungeon_NoneLimit");
            }
            else
            {
                TiaoZhanCount = String.Format(Language.Get("Dungeon_TiaoZhanCount"), CGameWorld.MainRole().GetGuanNum((short)setting.id), setting.limitNum);
            }
            score = CGameWorld.MainRole().GetGuanStar((short)setting.id);
            UpdateStar(score);
        }
    }

    private void UpdateStar(int score)
    {
        // Scores outside 0 to 3 are ignored. The first score stars get FULL_STAR and the rest get
        // EMPTY_STAR.
        if (score < 0 || score > 3)
        {
            return;
        }
        // 全部图片亮起来
        for (int i = 0; i < score; ++i)
        {
            m_stars[i].spriteName = FULL_STAR;
        }
        // 把其他的图片设置为灰色的
        for (int i = score; i < 3; ++i)
        {
            m_stars[i].spriteName = EMPTY_STAR;
        }
    }

    private bool iSExistPreviousMap()
    {
        // Only difficulties from hard to nightmare have a lower one to check; anything else counts
        // as not open. For hard, the setting looked up is the one at m_index - 1.
        if (m_index < (int)eDungeonDifficulty.hard || m_index > (int)eDungeonDifficulty.nightmare)
        {
            return false;
        }
        IcMapSetting setting = CGameWorld.GetSceneManager().GetMapSetting(m_dungeonId, (eDungeonDifficulty)(m_index - 1));
        if (null != setting)
        {
            int score = CGameWorld.MainRole().GetGuanStar((short)setting.id);
            if (score > 0)
            {
                return true;
            }
        }
        return false;
    }

    private void SetOpen(bool isOpen)
    {
        // Because of the same range check, modes outside hard to nightmare keep whatever state
        // their objects already have. Both objects must be assigned for anything to change.
        if (m_index < (int)eDungeonDifficulty.hard || m_index > (int)eDungeonDifficulty.nightmare)
        {
            return;
        }
        if (m_modeOpenObj != null && m_modeCloseObj != null)
        {
            m_modeOpenObj.SetActive(isOpen);
            m_modeCloseObj.SetActive(!isOpen);
        }
    }
}
