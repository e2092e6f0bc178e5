/*
 * Rebuilds the activity-task tab from item-manager data. It creates one row per task, with the
 * finished state read from a per-task role state bit, plus a row of reward slots and a progress
 * label. It then shows either a claim button or a claimed marker. Three finished tasks enable the
 * claim, which sends a request and starts a wait.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcQiRiHuoYue : MonoBehaviour
{
    [SerializeField]
    private GameObject m_allItems;			//包含四个条件的列表节点
    [SerializeField]
    private GameObject m_templateItem;		//任务条件

    [SerializeField]
    private GameObject m_awardItems;		//奖励列表节点
    [SerializeField]
    private GameObject m_templateSlot;		//奖励模版
    [SerializeField]
    private UILabel m_lableNum;				//奖励任务完成总数

    [SerializeField]
    private GameObject m_button;			//领取按钮
    [SerializeField]
    private GameObject m_isGetIcon;			//领取成功之后的标记

    /// <summary>
    /// Set by UpdateInfo when at least three tasks are finished; OnClickGet refuses the claim
    /// otherwise.
    /// </summary>
    private bool m_bCanGetAward;

    void Start()
    {
        UIEventListener.Get(m_button).onClick = OnClickGet;
    }

	//更新活跃界面，只用来显示条件和领取奖励的界面，具体任务的实现情况在人物属性里
    public void UpdateInfo()
    {
        // Clearing first removes the old rows and slots, so repeated refreshes do not duplicate
        // them.
        Clear();

        int iNumFinished = 0;

        IcPlayer pRole = CGameWorld.MainRole();
        List<stQiRiHuoYueInfo> pList = CGameWorld.GetItemManager().m_qiriHuoYueInfo;
        for (int i = 0; i < pList.Count; ++i)
        {
            IcQiRiHuoYueItem pHuoYueItem = CUtil.AddChild(m_allItems, m_templateItem).GetComponent<IcQiRiHuoYueItem>();
            if (null != pHuoYueItem)
            {
                // Each task has its own state bit, starting at 0x40: task 0 checks 0x40, task 1
                // checks 0x80 and task 2 checks 0x100.
                int iState = 0x00000040 << i;
                bool bIsFinished = pRole.IsHuoDongState((EHuoDongStateType)iState);
                if (bIsFinished)
                {
                    iNumFinished++;
                }

                pHuoYueItem.UpdateInfo(pList[i], bIsFinished);
            }
        }
        m_allItems.GetComponent<UIGrid>().Reposition();

        //奖励列表
        stQiRiHuoYueAward pAwardInfo = CGameWorld.GetItemManager().m_qiriHuoYueAward;
        for(int i = 0; i < 4; ++ i)
        {
            // Up to four reward slots are built; pairs with a zero type or a zero count are
            // skipped.
            if (pAwardInfo.m_iAwardType[i] != 0 && pAwardInfo.m_iAwardNum[i] != 0)
            {
                IcSlot pSlot = CUtil.AddChild(m_awardItems, m_templateSlot).GetComponent<IcSlot>();
                if (null != pSlot)
                {
                    pSlot.SetAwardSlot(pAwardInfo.m_iAwardType[i], pAwardInfo.m_iAwardNum[i]);
                }
            }
        }
        m_awardItems.GetComponent<UIGrid>().Reposition();
        //四个任务完成数
        if (iNumFinished >= 3)
        {
            m_lableNum.text = "[00ff00](3/3)[-]";
            m_bCanGetAward = true;
        }
        else
        {
            m_lableNum.text = string.Format("[ff0000]({0}/3)[-]", iNumFinished);
        }

        //领取信息
        if (pRole.IsHuoDongState(EHuoDongStateType.EHuoDongState_7_HuoYue_Get))
        {
            m_isGetIcon.SetActive(true);
        }
        else
        {
            m_button.SetActive(true);
        }
    }

    void Clear()
    {
        CUtil.DeleteAllChildren(m_allItems);
        CUtil.DeleteAllChildren(m_awardItems);

        m_lableNum.text = string.Empty;
        m_isGetIcon.SetActive(false);
        m_button.SetActive(false);

        m_bCanGetAward = false;
    }

    void OnClickGet(GameObject go)
    {
        if (!m_bCanGetAward)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_NoAward);
            return;
        }

        // The wait screen starts only if the request was sent.
        if (CGameWorld.MainRole().SendGetQiRiHuoYue())
        {
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeQiRiActivity);
        }
    }
}
