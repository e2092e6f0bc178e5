/*
 * Runs the system settings panel. On Awake it reads saved audio, display, surround-count, push and
 * VIP preferences into checkbox start states. It then wires every button and checkbox to its
 * handler and registers itself with IcCommonUIManager until OnDestroy clears that. Checkbox
 * callbacks write straight to IcSystemConfig, PlayerPrefs or the platform script, and closing the
 * panel saves the config. A gift-code sub-panel signs a request with the current server config,
 * sends it over WWW in a coroutine and turns the numeric reply into a localized message.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// 打开和关闭系统配置
/// 2014-09-24
/// </summary>
public class IcSystemConfigUI : MonoBehaviour
{
    /// <summary>
    /// Evaluates to 2, sizing m_allButtons so array slot i matches Button_Type i.
    /// </summary>
    private const int MAX_BUTTON_NUM = (int)Button_Type.BT_MAX_NUM;
    // 按钮类型
    private enum Button_Type
    {
        BT_Exchange = 0,                                        // 礼包兑换
        BT_GiftClose,                                           // 礼包兑换关闭按钮
        BT_MAX_NUM,                                             // 按钮数
    }

    // 礼包兑换Url
    private const string URL_LPREQUEST = "PayInterface/NewUserInterface/00000000-0000-0000-0000-000000000000.aspx?";

    // 声音checkbox
    [SerializeField]
    private UICheckbox m_backgroundMusic;
    [SerializeField]
    private UICheckbox m_soundEffect;

    [SerializeField]
    private UICheckbox m_scrollInfo;
    [SerializeField]
    private UICheckbox m_omitInvitation;

    [SerializeField]
    private UICheckbox m_high;
    [SerializeField]
    private UICheckbox m_standard;
    [SerializeField]
    private UICheckbox m_low;

    [SerializeField]
    private UICheckbox m_surroundFive;
    [SerializeField]
    private UICheckbox m_surroundTen;
    [SerializeField]
    private UICheckbox m_surroundTwenty;

    [SerializeField]
    private UICheckbox m_pushNotification;

    // 是否显示vip
    [SerializeField]
    private UICheckbox m_vipVisible;

    [SerializeField]
    private UIButton m_help;

    [SerializeField]
    private UIButton m_exchange;

    [SerializeField]
    private UIButton m_changeCharacter;

    [SerializeField]
    private UIButton m_suggestion;

    [SerializeField]
    private UIButton m_forum;

    [SerializeField]
    private UIButton m_tuiguangyuan;

    [SerializeField]
    private UIButton m_closeMe;

    [SerializeField]
    private UIButton m_exitgame;

    [SerializeField]
    private UIButton m_moregames;

    // 改名panel
    [SerializeField]
    private GameObject m_renamePanel;
    // 改名管理类
    private ReName m_renameManage;

    public string m_helpUrl;
    public string m_exchangeUrl;
    public string m_suggestionUrl;
    public string m_forumUrl;

    // 二级面板的父节点
    [SerializeField]
    private GameObject m_lvlTwoParent;
    // 推广员面板
    [SerializeField]
    private GameObject m_promotionPrefab;
    // 保存推广员捏
    private IcTuiGuangYuanUI m_tuiGuangUI;

    // 礼包兑换界面
    [SerializeField]
    private GameObject m_giftExchange;
    // 礼包兑换key输入框
    [SerializeField]
    private UIInput m_giftInput;
    // 按钮
    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];

    /// <summary>
    /// Start states are filled in before any callback is attached, so the handlers are not bound
    /// yet while the saved values are written.
    /// </summary>
    void Awake()
    {
        InitPlayerPrefs();
        RegisterButton(m_help, OnClickHelp);
        RegisterButton(m_exchange, OnClickExChange);
        RegisterButton(m_changeCharacter, OnClickChange);
        RegisterButton(m_suggestion, OnClickSuggestion);
        RegisterButton(m_forum, OnClickForum);

        RegisterButton(m_tuiguangyuan, OnClickTuiGuangYuan);

        RegisterButton(m_closeMe, OnClickClose);
        RegisterButton(m_exitgame, OnClickExitGmae);
        RegisterButton(m_moregames, OnClickMoreGmaes);

        RegisterCheckBox(m_backgroundMusic, OnStateChangeMusic);
        RegisterCheckBox(m_soundEffect, OnStateChangeSound);

        RegisterCheckBox(m_scrollInfo, OnStateChangeScroll);
        RegisterCheckBox(m_omitInvitation, OnStateChangeInvite);

        RegisterCheckBox(m_high, OnStateChangeHigh);
        RegisterCheckBox(m_standard, OnStateChangeNormal);
        RegisterCheckBox(m_low, OnStateChangeLow);

        RegisterCheckBox(m_surroundFive, OnStateChangeFive);
        RegisterCheckBox(m_surroundTen, OnStateChangeTen);
        RegisterCheckBox(m_surroundTwenty, OnStateChangeTwenty);
        RegisterCheckBox(m_pushNotification, OnStateChangePushNotify);
        RegisterCheckBox(m_vipVisible, OnStateChangeVipVisible);
        InitButtons();
        InitButtonDisplay();

        // This reference is published for other UI code and cleared again in OnDestroy.
        IcCommonUIManager.Instance.SystemConfigUIManage = this;

        if (null != m_renamePanel)
        {
            m_renameManage = m_renamePanel.GetComponent<ReName>();
            m_renamePanel.SetActive(false);
        }

        InitInfo();
    }

    /// <summary>
    /// 面板前置初始化类
    /// </summary>
    private void InitInfo()
    {
        // The goto target is read once and reset to EMD_None, so only the entry that asked for
        // renaming opens the rename panel. m_renamePanel is used here without a null check.
        EMaterialDefault materialDefault = IcCommonUIManager.Instance.gotoTarget;
        if (materialDefault == EMaterialDefault.EMD_SystemReName)
        {
            m_renamePanel.SetActive(true);
        }
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
    }

    private void InitButtonDisplay()
    {
    }

    // 根据内存情况设置分辨率
    int RAM()
    {
        // systemMemorySize is in megabytes, so this gives gigabytes. For example, 1024 gives 1.0,
        // which maps to 1; 1536 gives 1.5, which maps to 2; and 3072 gives 3.0, which maps to 3.
        // The result is one of the quality levels 1 to 3 used by the checkboxes.
        float ram = (float)SystemInfo.systemMemorySize / 1024;
        int maxMemory = 0;
        if (ram <= 1)
        {
            maxMemory = 1;
        }
        else if (ram > 1 && ram <= 2)
        {
            maxMemory = 2;
        }
        else if (ram > 2)
        {
            maxMemory = 3;
        }
        return maxMemory;
    }
    // 根据内存情况设置渲染人数
    eSurroundCount RamPeople()
    {
        // Same memory bands as RAM: up to 1 GB maps to Low, up to 2 GB to Normal, and above that
        // to High.
        float ram = (float)SystemInfo.systemMemorySize / 1024;
        eSurroundCount maxMemory = eSurroundCount.Low;
        if (ram <= 1)
        {
            maxMemory = eSurroundCount.Low;
        }
        else if (ram > 1 && ram <= 2)
        {
            maxMemory = eSurroundCount.Normal;
        }
        else if (ram > 2)
        {
            maxMemory = eSurroundCount.High;
        }
        return maxMemory;
    }
    //初始化
    private void InitPlayerPrefs()
    {
        if (m_backgroundMusic != null)
        {
            bool isPlay = IcSystemConfig.audioSystem.GetMute(eAudioType.Music);
            // The checkbox is checked when the channel is not muted.
            m_backgroundMusic.startsChecked = !isPlay;
        }
        if (m_soundEffect != null)
        {
            bool isPlay = IcSystemConfig.audioSystem.GetMute(eAudioType.SoundEffect);
            m_soundEffect.startsChecked = !isPlay;
        }

        if (m_scrollInfo != null)
        {
            m_scrollInfo.startsChecked = !IcSystemConfig.shutDownScrollInfo;
        }

        if (m_omitInvitation != null)
        {
            m_omitInvitation.startsChecked = IcSystemConfig.omitInvitation;
        }
        // 说明设置过分辨率
        int playerPrefs = PlayerPrefs.GetInt("ScreenSetting");
        int quality = 0;
        if (playerPrefs == 1)
        {
            // 设置过分辨率 去值
            quality = QualitySettings.GetQualityLevel();
        }
        else
        {
            // 根据内存大小设置分辨率
            quality = RAM();
        }
        // A level outside 1 to 3, such as 0 from QualitySettings, leaves all three quality
        // checkboxes at their existing start state.
        switch (quality)
        {
            case 1:
                SetCheckBoxStartState(m_low, true);
                SetCheckBoxStartState(m_standard, false);
                SetCheckBoxStartState(m_high, false);
                break;
            case 2:
                SetCheckBoxStartState(m_low, false);
                SetCheckBoxStartState(m_standard, true);
                SetCheckBoxStartState(m_high, false);
                break;
            case 3:
                SetCheckBoxStartState(m_low, false);
                SetCheckBoxStartState(m_standard, false);
                SetCheckBoxStartState(m_high, true);
                break;
        }

        // 设置人数
        int people = PlayerPrefs.GetInt("people");
        eSurroundCount surround = eSurroundCount.Normal;
        if (people == 1)
        {
            surround = IcSystemConfig.surround;
        }
        else
        {
            // 根据内存情况给出设置
            surround = RamPeople();
        }
        // Any value other than Low or High, Normal included, selects the ten checkbox.
        switch (surround)
        {
            case eSurroundCount.Low:
                SetCheckBoxStartState(m_surroundFive, true);
                SetCheckBoxStartState(m_surroundTen, false);
                SetCheckBoxStartState(m_surroundTwenty, false);
                break;
            case eSurroundCount.High:
                SetCheckBoxStartState(m_surroundFive, false);
                SetCheckBoxStartState(m_surroundTen, false);
                SetCheckBoxStartState(m_surroundTwenty, true);
                break;
            default:
                SetCheckBoxStartState(m_surroundFive, false);
                SetCheckBoxStartState(m_surroundTen, true);
                SetCheckBoxStartState(m_surroundTwenty, false);
                break;
        }

        // 推送状态
        SetCheckBoxStartState(m_pushNotification, PlatformScript.Instance.getPushNotification(PlatformScript.Instance.UniqueId));

        // A missing key reads as 1, so VIP display starts on.
        int vipVisiblePlayerPrefs = PlayerPrefs.GetInt("VipVisible", 1); //默认显示vip图片
        SetCheckBoxStartState(m_vipVisible, vipVisiblePlayerPrefs == 1 ? true : false);
    }

    // 按钮绑定事件
    void RegisterButton(UIButton button, UIEventListener.VoidDelegate func)
    {
        if (button != null)
        {
            // Assigning onClick replaces any earlier click handler on that object.
            UIEventListener.Get(button.gameObject).onClick = func;
        }
    }

    // 复选框事件
    void RegisterCheckBox(UICheckbox checkBox, UICheckbox.OnStateChange func)
    {
        if (checkBox != null)
        {
            checkBox.onStateChange = func;
        }
    }

    // 设置复选框初始状态
    void SetCheckBoxStartState(UICheckbox checkBox, bool check)
    {
        if (checkBox != null)
        {
            checkBox.startsChecked = check;
        }
    }

    // 设置复选框状态
    void SetCheckBoxState(UICheckbox checkBox,bool check)
    {
        if (checkBox != null)
        {
            checkBox.isChecked = check;
        }
    }

    // 按钮事件=================================================================
    void OnClickHelp(GameObject go)
    {
        IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
    }

    // 切换角色按钮
    void OnClickChange(GameObject go)
    {
        // 清除数据
        CGameWorld.GetUIDataManager().ShrinkMenuEnable = false;           // 下次进游戏，显示伸缩菜单
        // Order: reset the menu flag, show loading, restart login on the game side and then log
        // out of the SDK account.
        CGameWorld.GetUIManager().ShowLoading();                          // 显示加载界面
        CGameWorld.GetGameHandler().LoginAgain();                         // 重新登陆
        CGameWorld.GetSDKManager().DoLogout();                            // 切换账号
    }

    // 建议
    void OnClickSuggestion(GameObject go)
    {
        if (m_suggestionUrl != null)
            Application.OpenURL(m_suggestionUrl);
    }

    // 论坛
    void OnClickForum(GameObject go)
    {
        if (m_forumUrl != null)
            Application.OpenURL(m_forumUrl);
    }

    // 推广员
    void OnClickTuiGuangYuan(GameObject go)
    {
        if (m_lvlTwoParent != null && m_promotionPrefab != null)
        {
            m_tuiGuangUI = CUtil.AddChild(m_lvlTwoParent, m_promotionPrefab).GetComponent<IcTuiGuangYuanUI>();
        }
    }

    // 关闭
    void OnClickClose(GameObject go)
    {
        // Removes this panel, re-shows the current map's window and then saves the settings to
        // PlayerPrefs.
        IcCommonUIManager.Instance.DeleteWindow("systempanel");
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
        // 记录设置
        IcSystemConfig.SavePlayerPref();
    }

    // 退出游戏
    void OnClickExitGmae(GameObject go)
    {
        // OK quits the application; Cancel only closes the box.
        IcMessageBox.ShowMessage(Language.Get("QuitGame"), Language.Get("OK"), Language.Get("Cancel"), ApplicationQuit, CancelQuitGame);
    }

    //更多游戏
    private void OnClickMoreGmaes(GameObject go)
    {
        // Opens the more-apps listing at the SDK's default location.
        ChartboostSDK.Chartboost.showMoreApps(ChartboostSDK.CBLocation.Default);
    }

    void CancelQuitGame(params object[] ps)
    {
        IcMessageBox.CloseMessageBox();
    }

    public void ApplicationQuit(params object[] ps)
    {
        Application.Quit();
    }


    // 复选框回调事件===========================================================
    void OnStateChangeMusic(bool check)
    {
        IcSystemConfig.audioSystem.SetMute(eAudioType.Music, !check);
    }
    void OnStateChangeSound(bool check)
    {
        // One checkbox drives both the effect and UI sound channels.
        IcSystemConfig.audioSystem.SetMute(eAudioType.SoundEffect, !check);
        IcSystemConfig.audioSystem.SetMute(eAudioType.SoundUI, !check);
    }

    void OnStateChangeScroll(bool check)
    {
        IcSystemConfig.shutDownScrollInfo = !check;
    }

    void OnStateChangeInvite(bool check)
    {
        IcSystemConfig.omitInvitation = check;
    }

    void OnStateChangeHigh(bool check)
    {
        // Unchecking a box does not change Quality; only the box being checked sets its level. For
        // example, picking High sets 3.
        if (check)
        {
            IcSystemConfig.Quality = 3;
        }
        // Set on every change, even an uncheck, so from then on InitPlayerPrefs trusts the live
        // quality level.
        PlayerPrefs.SetInt("ScreenSetting", 1);
    }

    void OnStateChangeNormal(bool check)
    {
        if (check)
        {
            IcSystemConfig.Quality = 2;
        }
        PlayerPrefs.SetInt("ScreenSetting", 1);
    }

    void OnStateChangeLow(bool check)
    {
        if (check)
        {
            IcSystemConfig.Quality = 1;
        }
        PlayerPrefs.SetInt("ScreenSetting", 1);
    }

    void OnStateChangeFive(bool check)
    {
        if (check)
        {
            IcSystemConfig.surround = eSurroundCount.Low;
        }
        // Marks the surround count as chosen by the player, so later opens skip the memory-based
        // guess.
        PlayerPrefs.SetInt("people", 1);
    }

    void OnStateChangeTen(bool check)
    {
        if (check)
        {
            IcSystemConfig.surround = eSurroundCount.Normal;
        }
        PlayerPrefs.SetInt("people", 1);
    }

    void OnStateChangeTwenty(bool check)
    {
        if (check)
        {
            IcSystemConfig.surround = eSurroundCount.High;        }
        PlayerPrefs.SetInt("people", 1);
    }

    void OnStateChangePushNotify(bool check)
    {
        // The push setting is stored per device by the platform script, keyed by UniqueId.
        PlatformScript.Instance.setPushNotification(PlatformScript.Instance.UniqueId, check);
    }

    void OnStateChangeVipVisible(bool check)
    {
        PlayerPrefs.SetInt("VipVisible", check ? 1 : 0);
    }

    // 手动输入key，领取礼包
    //=======================================================================================
    private void InitButtons()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                // The index passed to Get comes back in TriggerButtons as the Button_Type, so
                // array order must match the enum.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButtons;
            }
        }
    }

    //--------------------------------------
    // Desc: 销毁事件
    //--------------------------------------
    private void OnDestroy()
    {
        // 反注册事件
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                // Unsubscribes with the same index so the shared listeners stop calling this
                // destroyed panel.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= TriggerButtons;
            }
        }

        IcCommonUIManager.Instance.SystemConfigUIManage = null;
    }

    //--------------------------------------
    // Desc: 触发按钮点击事件
    //--------------------------------------
    private void TriggerButtons(GameObject go, int index)
    {
        Button_Type buttonType = (Button_Type)index;
        switch (buttonType)
        {
            case Button_Type.BT_Exchange:
                {
                    if (m_giftInput != null)
                    {
                        string strGiftKey = m_giftInput.text;
                        SendGiftKey(strGiftKey);
                    }
                    break;
                }
            case Button_Type.BT_GiftClose:
                {
                    if (m_giftExchange != null)
                    {
                        m_giftExchange.SetActive(false);
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Opens the gift-code panel with an empty input each time.
    /// </summary>
    void OnClickExChange(GameObject go)
    {
        if (m_giftExchange != null)
        {
            m_giftExchange.SetActive(true);
        }
        if (m_giftInput != null)
        {
            m_giftInput.text = string.Empty;
        }
    }

    //--------------------------------------
    // Desc: 发送礼品key
    //--------------------------------------
    private void SendGiftKey(string strGiftKey)
    {
        // An empty code is rejected locally and no request is sent.
        if (string.IsNullOrEmpty(strGiftKey))
        {
            // 兑换码不能为空
            IcMessageQueue.PushMessage(Language.Get("Text_DuiHuanMaCantNull"));
            return;
        }

        // 拼接url连接
        // 取得当前账号信息   
        CConfig pCfg = CGameWorld.GetGameConfig().GetCurConfig();
        // Without a current server config the method returns without any message.
        if (pCfg == null)
            return;

        string username = CGameWorld.GetApp().UserName;
        int iServiceID = CGameWorld.GetApp().ServerId;
        string businessid = pCfg.m_strUrlArea;
        string siteKey = pCfg.m_strSiteKey;
        // Ticks are 100-nanosecond units, so multiplying by 0.0001 gives milliseconds. For
        // example, 10,000 ticks gives 1.
        long time = (long)(DateTime.Now.Ticks * 0.0001);

        // The site key goes only into this string, which is uppercased and MD5-hashed into the
        // sign. The sent query below carries the hash instead of the key.
        string urlRequest = "businessid={0}&username={1}&areaid={2}&newcardid={3}&time={4}&key={5}";
        urlRequest = string.Format(urlRequest, businessid, username, iServiceID, strGiftKey, time, siteKey);
        urlRequest = CUtil.Md5(urlRequest.ToUpper());

        string sign = "businessId={0}&username={1}&areaid={2}&newcardid={3}&time={4}&sign={5}";
        sign = string.Format(sign, businessid, username, iServiceID, strGiftKey, time, urlRequest);

        // m_strUrlHead is a format string whose {0} receives the fixed path plus the signed query.
        string url = string.Format(pCfg.m_strUrlHead, URL_LPREQUEST + sign);
        StartCoroutine(WWWGiftKey(url));
    }

    private IEnumerator WWWGiftKey(string strUrl)
    {
        // The web wait indicator is closed on both result paths below.
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeWeb);

        WWW www = new WWW(strUrl);
        yield return www;

        if (www.error != null)
        {
            CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeWeb);
            // A network error is only logged; the player gets no message.
            IcLog.LogWarning("WWWGiftKey error is :" + www.error);
        }
        else
        {
            CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeWeb);
            onComplete(www.text);
        }
    }

    void onComplete(string result)
    {
        // 结果
        string text = string.Format("EXCHANGE_MSG_{0}", result);
        // The reply text picks the message key, so "1" shows EXCHANGE_MSG_1. The reply is expected
        // to be an integer for the parse below.
        IcMessageQueue.PushMessage(Language.Get(text));
        // A reply of 1 means success: the panel closes and a mail-delivery notice is added.
        if (int.Parse(result) == 1)
        {
            if (m_giftExchange != null)
            {
                m_giftExchange.SetActive(false);
            }
            IcMessageQueue.PushMessage(Language.Get("Text_DuiHuanSuccessAndSendToMail"));
        }
    }
}
