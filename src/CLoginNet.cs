/*
 * Connects the client to the login server, routes incoming command ids to CNetReceiver handlers,
 * and sends the login request once a connection succeeds. OnConnect drives the flow: on success it
 * marks the state connected and calls Login with the name, password and login type held by the app
 * object. On failure, or on a later disconnect, it drops the map connection. LoginAgain reruns the
 * success path.
 */
using System;
public class CLoginNet : CNet
{
    /// <summary>
    /// 构造
    /// </summary>
    public CLoginNet()
    {
    }

    /// <summary>
    /// 注册指令回调函数
    /// </summary>
    public void RegisterCmdFunction()
    {
        // Each id routes an incoming command to its CNetReceiver handler, so the ids must match
        // what the server sends; 1001 is also the id that Login writes for its request.
        BindCmd(1001, new NETCMD_FUN(CNetReceiver.net_r2c_login_chat));
        BindCmd(1100, new NETCMD_FUN(CNetReceiver.net_l2c_login_server));
        BindCmd(1104, new NETCMD_FUN(CNetReceiver.net_l2c_friend_command));
        BindCmd(999, new NETCMD_FUN(CNetReceiver.net_l2c_chat));
        BindCmd(2024, new NETCMD_FUN(CNetReceiver.net_l2c_team));
        BindCmd(2004, new NETCMD_FUN(CNetReceiver.net_l2c_even));
        BindCmd(1103, new NETCMD_FUN(CNetReceiver.net_l2c_guild_command));
        BindCmd(977, new NETCMD_FUN(CNetReceiver.net_l2c_new_2_even));
    }

    /// <summary>
    /// 登陆验证
    /// </summary>
    /// <param name="strUsername">登陆ID</param>
    /// <param name="strPassword">登陆密码</param>
    public override void Login(string strUsername, string strPassword, sbyte iStyle = (sbyte)SharedDef.LOGIN_STYLE.ACCOUNT)
    {
        // Both branches write command 1001, the username, a second credential field, the client
        // type and the login style in the same order, so the server can parse either form; only
        // the Facebook style appends strPassword after the style byte.
        mSendCommand.BeginWrite();
        if (iStyle == (sbyte)SharedDef.LOGIN_STYLE.FACEBOOK)
        {
            mSendCommand.WriteShort(1001);
            mSendCommand.WriteRawString(strUsername);
            mSendCommand.WriteRawString(CUtil.Md5("123456"));
            mSendCommand.WriteByte((sbyte)SharedDef.CLIENT_TYPE.CT_PC);
            mSendCommand.WriteByte(iStyle);
            mSendCommand.WriteString(strPassword);
        }
        else
        {
            mSendCommand.WriteShort(1001);
            mSendCommand.WriteRawString(strUsername);
            mSendCommand.WriteRawString(strPassword);
            mSendCommand.WriteByte((sbyte)SharedDef.CLIENT_TYPE.CT_PC);
            mSendCommand.WriteByte(iStyle);
        }
        Send(mSendCommand);
    }
    /// <summary>
    /// 接受到登陆通知
    /// </summary>
    public override void OnLogin()
    {
        base.OnLogin();
    }
    /// <summary>
    /// 接受到拒绝登录的通知
    /// </summary>
    public override void OnRejectLogin()
    {
        base.OnRejectLogin();
    }

    /// <summary>
    /// 接受到拒绝通知
    /// </summary>	
    public override void OnClose()
    {
        base.OnClose();
    }

    /// <summary>
    /// 通知拒绝连接
    /// </summary>
    /// <param name="bMessage">是否弹出提示框</param>
    public override void OnClose(bool bMessage)
    {
        base.OnClose(bMessage);

        if (bMessage)
        {
        }
    }

    /// <summary>
    /// 断开回调
    /// </summary>
    protected override void OnDisconnect()
    {
        base.OnDisconnect();

        // Losing the login connection also drops the map connection, so no map session outlives
        // the login session.
        CGameWorld.GetGameHandler().DisconnectMap();
    }

    /// <summary>
    /// 连接登陆服务器回调
    /// </summary>
    /// <param name="ret">是否成功</param>
    protected override void OnConnect(bool ret)
    {
        if (ret)
        {
            this.mState = CNet.STATE.ALREADY_CONNECT;

            // Login is sent automatically once connected, using the credentials and style stored
            // on the app object.
            Login(CGameWorld.GetApp().UserName, CGameWorld.GetApp().UserPwd, CGameWorld.GetApp().LoginType);
        }
        else
        {
            // A failed connect sets the disconnect flag and the UN_CONNECT state, then drops the
            // map connection just as OnDisconnect does.
            m_bDisconnectLogin = true;

            this.mState = CNet.STATE.UN_CONNECT;

            CGameWorld.GetGameHandler().DisconnectMap();
        }
    }

    //等待消息框
    private void WaitMessageBox()
    {
        IcMessageBox.ShowMessage(Language.Get("error_login_server_notstart"));
    }

    /// <summary>
    /// The object-array overload fits callbacks that pass arguments but ignores them; both
    /// overloads call OnConnect(true), which resends the login over the existing connection without
    /// opening a new one.
    /// </summary>
    private void LoginAgain(System.Object[] arg)
    {
        OnConnect(true);
    }
    public void LoginAgain()
    {
        OnConnect(true);
    }

};
