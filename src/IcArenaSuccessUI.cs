/*
 * Shows the arena victory results. On Start it hooks the confirm button and fills gold, honour
 * points, per-servant experience gain and reward slots from GetPvpResultData. Servant experience
 * starts from the pre-fight snapshot kept by IcCommonUIManager. Confirming returns to the city and
 * sets IcCommonUIManager's FightDeadChoose, FightDeadChooseEnable and gotoTarget.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcArenaSuccessUI : MonoBehaviour
{
    #region
    /// <summary>
    /// Horizontal distance between reward slots, in local units.
    /// </summary>
    const int SPCING_X = 120;
    #endregion

    #region
    [SerializeField]
    GameObject m_sureButton;
    #endregion

    #region
    [SerializeField]
    UILabel m_awardGold;

    [SerializeField]
    UILabel m_awardJinjiDot;

    [SerializeField]
    UILabel m_tip;

    [SerializeField]
    GameObject m_itemParent;

    [SerializeField]
    GameObject m_itemSlot;
    #endregion

    #region
    [SerializeField]
    IcCombatSettlementServantUI[] m_servants = new IcCombatSettlementServantUI[3];
    #endregion

    #region
    void Start()
    {
        InitButtons();
        InitData();
    }

    void InitButtons()
    {
        UIEventListener.Get(m_sureButton).onClick = OnTriggerSureButton;
    }

    void OnTriggerSureButton(GameObject go)
    {
        CGameWorld.GetSceneManager().ReturnToCity();
        IcCommonUIManager.Instance.FightDeadChoose = "activitypanel";
        IcCommonUIManager.Instance.FightDeadChooseEnable = true;
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_JinjiChang;
    }
    #endregion

    #region
    void InitData()
    {
        UpdateArenaData();
    }

    string AwardGold
    {
        set
        {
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

    void UpdateArenaData()
    {
        stArenaAwardData pItemInfo = CGameWorld.GetArenaDataManage().GetPvpResultData();
        AwardGold = pItemInfo.m_iMoney.ToString();
        AwardJinjiDot = pItemInfo.m_iRongYu.ToString();
        stOldFightData pFight = IcCommonUIManager.Instance.GetOldFightData();
        // For each of the three slots, the card is hidden when no servant is set and otherwise
        // animates from the snapshot's level and experience plus the gained experience. A null
        // card ends the loop and also skips the reward slots.
        for (int i = 0; i < 3; ++i)
        {
            if (m_servants[i] == null)
            {
                return;
            }
            IcRole pRole = CGameWorld.MainRole().GetZhenServant(i);
            if (pRole == null)
            {
                m_servants[i].gameObject.SetActive(false);
            }
            else
            {
                m_servants[i].gameObject.SetActive(true);
                m_servants[i].InitAddExp(i, pFight.m_oRoles[i].Lvl, pFight.m_oRoles[i].Exp, pItemInfo.m_iExp);
            }
        }
        UpdateItemInfo(pItemInfo.m_iItems);
    }

    string Tip
    {
        set
        {
            if (m_tip != null)
            {
                m_tip.text = value;
            }
        }
    }

    void UpdateItemInfo(List<stItemInfo> list)
    {
        if (m_itemParent == null || m_itemSlot == null)
        {
            return;
        }
        CUtil.DeleteAllChildren(m_itemParent);
        GameObject obj;
        int itemCount = list.Count;
        // An empty reward list shows the no-items tip; a list with entries leaves the tip
        // unchanged.
        if (itemCount == 0)
        {
            Tip = Language.Get("AwardNoItems");
        }
        for (int i = 0; i < itemCount; ++i)
        {
            if(list[i].m_iItemId > 0)
            {
                CIsItem pIsItem = CGameWorld.GetItemManager().Search(list[i].m_iItemId);
                if (pIsItem != null)
                {
                    obj = CUtil.AddChild(m_itemParent, m_itemSlot);
                    // Slots are centred by list index. For 3 items, (i - 1) * 120 gives -120, 0,
                    // 120; for 4, (i - 2) * 120 + 60 gives -180, -60, 60, 180. Entries that are
                    // skipped leave gaps.
                    if(itemCount % 2 != 0)
                    {                        
                        obj.transform.localPosition = new Vector3((i - itemCount / 2) * SPCING_X, 0, 0);
                    }
                    else
                    {
                        obj.transform.localPosition = new Vector3((i - itemCount / 2) * SPCING_X + 60, 0, 0);
                    }
                    IcSlot icSlot = obj.GetComponent<IcSlot>();
                    icSlot.ServedObj = pIsItem;
                    icSlot.Name = pIsItem.QualityName;
                    icSlot.Num = list[i].m_iItemNum;
                }
            }
            else 
            {
                // Non-positive ids stand for creature templates and are negated for the lookup;
                // for example, -1005 looks up 1005.
                IcRoleInfo pCreature = CGameWorld.GetRoleManager().FindCreatureTP(- list[i].m_iItemId);
                if(pCreature != null)
                {
                    obj = CUtil.AddChild(m_itemParent, m_itemSlot);
                    if(itemCount % 2 != 0)
                    {                        
                        obj.transform.localPosition = new Vector3((i - itemCount / 2) * SPCING_X, 0, 0);
                    }
                    else
                    {
                        obj.transform.localPosition = new Vector3((i - itemCount / 2) * SPCING_X + 60, 0, 0);
                    }
                    if (null != obj)
                    {
                        IcSlot icSlot = obj.GetComponent<IcSlot>();
                        icSlot.ServedObj = pCreature;
                        icSlot.Num = list[i].m_iItemNum;
                        icSlot.Name = pCreature.GetName();
                        icSlot.SlotScale = true;
                    }
                }
            }
        }
    }
    #endregion
}
