/*
 * Drives one row of the hero activity list. It shows a task's progress toward a required count and
 * turns the row's button into either a claim action or a shortcut to where the task can be done.
 * UpdateInfo stores the task in m_pInfo and compares the progress record found by task type with
 * m_iNeedCount to pick the icon colour and labels. ClickGet calls IsHadAward, which sends the
 * claim request and returns true when the task is finished and unclaimed; in every other case
 * ClickGet opens the panel that matches the task type. Clicks made before UpdateInfo are ignored.
 */
using UnityEngine;

/// <summary>
/// 英雄活力单个item脚本
/// </summary>
public class IcOpactivityHeroHuoYueItem : MonoBehaviour
{
    [SerializeField]
    private UISprite m_heroIcon;
    [SerializeField]
    private UILabel m_lableName;
    [SerializeField]
    private UILabel m_lableChange;
    [SerializeField]
    private UILabel m_lableAward;
    [SerializeField]
    private UISprite m_getAward;
    [SerializeField]
    private UILabel m_GetLab = null;

    private stHeroHuoYue m_pInfo = null;

    void Start()
    {        
        // m_getAward must be assigned; assigning with = replaces any earlier handler.
        UIEventListener.Get(m_getAward.gameObject).onClick = ClickGet;
    }

    public void UpdateInfo(stHeroHuoYue pInfo)
    {
        m_pInfo = pInfo;

        // The icon comes from the current hero in the activity data, not from pInfo.
        m_heroIcon.spriteName = CGameWorld.GetHuoYueData().m_pNowHero.IconSprite;
        m_lableName.text = pInfo.m_szDesc;
        m_lableAward.text = string.Format("x{0}", pInfo.m_iAwardCount);
        // The icon starts gray and turns white only once the finished count reaches the
        // requirement.
        m_getAward.color = Color.gray;

        stHeroHuoYueInfo pInfoKey = CGameWorld.GetHuoYueData().FindHeroHuoYueInfo(pInfo.m_eType);
        // A missing progress record counts as zero done: with m_iNeedCount 5, the label is
        // formatted with 0 and 5.
        if(pInfoKey == null)
        {
            //未完成
            m_lableChange.text = string.Format(Language.Get("Text_WeiWanCheng"), 0, pInfo.m_iNeedCount);
        }
        else
        {
            // For example, 3 finished of 5 stays unfinished; 5 or more switches the row to
            // completed.
            if(pInfoKey.m_iFinishedCount < pInfo.m_iNeedCount)
            {
                //未完成
                m_lableChange.text = string.Format(Language.Get("Text_WeiWanCheng"), pInfoKey.m_iFinishedCount, pInfo.m_iNeedCount);
            }
            else
            {
                //已完成
                m_getAward.color = Color.white;
                m_lableChange.text = string.Format(Language.Get("Text_YiWanCheng"), pInfoKey.m_iFinishedCount, pInfo.m_iNeedCount);
            }
        }

        // The button label is optional; it shows the claim text only for a finished, unclaimed
        // task, and the guide text otherwise.
        if (null == m_GetLab)
            return;
        if (IsHadAwardForLab())
            m_GetLab.text = Language.Get("Text_LingJiang");
        else
            m_GetLab.text = Language.Get("TextGuideTipInfo");
    }

    //领取奖励
    private void ClickGet(GameObject go)
    {
        if (m_pInfo == null)
            return;

        // A false result covers an unfinished task, an already claimed one, and a missing record;
        // only then does the click navigate.
        if (!IsHadAward())
        {
            EHeroHuoYueType eType = m_pInfo.m_eType;
            // Each activity-panel case records in MatStruct the panel being closed and the
            // destination before hiding opActivity and showing the destination.
            stMaterialStruct buttonform = stMaterialStruct.Default;
            switch (eType)
            {
                case EHeroHuoYueType.LuoDuo:
                    IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ActivityTiaoZhan;
                    //开启活动面板
                    buttonform.strClosePanel = "opActivity";
                    buttonform.strDesPanel = "activitypanel";
                    CGameWorld.GetUIDataManager().MatStruct = buttonform;

                    IcCommonUIManager.Instance.SetWindow("opActivity", false);
                    IcCommonUIManager.Instance.ShowWindow("activitypanel", EWindowOpenType.EWT_None,false);
                    break;
                case EHeroHuoYueType.Danguage:
                    // This case opens the world map on a fixed map id instead of the activity
                    // panel.
                    IcCommonUIManager.Instance.TaskMapId = 1501;
                    IcCommonUIManager.Instance.OpenWorldMap("worldmapui");
                    IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_MapDIffMode;                    
                    
                    break;
                case EHeroHuoYueType.Pvp:
                    IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_JinjiChang;
                    //开启活动面板
                    buttonform.strClosePanel = "opActivity";
                    buttonform.strDesPanel = "activitypanel";
                    CGameWorld.GetUIDataManager().MatStruct = buttonform;

                    IcCommonUIManager.Instance.SetWindow("opActivity", false);
                    IcCommonUIManager.Instance.ShowWindow("activitypanel", EWindowOpenType.EWT_None, false);
                    break;
                case EHeroHuoYueType.ShiLian:
                    IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_HeroShiLian;
                    //开启活动面板
                    buttonform.strClosePanel = "opActivity";
                    buttonform.strDesPanel = "activitypanel";
                    CGameWorld.GetUIDataManager().MatStruct = buttonform;

                    IcCommonUIManager.Instance.SetWindow("opActivity", false);
                    IcCommonUIManager.Instance.ShowWindow("activitypanel", EWindowOpenType.EWT_None, false);
                    break;
                case EHeroHuoYueType.YZ:
                    IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_YongChuangLianYu;
                    //开启活动面板
                    buttonform.strClosePanel = "opActivity";
                    buttonform.strDesPanel = "activitypanel";
                    CGameWorld.GetUIDataManager().MatStruct = buttonform;

                    IcCommonUIManager.Instance.SetWindow("opActivity", false);
                    IcCommonUIManager.Instance.ShowWindow("activitypanel", EWindowOpenType.EWT_None, false);
                    break;
                case EHeroHuoYueType.GZ_BOSS:
                    IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_WorldBoss;
                    //开启活动面板
                    buttonform.strClosePanel = "opActivity";
                    buttonform.strDesPanel = "activitypanel";
                    CGameWorld.GetUIDataManager().MatStruct = buttonform;

                    IcCommonUIManager.Instance.SetWindow("opActivity", false);
                    IcCommonUIManager.Instance.ShowWindow("activitypanel", EWindowOpenType.EWT_None, false);
                    break;
                // This case targets the lottery panel rather than the activity panel.
                case EHeroHuoYueType.RandItem:
                    IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_EquipZhaoHuan;
                    
                    //开启活动面板
                    buttonform.strClosePanel = "opActivity";
                    buttonform.strDesPanel = "lotterypanel";
                    CGameWorld.GetUIDataManager().MatStruct = buttonform;

                    IcCommonUIManager.Instance.SetWindow("opActivity", false);
                    IcCommonUIManager.Instance.ShowWindow("lotterypanel", EWindowOpenType.EWT_None, false);
                    break;
                // Any other task type does nothing on click.
                default:
                    break;
            }
        }
    }

    private bool IsHadAwardForLab()
    {
        stHeroHuoYueInfo pInfoKey = CGameWorld.GetHuoYueData().FindHeroHuoYueInfo(m_pInfo.m_eType);

        if (pInfoKey == null)
        {
            //未完成
            return false;
        }

        // A row counts as claimable only when the finished count reaches the requirement and the
        // record is not flagged m_bIsAward.
        if (pInfoKey.m_iFinishedCount < m_pInfo.m_iNeedCount || pInfoKey.m_bIsAward)
        {
            return false;
        }

        return true;
    }

    private bool IsHadAward()
    {
        stHeroHuoYueInfo pInfoKey = CGameWorld.GetHuoYueData().FindHeroHuoYueInfo(m_pInfo.m_eType);

        if(pInfoKey == null)
        {
            //未完成
            return false;
        }

        // Same test as IsHadAwardForLab; past this point the method sends a claim, so calling it
        // has a side effect.
        if (pInfoKey.m_iFinishedCount < m_pInfo.m_iNeedCount || pInfoKey.m_bIsAward)
        {
            return false;
        }


        // 发送消息        
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (null != pNet)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (null != pPacket)
            {
                // Packet layout: a command short, a sub-command byte, then the task type as one
                // signed byte.
                pPacket.WriteShort((short)(IC_CMD_ID.IC_CMD_SYSTEM_0x13));
                pPacket.WriteByte((sbyte)IC_CMD_ID_CHILD.IC_CMD_SYSTEM_0x13_HERO_HUOYUE_GET_AWARD);

                //英雄类型
                pPacket.WriteByte((sbyte)m_pInfo.m_eType);

                pNet.Send(pPacket);
                // The wait starts right after Send, whatever Send returns.
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeHeroHuoYue);
            }
        }

        // True is returned for any finished, unclaimed task, even when no network or packet was
        // available to send on.
        return true;
    }
}
