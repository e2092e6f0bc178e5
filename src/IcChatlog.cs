/*
 * Renders one chat log entry. SetRichtextContent takes a LogData record and picks a colour and
 * channel prefix from its type. It builds the sender/target heading, with a VIP tag when allowed,
 * fills the message, and moves the time label and dividing line below the message's measured
 * height. A message with the voice prefix hides its text and shows a voice bubble; clicking the
 * bubble plays the clip through PlatformScript and mutes game audio through RecordButton.
 * GetChatLogSize reports the entry's height from the current layout. ProcessNameIndex reads the
 * id, target name and attached data saved by SetRichtextContent, so it must run after that call.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class IcChatlog : MonoBehaviour
{
	public IcRichText   userName = null;
	public IcRichText   logText  = null;
	public UILabel      time     = null;
	public Transform    dividingLine = null;
	public GameObject     m_VoiceRightBG=null;// 语音右放背景,
	public UILabel    m_DurationTime=null;
	

	private int 	m_id = 0;
	private string  m_sender = string.Empty;
	private string  m_target = string.Empty;
	private string  m_targetName = string.Empty;
	/// <summary>
	/// Gap in local units between the time label and the dividing line; GetSpacingSizeY also adds
	/// it to the measured height.
	/// </summary>
	private float   spacingDividing = 9;
	[SerializeField]
	private GameObject m_itemInfo = null;
	[SerializeField]
	private GameObject m_itemBaoWu = null;

	/// <summary>
	/// Attached data of the last record; ProcessNameIndex picks clicked links from its list by
	/// index.
	/// </summary>
	private IcSendInfoData  itemChatData;

	/// <summary>
	/// Set by ProcessNameType and read by the one-argument ProcessNameIndex.
	/// </summary>
	private ENameType nameType;

	/// <summary>
	/// Message text with the voice prefix removed; OnPlay refuses to play when it is empty.
	/// </summary>
	string mVoiceUrl;
	string m_chatfileName=string.Empty;// 文本名字


	public void SetRichtextContent(LogData data, SByte channel)
	{
		// Cleared first, so it is reset even when a label is missing and the method returns early.
		CGameWorld.GetUIDataManager().ChatSpecialObjName = null;
		if(userName == null || logText == null || time == null)
			return;
		
		string chatChannelText = GetChatChannel((sbyte)data.m_type);
		Color  chatColorRGB    = GetChatColor((sbyte)data.m_type);

		m_sender = data.m_sender;
		m_target = data.m_target;
		m_id     = data.m_id;

		bool HasVip=true;
		string strmsg = data.m_msg;
		// A trailing two-character suffix starting with '|' is always stripped, and a final 'N'
		// suppresses the VIP tag: "hello|N" becomes "hello" with HasVip false, while "hi|Y"
		// becomes "hi" with the tag allowed. Messages of two characters or fewer are left as they
		// are.
		if( strmsg.Length > 2 && strmsg[strmsg.Length - 2] == '|')
		{
			if(strmsg[strmsg.Length - 1] == 'N')
			{
				HasVip = false;
			}

			strmsg = strmsg.Substring(0, strmsg.Length - 2);
		}

		logText.text = IcColorDB.GetColorFormatStr(chatColorRGB,strmsg);
		// Links inside the message text are treated as items, while links in the heading are
		// treated as roles.
		logText.label.mNameType = ENameType.ENT_Item;

		// For the player's own messages, the VIP level comes from the main role and only the
		// target name is wrapped in the #u02#c02 link markup.
		if(m_sender == CGameWorld.MainRole().GetName())
		{
			int iVipLv = CGameWorld.MainRole().GetVipLv();
			if(iVipLv > 0 && HasVip)
			{
				if(string.IsNullOrEmpty(m_target))
				{
					// Example: at VIP level 3 with no target, the heading is the channel prefix,
					// then "[VIP3]" in yellow, then the sender's name.
					userName.text = string.Format("{0}[ffff00][VIP{1}][-]{2}",chatChannelText,iVipLv,m_sender);
				}
				else 
				{
					userName.text = string.Format("{0}[ffff00][VIP{1}][-]" + Language.Get("Text_YouTalkOne"),chatChannelText,iVipLv,string.Format("#u02#c02{0}/c/u",m_target));
					// m_targetName changes here only when a target exists; with no target it keeps
					// its earlier value.
					m_targetName = m_target;
				}
			}
			else 
			{
				if(string.IsNullOrEmpty(m_target))
				{
					userName.text = string.Format("{0}{1}",chatChannelText,m_sender);
				}
				else 
				{
					userName.text = string.Format(Language.Get("Text_YouTalkTwo"),chatChannelText,string.Format("#u02#c02{0}/c/u",m_target));
					m_targetName = m_target;
				}
			}
			
			userName.label.mNameType = ENameType.ENT_Role;
		}
		else
		{
			// For other players' messages, clicking the name targets the sender, and the VIP level
			// comes from the record.
			m_targetName = m_sender;
			int vipLv = data.m_vipLvl;

			if(vipLv > 0 && HasVip)
			{
				Debug.Log("Status : " + HasVip.ToString());
				// Only in this VIP branch is m_sender replaced by the link-wrapped name, so later
				// reads see the decorated string.
				m_sender = string.Format("#u02#c02{0}/c/u",m_sender);
				if(string.IsNullOrEmpty(m_target))
				{
					userName.text = string.Format("{0}[ffff00][VIP{1}][-]{2}",chatChannelText,vipLv,m_sender);
				}
				else 
				{
					userName.text = string.Format("{0}[ffff00][VIP{1}][-]{2}" + Language.Get("Text_TalkWithYou"),chatChannelText,vipLv,m_sender);
				}
			}
			else
			{
				if(string.IsNullOrEmpty(m_target))
				{
					userName.text = string.Format("{0}#u02#c02{1}/c/u",chatChannelText,m_sender);
				}
				else 
				{
					userName.text = string.Format("{0}#u02#c02{1}/c/u" + Language.Get("Text_TalkWithYou"),chatChannelText,m_sender);
				}
			}
			userName.label.mNameType = ENameType.ENT_Role;
		}
		
		// Runs after the text is set, so logText.size reflects the new content when the time label
		// and divider are moved down.
		SetChatlogPosition(logText);
		time.text = data.m_time;
		itemChatData = data.m_pData; 	

		// The raw data.m_msg is tested here, not the stripped strmsg, and the text label filled
		// above is then hidden.
		if( data.m_msg.StartsWith("$YvIm$") )
		{
			logText.gameObject.SetActive(false);
			m_VoiceRightBG.SetActive(true);
			// Example: "$YvIm$abc_4|N" gives mVoiceUrl "abc_4|N"; splitting on '_' gives file name
			// "abc" and "4|N", which is cut to "4" and shown as 4". The part after '_' must
			// contain '|', or Substring receives a length of -1 and throws.
			mVoiceUrl=data.m_msg.Replace("$YvIm$", string.Empty);
			m_chatfileName = string.Empty;
			// Assigning onClick replaces any earlier handler rather than adding another one.
			UIEventListener.Get (m_VoiceRightBG).onClick = OnPlay;
			string[] temp = mVoiceUrl.Split(new char[1]{'_'});
			if(temp.Length>1)
			{
				m_chatfileName = temp[0];
				string tempTime=temp [1];
				tempTime=tempTime.Substring(0,tempTime.IndexOf("|"));
				m_DurationTime.text=string.Format("{0}\"",tempTime);
			}
		}
	}

	/// <summary>
	/// Plays only when a file name was parsed. It sets RecordButton's mute flag so that
	/// RecordButton.Update unmutes audio once playback stops.
	/// </summary>
	void OnPlay(GameObject go)
	{
		if(string.IsNullOrEmpty(mVoiceUrl))
		{
			IcLog.AddLogText("voiceUrl is null or empty");
			return;
		}

		Debug.Log("m_chatfileName = " + m_chatfileName);
		if(!string.IsNullOrEmpty(m_chatfileName))
		{
		    if(RecordButton.Get() != null) 
			{
				RecordButton.Get().SetBlackSound(true);
				RecordButton.Get().m_isSetBlackSound = true;
			}
			PlatformScript.Instance.playVoiceChat(m_chatfileName);
		}
	}

	// 根据不同的聊天类型，显示不同的默认颜色
	private Color GetChatColor(SByte iChannel)
	{
		// Types 0 to 3 map to golden, green, white and red; every other type, 4 and 5 included,
		// falls to red2.
		Color chatColor = Color.white;

		switch (iChannel)
		{
		case 0:chatColor = IcColorDB.golden;break;
		case 3:chatColor = IcColorDB.red;break;
		case 1:chatColor = IcColorDB.green;break;
		case 2:chatColor = IcColorDB.white;break;
		case 4:
		case 5:
		default:chatColor = IcColorDB.red2;break;
		}
		return chatColor;
	}

	// 显示聊天名称
	public string GetChatChannel(SByte iChannel)
	{
		// Uses the same colours as GetChatColor, except type 2, whose label is returned without
		// colour markup.
		string strChatChannel = string.Empty;

		switch (iChannel)
		{
		case 0:
			strChatChannel =IcColorDB.GetColorFormatStr(IcColorDB.golden,Language.Get("Text_ChatWorld"));
			break;
		case 3:
			strChatChannel =IcColorDB.GetColorFormatStr(IcColorDB.red,Language.Get("Text_ChatSiLiao"));
			break;
		case 1:
			strChatChannel =IcColorDB.GetColorFormatStr(IcColorDB.green,Language.Get("Text_ChatGuild"));
			break;
		case 2:
			strChatChannel =Language.Get("Text_ChatDuiWu");
			break;
		case 4:
		case 5:
		default:
			strChatChannel =IcColorDB.GetColorFormatStr(IcColorDB.red2,Language.Get("Text_ChatSystem"));
			break;
		}

		return strChatChannel;
	}

	/// <summary>
	/// Moves the time label down by the message height and puts the divider spacingDividing below
	/// it. Example: time at y=-40 with a message 60 high ends at y=-100, and the divider at y=-109.
	/// </summary>
	private void SetChatlogPosition(IcRichText rich)
	{
		Vector3 time  = this.time.transform.localPosition;
		Vector3 dividingLine = this.dividingLine.localPosition;
		
		this.time.transform.localPosition = new Vector3(time.x,time.y -logText.size.y, time.z);
		this.dividingLine.localPosition = new Vector3(dividingLine.x, this.time.transform.localPosition.y - spacingDividing ,dividingLine.z);
	}

	/// <summary>
	/// Sums the gap between name and text and the gap between text and divider, using absolute y
	/// values because the layout grows downward, then adds spacingDividing. Returns 0 if a
	/// reference is missing.
	/// </summary>
	private float GetSpacingSizeY()
	{
		if(this.userName == null ||logText == null || this.dividingLine == null)
			return 0;
		Vector3 userName = this.userName.transform.localPosition;
		Vector3 text = this.logText.transform.localPosition;
		Vector3 dividingLine = this.dividingLine.transform.localPosition;

		Vector2 userNameSize = this.userName.size;
		Vector2 logTestSize = this.logText.size;

		// Example: name at y=-10 and 20 high, text at y=-40, gives a gap of 10.
		float spacingUserNameAndText = Mathf.Abs(text.y) - Mathf.Abs(userName.y) - userNameSize.y;
		float spacingTextAndDividingLine = Mathf.Abs(dividingLine.y) - Mathf.Abs(text.y) - logTestSize.y;

		return spacingUserNameAndText + spacingTextAndDividingLine + spacingDividing;
	}

	public float GetChatLogSize()
	{
		float spacingSizeY = GetSpacingSizeY();

		// A 0 is read as missing references, so the whole height is reported as 0; a layout whose
		// gaps really sum to 0 also gives 0.
		if(spacingSizeY == 0)
			return 0;

		return spacingSizeY + userName.size.y + logText.size.y;
	}

	private void ProcessNameType(ENameType type)
	{
		this.nameType = type;
	}
	
	private void ProcessNameIndex(int index)
	{
		ProcessNameIndex(index, nameType);
	}

	private void ProcessNameIndex(int index,ENameType type)
	{
		// ENT_None ignores the click; ENT_Role opens the player menu; any other type is treated as
		// a link into the attached data.
		if(type == ENameType.ENT_None)
		{
			return;
		}

		if (type == ENameType.ENT_Role)
		{
			// Opens the chat operate panel through IcUIRoleInfo.SetRole, but only when the entry
			// carries a non-zero id.
			IcUIRoleInfo k = new IcUIRoleInfo();
			if (m_id != 0) 
			{
				k.SetRole(m_id,m_targetName);
			}
		}
		else
		{
			try
			{
				// An index past the list end does nothing. Any exception, such as a
				// NullReferenceException when no data was attached, is logged and not rethrown.
				List<object> list = itemChatData.GetDatalist();
				if (index < list.Count)
				{
					object obj = list[index];
					if (obj is CIsObject)
					{
						CIsObject k = obj as CIsObject;
						if (k != null)
						{
							GameObject ItemOrBaoInfo;
							if (CItemDefine.IsBaoWuType(k.m_pItem.m_eType))
							{
								// The popup prefab is chosen by item type. It is then moved under
								// this entry's grandparent at z=-80 so it is not nested inside the
								// log row.
								ItemOrBaoInfo = CUtil.AddChild(gameObject,m_itemBaoWu);
							}
							else
							{
								ItemOrBaoInfo = CUtil.AddChild(gameObject,m_itemInfo);
							}
							ItemOrBaoInfo.transform.parent = transform.parent.parent;
							ItemOrBaoInfo.transform.localPosition = new Vector3(0,0,-80f);
							ItemOrBaoInfo.GetComponentInChildren<IcEquipItemInfoUi>().InitData(k, null,true);
						}
					}
					else if (obj is IcRole)
					{
						IcMessageQueue.PushMessage((obj as IcRole).GetName());
					}
					else if (obj is CBigBossBaseInfoWorldTeam)
					{
						IcTeamManager IcTeamManager = CGameWorld.GetTeamManager();
						if(IcTeamManager != null)
						{
							var cbbbwt = obj as CBigBossBaseInfoWorldTeam;
							if(cbbbwt != null)
							{
								// Sends the negated info id together with the friend id.
								IcTeamManager.SendAddBigBoss(-cbbbwt.m_pInfo.m_iId, cbbbwt.m_iFriendId);
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				IcLog.LogError(e);
			}
		}
	}
}
