/*
 * Keeps the platform SDK login session in static fields behind static properties, and as a
 * MonoBehaviour receives callbacks for quitting, paying, logging in again and an activation flag.
 * ResetId and ResetLogin clear the same five identity fields. ResetId also sets IsChange to "N"
 * and refreshes the login panel name. ResetLogin instead skips the new-player guide and starts a
 * new login. PaySuccess reports a payment by sending a fixed packet on the map connection.
 */
using UnityEngine;

/// <summary>
/// A plain holder of order fields with no behaviour of its own; every string starts empty rather
/// than null.
/// </summary>
internal class stOrder
{
    public int iPayId;
    public string id = string.Empty;
    public string content = string.Empty;
    public string strPlatform = string.Empty;
    public string sku = string.Empty;
}

 
public class SDKCallback:MonoBehaviour
{    
    /// <summary>
    /// Static, so every instance and static caller share one session; only this field and the
    /// channel user name start empty, the rest start null.
    /// </summary>
    static private string m_userId          = string.Empty;
    static private string m_channelUserId;
    static private string m_channelCode;
    static private string m_channelUserName = string.Empty;
    static private string m_token;
    static private string m_isChange;
    //腾讯相关的数据
    static private string m_openId;
    /// <summary>
    /// Neither ResetId nor ResetLogin clears these fields, LoginType or IsActive, so they keep
    /// their values across a re-login.
    /// </summary>
    static private string m_openkey;
    static private string m_payToken;
    static private string m_pf;
    static private string m_pfKey;
    static private int m_loginType        = 0;

    static private string m_isActive;

    /// <summary>
    /// Clears identity without starting a login; IsChange becomes "N", unlike ResetLogin, which
    /// leaves it as it is.
    /// </summary>
    static public void ResetId(){
        m_userId = string.Empty;
        m_channelCode = string.Empty;
        m_channelUserName = string.Empty;

        m_channelUserId = string.Empty;
        m_token = string.Empty;
        m_isChange = "N";
        // The placeholder player name is shown only when a non-default SDK type is active and the
        // login panel exists.
        if (CGameWorld.GetSDKManager().m_eSDKType != ESDKType.ESDK_def)
        {
            IcLoginPanelManager loginPanel = IcCommonUIManager.Instance.LoginPanelManage;
            if (null != loginPanel) {
                loginPanel.SetUserName(Language.Get("TextTmpPlayer"));
            }
        }
    }

    static public string UserId { 
        get { return m_userId; }
        set { m_userId = value; }
     }

    static public string ChannelUserId
    {
        get { return m_channelUserId; }
        set { m_channelUserId = value; }
    }

    static public int ChannelID { set; get; }

    static public string ChannelCode
    {
        get { return m_channelCode;}
        set { m_channelCode = value;}
    }

    static public string ChannelUserName {
        get { return m_channelUserName; }
        set { m_channelUserName = value; }
    }

    static public string Token {
        get { return m_token; }
        set { m_token = value; }
     }

    static public string IsChange {
        get { return m_isChange; }
        set { m_isChange = value; } 
     }

    //腾讯相关的数据
    static public string OpenId 
    { 
        get { return m_openId; }
        set { m_openId = value; } 
    }
    static public string Openkey
    {
        get { return m_openkey; }
        set { m_openkey = value; }
    }
    static public string PayToken
    {
        get { return m_payToken; }
        set { m_payToken = value; }
    }
    static public string Pf
    {
        get { return m_pf; }
        set { m_pf = value; }
    }
    static public string PfKey
    {
        get { return m_pfKey; }
        set { m_pfKey = value; }
    }
    static public int LoginType
    {
        get { return m_loginType; }
        set { m_loginType = value; }
    }

    static public string IsActive
    {
        get { return m_isActive; }
        set { m_isActive = value; }
    }

    public void CloseWait()
    {       
        // Closes only the wait opened under the SDK pay wait type.
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeSDKPay);
    }

    /// <summary>
    /// The string argument is ignored; OK quits the application and Cancel just closes the message
    /// box.
    /// </summary>
    public void onNo3rdExiterProvide(string str)
    {        
        IcMessageBox.ShowMessage(Language.Get("QuitGame"),
                                  Language.Get("OK"), Language.Get("Cancel"),
                                  new IcMessageBox.Callback(ApplicationQuit), new IcMessageBox.Callback(CancelQuitGame));//关闭游戏        
    }

    void CancelQuitGame(params object[] ps)
    {
        IcMessageBox.CloseMessageBox();
    }

    public void ApplicationQuit(params object[] ps)
    {                
        Application.Quit(); 
    }

    /// <summary>
    /// The identity fields are cleared before LoginAgain, so the new login cannot read the previous
    /// account's values.
    /// </summary>
    public void ResetLogin()
    {        
        m_userId          = string.Empty;
        m_channelCode     = string.Empty;
        m_channelUserName = string.Empty;
        m_channelUserId   = string.Empty;
        m_token           = string.Empty;

        IcNewGuideManagerUI.Instance.SkipNewGuide();

        CGameWorld.GetUIDataManager().ShrinkMenuEnable = false;
        CGameWorld.GetGameHandler().LoginAgain();
    }

    /// <summary>
    /// The string argument is not read; the packet is always command 1030 followed by the byte -10,
    /// and nothing is sent when MapNet is null.
    /// </summary>
    public void PaySuccess(string str)
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort(1030);
                packet.WriteByte((sbyte)(-10));
            }
            net.Send(packet);
        }
    } 

    public void FBIsActiveCallback(string isActive)
    {
        // Stored exactly as received, with no parsing or validation.
        m_isActive = isActive;
    }
}
