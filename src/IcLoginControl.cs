/*
 * Drives the login screen by switching between the start, server-selection and register panels and
 * turning the entered credentials into a login request. Picking a server through SetServerInfo
 * stores the address, reloads name and password from PlayerPrefs and shows the register panel.
 * LoginToGame then saves the current inputs back, copies them with the stored address into an
 * AccountData, and LoginGame hands the app the name, a hashed password and the address before
 * connecting. Start and OnActivate keep a child checkbox and the app's m_useNavMesh flag in step.
 */
using UnityEngine;
using System;

/// <summary>
/// 游戏的开始界面进行操作
/// </summary>
public class IcLoginControl : MonoBehaviour {
    public Animation m_leftHand, m_rightHand;
    /// <summary>
    /// 游戏开始界面
    /// </summary>
    [SerializeField]
    private GameObject m_startPanel;
    /// <summary>
    /// 游戏注册界面
    /// </summary>
    [SerializeField]
    private GameObject m_registerPanel;
    /// <summary>
    /// 游戏中的服务器选项界面
    /// </summary>
    [SerializeField]
    private GameObject m_selectServerPanel;
    /// <summary>
    /// 用户输入的用户名
    /// </summary>
    [SerializeField]
    private UIInput m_userName;
    /// <summary>
    /// 用户输入的密码
    /// </summary>
    [SerializeField]
    private UIInput m_password;

    /// <summary>
    /// 默认的玩家账户信息
    /// </summary>
    private string m_defaultName = string.Empty;
    /// <summary>
    /// Fallback that Password returns when the password input holds no text, paired with
    /// m_defaultName for UserName.
    /// </summary>
    private string m_defaultPassword = string.Empty;

    /// <summary>
    /// These are write-only switches: each shows or hides its panel and does nothing when the panel
    /// reference is unassigned.
    /// </summary>
    public bool RegisterPanel {
        set {
            if (null != m_registerPanel) {
                m_registerPanel.SetActive(value);
            }
        }
    }

    public bool StartPanel {
        set {
            if (null != m_startPanel) {
                m_startPanel.SetActive(value);
            }
        }
    }

    public bool SelectServerPanel {
        set {
            if (null != m_selectServerPanel) {
                m_selectServerPanel.SetActive(value);
            }
        }
    }

    /// <summary>
    /// Returns the typed name, or m_defaultName when the field is empty; SavePlayerPref and
    /// LoginToGame read credentials only through this property and Password.
    /// </summary>
    public string UserName {
        get {
            if (!string.IsNullOrEmpty(m_userName.text) 
                && null != m_userName) {
                return m_userName.text;
            }

            return m_defaultName;
        }
    }

    public string Password {
        get {
            if (!string.IsNullOrEmpty(m_password.text)
                && null != m_password) {
                return m_password.text;
            }

            return m_defaultPassword;
        }
    }

    /// <summary>
    /// Set only by SetServerInfo and read by LoginToGame, so a server must be chosen first, or the
    /// auto-property defaults of null and 0 are sent.
    /// </summary>
    public string ServerIp {
        get; set;
    }

    public int ServerPort {
        get; set;
    }

    void Start()
    {
        if (m_leftHand != null && m_rightHand != null)
        {
            // Loop is set on each component's default clip after Play has started it.
            m_leftHand.Play();
            m_rightHand.Play();
            m_leftHand.clip.wrapMode = WrapMode.Loop;
            m_rightHand.clip.wrapMode = WrapMode.Loop;
        }

        UICheckbox checkbox = GetComponentInChildren<UICheckbox>();
        if (checkbox != null && CGameWorld.GetApp() != null)
        {
            // The checkbox starts from the app's navmesh flag, and OnActivate writes later changes
            // back to it.
            checkbox.startsChecked = CGameWorld.GetApp().m_useNavMesh;
        }
    }

    private void UpdateUserInfo()
    {
        try
        {
            // A missing key clears its input, so text left over from an earlier entry does not
            // remain.
            bool hasInfo = PlayerPrefs.HasKey("userName");
            if (hasInfo)
            {
                m_userName.text = PlayerPrefs.GetString("userName");
            }
            else
            {
                m_userName.text = string.Empty;
            }

            hasInfo = PlayerPrefs.HasKey("userPassword");
            if (hasInfo)
            {
                m_password.text = PlayerPrefs.GetString("userPassword");
            }
            else
            {
                m_password.text = string.Empty;
            }
        }
        catch (Exception)
        {
            IcLog.LogError("Failed to load player preference data.");
        }
    }

    private void SavePlayerPref()
    {
        try
        {
            // Values are read through the properties, so an empty field saves the default instead
            // of the blank text.
            PlayerPrefs.SetString("userName", UserName);
            PlayerPrefs.SetString("userPassword", Password);
        }
        catch (Exception) {
            IcLog.LogError("Failed to save player preference data.");
        }
    }

    // 选择具体服务器登录
    public void SetServerInfo(string ip, int port)
    {
        // Credentials are reloaded from PlayerPrefs each time a server is picked, which overwrites
        // anything typed before.
        UpdateUserInfo();

        ServerIp = ip;
        ServerPort = port;
        RegisterPanel = true;
        SelectServerPanel = false;
    }

    #region 游戏登录
    /// <summary>
    /// 第一次进入游戏
    /// </summary>
    private void TriggerSureButton()
    {
		CGameWorld.GetUIManager().RemoveWindow("loginAccountInput");
		CGameWorld.GetUIManager().AddWindow("selectMap",EWindowOpenType.EWT_None);
    }

    /// <summary>
    /// 进入服务器并登录
    /// </summary>
    private void IntoNetwork()
    {
        // Leaves the start screen for the server list and hides the register panel as well.
        SelectServerPanel = true;
        StartPanel = false;
        RegisterPanel = false;
    }

    private void LoginToGame()
    {
        // Saving first means the next SetServerInfo refills the fields with these same values.
        SavePlayerPref();

        AccountData accessData = new AccountData();
        accessData.username = UserName;
        accessData.password = Password;
        accessData.serverIp = ServerIp;
        accessData.serverPort = ServerPort;

        LoginGame(accessData);
    }

    /// <summary>
    /// 进入游戏
    /// </summary>
    private void LoginGame(AccountData data)
    {
        CGameWorld.SetGameOnline();
        String sUName = data.username;
        String sPWD = data.password;

        // The password is hashed twice and then uppercased, so input p becomes the capitalised
        // Md5(Md5(p)) that the app stores as UserPwd.
        sPWD = CUtil.Md5(sPWD);
        sPWD = CUtil.Md5(sPWD);
		sPWD = sPWD.ToUpper();

        CGameWorld.GetApp().UserName = sUName;
        CGameWorld.GetApp().UserPwd = sPWD;
        CGameWorld.GetApp().ServerIp = data.serverIp;
        CGameWorld.GetApp().ServerId = data.Id;
        // Connects with the IP just stored on the app and the port taken from data.
        CGameWorld.GetApp().ConnectLoginServer(CGameWorld.GetApp().ServerIp, data.serverPort);
    }

    /// <summary>
    /// 返回至其它游戏服务器选择界面
    /// </summary>
    private void ReturnTOMain()
    {
        SelectServerPanel = true;
        RegisterPanel = false;
        //清除之前游戏角色信息

        CGameWorld.GetGameHandler().ClearData();
    }

    /// <summary>
    /// 返回到开始界面
    /// </summary>
    private void ReturnToStart()
    {
        StartPanel = true;
        SelectServerPanel = false;
        //清除之前游戏角色信息

        CGameWorld.GetGameHandler().ClearData();
    }

    /// <summary>
    /// 试图进入游戏
    /// </summary>
    private void TriggerIntoGameEvent()
    {
        IcMessageQueue.PushMessage("不能耍呦。。");
    }
    /// <summary>
    /// Copies the checkbox state to the app's navmesh flag and is skipped when no app exists.
    /// </summary>
    void OnActivate(bool mCheck)
    {
        if (CGameWorld.GetApp() != null)
        {
            CGameWorld.GetApp().m_useNavMesh = mCheck;
        }
    }
    #endregion

    /// <summary>
    /// 获取账户登陆信息
    /// </summary>
    private AccountData GetAccountData(AccountData data)
    {
        // Returns null for null input or a missing JSON file; otherwise the result is parsed
        // wholly from the file at IcServerSelection.PathPointFile, and the data passed in serves
        // only as the null check.
        if (data == null)
        {
            return null;
        }

        var path = string.Format(IcServerSelection.PathPointFile);
        var asset = CGameWorld.GetResources().GetJsonFile(path);
        if (asset == null)
        {
            IcLog.LogWarning(string.Format("{0} not found.", path));
            return null;
        }

        // return from the json contents 
        data = LitJson.JsonMapper.ToObject<AccountData>(asset.text);
        return data;
    }
}
