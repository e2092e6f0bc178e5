/*
 * Drives the defeat screen after an arena or arena tower fight. Start wires the two return buttons
 * and the three upgrade buttons, then loads the fight result and shows gold, the m_iRongYu award
 * and each formation servant's experience gain. Returning to the city revives with argument 0 and,
 * on arena maps, tells the common UI manager to open the activity panel at the matching entry.
 * Returning locally revives with argument 1 and closes this window. The upgrade buttons reuse the
 * city path and then replace the panel to open.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;

public class IcArenaLostUI : MonoBehaviour
{

    [SerializeField]
    GameObject m_backToCityButton = null;
    [SerializeField]
    GameObject m_bakcToLocalButton = null;
    [SerializeField]
    GameObject m_zhuZhaoButton   = null;
    [SerializeField]
    GameObject m_roleButton      = null;
    [SerializeField]
    GameObject m_prepareButton   = null;

    stArenaAwardData m_arenaAwardData = null;

    [SerializeField]
    UILabel m_awardGold = null;

    [SerializeField]
    UILabel m_awardJinjiDot = null;

    [SerializeField]
    IcCombatSettlementServantUI[] m_servants = new IcCombatSettlementServantUI[3];

    // Use this for initialization
    void Start()
    {
        // If either return button is unassigned, nothing is wired, including the upgrade buttons,
        // and no result data is shown.
        if (m_backToCityButton == null || m_bakcToLocalButton == null)
        {
            return;
        }

        UIEventListener.Get(m_backToCityButton).onClick = BackToCity;
        UIEventListener.Get(m_bakcToLocalButton).onClick = BackToLocal;

        InitStrengthButtons();

        InitData();
    }

    // 返回城主界面
    void BackToCity(GameObject go)
    {
        CGameWorld.FightRole().OnResurrect(0);
        if (CGameWorld.GetMap() != null)
        {
            // On other maps only the revive happens and no follow-up panel is chosen.
            if (CGameWorld.GetMap().IsArenaMap() || CGameWorld.GetMap().IsArenaTowerMap())
            {
                IcCommonUIManager.Instance.FightDeadChoose = "activitypanel";
                IcCommonUIManager.Instance.FightDeadChooseEnable = true;

                if (CGameWorld.GetMap().IsArenaMap())
                {
                    IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_JinjiChang;
                }
                else if (CGameWorld.GetMap().IsArenaTowerMap())
                {
                    IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ArenaTower;
                } 
            }
        }
    }

    // 返回本地
    void BackToLocal(GameObject go)
    {
        CGameWorld.FightRole().OnResurrect(1);
        ClosePanel();
    }

    // 关闭面板
    void ClosePanel()
    {
        // Removes the revive window, restores the window for the current map type, then notifies
        // the fight UI of the revival if it exists.
        IcCommonUIManager.Instance.DeleteWindow("resurrectpanel");
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
        if (IcCommonUIManager.Instance.FightUIMessageManage != null)
        {
            IcCommonUIManager.Instance.FightUIMessageManage.OnResurreEvent();
        }
    }

    // 进阶强化按钮
    void InitStrengthButtons()
    {
        if (m_zhuZhaoButton != null)
        {
            UIEventListener.Get(m_zhuZhaoButton).onClick = TriggerZhuZhaoButton;
        }

        if (m_roleButton != null)
        {
            UIEventListener.Get(m_roleButton).onClick = TriggerRoleButton;
        }

        if (m_prepareButton != null)
        {
            UIEventListener.Get(m_prepareButton).onClick = TriggerPrepareButton;
        }
    }

    void TriggerZhuZhaoButton(GameObject go)
    {
        BackToCity(null);
        // Must come after BackToCity, which sets "activitypanel"; the gotoTarget it chose stays as
        // it is.
        IcCommonUIManager.Instance.FightDeadChoose = "makenewpanel";
        IcCommonUIManager.Instance.FightDeadChooseEnable = true;
    }

    void TriggerRoleButton(GameObject go)
    {
        BackToCity(null);
        IcCommonUIManager.Instance.FightDeadChoose = "attributepanel";
        IcCommonUIManager.Instance.FightDeadChooseEnable = true;
    }

    void TriggerPrepareButton(GameObject go)
    {
        BackToCity(null);
        IcCommonUIManager.Instance.FightDeadChoose = "lotterypanel";
        IcCommonUIManager.Instance.FightDeadChooseEnable = true;
    }

    void InitData()
    {
        m_arenaAwardData = CGameWorld.GetArenaDataManage().GetPvpResultData();
        // With no result data the labels and servant slots keep their scene values.
        if (m_arenaAwardData != null)
        {
            SetData();
        }
    }

    string AwardGold
    {
        set
        {
            // The write is skipped when the label is unassigned, so either label may be left out
            // of the prefab.
            if (m_awardGold != null)
            {
                m_awardGold.text = value;
            }
        }
    }

    string AwardJinjiDot
    {
        set
        {
            if (m_awardJinjiDot != null)
            {
                m_awardJinjiDot.text = value;
            }
        }
    }

    void SetData()
    {
        AwardGold = m_arenaAwardData.m_iMoney.ToString();
        AwardJinjiDot = m_arenaAwardData.m_iRongYu.ToString();

        stOldFightData FightData = IcCommonUIManager.Instance.GetOldFightData();

        // Three positions; a null entry in m_servants ends the loop, e.g. a null at index 1 leaves
        // index 2 unprocessed, while a missing servant only hides its own position.
        for (int index = 0; index < 3; index++)
        {
            if (m_servants[index] == null)
            {
                return;
            }
            IcRole pRole = CGameWorld.MainRole().GetZhenServant(index);
            if (pRole == null)
            {
                m_servants[index].gameObject.SetActive(false);
                continue;
            }
            m_servants[index].gameObject.SetActive(true);
            // Level and experience come from the data saved before the fight, paired with the
            // experience this fight awarded.
            m_servants[index].InitAddExp(index, FightData.m_oRoles[index].Lvl, FightData.m_oRoles[index].Exp, m_arenaAwardData.m_iExp, false);
        }
    }

}
