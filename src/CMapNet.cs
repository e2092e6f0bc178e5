using System;
using System.Collections.Generic;
/// <summary>
/// Map-session client that maps server command ids to CNetReceiver handlers and sends its own login
/// packet once the TCP connect succeeds.
/// </summary>
public class CMapNet : CNet
{
    //连接成功的数据返回
    public int DataId { get; set; }
    // 登录序列号返回
    public int NewPwd { get; set; }
    public CMapNet()
        : base()
    {
    }

    /// <summary>
    /// Must run before packets arrive: until an id is bound, DoCmd finds no entry and drops that
    /// packet by returning false. The integer literals fit in short, so they convert implicitly to
    /// BindCmd's short parameter.
    /// </summary>
    public void RegisterCmdFunction()
    {
        // 1001 is also the command id that Login writes, so the server's answer to the login
        // request comes back through net_r2c_login_ret.
        BindCmd(1001, CNetReceiver.net_r2c_login_ret);
        BindCmd(999,  CNetReceiver.net_r2c_chat);

        BindCmd(1014, CNetReceiver.net_r2c_update_attr);
        BindCmd(1010, CNetReceiver.net_r2c_update_item);
        BindCmd(1045, CNetReceiver.net_r2c_update_task);
        BindCmd(1050, CNetReceiver.net_r2c_even);
        BindCmd(1007, CNetReceiver.net_r2c_city_even);
        BindCmd(1023, CNetReceiver.net_r2c_task);
        BindCmd(1040, CNetReceiver.net_r2c_lifeskill);
        BindCmd(1042, CNetReceiver.net_r2c_vip);
        BindCmd(1011, CNetReceiver.net_r2c_add_item);
        BindCmd(1012, CNetReceiver.net_r2c_remove_item);
        BindCmd(1008, CNetReceiver.net_r2c_update_skill);
        BindCmd(1013, CNetReceiver.net_r2c_use_item);

        BindCmd(1003, CNetReceiver.net_r2c_begin_see);
        BindCmd(1004, CNetReceiver.net_r2c_end_see);
        BindCmd(1005, CNetReceiver.net_r2c_snapshot);
        BindCmd(1017, CNetReceiver.net_r2c_teleport);
        BindCmd(1033, CNetReceiver.net_r2c_killed);
        BindCmd(1025, CNetReceiver.net_r2c_leave_game);
        BindCmd(1006, CNetReceiver.net_r2c_pet_command);
        BindCmd(1038, CNetReceiver.net_r2c_change_scene);
        //dungeon
        BindCmd(1115, CNetReceiver.net_r2c_dungeon);
        BindCmd(1111, CNetReceiver.net_r2c_chengjiu);
        BindCmd(1041, CNetReceiver.net_r2c_shop_item);
        BindCmd(1043, CNetReceiver.net_r2c_use_skill);
        BindCmd(1016, CNetReceiver.net_r2c_effect_list);
        BindCmd(1046, CNetReceiver.net_r2c_show_other_type);

        BindCmd(1028, CNetReceiver.net_r2c_relive);
        BindCmd(1035, CNetReceiver.net_r2c_update_state_attr);
        BindCmd(1044, CNetReceiver.net_r2c_skill_hp);
        BindCmd(1049, CNetReceiver.net_r2c_skill_att);
        BindCmd(1054, CNetReceiver.net_r2c_dixiao_hp);
        BindCmd(1031, CNetReceiver.net_r2c_teshu_hp);
        BindCmd(1055, CNetReceiver.net_r2c_fanshan_hp);
        BindCmd(1032, CNetReceiver.net_r2c_fight_hp);
        BindCmd(1019, CNetReceiver.net_r2c_level_up);
        BindCmd(1037, CNetReceiver.net_r2c_show_type);
        BindCmd(1026, CNetReceiver.net_r2c_team);
        BindCmd(977, CNetReceiver.net_r2c_new_2_even);
        BindCmd(1051, CNetReceiver.net_r2c_info);
        BindCmd(1039, CNetReceiver.net_r2c_runscript);
        BindCmd(1103, CNetReceiver.net_r2c_guild_command);
        BindCmd(1116, CNetReceiver.net_r2c_challenge);
        BindCmd(1117, CNetReceiver.net_r2c_libao);
        BindCmd(1048, CNetReceiver.net_r2c_do_item);
    }

    //连接打包
    public override void Login(string strUsername, string strPassword, sbyte iStyle = 0)
    {
        // BeginWrite resets the shared send buffer, and the write order below is the wire layout:
        // short command id, int DataId, username string, int NewPwd, int 0, then the role name
        // string.
        mSendCommand.BeginWrite();
        mSendCommand.WriteShort(1001);
        mSendCommand.WriteInt(DataId);
        mSendCommand.WriteString(strUsername);
        mSendCommand.WriteInt(NewPwd);
        mSendCommand.WriteInt(0);
        mSendCommand.WriteString(CGameWorld.GetGameHandler().m_roleName);
        // The result of Send is not checked here, so a failed send leaves mState at
        // ALREADY_CONNECT.
        Send(mSendCommand);
    }

    #region 继承自CNet
    public override void OnLogin()
    {
        base.OnLogin();
    }

    public override void OnRejectLogin()
    {
        base.OnRejectLogin();
    }

    public override void OnClose()
    {
        base.OnClose();
    }

    /// <summary>
    /// base.OnClose() calls the virtual OnClose(true), which lands here, so a plain close also
    /// closes the socket and resets the state before this body runs.
    /// </summary>
    public override void OnClose(bool bMessage)
    {
        base.OnClose(bMessage);
        if (bMessage)
        {
        }
    }

    /// <summary>
    /// The base call first sets UN_CONNECT and m_bDisconnectLogin, and only then is the game
    /// handler told to drop the login.
    /// </summary>
    protected override void OnDisconnect()
    {
        base.OnDisconnect();
        IcLog.LogWarning("Disconnect from sceneServer.");
        CGameWorld.GetGameHandler().DisconnectLogin();
    }

    /// <summary>
    /// Replaces the base version: on failure it also resets mState to UN_CONNECT so a later Connect
    /// can try again, and it notifies the game handler.
    /// </summary>
    protected override void OnConnect(bool ret)
    {
        if (ret)
        {
            mState = STATE.ALREADY_CONNECT;
            Login(CGameWorld.GetApp().UserName, CGameWorld.GetApp().UserPwd, 1);
        }
        else
        {
            m_bDisconnectLogin = true;
            mState = STATE.UN_CONNECT;
            CGameWorld.GetGameHandler().DisconnectLogin();
        }
    }
    #endregion
}

/// <summary>
/// Command-dispatch layer over the TCP session: received packets are routed by their leading short
/// id through m_Bind, and outgoing packets are built in one reused buffer.
/// </summary>
public abstract class CNet : CG_TCPSession
{
    /// <summary>
    /// A single buffer serves BeginWrite and Login, so one packet must be sent before the next
    /// BeginWrite starts.
    /// </summary>
    protected CG_CmdPacket mSendCommand;
    protected STATE mState;
    protected Dictionary<short, NETCMD_FUN> m_Bind;

    public CNet()
        : base()
    {
        mSendCommand = new CG_CmdPacket();
        // 1 << 14 gives a 16384-sized buffer.
        mSendCommand.SetSize(1 << 14);
        m_Bind = new Dictionary<short, NETCMD_FUN>();
    }

    public override bool Connect(string strHostIP, int iPort)
    {
        // mState starts at UN_CONNECT because it is the enum's first value (0), so the first
        // Connect call goes through. Any later attempt is refused until a close, a disconnect or a
        // failed connect sets it back.
        if (mState == STATE.UN_CONNECT)
        {
            if (strHostIP == null)
            {
                return false;
            }
            if (base.Connect(strHostIP, iPort))
            {
                return true;
            }
        }
        return false;
    }

    public CG_CmdPacket BeginWrite()
    {
        mSendCommand.BeginWrite();
        return mSendCommand;
    }

    /// <summary>
    /// The wait of type eType starts only after a successful send, so a failed send leaves no wait
    /// pending.
    /// </summary>
    public bool SendNew(CG_CmdPacket pPacket, EWaitType eType = EWaitType.WAIT_NOTHING)
    {
        if (Send(pPacket))
        {
            CGameWorld.GetApp().WaitStart(eType);
            return true;
        }
        return false;
    }

    public bool Send(CG_CmdPacket pPacket)
    {
        return SendPacket(pPacket);
    }

    public void BindCmd(short cmdID, NETCMD_FUN pFun)
    {
        // The indexer overwrites an existing entry, so binding an id twice keeps only the last
        // handler.
        m_Bind[cmdID] = pFun;
    }

    public virtual void OnLogin()
    {
        mState = STATE.ALREADY_LOGIN;
        m_bDisconnectLogin = false;
    }
    public virtual void OnRejectLogin()
    {
        mState = STATE.ALREADY_CONNECT;
    }
    public virtual void OnClose()
    {
        OnClose(true);
    }
    public virtual void OnClose(bool bMessage)
    {
        Close();
        mState = STATE.UN_CONNECT;
        m_bDisconnectLogin = true;
    }

    protected override void OnReceive(CG_CmdPacket packet)
    {
        // Only the command id is read here, and the handler gets the packet positioned just after
        // it.
        short cmdId = packet.ReadShort();
        DoCmd(cmdId, packet);
    }

    protected override void OnDisconnect()
    {
        mState = STATE.UN_CONNECT;
        m_bDisconnectLogin = true;
    }

    /// <summary>
    /// On failure only the flag is set and mState keeps its value. In the UN_CONNECT case that
    /// still lets Connect retry.
    /// </summary>
    protected override void OnConnect(bool ret)
    {
        if (ret)
        {
            mState = STATE.ALREADY_CONNECT;
            Login(CGameWorld.GetApp().UserName, CGameWorld.GetApp().UserPwd);
        }
        else
        {
            m_bDisconnectLogin = true;
        }
    }
    /// <summary>
    /// Returns false when the id is unbound, when its delegate is null, or when the handler throws.
    /// An exception is logged and never passed on to the receive loop.
    /// </summary>
    protected bool DoCmd(short cmdID, CG_CmdPacket pPacket)
    {
        if (m_Bind.ContainsKey(cmdID))
        {
            try
            {
                NETCMD_FUN callback = m_Bind[cmdID];
                if (callback == null)
                {
                    IcLog.LogWarning(string.Format("delegate for cmdId={0} is null.", cmdID));
                    return false;
                }
                else
                {
                    return callback(cmdID, pPacket);
                }
            }
            catch (Exception theException)
            {
                IcLog.LogError(theException);
            }
        }
        return false;
    }
    /// <summary>
    /// Set to true by close, by disconnect and by a failed connect, and set back to false only by
    /// OnLogin.
    /// </summary>
    public bool m_bDisconnectLogin;

    //登录打包
    public abstract void Login(string strUsername, string strPassword, sbyte iStyle = 1);

    protected enum STATE
    {
        UN_CONNECT,//未连接
        ALREADY_CONNECT,//已连接
        LOGIN_NAME,// 等待服务器读取名称
        LOGIN_PASSWORD,//等待服务器读取密码
        ALREADY_LOGIN//登陆成功
    }
}
