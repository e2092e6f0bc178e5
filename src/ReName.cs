/*
 * Lets the player rename their role. A button opens the rename panel, and the confirm button
 * checks the typed name and asks for confirmation in a message box. Only after that confirmation
 * is a modify-info packet with the new name sent on the map connection. Cancel and a finished
 * confirmation both hide the panel.
 */
using UnityEngine;

public class ReName : MonoBehaviour {

	[SerializeField]
	private GameObject m_changeNameBtn;
	[SerializeField]
	private GameObject m_changeNamePanel;
	[SerializeField]
	private GameObject m_sureChangeBtn;
	[SerializeField]
	private GameObject m_cancelBtn;
	[SerializeField]
	private IcInput m_input;
	private UISprite m_headicon;
	
		// Use this for initialization
	void Start () 
	{
		initButtons();
	}
	
	private void initButtons()
	{
		UIEventListener.Get(m_changeNameBtn).onClick += showChangePanel;
		UIEventListener.Get(m_sureChangeBtn).onClick += OnClickChangeName;
		UIEventListener.Get(m_cancelBtn).onClick += OnClickCancel;
	}
	
		
	public void showChangePanel(GameObject go)
	{
		m_changeNamePanel.SetActive(true);		
	}
	
	private void OnClickChangeName(GameObject go)
	{
		string text = m_input.text;

		
		if(text == CGameWorld.MainRole().GetName())
		{
			IcMessageQueue.PushMessage(Language.Get("TextNewNameSame"));
			return;
		}
		
		// Length is measured in the server's encoding, and names outside 4..12 of it are refused
		// with the invalid-user-name login message.
		int encode_length = CUtil.GetServerEncodingLength(text);

		if(encode_length < 4 
		|| encode_length > 12)
		{
			IcMessageQueue.PushMessage(Language.Get(string.Format("LoginInError_{0}", (sbyte)CBaseCmdDissolve.Enum_LoginErrorCode.enumRetCode_UserNameInValile)));
			return;
		}
		
		if(false == CForbidName.CheckForbidName(text) || false == CForbidName.CheckNameOk(text))
		{
			IcMessageQueue.PushMessage(Language.Get(string.Format("LoginInError_{0}", (sbyte)CBaseCmdDissolve.Enum_LoginErrorCode.enumErrorCode_ServerError)));
			return;
		}

		IcMessageBox.ShowMessage(Language.Get("Item_ReNameUse"),Language.Get("OK"),Language.Get("Cancel"),confirmChange,null);
		
	}
	
	

	private void confirmChange(params object[] prams)
	{
		//此处判断玩家包裹内改名卡的数量,是否足够
		if (CGameWorld.MainRole().GetBackPack().Count(23214) < 1) 
		{
			IcMessageQueue.PushMessage(Language.Get("Item_ReNameText"));
			return;
		}
		
		// The name is read again from the input rather than reused from OnClickChangeName, so this
		// sends whatever the field holds at confirmation time.
		string text = m_input.text;
		
		CNet	net_server = CGameWorld.GetApp().MapNet;
		if (net_server != null)
		{
			CG_CmdPacket	cmdpkt = net_server.BeginWrite();
			if (cmdpkt != null)
			{
				cmdpkt.WriteShort((short)CBaseCmdDissolve.Enum_Macro_Base_Cmd.enumBASE_CMD_MODIFY_INFO);
				cmdpkt.WriteByte((sbyte)-50);	// 改名字
				cmdpkt.WriteString(text);
				
				if(net_server.Send(cmdpkt))
				{
					Debug.Log("sucess");
				}
			}
		}
		
		// The panel closes even when there is no connection or the send fails.
		m_changeNamePanel.SetActive(false);
	
		
	}
		
	private void OnClickCancel(GameObject go)
	{
		m_changeNamePanel.SetActive(false);	
	}
	

}
