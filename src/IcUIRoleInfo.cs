/*
 * Plain helper class for actions on a player name. SetRole forwards an id and name to the chat
 * manager's ShowChatOperate when a chat manager exists. ShowPlayerOption builds a menu at runtime
 * under a given parent: a sliced background and four buttons. Their click handlers act on m_oRole,
 * which must refer to a role, and each closes the menu by destroying the buttons' shared
 * container.
 */
using UnityEngine;

public class IcUIRoleInfo
{
	private IcRole m_oRole;
	/// <summary>
	/// Button size; its height of 40 also sets the background height.
	/// </summary>
	private readonly Vector2 m_spriteSize = new Vector2(140,40);
	private Rect    rect = new Rect();
	private float   mButtonSizeY;
    
    public void SetRole(int iId,string iStrName)
    {
        if(IcCommonUIManager.Instance.ChatUIManage != null)
        {
            IcCommonUIManager.Instance.ChatUIManage.ShowChatOperate(iId,iStrName);
        }
    }
	/// <summary>
	/// Shows the player option.
	/// </summary>
	/// <param name="parent">Parent.</param>
	public void ShowPlayerOption(GameObject parent)
	{
		// The buttons are children of this container, so destroying a button's parent removes the
		// whole menu.
		GameObject k = new GameObject();
		k.transform.parent = parent.transform;
		k.layer = parent.layer;
		k.name = "parent";
		var back = NGUITools.AddWidget<UISprite>(k);
		back.type = UISprite.Type.Sliced;
		back.name = "Background";
		back.atlas = CGameWorld.GetResources().GetAtlas("picData/fightUI/fightUI Atlas");
		back.spriteName = "icon_hud_hp";
		back.pivot = UIWidget.Pivot.Top;
		back.transform.localPosition = new Vector3(0,0,1);
		
		int iIndex = 0;
		// CreateButton positions each button by iIndex, which ends at 3 after four buttons.
		GameObject look = IcCommonUIManager.Instance.CreateButton(k,Language.Get("ChatMenu_0"),iIndex,m_spriteSize);
		UIEventListener.Get(look).onClick = CheckEquip;
		iIndex++;

		GameObject history = IcCommonUIManager.Instance.CreateButton(k,Language.Get("ChatMenu_2"),iIndex,m_spriteSize);
		// The friend button is faded if the player is already a friend; otherwise it gets the
		// AddFriend handler.
		IsHistoryFriend(history);
		iIndex++;

		GameObject atTarget = IcCommonUIManager.Instance.CreateButton(k,Language.Get("ChatMenu_4"),iIndex,m_spriteSize);
		UIEventListener.Get(atTarget).onClick = OnPrivateChat;
		iIndex++;
		
		GameObject quit = IcCommonUIManager.Instance.CreateButton(k,Language.Get("ChatMenu_6"),iIndex,m_spriteSize);
		UIEventListener.Get(quit).onClick = QuitPanel;
		// The background is 200 wide and 40*(3+1)=160 high. The container is raised by half of
		// that, 80, so the top-pivoted background sits centred on the parent.
		back.transform.localScale = new Vector3(200,m_spriteSize.y*(iIndex + 1),1);
		
		k.transform.localPosition = new Vector3(0,back.transform.localScale.y/2,-10f);
		k.transform.localScale = Vector3.one;
	}

	// 查看其他玩家装备
	private void CheckEquip(GameObject button)
	{
		IcMessageQueue.PushMessage(m_oRole.GetName());
		QuitPanel(button);
	}

	// 复制玩家信息
	private void CopyName(GameObject button)
	{
		ClipBoardHelp.clipBoard = m_oRole.GetName();
	}

	private void IsHistoryFriend(GameObject button)
	{
		IcFriendData kData = CGameWorld.GetSocialityData().FindFriend(m_oRole.m_iDataId);
		if(kData != null)
		{
			IcCommonUIManager.Instance.SetAlpha(button.transform,0.5f);
		}
		else 
		{
			UIEventListener.Get(button).onClick = AddFriend;
		}
	}

	// 添加好友
	private void AddFriend(GameObject button)
	{
		CGameWorld.GetSocialityData().SendQingQiuAdd(m_oRole.GetName(), string.Empty);
		QuitPanel(button);
	}

	private void OnPrivateChat(GameObject button)
        {
            // The menu is destroyed first. With no chat manager, the city chat window and private
            // panel are opened; otherwise the target is set and a whisper starts.
            GameObject k = button.transform.parent.gameObject;
		CUtil.Destroy(k);

            IcChatUIManager privateChat = IcCommonUIManager.Instance.ChatUIManage;
            if (privateChat == null)
            {
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                IcCommonUIManager.Instance.ShowWindow("citychat", EWindowOpenType.EWT_None, false);
                                IcCommonUIManager.Instance.ShowPrivatePanel(m_oRole);
            }
            else
            {
                privateChat.targetName = m_oRole.GetName();
                privateChat.ButtonWhispleEvent();
            }
	}

	private void IsHistoryBlack(GameObject button)
	{
		IcFriendData kData = CGameWorld.GetSocialityData().FindFriend(m_oRole.m_iDataId);
		if(kData != null)
		{
			// Blacklisting is offered only for an existing friend entry whose state is not 2;
			// every other case is faded with no handler.
			if(kData.m_iState == 2)
			{
				IcCommonUIManager.Instance.SetAlpha(button.transform,0.5f);
			} 
			else 
			{
				UIEventListener.Get(button).onClick = SetBlack;
			}
		}
		else 
		{
			IcCommonUIManager.Instance.SetAlpha(button.transform,0.5f);
		}
	}

	// 拉入黑名单
	private void SetBlack(GameObject button)
	{
		CGameWorld.GetSocialityData().SendBlackFriend(m_oRole.GetName(), m_oRole.m_iDataId, true);
		QuitPanel(button);
	}

	// 离开菜单界面
	private void QuitPanel(GameObject button)
	{
		// Assumes the button is a direct child of the menu container.
		GameObject k = button.transform.parent.gameObject;
		CUtil.Destroy(k);
	}
}
