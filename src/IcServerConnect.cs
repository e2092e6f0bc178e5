/*
 * Sits on each generated server button and holds that button's AccountData. A click passes the
 * server's ip and port to the nearest IcLoginControl among its parents. LoginGame stores the user
 * name, a hashed password and the server details in the app, then opens the login connection.
 */
using UnityEngine;

public class IcServerConnect : MonoBehaviour 
{
	public AccountData m_data;

	void OnClick()
	{
        if (m_data != null)
        {
            SelectServer(m_data);
        }
	}

    // 观感机器登录服务器调试
    void SelectServer(AccountData data)
    {
        IcLoginControl ui = CUtil.FindInParents<IcLoginControl>(gameObject);
        if (null != ui)
        {
            ui.SetServerInfo(data.serverIp, data.serverPort);
        }
    }

    void LoginGame(AccountData data)
    {
        // 动作
        CGameWorld.SetGameOnline();

        // 用户ID和密码
        string username = data.username;
        string password = data.password;

        string userPassword = password;
        // The stored password is the MD5 of the MD5 of the text, converted to upper case.
        password = CUtil.Md5(password);
        password = CUtil.Md5(password);
        password = password.ToUpper();

        CGameWorld.GetApp().UserName = username;
        CGameWorld.GetApp().UserPwd = password;
        CGameWorld.GetApp().ServerIp = data.serverIp;
        CGameWorld.GetApp().ServerId = data.Id;

        // 启动登录流程
        CGameWorld.GetApp().ConnectLoginServer(CGameWorld.GetApp().ServerIp, data.serverPort);
    }
}
