/*
 * Currency bar that shows five player values and wires the buttons beside them. Start registers
 * the handlers and then fills the labels. UpdateMoney is public so callers can refresh the bar,
 * and it rewrites a label only when its value differs from the cached one. The five add buttons
 * share TriggerMainButton and are told apart by the ESys index registered with each, while two
 * more buttons open fixed external web pages; OnDestroy removes every handler that InitButtons
 * added.
 */
using UnityEngine;

public class IcMoneyInfoUI : MonoBehaviour {

    [SerializeField]
    GameObject m_buttonAddGold;
    [SerializeField]
    GameObject m_buttonAddGem;
    [SerializeField]
    GameObject m_buttonAddTiLi;
    [SerializeField]
    GameObject m_buttonAddRongYu;
    [SerializeField]
    GameObject m_buttonAddZhanZun;
    [SerializeField]
    GameObject m_buttonFBhome;
    [SerializeField]
    GameObject m_buttonKaskus;
    [SerializeField]
    UILabel m_goldNum;
    [SerializeField]
    UILabel m_gemNum;
    [SerializeField]
    UILabel m_tiliNum;
    [SerializeField]
    UILabel m_rongyu;
    [SerializeField]
    UILabel m_ZhanXunNum;

    /// <summary>
    /// Last values shown; -1 makes the first UpdateMoney write each label whose value is anything
    /// other than -1.
    /// </summary>
    private int goldNum = -1;
    private int gemNum = -1;
    private int tiliNum = -1;
    private int rongyu = -1;
    private int zhanxun = -1;

    private const int MAX_BUTTON_NUM = 5;
    /// <summary>
    /// Index registered with each add button through UIEventListener.Get and handed back to
    /// TriggerMainButton; its values must match the switch cases there.
    /// </summary>
    private enum ESys
    {
        ESys_AddGold = 0,
        ESys_AddGem,
        ESys_AddTiLi,
        ESys_AddRongYu,
        ESys_AddZhanXun,

        ESys_Max,
    };

    void Start()
    {
        InitButtons();
        UpdateMoney();
    }

    void InitButtons()
    {
        if (null != m_buttonAddGold)
        {
            // The second argument is the index delivered to onClickIndex; handlers are added with
            // +=, so running InitButtons twice would register them twice.
            UIEventListener.Get(m_buttonAddGold, (int)ESys.ESys_AddGold).onClickIndex += TriggerMainButton;
        } 
        if (null != m_buttonAddGem)
        {
            UIEventListener.Get(m_buttonAddGem, (int)ESys.ESys_AddGem).onClickIndex += TriggerMainButton;
        }
        if (null != m_buttonAddTiLi)
        {
            UIEventListener.Get(m_buttonAddTiLi, (int)ESys.ESys_AddTiLi).onClickIndex += TriggerMainButton;
        }
        if (null != m_buttonAddRongYu)
        {
            UIEventListener.Get(m_buttonAddRongYu, (int)ESys.ESys_AddRongYu).onClickIndex += TriggerMainButton;
        }
        if (null != m_buttonAddZhanZun)
        {
            UIEventListener.Get(m_buttonAddZhanZun, (int)ESys.ESys_AddZhanXun).onClickIndex += TriggerMainButton;
        }
        if (null != m_buttonFBhome)
        {
            UIEventListener.Get(m_buttonFBhome).onClick += TriggerFBhomeButton;
        }
        if (null != m_buttonKaskus)
        {
            UIEventListener.Get(m_buttonKaskus).onClick += TriggerKaskusButton;
        }
    }

    void OnDestroy()
    {
        if (null != m_buttonAddGold)
        {
            // Removes the same handler; the index argument is not needed for removal.
            UIEventListener.Get(m_buttonAddGold).onClickIndex -= TriggerMainButton;
        }
        if (null != m_buttonAddGem)
        {
            UIEventListener.Get(m_buttonAddGem).onClickIndex -= TriggerMainButton;
        }
        if (null != m_buttonAddTiLi)
        {
            UIEventListener.Get(m_buttonAddTiLi).onClickIndex -= TriggerMainButton;
        }
        if (null != m_buttonAddRongYu)
        {
            UIEventListener.Get(m_buttonAddRongYu).onClickIndex -= TriggerMainButton;
        }
        if (null != m_buttonAddZhanZun)
        {
            UIEventListener.Get(m_buttonAddZhanZun).onClickIndex -= TriggerMainButton;
        }
        if (null != m_buttonFBhome)
        {
            UIEventListener.Get(m_buttonFBhome).onClick -= TriggerFBhomeButton;
        }
        if (null != m_buttonKaskus)
        {
            UIEventListener.Get(m_buttonKaskus).onClick -= TriggerKaskusButton;
        }
    }

    void TriggerMainButton(GameObject go, int iIndex)
    {
        // Negative indices are ignored.
        if (iIndex < 0)
        {
            return ;
        }

        switch((ESys)iIndex)
        {
            case ESys.ESys_AddGold:
                // Gold opens the buy dialog through the text-effect manager, when one exists.
                if (null != IcCommonUIManager.Instance.TextEffectUIManage)
                {
                    IcCommonUIManager.Instance.TextEffectUIManage.SetAddStuff(EGemBuyType.Gold);
                }
                break;
            case ESys.ESys_AddGem:
                {
                    // Gem purchase is refused with a wait message until the charge feature is
                    // open; otherwise the current map window is set and the charge panel is shown
                    // with its target set to EMD_FuLi.
                    if (!IcOpActivityManager.IsOpenUI(EActivityUIType.EOpenChongZhi))
                    {
                        IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
                        return;
                    }
                    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                    IcCommonUIManager.Instance.ShowWindow("chargepanel", EWindowOpenType.EWT_None, false);
                    IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_FuLi;
                }
                break;
            case ESys.ESys_AddTiLi:
                // These three buttons only write a log line.
                IcLog.Log("点击购买体力！");
                break;
            case ESys.ESys_AddRongYu:
                IcLog.Log("点击购买荣誉！");
                break;
            case ESys.ESys_AddZhanXun:
                IcLog.Log("点击购买战勋！");
                break;
        }
    }

    void TriggerFBhomeButton(GameObject obj)
    {
        // Opens a fixed external page in the system browser through Application.OpenURL.
        Application.OpenURL("https://www.facebook.com/example.game.page/");
    }

    void TriggerKaskusButton(GameObject obj)
    {
        Application.OpenURL("http://www.kaskus.co.id/thread/example-thread");
    }

    public void UpdateMoney()
    {
        IcPlayer role = CGameWorld.MainRole();
        if (null != m_goldNum)
        {
            int iGold = role.GetSaveAttr((int)ERoleAttr.ERA_Gold);
            // Unchanged values skip reformatting; GetUnitByNum produces the text shown.
            if(iGold != goldNum)
            {
                m_goldNum.text = CRoleDefine.GetUnitByNum(iGold);
                goldNum = iGold;
            }
        }
        if (null != m_gemNum)
        {
            // Gems come from GetVipMoney rather than from a saved attribute.
            int iVipNum = role.GetVipMoney();
            if(iVipNum != gemNum)
            {
                m_gemNum.text = CRoleDefine.GetUnitByNum(iVipNum);
                gemNum = iVipNum;
            }
        }
        if (null != m_tiliNum)
        {
            int iActionNum = role.GetSaveAttr((int)ERoleAttr.ERA_PhysicalStrength);
            if(iActionNum != tiliNum)
            {
                m_tiliNum.text = CRoleDefine.GetUnitByNum(iActionNum);
                tiliNum = iActionNum;
            }
        }
        if (null != m_rongyu)
        {
            int iHonour = role.GetSaveAttr((int)ERoleAttr.ERA_Honour);
            if(iHonour != rongyu)
            {
                m_rongyu.text = CRoleDefine.GetUnitByNum(iHonour);
                rongyu = iHonour;
            }
        }
        if (null != m_ZhanXunNum)
        {
            int iWarExploit = role.GetSaveAttr((int)ERoleAttr.ERA_WarExploit);
            if(iWarExploit != zhanxun)
            {
                m_ZhanXunNum.text = CRoleDefine.GetUnitByNum(iWarExploit);
                zhanxun = iWarExploit;
            }
        }
    }
}
