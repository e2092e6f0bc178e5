/*
 * Drives the login screen: it loads a server list, restores the saved account, switches between
 * sub-panels (existing account, login/register tabs, activation, server picker) and hands the
 * chosen credentials to the app to connect. Start either parses a bundled server list or downloads
 * one in a coroutine. Either path builds m_manager and then runs InitGame, which reads saved
 * PlayerPrefs, fills defaults and binds every button. The UserName, UserServer and UserServerId
 * setters keep the labels in sync and resolve names and IPs through m_manager, so they only update
 * the UI once m_manager exists. All login paths end in LoginGame, which copies the values onto
 * CGameWorld.GetApp() and opens the login-server connection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

 

/// <summary>
/// login panel manager.
/// </summary>
public class IcLoginPanelManager : MonoBehaviour
{
    /// <summary>
    /// NGUI widget references below are wired in the inspector; the property setters later in the
    /// class null-check them, so a missing reference only skips that piece of UI.
    /// </summary>
    [SerializeField]
    private UILabel m_gameTip;
    [SerializeField]
	private UIButton m_qqLogin;
	[SerializeField]
	private UIButton m_wxLogin;
	[SerializeField]
	private GameObject m_selectaccounts;
	[SerializeField]
	private GameObject m_Parent;
	[SerializeField]
	private GameObject m_Iosprefab;
   
    /// <summary>
    /// Write-only wrapper that ignores the value when no tip label is assigned.
    /// </summary>
    private string GameTip
    {
        set
        {
            if (m_gameTip != null)
            {
                m_gameTip.text = value;
            }
        }
    }

    /// <summary>
    /// Runs before Start, so the panel is registered with IcCommonUIManager before any server-list
    /// loading begins.
    /// </summary>
    private void Awake()
    {
        GameTip = Language.Get("Game_Tip");
        // OnDestroy clears this back to null, so the reference is only valid while this panel
        // exists.
        IcCommonUIManager.Instance.LoginPanelManage = this;
    }

    private void OnDestroy()
    {
        IcCommonUIManager.Instance.LoginPanelManage = null;
    }

    /// <summary>
    /// Called only after GetServerList has succeeded, so m_manager is non-null for the whole
    /// sequence. GetUserInfo must come first: its property setters resolve server names and IPs
    /// through m_manager, and SetLoginUI then fills in whatever is still empty.
    /// </summary>
    private void InitGame()
    {
        // Restores the saved name, password, server id and port.
        GetUserInfo();
        // Fills the name and server with defaults when nothing was saved.
        SetLoginUI();
        InitAccountButton();
        InitCommonButton();
        InitLoginAccountEvent();
        InitRegisterButton();
        InitSelServerButton();
		BindActivationButton();
    }

    

    /// <summary>
    /// Order here matters: the device hash is needed before any UserName setter runs, and the
    /// server list must be loaded (or requested) before InitGame can bind the UI.
    /// </summary>
    private void Start()
    {
        // The field initializer already fetches the SDK manager; this re-fetches it only if that
        // returned null.
        if (null == m_pSDKMng)
        {
            m_pSDKMng = CGameWorld.GetSDKManager();
        }

        SetBaseInfo();
        // A bundled server list is used when no asset bundle is loaded or the app asks for the
        // list to be shown; otherwise the list is downloaded and InitGame runs later from the
        // coroutine.
        if (!CGameWorld.GetResourceManager().IsLoadAssetBundle() 
            || CGameWorld.GetApp().m_showServerList)
        {
            InitServerData();
        }
        else
        {
            // The coroutine calls InitGame itself on success, so Start continues without waiting
            // for the download.
            StartCoroutine(GetServerData());
        }

		SetGameConfig();

        SetTextLocation();
		
		// WaitCloseNow dismisses the startup wait immediately after the UI is configured.
		CGameWorld.GetApp().GatherUserDataLoginUi();

        // wait for logo and login webserver
        CGameWorld.GetApp().WaitCloseNow();

    }

	//ios to check sandbox version
	IEnumerator getIosSandbox() {
        // The query string adds DateTime.Now.ToBinary() and a random 0–99 value so each request
        // gets a different URL and is not served from a cache.
        WWW request = new WWW("http://platform.example/games/app/ios_sandbox.txt" + "?" + DateTime.Now.ToBinary ().ToString () + "-" + UnityEngine.Random.Range (0, 100).ToString ());
		// Polls once per fixed update until the download completes; no error or timeout is
		// checked.
		while(!request.isDone){
			yield return new WaitForFixedUpdate();
		}
		string result = request.text;
		// Only the exact body "1" enables both debug and sandbox mode on AppsFlyer; any other
		// text, including an empty one from a failed request, turns both off.
		if (result == "1") {
			AppsFlyer.setIsDebug(true);
			AppsFlyer.setIsSandbox(true);
		} else {
			AppsFlyer.setIsDebug(false);
			AppsFlyer.setIsSandbox(false);
		}
		yield return new WaitForFixedUpdate();
	}

	/// <summary>
	/// Public entry that prepares the platform, Facebook and AppsFlyer SDKs, hides the account part
	/// and then starts the account coroutine.
	/// </summary>
	public void LoadingSDKUI()
	{
		PlatformScript.Instance.DoInstance();
		FacebookSNS.Instance().Init("YOUR_FACEBOOK_APP_ID",
		                            "YOUR_FACEBOOK_APP_SECRET",
		                            false,
		                            false,
		                            false,
		                            false,
		                            false,
		                            false,
		                            false,
		                            false,
		                            false,
		                            "",
		                            "");
		// PlatformScript.onlyOnce guards the tracking setup, so it runs at most once for that
		// PlatformScript instance even if this method is called again.
		if (PlatformScript.Instance.onlyOnce == 0) {
			AppsFlyer.setAppsFlyerKey ("YOUR_APPSFLYER_DEV_KEY");
			StartCoroutine( getIosSandbox ());
			AppsFlyer.setAppID ("YOUR_APP_ID");
			AppsFlyer.trackAppLaunch ();
			// Set after trackAppLaunch so a later call skips the whole block.
			PlatformScript.Instance.onlyOnce = 1;
		}
		PlatformScript.Instance.Init("YOUR_PLATFORM_APP_KEY");
		// The account part is hidden here; CloseChangeAccount shows it again only for the default
		// SDK type.
		IsShowAccountPart (false);//暂时隐藏
		StartCoroutine (CloseChangeAccount ());
	}

    //tencentlogin
    private void TencentLogin(GameObject go)
    {
        // The QQ and WeChat buttons share this handler; only the GameObject named exactly
        // "QQlogin" gets type 1, every other sender gets type 2.
        if (go.name == "QQlogin")
        {
            CGameWorld.GetSDKManager().DoLoinTencentType(1);
        }
        else
        {
            CGameWorld.GetSDKManager().DoLoinTencentType(2);
        }
    }

	/// <summary>
	/// With the default SDK type the account panel is shown for a local login; any other SDK type
	/// starts the SDK login flow instead and then yields one frame.
	/// </summary>
	IEnumerator CloseChangeAccount()
	{
		if(m_pSDKMng.m_eSDKType == ESDKType.ESDK_def)
		{
	        IsShowAccountPart(true);
			Debug.Log("PC logon");
		}
        else{
			DologinSDK();
			yield return new WaitForEndOfFrame();
		}
	}

    private void DologinSDK()
    {
        m_pSDKMng.DologinSDK();
    }

    /// <summary>
    /// Returns silently for a null parent, so no prefab is created.
    /// </summary>
    private void LoadIOSloginPerfab( GameObject go )
    {
        if (go == null)
        {
            return;
        }

        // An empty root GameObject is made a child of go and takes its layer, so the prefab
        // renders on the same UI camera layer.
        GameObject objroot = new GameObject();
        objroot.transform.parent = go.transform;
        objroot.layer = go.layer;
        objroot.name = "IosLoginPrefab";
        // Local z of -500 puts the root in front of siblings at z 0 in the parent's space.
        objroot.transform.localPosition = new Vector3(0, 0, -500f);
        objroot.transform.localRotation = Quaternion.identity;
        objroot.transform.localScale = Vector3.one;

        if (m_Iosprefab != null)
        {
            // The instantiated prefab's IosLoginScript component is stored in the static
            // IosLoginScript.instance; it is null if the prefab lacks that component.
            GameObject objChild = CUtil.AddChild(objroot, m_Iosprefab);
            IosLoginScript.instance = objChild.GetComponent<IosLoginScript>();
        }
    }

    /// <summary>
    /// Public toggle for the existing-account panel; unlike HasAccountPartEnable it calls SetActive
    /// even when the state already matches.
    /// </summary>
    public void IsShowAccountPart( bool isshow )
    {
        if ( m_hasAccountPart != null )
        {
            m_hasAccountPart.SetActive(isshow);
        }
    }

    /// <summary>
    /// Shows or hides the account-selection object when it is assigned.
    /// </summary>
    public void IsShowAccount(bool isshow)
    {
        if(m_selectaccounts != null)
        {
            m_selectaccounts.SetActive(isshow);
        }
    }

    #region 系统信息
    /// <summary>
    /// Stores the MD5 of the device identifier; GetSystemInfo compares user names against this hash
    /// to spot a device-generated (guest) account.
    /// </summary>
    private void SetBaseInfo()
    {
        m_systemInfo = SystemInfo.deviceUniqueIdentifier;

        // SetLoginUI and the guest-login button build user names the same way, which is why the
        // comparison can match.
        m_systemInfo = CUtil.Md5(m_systemInfo);
    }

    /// <summary>
    /// Returns true only when m_systemInfo is set and str equals it exactly, for example when
    /// UserName was produced by CUtil.Md5(SystemInfo.deviceUniqueIdentifier).
    /// </summary>
    private bool GetSystemInfo(string str)
    {
        if (string.IsNullOrEmpty(m_systemInfo))
        {
            return false;
        }

        if (string.Equals(str, m_systemInfo))
        {
            return true;
        }

        return false;
    }
    #endregion

    #region 存储玩家信息
    /// <summary>
    /// gets or sets the user name.
    /// </summary>
    /// <value>The user name.</value>
    private string UserName
    {
        get
        {
            return m_userName;
        }
        // The stored name is always the real value; only the displayed label is swapped out.
        set
        {
            m_userName = value;
            if (m_hasAccountUserName != null)
            {
                // A guest name (the device hash) is shown as the localized "TextTmpPlayer" text
                // instead of the hash.
                m_hasAccountUserName.text = GetSystemInfo(value) ? Language.Get("TextTmpPlayer") : value;
            }
        }
    }

    private string UserPassword
    {
        get;
        set;
    }

    /// <summary>
    /// Holds the server IP string; an empty value is treated as "no server chosen" by SetLoginUI
    /// and all login paths.
    /// </summary>
    private string UserServer
    {        
        get
        {
            return m_userServer;
        }
        set 
        {
            m_userServer = value;
            // When the label or m_manager is missing, only the backing field changes; the label
            // and flag are not updated.
            if (m_hasAccountUserServerLab != null && m_manager != null)
            {
                int serverType = 0;
                // The out value picks the flag sprite; for example a serverType of 2 gives sprite
                // "icon_2".
                m_hasAccountUserServerLab.text = m_manager.GetServerNameByserverIp(value, out serverType);
                if (m_flag != null)
                {
                    // A type of 0 hides the flag, and any other value shows "icon_<type>".
                    m_flag.spriteName = string.Format("icon_{0}", serverType);

                    if (serverType == 0)
                    {
                        m_flag.enabled = false;
                    }
                    else
                    {
                        m_flag.enabled = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Setting the id also sets UserServer through the manager's IP lookup, so the id and IP stay
    /// paired.
    /// </summary>
    private int UserServerId
    {
        get
        {
            return m_serverId;
        }
        set
        {
            m_serverId = value;
            // Without a label or manager only m_serverId is stored, and UserServer is left as it
            // was; that is why GetUserInfo runs only after m_manager is built.
            if (m_hasAccountUserServerLab != null && m_manager != null)
            {
                // set ip
                UserServer = m_manager.GetServerIpByserverId(value);

                // Name and flag are set again from the id lookup, overwriting what the UserServer
                // setter just wrote from the IP lookup.
                int serverState;
                m_hasAccountUserServerLab.text = m_manager.GetServerNameByserverId(value, out serverState);
                if (m_flag != null)
                {
                    m_flag.spriteName = string.Format("icon_{0}", serverState);

                    if (serverState == 0)
                    {
                        m_flag.enabled = false;
                    }
                    else
                    {
                        m_flag.enabled = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// A port of 0 is treated as unset: both branches of TriggerAccountStartButton refuse to log in
    /// while it is 0.
    /// </summary>
    private int UserServerPort
    {
        get;
        set;
    }
	
	
    /// <summary>
    /// get player pref.
    /// </summary>
    private void GetUserInfo()
    {
        // The keys are read in a fixed order; if one throws, the later values keep whatever they
        // held before and only an error is logged.
        try
        {
            bool hasKey = PlayerPrefs.HasKey("userName");
            if (hasKey)
            {

                UserName = PlayerPrefs.GetString("userName");
                // m_isHasEnter records whether a name was ever saved; the default-SDK start path
                // uses it to choose login type 1 over 0.
                m_isHasEnter = true;
            }
            else
            {

                UserName = string.Empty;
                m_isHasEnter = false;
            }

            hasKey = PlayerPrefs.HasKey("userPassword");
            if (hasKey)
            {

                UserPassword = PlayerPrefs.GetString("userPassword");
            }
            else
            {

                UserPassword = string.Empty;
            }

            hasKey = PlayerPrefs.HasKey("userServer");
            if (hasKey)
            {

                UserServerId = PlayerPrefs.GetInt("userServer");
            }
            else
            {

                // -1 marks "no saved server"; the setter still runs its lookups with -1.
                UserServerId = -1;
            }

            hasKey = PlayerPrefs.HasKey("userServerPort");
            if (hasKey)
            {

                UserServerPort = PlayerPrefs.GetInt("userServerPort");
            }
            else
            {

                UserServerPort = 0;
            }
        }
        catch (Exception)
        {
            // Failure is logged and otherwise ignored, so InitGame continues with default values.
            IcLog.LogError("Failed to load player preference data.");
        }
    }

	/// <summary>
	/// Public save point: it adopts the text last submitted on the login form, then writes the four
	/// keys that GetUserInfo reads back.
	/// </summary>
	public void SavePlayerPref()
	{
        // m_accountText and m_passwordText are only filled by OnTriggerLoginAccountLoginButton;
        // when they are empty the current UserName and UserPassword are kept.
        if( !string.IsNullOrEmpty( m_accountText ) )
            UserName = m_accountText ;
        if( !string.IsNullOrEmpty( m_passwordText ) )
            UserPassword = m_passwordText ;

        try
        {
            // The key names must match those read in GetUserInfo exactly.
            PlayerPrefs.SetString("userName", UserName);
            PlayerPrefs.SetString("userPassword", UserPassword);
            PlayerPrefs.SetInt("userServer", UserServerId);
            PlayerPrefs.SetInt("userServerPort", UserServerPort);
        }
        catch (Exception)
        {
            IcLog.LogError("Failed to save player preference data.");
        }
	}

	#endregion

    #region 登录界面
	/// <summary>
	/// Sets only the label text; m_userName is left unchanged, so a later login still uses the
	/// previous UserName.
	/// </summary>
	public void SetUserName( string userName)
	{
	
		if (m_hasAccountUserName!=null) {
		
			m_hasAccountUserName.text=userName;
		}
	
	}

	/// <summary>
	/// Calls SetActive only when the state actually changes; the other *Enable setters in this
	/// class follow the same rule.
	/// </summary>
	private bool HasAccountPartEnable
	{
		set
		{
            if (m_hasAccountPart != null && m_hasAccountPart.activeSelf != value)
			{
                m_hasAccountPart.SetActive(value);
			}
		}
	}
    
    /// <summary>
    /// 变换界面
    /// </summary>
    private void SetLoginUI()
    {
        // Both parts and the manager are required; if any is missing no defaults are filled in.
        if (m_hasAccountPart == null || m_noAccoutPart == null)
        {
            return;
        }

        if (m_manager == null)
        {
            return;
        }

        // With no restored server, the last entry of the manager's list is chosen; for example
        // with 25 entries it uses index 24.
        if (string.IsNullOrEmpty(UserServer))
        {
            List<AccountData> account = m_manager.m_account;
            // This reads index Count - 1, so the server list has to contain at least one entry.
            AccountData accountData = account[account.Count - 1];
            UserServerId = accountData.Id;
            UserServerPort = accountData.serverPort;
        }

        // With no saved name the device becomes a guest: login type 0 and a name equal to the MD5
        // of the device id.
        if (string.IsNullOrEmpty(UserName))
        {
            m_loginType = 0;
            // Assigned twice in a row so the setter runs again with the hashed value, which
            // GetSystemInfo then recognises as a guest.
            UserName = SystemInfo.deviceUniqueIdentifier;
            UserName = CUtil.Md5( UserName );
            // Guest accounts always get this fixed password; the same value is used by
            // OnTriggerLoginAccountChangePasswordButton.
            UserPassword = "123456";
        }

        //有账号
        if (m_noAccoutPart.activeSelf == true)
        {
            // The no-account panel is always hidden here, so the account panel layout is used even
            // for a new guest.
            m_noAccoutPart.SetActive(false);
        }
    }
    #endregion

    #region 新手界面
    /// <summary>
    /// inits the no account button.
    /// </summary>
    private void InitNoAccountButton()
    {
        // Binding happens only when the inspector array has exactly MAX_NO_ACCOUNT_INDEX (3)
        // entries; otherwise no handler is attached.
        if (m_noAccountButtons.Length != MAX_NO_ACCOUNT_INDEX)
        {
            return;
        }

        if (m_noAccountButtons[NO_ACCOUNT_SELECT_SERVER_INDEX] != null)
        {
            UIEventListener.Get(m_noAccountButtons[NO_ACCOUNT_SELECT_SERVER_INDEX]).onClick = TriggerNoAccountSelectServerButton;
        }

        if (m_noAccountButtons[NO_ACCOUNT_INTO_INDEX] != null)
        {
			UIEventListener.Get (m_noAccountButtons [NO_ACCOUNT_INTO_INDEX]).onClick = TriggerNoAccountIntoButton;

        }

        if (m_noAccountButtons[NO_ACCOUNT_REGISTER_INDEX] != null)
        {
            UIEventListener.Get(m_noAccountButtons[NO_ACCOUNT_REGISTER_INDEX]).onClick = TriggerNoAccountRegisterButton;
        }
    }

    private void TriggerNoAccountSelectServerButton(GameObject go)
    {
    }

    private void TriggerNoAccountIntoButton(GameObject go)
    {   
    }

    private void TriggerNoAccountRegisterButton(GameObject go)
    {
    }
    #endregion

    #region 老玩家界面
    /// <summary>
    /// inits the account button.
    /// </summary>
    private void InitAccountButton()
    {
        // The array must hold exactly MAX_ACCOUNT_INDEX (3) entries for any of the select-server,
        // change and start handlers to be attached.
        if (m_accountButtons.Length != MAX_ACCOUNT_INDEX)
        {
            return;
        }

        if (m_accountButtons[ACCOUNT_SELECT_SERVER_INDEX] != null)
        {
            UIEventListener.Get(m_accountButtons[ACCOUNT_SELECT_SERVER_INDEX]).onClick = TriggerAccountSelectServerButton;
        }

        if (m_accountButtons[ACCOUNT_CHANGE_INDEX] != null)
        {
            UIEventListener.Get(m_accountButtons[ACCOUNT_CHANGE_INDEX]).onClick = TriggerAccountChangeButton;
        }

        if (m_accountButtons[ACCOUNT_START_INDEX] != null)
        {
            UIEventListener.Get(m_accountButtons[ACCOUNT_START_INDEX]).onClick = TriggerAccountStartButton;
        }
    }

    /// <summary>
    /// Opens the server picker and rebuilds its areas from the full manager list; without a manager
    /// it only shows the connection-lost message.
    /// </summary>
    private void TriggerAccountSelectServerButton(GameObject go)
    {
        if (m_manager != null)
        {
            SelServerPartEnable = true;

            // Resolves to the private List<AccountData> overload, which builds the area tabs
            // rather than the item rows.
            UpdateServerList(m_manager.m_account);
        }
        else
        {
            IcMessageQueue.PushMessage(Language.Get("TextTcpLoss"));
        }
    }

    /// <summary>
    /// Shows or hides the login form, touching it only when the state differs.
    /// </summary>
    private bool LoginAccountPartEnable
    {
        set
        {
            if (m_loginAccountPart != null && m_loginAccountPart.activeSelf != value)
            {
                m_loginAccountPart.SetActive(value);
            }
        }
    }

    /// <summary>
    /// triggers the account change button.
    /// </summary>
    /// <param name="go">Go.</param>
    private void TriggerAccountChangeButton(GameObject go)
    {
        // Moves from the account summary to the login/register tab panel.
        HasAccountPartEnable = false;
        LoginRegisterCommonPartEnable = true;
        // Passing null forces the login tab to be the active tab, through the same path a tab
        // click takes.
        OnTriggerCommonLoginEvent(null);

        if (m_loginAccount != null)
        {
            // Pre-fills the input labels; a guest hash is shown as the localized visitor text, and
            // OnTriggerLoginAccountLoginButton falls back to these label texts when nothing is
            // typed.
            m_loginAccount.label.text = GetSystemInfo(UserName) ? Language.Get("LOGIN_VISITOR") : UserName;
        }

        if (m_loginPassword != null)
        {
            m_loginPassword.label.text = UserPassword;
        }
    }
    #endregion

    #region 激活界面

    /// <summary>
    /// Shows or hides the activation panel, touching it only when the state differs.
    /// </summary>
    private bool ActivationEnable
    {
        set
        {
            if (m_activation != null && m_activation.activeSelf != value)
            {
                m_activation.SetActive(value);
            }
        }
    }

	/// <summary>
	/// Binds the activation button.
	/// </summary>
	private void BindActivationButton()
	{
		// Each button is bound only when assigned in the inspector.
		if (m_cancelActivation != null)
		{
            UIEventListener.Get(m_cancelActivation).onClick = CancelActivation;
		}
		if (m_activationBtn != null)
		{
            UIEventListener.Get(m_activationBtn).onClick = ActivationMethon;
		}
	}

	/// <summary>
	/// Reads the typed code, sends it through OpenActivation and reports the server's reply.
	/// </summary>
	private void ActivationMethon(GameObject go)
	{
        if (m_activationLbl == null)
        {
            return;
        }
		// Assumes m_activationLbl carries a UILabel component.
		string str = m_activationLbl.GetComponent<UILabel>().text;

		// Empty text, or text equal to the prompt shown in the message below, counts as no code
		// entered.
		if (string.IsNullOrEmpty(str) || str=="请输入您的激活码")
		{
            IcMessageQueue.PushMessage("请输入您的激活码");
            return;
		}

		// Type 0 is the only operation used here.
		string returnStr = OpenActivation(0, str);

		// Only "0", "1", "-22" and "-23" produce a message; any other reply, including the "-1"
		// OpenActivation returns without a config, does nothing visible.
		switch(returnStr)
		{
		case "0":
			IcMessageQueue.PushMessage("激活失败");
                break;
		case "1":
			IcMessageQueue.PushMessage("激活成功");
                  // On success the activation panel closes and the account panel returns, the same
                  // as pressing cancel.
                  CancelActivation(m_cancelActivation);
                break;
		case "-22":
			IcMessageQueue.PushMessage("激活码错误");
                break;
		case "-23":
			IcMessageQueue.PushMessage("激活码已被使用");
                break;
            
		}
        
	}

	/// <summary>
	/// Reverses the activation panel: the account part is shown and activation hidden; the go
	/// argument is not read.
	/// </summary>
	private void CancelActivation(GameObject go)
	{
        HasAccountPartEnable = true;
        ActivationEnable = false;
	}

	/// <summary>
	/// Sends an activation request for the current UserName and returns the raw response body as a
	/// string code.
	/// </summary>
	private string OpenActivation(int type, string activationCode)
	{
		// Returned unchanged only when there is no current config.
		string errorStr = "-1";
        // Opens a login wait that is closed again after the HTTP request.
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeLogin, null);

        string username = string.Empty;
        username = UserName;

		// An empty name only shows a prompt; the request is still sent with an empty username.
		if (string.IsNullOrEmpty (username)) 
		{
            IcMessageQueue.PushMessage(Language.Get("Text_FirstLogin"));
		}

        CConfig config = CGameWorld.GetGameConfig().GetCurConfig();
        if (config == null)
        {
            return errorStr;
        }

        // The config's area string is sent as the fgame parameter.
        string regionUrl = config.m_strUrlArea;
        //jhcode 激活码
        //dotype  操作类型。0-激活

        string requestStr = string.Format("?fgame={0}&username={1}&jhcode={2}&dotype={3}",
        regionUrl, username, activationCode, type);
        // m_strUrlHead is used as a format string whose {0} takes the page path; for example user
        // "abc" and code "XYZ" give that head with "mobile/userjh.aspx" plus
        // "?fgame=<area>&username=abc&jhcode=XYZ&dotype=0".
        string url = string.Format(config.m_strUrlHead, "mobile/userjh.aspx") + requestStr;

        // The result of HttpUtils.RequestGet is returned as-is to ActivationMethon's switch.
        string str = HttpUtils.RequestGet(url, null, null);

        // Closes the wait opened above before returning.
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLogin);

        return str;
    }


    /// <summary>
    /// The "start game" button, also re-run by LoginAgain. Which rules apply depends on whether the
    /// SDK manager is the default (PC) type or a platform SDK.
    /// </summary>
    private void TriggerAccountStartButton(GameObject go)
    {

		// Platform SDK branch: the identity comes from PlatformScript and the password is the SDK
		// token.
		if(m_pSDKMng.m_eSDKType != ESDKType.ESDK_def)
		{
			string userName = string.Empty;
			// When the platform has a unique id, the user name becomes that id plus a fixed suffix
			// and the current token is cached for LoginGame.
			if(PlatformScript.Instance.UniqueId != string.Empty)
			{
				// The UserName setter also updates the displayed name.
				userName = PlatformScript.Instance.UniqueId+"@garsavo";
				token = PlatformScript.Instance.Token;
				UserName = userName;
			}

			// A login needs a server IP, a name and a non-zero port; if only the port is 0 none of
			// the branches below runs.
			if (!string.IsNullOrEmpty(UserServer)
			    &&!string.IsNullOrEmpty(UserName) && 
			    UserServerPort != 0)
			{
				AccountData data = new AccountData();
				data.username = UserName;
				// The token is passed as the password; LoginGame replaces it with the token again
				// for non-default SDKs.
				data.password = token;
				data.serverIp = UserServer;
				data.Id = UserServerId;
				data.serverPort = UserServerPort;
				data.servername = m_hasAccountUserServerLab.text;
                // Login type 33 marks this SDK login for the app.
                m_loginType = 33;
                LoginGame(data);
			}
			else if(string.IsNullOrEmpty(UserName)){
				m_pSDKMng.DologinSDK();	
			}
			else if( string.IsNullOrEmpty( UserServer ) )
            {
                IcMessageQueue.PushMessage(Language.Get("TextSelectServer"));
			}
		}
		else
		{
	        // Default (PC) branch: a stored password is also required.
	        if (!string.IsNullOrEmpty(UserServer)
	            && !string.IsNullOrEmpty(UserName)
	            && !string.IsNullOrEmpty(UserPassword)
	            && UserServerPort != 0)
	        {
	            AccountData data = new AccountData();
	            data.username = UserName;
	            data.password = UserPassword;
	            data.serverIp = UserServer;
	            data.Id = UserServerId;
	            data.serverPort = UserServerPort;
	            // 1 when a name was restored from PlayerPrefs, otherwise 0.
	            if (m_isHasEnter)
	            {
	                m_loginType = 1;
	            }
	            else
	            {
	                m_loginType = 0;
	            }
                LoginGame(data);
	        }
	        else if (string.IsNullOrEmpty(UserServer))
	        {
                // A missing server is reported first, before any missing-account prompt.
                IcMessageQueue.PushMessage(Language.Get("TextSelectServer"));
	        }
	        else if (!string.IsNullOrEmpty(UserName) || !string.IsNullOrEmpty(UserPassword))
	        {
                // Prompts only when some credential is present; with both name and password empty
                // nothing is shown.
                IcMessageQueue.PushMessage(Language.Get("TextInputAccount"));
	        }
	    }
	}
	#endregion

    #region 进入游戏
    /// <summary>
    /// Unpacks only name, password, IP, port and id; the server name shown to the app is read from
    /// the label instead.
    /// </summary>
    private void LoginGame(AccountData data)
    {
        LoginGame(data.username, data.password, data.serverIp, data.serverPort, data.Id);
    }

    /// <summary>
    /// Shared end point of every login path: it marks the new-guide state, prepares the password,
    /// copies everything onto the app and opens the login-server connection.
    /// </summary>
    private void LoginGame(string name, string password, string ip, int port, int id)
    {
        // Every login starts with the new-guide flag set and the guide KeyId reset to 0.
        IcNewGuideManagerUI.Instance.IsInNewGuild = true;
        CGameWorld.GetGuideManager().KeyId = 0;
		CGameWorld.SetGameOnline ();
        string tempUserName = name; 
        // The password is MD5-hashed twice and then upper-cased; for example "123456" becomes
        // Md5(Md5("123456")) in capitals.
        password = CUtil .Md5( password );
        password = CUtil.Md5( password );
        password = password.ToUpper();
        // For any non-default SDK the hashed value is discarded and the cached SDK token is used
        // instead.
        if(m_pSDKMng.m_eSDKType != ESDKType.ESDK_def)
         {
          password = token; 
         }
        // These app fields must be set before ConnectLoginServer, which reads ServerIp from the
        // app.
        CGameWorld.GetApp().UserName = tempUserName;
        CGameWorld.GetApp().UserPwd = password;
        CGameWorld.GetApp().ServerIp = ip;
        CGameWorld.GetApp().ServerId = id;
        CGameWorld.GetApp().serverName = m_hasAccountUserServerLab.text;
        CGameWorld.GetApp().LoginType = m_loginType;
        // The wait is opened only when the connection call returns true; WaitMessageBox is its end
        // callback and shows the "server not started" message.
        if (CGameWorld.GetApp().ConnectLoginServer(CGameWorld.GetApp().ServerIp, port))
        {
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeLogin, new IcWaitConnect.EndWait(WaitMessageBox));
        }
    }

    /// <summary>
    /// End-of-wait callback for a login attempt that did not finish.
    /// </summary>
    private void WaitMessageBox()
    {
        IcMessageBox.ShowMessage(Language.Get("error_login_server_notstart"));
    }

	/// <summary>
	/// Callback-shaped wrapper that repeats the start-button logic with no sender.
	/// </summary>
	private void LoginAgain(object[] arg)
	{
		TriggerAccountStartButton (null);
	}
	
	/// <summary>
	/// Only posts a fixed message.
	/// </summary>
	private void TriggerIntoGameEvent ()
	{
        IcMessageQueue.PushMessage("不能耍呦。。");
    }
    #endregion

    #region 通用登陆界面
    /// <summary>
    /// Shows or hides the login/register tab container, touching it only when the state differs.
    /// </summary>
    private bool LoginRegisterCommonPartEnable
    {
        set
        {
            if (m_loginRegisterCommonPart != null && m_loginRegisterCommonPart.activeSelf != value)
            {
                m_loginRegisterCommonPart.SetActive(value);
                
            }
        }
    }

    /// <summary>
    /// Tab that the last click asked for; TriggerCommonEvent compares it with m_compareIndex.
    /// </summary>
    private int m_commonIndex = 0;

    /// <summary>
    /// inits the common button.
    /// </summary>
    private void InitCommonButton()
    {
        // No length check here, so m_CommonButtons must have at least MAX_COMMON_INDEX (3)
        // entries.
        if (m_CommonButtons[COMMON_LOGIN_INDEX] != null)
        {
            UIEventListener.Get(m_CommonButtons[COMMON_LOGIN_INDEX]).onClick = OnTriggerCommonLoginEvent;

        }

        if (m_CommonButtons[COMMON_REGISTER_INDEX] != null)
        {
            UIEventListener.Get(m_CommonButtons[COMMON_REGISTER_INDEX]).onClick = OnTriggerCommonRegisterEvent;

        }

        if (m_CommonButtons[COMMON_CLOSE_INDEX] != null)
        {
            UIEventListener.Get(m_CommonButtons[COMMON_CLOSE_INDEX]).onClick = OnTriggerCommonCloseEvent;

        }
    }

    /// <summary>
    /// Sender is ignored, so this can be called with null to select the login tab from code.
    /// </summary>
    private void OnTriggerCommonLoginEvent(GameObject go)
    {
        m_commonIndex = COMMON_LOGIN_INDEX;
        TriggerCommonEvent();
    }

    /// <summary>
    /// Selects the register tab.
    /// </summary>
    private void OnTriggerCommonRegisterEvent(GameObject go)
    {
        m_commonIndex = COMMON_REGISTER_INDEX;
        TriggerCommonEvent();
    }

    /// <summary>
    /// Restyles the two tabs and switches the matching panel; only indexes 0 (login) and 1
    /// (register) are accepted.
    /// </summary>
    private void TriggerCommonEvent()
    {
        // Rejects any index outside login and register, so the close index never reaches the
        // styling loop.
        if (m_commonIndex < COMMON_LOGIN_INDEX || m_commonIndex > COMMON_REGISTER_INDEX)
        {
            return;
        }

        if (m_commonSprites[m_commonIndex] == null || m_commonLabs[m_commonIndex] == null)
        {
            return;
        }

        // Clicking the already-active tab does nothing; OnTriggerCommonCloseEvent resets
        // m_compareIndex to -1 so the next open restyles.
        if (m_compareIndex == m_commonIndex)
        {
            return;
        }

        m_compareIndex = m_commonIndex;

        // MAX_COMMON_INDEX - 1 is 2, matching the two-element sprite and label arrays; the close
        // button has no tab art.
        for (int i = 0; i < MAX_COMMON_INDEX - 1; ++i)
        {
            if (m_commonIndex == i)
            {
                // The active tab gets sprite "bg_006", sits at y 0 and has a 24-unit label;
                // inactive tabs use "bg_004", sit 16 up with a 20-unit label 12 up.
                m_commonSprites[i].spriteName = "bg_006";
                m_commonSprites[i].cachedTransform.localPosition = new Vector3(0, 0, -10f);
                m_commonLabs[i].cachedTransform.localScale = new Vector3(24, 24, 1);
                m_commonLabs[i].cachedTransform.localPosition = new Vector3(0, 0, -15f);
            }
            else
            {
                m_commonSprites[i].spriteName = "bg_004";
                m_commonSprites[i].cachedTransform.localPosition = new Vector3(0, 16f, -10f);
                m_commonLabs[i].cachedTransform.localScale = new Vector3(20, 20, 1);
                m_commonLabs[i].cachedTransform.localPosition = new Vector3(0, 12, -15f);
            }

            m_commonSprites[i].MakePixelPerfect();
        }

        // Only one of the login and register panels is active after this.
        switch (m_commonIndex)
        {
            case COMMON_LOGIN_INDEX:
                {
                    LoginAccountPartEnable = true;
                    RegisterPartEnable = false;
                    break;
                }
            case COMMON_REGISTER_INDEX:
                {
                    LoginAccountPartEnable = false;
                    RegisterPartEnable = true;
                    break;
                }
            default:
                break;
        }
    }

    /// <summary>
    /// Closing hides the tab container and both panels and returns to the account summary.
    /// </summary>
    private void OnTriggerCommonCloseEvent(GameObject go)
    {
        LoginRegisterCommonPartEnable = false;
        LoginAccountPartEnable = false;
        RegisterPartEnable = false;
        HasAccountPartEnable = true;
        // Resetting to -1 lets the next tab selection restyle even if it is the same tab as
        // before.
        m_compareIndex = -1;
    }
    #endregion

    #region 登录界面
    /// <summary>
    /// inits the login account event.
    /// </summary>
    private void InitLoginAccountEvent()
    {
        // Submitting either field stores the text straight into UserName or UserPassword;
        // selecting and typing drive the hint labels.
        if (m_loginAccount != null)
        {
            // Pressing submit in the field assigns UserName, which also updates the account
            // summary label.
            m_loginAccount.onSubmit = OnTriggerLoginAccountEvent;
            // A guest hash is shown as the localized visitor text instead of the hash.
            m_loginAccount.label.text = GetSystemInfo(UserName) ? Language.Get("LOGIN_VISITOR") : UserName;
            UIEventListener.Get(m_loginAccount.gameObject).onSelect = OnTriggerLoginAccountSelect;
            UIEventListener.Get(m_loginAccount.gameObject).onInput = OnTriggerLoginAccountInput;
        }

        if (m_loginPassword != null)
        {
            m_loginPassword.onSubmit = OnTriggerLoginPasswordEvent;
            m_loginPassword.label.text = UserPassword;
            UIEventListener.Get(m_loginPassword.gameObject).onSelect = OnTriggerLoginPasswordSelect;
            UIEventListener.Get(m_loginPassword.gameObject).onInput = OnTriggerLoginPasswordInput;
        }

        // The four form buttons are bound only when the array has exactly MAX_LOGIN_ACCOUNT_INDEX
        // (4) entries; the QQ and WeChat buttons below are skipped too when this check fails.
        if (m_loginAccoutButtons.Length != MAX_LOGIN_ACCOUNT_INDEX)
        {
            return;
        }

        if (m_loginAccoutButtons[LOGIN_ACCOUNT_REGISTER_INDEX] != null)
        {
            UIEventListener.Get(m_loginAccoutButtons[LOGIN_ACCOUNT_REGISTER_INDEX]).onClick = OnTriggerLoginAccountRegisterButton;

        }

        if (m_loginAccoutButtons[LOGIN_ACCOUNT_LOGIN_INDEX] != null)
        {
            UIEventListener.Get(m_loginAccoutButtons[LOGIN_ACCOUNT_LOGIN_INDEX]).onClick = OnTriggerLoginAccountLoginButton;

        }

        if (m_loginAccoutButtons[LOGIN_ACCOUNT_CHANGE_PASSWORD] != null)
        {
            UIEventListener.Get(m_loginAccoutButtons[LOGIN_ACCOUNT_CHANGE_PASSWORD]).onClick = OnTriggerLoginAccountChangePasswordButton;
        }

        if (m_loginAccoutButtons[LOGIN_ACCOUNT_CANCLE_INDEX] != null)
        {
            UIEventListener.Get(m_loginAccoutButtons[LOGIN_ACCOUNT_CANCLE_INDEX]).onClick = OnTriggerLoginAccountCancleButton;
        }

        // Both buttons route to TencentLogin, which tells them apart by GameObject name.
        if (m_qqLogin != null)
        {
            UIEventListener.Get(m_qqLogin.gameObject).onClick = TencentLogin;
        }

        if (m_wxLogin != null)
        {
            UIEventListener.Get(m_wxLogin.gameObject).onClick = TencentLogin;
        }
    }

    /// <summary>
    /// Toggles the account hint label's enabled flag when the label is assigned.
    /// </summary>
    private bool LoginAccountTipEnable
    {
        set
        {
            if (m_loginAccountTip != null)
            {

                m_loginAccountTip.enabled = value;
            }
        }
    }

    /// <summary>
    /// The hint follows focus only while the input is empty: focused shows it, unfocused hides it;
    /// any typed text keeps it hidden.
    /// </summary>
    private void OnTriggerLoginAccountSelect(GameObject go, bool state)
    {
        // Checks the input's text, not the pre-filled label text.
        if (m_loginAccount != null && string.IsNullOrEmpty(m_loginAccount.text))
        {
            LoginAccountTipEnable = state;

        }
        else
        {
            LoginAccountTipEnable = false;
        }
    }

    /// <summary>
    /// Any typing hides the hint.
    /// </summary>
    private void OnTriggerLoginAccountInput(GameObject go, string text)
    {
        LoginAccountTipEnable = false;
    }

    /// <summary>
    /// Toggles the password hint label's enabled flag when the label is assigned.
    /// </summary>
    private bool LoginPasswordTipEnable
    {
        set
        {
            if (m_loginPasswordTip != null)
            {
                m_loginPasswordTip.enabled = value;
            }
        }
    }

    /// <summary>
    /// Same hint rule as the account field; an empty password field is also switched to masked
    /// display.
    /// </summary>
    private void OnTriggerLoginPasswordSelect(GameObject go, bool state)
    {
        if (m_loginPassword != null && string.IsNullOrEmpty(m_loginPassword.text))
        {
            // Masking is turned on only when the field is selected while empty.
            m_loginPassword.label.password = true;
            LoginPasswordTipEnable = state;
        }
        else
        {
            LoginPasswordTipEnable = false;
        }
    }

    private void OnTriggerLoginPasswordInput(GameObject go, string text)
    {
        LoginPasswordTipEnable = false;
    }

    /// <summary>
    /// onSubmit callback for the account input.
    /// </summary>
    private void OnTriggerLoginAccountEvent(string inputString)
    {
        UserName = inputString;
    }

    /// <summary>
    /// onSubmit callback for the password input.
    /// </summary>
    private void OnTriggerLoginPasswordEvent(string inputString)
    {
        UserPassword = inputString;
    }

    /// <summary>
    /// Switches from the login form to the register form without changing the tab styling.
    /// </summary>
    private void OnTriggerLoginAccountRegisterButton(GameObject go)
    {
        LoginAccountPartEnable = false;
        RegisterPartEnable = true;
    }

    /// <summary>
    /// Logs in with the form contents using type 1, falling back to the pre-filled label text when
    /// nothing was typed.
    /// </summary>
    private void OnTriggerLoginAccountLoginButton(GameObject go)
    {
        // Validation uses the label text, which holds either the typed value or the pre-fill from
        // TriggerAccountChangeButton.
        if (m_loginAccount == null || string.IsNullOrEmpty(m_loginAccount.label.text))
        {
            IcMessageQueue.PushMessage(Language.Get("LOGIN_INPUT_ACCOUNT"));

            return;
        }

        if (m_loginPassword == null || string.IsNullOrEmpty(m_loginPassword.label.text))
        {
            IcMessageQueue.PushMessage(Language.Get("LOGIN_INPUT_PASSWORD"));

            return;
        }

        // The typed input text wins; when it is empty the label text is used. SavePlayerPref later
        // adopts both values.
        m_accountText = string.IsNullOrEmpty(m_loginAccount.text) ? m_loginAccount.label.text : m_loginAccount.text ;
        m_passwordText = string.IsNullOrEmpty(m_loginPassword.text) ? m_loginPassword.label.text : m_loginPassword.text ;
        // Without a selected server the click ends silently.
        if ( !string.IsNullOrEmpty(m_accountText) && !string.IsNullOrEmpty(m_passwordText) && !string.IsNullOrEmpty(UserServer))
        {
            m_loginType = 1;
            LoginGame(m_accountText, m_passwordText, UserServer, UserServerPort, UserServerId); 
        }
    }

    /// <summary>
    /// Switches to a device-based guest login: it overwrites UserName and UserPassword with the
    /// device hash and the fixed password, then logs in with type 0.
    /// </summary>
    private void OnTriggerLoginAccountChangePasswordButton(GameObject go)
    {     
		UserName = SystemInfo.deviceUniqueIdentifier;
		UserName = CUtil.Md5( UserName );
		UserPassword = "123456";

        // The name and password are always set just above, so in practice only UserServer can stop
        // this login.
        if (!string.IsNullOrEmpty(UserName)
            && !string.IsNullOrEmpty(UserPassword)
            && !string.IsNullOrEmpty(UserServer))
        {
            m_loginType = 0; 
            LoginGame(UserName, UserPassword, UserServer, UserServerPort, UserServerId);
        }
    }

    /// <summary>
    /// Closes the login form and returns to the account summary.
    /// </summary>
    private void OnTriggerLoginAccountCancleButton(GameObject go)
    {
        LoginAccountPartEnable = false;
        HasAccountPartEnable = true;
    }
    #endregion

    #region 注册界面
    /// <summary>
    /// Shows or hides the register form, touching it only when the state differs.
    /// </summary>
    private bool RegisterPartEnable
    {
        set
        {
            if (m_registerPart != null && m_registerPart.activeSelf != value)
            {
                m_registerPart.SetActive(value);
            }
        }
    }

    /// <summary>
    /// Binds the confirm and cancel buttons of the register form when they are assigned.
    /// </summary>
    private void InitRegisterButton()
    {
        if (m_registerSureButton != null)
        {
            UIEventListener.Get(m_registerSureButton).onClick = OnTriggerRegisterSureButton;
        }

        if (m_registerCancleButton != null)
        {
            UIEventListener.Get(m_registerCancleButton).onClick = OnTriggerRegisterCancleButton;
        }
    }

    /// <summary>
    /// Checks run in this order and the first failure shows its message and returns: account
    /// present, account format, password present, password format, repeat present, repeat equal.
    /// </summary>
    private void OnTriggerRegisterSureButton(GameObject go)
    {
        // A null input is reported the same as an empty one.
        if (m_registerAccount == null || string.IsNullOrEmpty(m_registerAccount.text))
        {
            IcMessageQueue.PushMessage(Language.Get("LOGIN_INPUT_ACCOUNT"));
            return;
        }

        // The format rules live in CUtil.VaildUserName and CUtil.VaildPwd.
        if (!CUtil.VaildUserName(m_registerAccount.text))
        {
            IcMessageQueue.PushMessage(Language.Get("UserNameFormatInValid"));
            return;
        }

        if (m_registerPassword == null || string.IsNullOrEmpty(m_registerPassword.text))
        {
            IcMessageQueue.PushMessage(Language.Get("LOGIN_INPUT_PASSWORD"));
            return;
        }

        if (!CUtil.VaildPwd(m_registerPassword.text))
        {
            IcMessageQueue.PushMessage(Language.Get("PasswordFormatInValid"));
            return;
        }

        if (m_registerPasswordRepeat == null || string.IsNullOrEmpty(m_registerPasswordRepeat.text))
        {
            IcMessageQueue.PushMessage(Language.Get("LOGIN_INPUT_PASSWORD_REPEAT"));
            return;
        }

        // The comparison is exact and ordinal.
        if (!string.Equals(m_registerPassword.text, m_registerPasswordRepeat.text))
        {
            IcMessageQueue.PushMessage(Language.Get("LOGIN_INPUT_PASSWORD_NONCONTANT"));
            return;
        }

        // UserName and UserPassword are overwritten before the Chinese-character check, so they
        // keep the new values even if registration stops there.
        UserName = m_registerAccount.text;
        UserPassword = m_registerPassword.text;
        if (!string.IsNullOrEmpty(UserName) && !string.IsNullOrEmpty(UserPassword) && !string.IsNullOrEmpty(UserServer))
        {
            // Names with Chinese characters are rejected after validation, with their own message.
            if (CUtil.IsHasCHZN(UserName))
            {
                IcMessageQueue.PushMessage(Language.Get("LOGIN_INPUT_ACCOUNT_CH"));
                return;
            }
			// Registration uses login type 2.
			IcNewGuideManagerUI.Instance.IsInNewGuild=true;
            m_loginType = 2;
            LoginGame(UserName, UserPassword, UserServer, UserServerPort, UserServerId);
        }
    }

    /// <summary>
    /// Returns from the register form to the login form.
    /// </summary>
    private void OnTriggerRegisterCancleButton(GameObject go)
    {
        RegisterPartEnable = false;
        LoginAccountPartEnable = true;
    }
    #endregion

    #region 选择服务器
    /// <summary>
    /// Shows or hides the server picker, touching it only when the state differs.
    /// </summary>
    private bool SelServerPartEnable
    {
        set
        {
            if (m_selServerPart != null && m_selServerPart.activeSelf != value)
            {
                m_selServerPart.SetActive(value);
            }
        }
    }

    /// <summary>
    /// Binds the picker's confirm button when it is assigned.
    /// </summary>
    private void InitSelServerButton()
    {
        if (m_selServerButton != null)
        {
            UIEventListener.Get(m_selServerButton).onClick = OnTriggerSelServerButton;
        }
    }

    /// <summary>
    /// Bundled-list path used by Start: it parses the JSON from resources and runs InitGame when a
    /// manager was built.
    /// </summary>
    private void InitServerData()
    {
        // Path passed to GetJsonFile; a missing asset only logs and leaves the panel
        // uninitialised.
        string Filename = "otherdata/config/serverlist";
        TextAsset _textAsset = CGameWorld.GetResources().GetJsonFile(Filename);
        if (null == _textAsset)
        {
            IcLog.Log(string.Format("{0} not found.", Filename));
            return;
        }

        // GetServerList replaces m_manager, or sets it to null on parse failure, before the checks
        // below.
        GetServerList(_textAsset.text);
        if (string.IsNullOrEmpty(_textAsset.text) || m_manager == null)
        {
            IcMessageQueue.PushMessage(Language.Get("LOGIN_SERVER_SET_ERROR"));
        }
        else
        {
            // Closes the general wait and then initialises the UI.
            CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeNone);
            InitGame();
        }
    }

    /// <summary>
    /// Download path used by Start and by the retry dialog: it fetches the server list, then runs
    /// the same checks as InitServerData.
    /// </summary>
    private IEnumerator GetServerData()
    {
        string wwwStr = string.Empty;
        // m_strUrlHead is a format string; "serverlist.txt" fills its {0}. A fixed fallback URL is
        // used when there is no config.
        CConfig config = CGameWorld.GetGameConfig().GetCurConfig();
        if (config != null)
        {
            wwwStr = string.Format(config.m_strUrlHead, "serverlist.txt");
        }
        // Reached when there is no config or the formatted URL is empty.
        if (string.IsNullOrEmpty(wwwStr))
        {
            wwwStr = "http://mgame.example/FMZLM_CS_test/serverlist.txt";
        }

        // try to get server status from website
        string newUrl = CUtil.UrlWithRandomSeed(wwwStr);
        // The final URL is written to the log text.
        IcLog.AddLogText(string.Format("serverlist url={0}" , newUrl));
        // An empty result from UrlWithRandomSeed shows a contact-developer message and stops the
        // coroutine.
        if (string.IsNullOrEmpty(newUrl))
        {
            string msg = string.Format(Language.Get("CONTACK_DEVELOPER"), "no serverlist.txt");
            IcMessageBox.ShowMessage(msg);
            yield break;
        }

        // The download starts before the wait is opened, and the coroutine resumes when it
        // finishes.
        WWW www = new WWW (newUrl);
        // EndWait is registered as the web wait's end callback; it offers a retry.
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeWeb, new IcWaitConnect.EndWait(EndWait));
        yield return www;

        // On a download error the coroutine stops without closing the web wait.
        if (www.error != null)
        {
            yield break;
        }

        // The same parse and checks as the bundled path, closing the web wait instead of the
        // general one.
        GetServerList(www.text);
        if (string.IsNullOrEmpty(www.text) || m_manager == null)
        {
            IcMessageQueue.PushMessage(Language.Get("LOGIN_SERVER_SET_ERROR"));
        }
        else
        {
            CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeWeb);
            InitGame();
        }
    }

    /// <summary>
    /// Offers a retry: the OK button calls CentelAgain, and Cancel has no callback.
    /// </summary>
    private void EndWait()
    {
        IcMessageBox.ShowMessage(Language.Get("TextTcpLoss"), Language.Get("OK"), Language.Get("Cancel"),
        new IcMessageBox.Callback(CentelAgain), null);
    }

    /// <summary>
    /// Restarts the whole download coroutine from the beginning.
    /// </summary>
    void CentelAgain(object[] arg)
    {
        StartCoroutine(GetServerData());
    }

    /// <summary>
    /// Applies the server stored in m_accountData and closes the picker; with no stored server
    /// nothing changes.
    /// </summary>
    private void OnTriggerSelServerButton(GameObject go)
    {
        // m_accountData is set by OnObjEvent.
        if (m_accountData != null)
        {
            // The id setter also resolves the IP and updates the server label and flag through
            // m_manager.
            UserServerId = m_accountData.Id;
            UserServerPort = m_accountData.serverPort;
            SelServerPartEnable = false;
            HasAccountPartEnable = true;
        }
    }

    /// <summary>
    /// Always builds a fresh AccountManager from the text; on failure m_manager becomes null, which
    /// callers treat as "list unavailable".
    /// </summary>
    private void GetServerList(string str)
    {
        // Any previously parsed list is discarded.
        m_manager = new AccountManager();
        bool result = m_manager.InitServerList(str, true);
        // InitServerList returning false leaves no manager at all, rather than a half-filled one.
        if (!result)
        {
            m_manager = null;
        }

        // Registered every time, even on failure, so objects passed to
        // IcCommonUIManager.Instance.OnObj reach OnObjEvent.
        IcCommonUIManager.Instance.OnObj = OnObjEvent;
    }

    /// <summary>
    /// Receives a selected server from IcCommonUIManager and applies it as if the confirm button
    /// were pressed.
    /// </summary>
    private void OnObjEvent(object obj)
    {
        // A non-AccountData object becomes null here, and the confirm handler then does nothing.
        AccountData tmp = obj as AccountData;
        m_accountData = tmp;
        OnTriggerSelServerButton(null);
    }
	
	/// <summary>
	/// Closes the picker and shows the account summary again.
	/// </summary>
	void ReturnToPirvorsPart()
	{
		
		SelServerPartEnable=false;
		HasAccountPartEnable=true;
		
	}

    /// <summary>
    /// Hides only the picker; the account summary stays in whatever state it was.
    /// </summary>
    private void ReturnToAccountPart(GameObject go)
    {
        SelServerPartEnable = false;
    }

    /// <summary>
    /// 获取更新账户列表
    /// </summary>
    /// <param name="manage"></param>
    /// <param name="str"></param>
    /// <returns></returns>
    private AccountManager GetAccountManager(AccountManager manage, string str)
    {
        // A null manager gives null back and nothing is parsed.
        if (manage == null)
        {
            return null;

        }
        // A non-empty string is parsed as a JSON array of AccountData and replaces
        // m_manager.m_account; an empty string keeps the current list.
        if (!string.IsNullOrEmpty(str))
        {
            m_manager.m_account = LitJson.JsonMapper.ToObject<List<AccountData>>(str);
        }
        return manage;
    }

    /// <summary>
    /// Rebuilds the area tabs of the picker, each covering up to 10 servers, then selects the tab
    /// holding the recommended server.
    /// </summary>
    private void UpdateServerList(List<AccountData> data)
    {

        // All three containers are required; otherwise the picker is left as it was.
        if (m_serverAreaParent == null || m_templateServerArea == null || m_serverParent == null)
        {
            return;
        }
        // recommended server
        int serverId = 0;
        // serverId stays 0 unless the manager lookup writes a value through its out parameter.
        if (m_tuijianServer != null && m_manager != null)
        {
            // The data for the current UserServerId fills the recommended slot; a null result
            // leaves that slot unchanged.
            AccountData tuijianData = m_manager.GetDataByServerId(UserServerId, out serverId);
            if (tuijianData != null)
            {
                m_tuijianServer.SetData(tuijianData);
            }
        }

        // Old area tabs and server rows are destroyed, and m_areaList is cleared to match.
        CUtil.DeleteAllChildren(m_serverAreaParent);
        CUtil.DeleteAllChildren(m_serverParent);
        m_areaList.Clear();

        // Blocks are built from the highest index down; for example 25 servers give temp 2 and
        // blocks 2, 1, 0 covering indexes 20–24, 10–19 and 0–9.
        int temp = data.Count / 10;
        // Because the loop runs downward, m_areaList holds the highest block first.
        for (int i = temp; i >= 0; --i)
        {
            // Servers from this block's start to the end of the list; with exactly 20 servers
            // block 2 gets 0 and is skipped.
            int tempData = data.Count - (i * 10);
            if (tempData < 1)
            {
                continue;
            }

            GameObject another = CUtil.AddChild(m_serverAreaParent, m_templateServerArea);
            IcLoginServerArea server = another.GetComponent<IcLoginServerArea>();
            if (server != null )
            {

                // Mathf.Min caps each block at 10 entries, so the last block may be shorter.
                server.UpdateInfo(this, i, data.GetRange(i * 10, Mathf.Min( 10 , tempData)));
                m_areaList.Add(server);
            }
        }

        UIGrid table = m_serverAreaParent.GetComponent<UIGrid>();
        if (table != null)
        {
            table.Reposition();
        }

        // Cleared so the selection below does not try to un-highlight a destroyed area.
        m_pNowArea = null;

        // Counts back from the end of the descending list; for example 3 areas and serverId 14
        // give 3 - 1 = 2, which selects m_areaList[1], the block for indexes 10–19.
        int emptytemp = m_areaList.Count - serverId / 10;
        if (emptytemp > 0 && emptytemp <= m_areaList.Count)
        {
            // The area's OnClick is expected to call the public UpdateServerList overload, which
            // fills the server rows.
            m_areaList[emptytemp - 1].OnClick();
        }
    }

    /// <summary>
    /// Public callback for an area tab: it highlights that area and lists its servers.
    /// </summary>
    public void UpdateServerList(IcLoginServerArea pArea, List<AccountData> data)
    {
        // Null input is ignored, leaving the current selection and rows in place.
        if (null == pArea || null == data)
        {
            return;
        }

        // set serveritem enable or not
        if (null != m_pNowArea)
        {
            // Only one area is highlighted at a time.
            m_pNowArea.ShowClick(false);
        }

        // Remembered so the next call can un-highlight it.
        m_pNowArea = pArea;
        m_pNowArea.ShowClick(true);

        CUtil.DeleteAllChildren(m_serverParent);
        // Rows are added in reverse, so the last server of the block appears first in the grid.
        for (int i = data.Count - 1; i >= 0; --i)
        {
            // m_tuijianServer's GameObject serves as the row template, so it must be assigned
            // before an area is clicked.
            GameObject another = CUtil.AddChild(m_serverParent, m_tuijianServer.gameObject);
            IcLoginServerItemUI server = another.GetComponent<IcLoginServerItemUI>();
            if (server != null)
            {
               
                server.SetData(data[i]);
            }
        }

        UIGrid grid = m_serverParent.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }
    #endregion

    #region 调试信息
    /// <summary>
    /// Writes the debug description when the label is assigned.
    /// </summary>
    private string DebugLab
    {
        set
        {
            if (m_debugLab != null)
            {
                m_debugLab.text = value;
            }
        }
    }

    /// <summary>
    /// Public so other code can overwrite the version text shown here.
    /// </summary>
    public string ConfigLab
    {
        set
        {
            if (m_configLab != null)
            {
                m_configLab.text = value;
            }
        }
    }

    /// <summary>
    /// sets the game config.
    /// </summary>
    private void SetGameConfig()
    {
        // Without a config both labels keep their inspector text.
        CConfig config = CGameWorld.GetGameConfig().GetCurConfig();
        if (config == null)
        {
            return;
        }

        int ver = IcUpdateAssistant.GetLocalVer();
        // For example m_iGameBigCopy 1, m_iGameCopyRight 2 and a local version of 37 display
        // "Version 1.2.37".
        ConfigLab = string.Format( "Version {0}.{1}.{2}" , config.m_iGameBigCopy , config.m_iGameCopyRight , ver );
        DebugLab = string.Format("{0}.{1}", config.m_strDesc, config.m_iGameSmallCopy);
    }
    #endregion

    #region 编辑框文本本地化
    /// <summary>
    /// Setter for the register account caption, used only when the label is assigned.
    /// </summary>
    private string RegisterAccountText
    {
        set
        {
            if (m_registerAccountText != null)
            {
                m_registerAccountText.text = value;
            }
        }
    }

    private string RegisterPasswordText
    {
        set
        {
            if (m_registerPasswordText != null)
            {
                m_registerPasswordText.text = value;
            }
        }
    }

    private string RegisterPasswordAgainText
    {
        set
        {
            if (m_registerPasswordAgainText != null)
            {
                m_registerPasswordAgainText.text = value;
            }
        }
    }

    /// <summary>
    /// 设置文本语言
    /// </summary>
    private void SetTextLocation()
    {
        // These three inputs are used without null checks, so they must be assigned in the
        // inspector.
        m_registerAccount.defaultText = Language.Get("LOGIN_INPUT_ACCOUNT");
        // The password hint joins two localized strings with a comma.
        m_registerPassword.defaultText = Language.Get("LOGIN_INPUT_PASSWORD") + "," + Language.Get("TextAccountMaxSix");
        m_registerPasswordRepeat.defaultText = Language.Get("LOGIN_INPUT_PASSWORD_REPEAT") + "," + Language.Get("TextAccountMaxSix");
    }
    #endregion

    #region 变量定义
    /// <summary>
    /// Server button index.
    /// </summary>
    private const int NO_ACCOUNT_SELECT_SERVER_INDEX = 0;

    /// <summary>
    /// INTO button index.
    /// </summary>
    private const int NO_ACCOUNT_INTO_INDEX = 1;

    /// <summary>
    /// Register button index.
    /// </summary>
    private const int NO_ACCOUNT_REGISTER_INDEX = 2;

    /// <summary>
    /// NoAccount button index.
    /// </summary>
    private const int MAX_NO_ACCOUNT_INDEX = 3;

    /// <summary>
    /// Server button index.
    /// </summary>
    private const int ACCOUNT_SELECT_SERVER_INDEX = 0;

    /// <summary>
    /// Change Account button index.
    /// </summary>
    private const int ACCOUNT_CHANGE_INDEX = 1;

    /// <summary>
    /// Start button index.
    /// </summary>
    private const int ACCOUNT_START_INDEX = 2;

    /// <summary>
    /// Account button index.
    /// </summary>
    private const int MAX_ACCOUNT_INDEX = 3;

    /// <summary>
    /// Login_common button index.
    /// </summary>
    private const int COMMON_LOGIN_INDEX = 0;

    /// <summary>
    /// Register_common button index.
    /// </summary>
    private const int COMMON_REGISTER_INDEX = 1;

    /// <summary>
    /// Close_common button index.
    /// </summary>
    private const int COMMON_CLOSE_INDEX = 2;

    /// <summary>
    /// common button index.
    /// </summary>
    private const int MAX_COMMON_INDEX = 3;

    /// <summary>
    /// Login_account register button index.
    /// </summary>
    private const int LOGIN_ACCOUNT_REGISTER_INDEX = 0;
    
    /// <summary>
    /// Login_account login button index.
    /// </summary>
    private const int LOGIN_ACCOUNT_LOGIN_INDEX = 1;

    /// <summary>
    /// Login_account change password button index.
    /// </summary>
    private const int LOGIN_ACCOUNT_CHANGE_PASSWORD = 2;

    /// <summary>
    /// Login_account cancel button index.
    /// </summary>
    private const int LOGIN_ACCOUNT_CANCLE_INDEX = 3;

    /// <summary>
    /// login_account button index
    /// </summary>
    private const int MAX_LOGIN_ACCOUNT_INDEX = 4;

    /// <summary>
    /// Path to the pointfileread.
    /// </summary>
    private const string PathPointFile = "otherdata/config/account";

    /// <summary>
    /// Filled when the component is constructed; Start fetches it again if this gave null.
    /// </summary>
    private SDKManager m_pSDKMng = CGameWorld.GetSDKManager();

	/// <summary>
	/// SDK session token cached by TriggerAccountStartButton; for non-default SDKs LoginGame sends
	/// it in place of the hashed password.
	/// </summary>
	private string token = string.Empty;
    #region 新手界面
    /// <summary>
    /// new player button(region).
    /// </summary>
    [SerializeField]
    private GameObject[] m_noAccountButtons = new GameObject[MAX_NO_ACCOUNT_INDEX];
    #endregion

    #region 老玩家界面
    /// <summary>
    /// old player button(region).
    /// </summary>
    [SerializeField]
    private GameObject[] m_accountButtons = new GameObject[MAX_ACCOUNT_INDEX];
    #endregion

    #region 存储玩家信息
    /// <summary>
    /// system info.
    /// </summary>
    private string m_systemInfo;

    /// <summary>
    /// name.
    /// </summary>
    [SerializeField]
    private UILabel m_hasAccountUserName;

    /// <summary>
    /// user name.
    /// </summary>
    private string m_userName;

    /// <summary>
    /// server.
    /// </summary>
    [SerializeField]
    private UILabel m_hasAccountUserServerLab;

    /// <summary>
    /// user server.
    /// </summary>
    private string m_userServer;

    /// <summary>
    /// server id.
    /// </summary>
    private int m_serverId;

    /// <summary>
    /// Server state icon; a state or type of 0 hides it.
    /// </summary>
    [SerializeField]
    private UISprite m_flag;

    /// <summary>
    /// is has enter.
    /// </summary>
    private bool m_isHasEnter;
    #endregion

    #region 存在账号
    /// <summary>
    /// The has account part.
    /// </summary>
    [SerializeField]
    private GameObject m_hasAccountPart;

    /// <summary>
    /// The no account part.
    /// </summary>
    [SerializeField]
    private GameObject m_noAccoutPart;

    /// <summary>
    /// The login account part.
    /// </summary>
    [SerializeField]
    private GameObject m_loginAccountPart;

    /// <summary>
    /// The activation.
    /// </summary>
    [SerializeField]
    private GameObject m_activation;

    /// <summary>
    /// The cancel.
    /// </summary>
    [SerializeField]
    private GameObject m_cancelActivation;

    /// <summary>
    /// The activation.
    /// </summary>
    [SerializeField]
    private GameObject m_activationBtn;

    /// <summary>
    /// The activation code label.
    /// </summary>
    [SerializeField]
    private GameObject m_activationLbl;
    #endregion

    #region 通用登陆注册界面
    /// <summary>
    /// common("Login" and "Register" and "Close") buttons.
    /// </summary>
    [SerializeField]
    private GameObject[] m_CommonButtons = new GameObject[MAX_COMMON_INDEX];
    /// <summary>
    /// Index of the tab currently styled as active; -1 means none, so the next tab click always
    /// restyles.
    /// </summary>
    private int m_compareIndex = -1;

    /// <summary>
    /// login register common part
    /// </summary>
    [SerializeField]
    private GameObject m_loginRegisterCommonPart;

    /// <summary>
    /// common sprites.
    /// </summary>
    [SerializeField]
    private UISprite[] m_commonSprites = new UISprite[MAX_COMMON_INDEX - 1];

    /// <summary>
    /// common labels
    /// </summary>
    [SerializeField]
    private UILabel[] m_commonLabs = new UILabel[MAX_COMMON_INDEX - 1];

    #endregion

    #region 登录界面
    /// <summary>
    /// Login name input; its label text is also used as a fallback value by the login button.
    /// </summary>
    [SerializeField]
    private UIInput m_loginAccount;

    /// <summary>
    /// The m_login password.
    /// </summary>
    [SerializeField]
    private UIInput m_loginPassword;

    /// <summary>
    /// Hint shown over an empty, focused account field.
    /// </summary>
    [SerializeField]
    private UILabel m_loginAccountTip;

    [SerializeField]
    private UILabel m_loginPasswordTip;

    /// <summary>
    /// account login buttons("Register" and "Login" and "Cancle").
    /// </summary>
    [SerializeField]
    private GameObject[] m_loginAccoutButtons = new GameObject[MAX_LOGIN_ACCOUNT_INDEX];


    #endregion

    #region 注册界面
    /// <summary>
    /// register part.
    /// </summary>
    [SerializeField]
    private GameObject m_registerPart;

    /// <summary>
    /// Register form inputs are read directly by OnTriggerRegisterSureButton and SetTextLocation.
    /// </summary>
    [SerializeField]
    private UIInput m_registerAccount;

    [SerializeField]
    private UIInput m_registerPassword;

    [SerializeField]
    private UIInput m_registerPasswordRepeat;

    [SerializeField]
    private GameObject m_registerSureButton;

    [SerializeField]
    private GameObject m_registerCancleButton;
    #endregion

    #region 服务器列表
    /// <summary>
    /// sel serve part.
    /// </summary>
    [SerializeField]
    private GameObject m_selServerPart;

    /// <summary>
    /// button
    /// </summary>
    [SerializeField]
    private GameObject m_selServerButton;

    /// <summary>
    /// manager.
    /// </summary>
    private AccountManager m_manager;

    /// <summary>
    /// account data.
    /// </summary>
    private AccountData m_accountData;

    /// <summary>
    /// server area parent.
    /// </summary>
    [SerializeField]
    private GameObject m_serverAreaParent;

    /// <summary>
    /// template server area.
    /// </summary>
    [SerializeField]
    private GameObject m_templateServerArea;

    /// <summary>
    /// server parent.
    /// </summary>
    [SerializeField]
    private GameObject m_serverParent;

    /// <summary>
    /// recommended server.
    /// </summary>
    [SerializeField]
    private IcLoginServerItemUI m_tuijianServer;

    /// <summary>
    /// Area tab currently highlighted; it is reset when the areas are rebuilt.
    /// </summary>
    private IcLoginServerArea m_pNowArea;

    /// <summary>
    /// Area components in creation order, highest block first, used to pick the tab holding the
    /// recommended server.
    /// </summary>
    private List<IcLoginServerArea> m_areaList = new List<IcLoginServerArea>();
    #endregion

    #region note
    /// <summary>
    /// The debug lab.
    /// </summary>
    [SerializeField]
    private UILabel m_debugLab;

    /// <summary>
    /// The config lab.
    /// </summary>
    [SerializeField]
    private UILabel m_configLab;
    #endregion

    #region login type
    /// <summary>
    /// Login mode copied to the app in LoginGame: 0 for device/guest, 1 for an account login, 2
    /// after registration and 33 for the SDK path.
    /// </summary>
    private sbyte m_loginType = 1;
    #endregion
    /// <summary>
    /// Caption labels of the register form, written by the Register*Text setters.
    /// </summary>
    [SerializeField]
    private UILabel m_registerAccountText;

    [SerializeField]
    private UILabel m_registerPasswordText;

    [SerializeField]
    private UILabel m_registerPasswordAgainText;

    #region 账户登录与注册
    /// <summary>
    /// The m_login account text.
    /// </summary>
    private string m_accountText = string.Empty;

    /// <summary>
    /// The m_login password text.
    /// </summary>
    private string m_passwordText = string.Empty;
    #endregion

    #endregion

    #region monkey变量

    /// <summary>
    /// The distributor dictionary.
    /// </summary>
    private static Dictionary<string, int> s_distributors;

    /// <summary>
    /// Returns the raw device identifier, unlike SetBaseInfo which stores its MD5 hash.
    /// </summary>
    public static string GetDeviceID()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }
    #endregion
}
