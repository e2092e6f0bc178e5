// Stand-in for the YunvaIM voice-chat SDK's data classes: users, messages and the session's chat
// records, as the game reads them.
using System.Collections.Generic;
using LitJson;

namespace YunvaIM
{
	public class UserInfo
	{
		public string OpenId;
		public string NickName;

		public static UserInfo JsonToUser(string json)
		{
			JsonData jd = JsonMapper.ToObject(json);
			UserInfo info = new UserInfo();
			info.OpenId = Field(jd, "openId");
			info.NickName = Field(jd, "nickName");
			return info;
		}

		internal static string Field(JsonData jd, string key)
		{
			return jd.IsObject && jd.ContainsKey(key) && jd[key] != null ? jd[key].ToString() : null;
		}

		public override string ToString()
		{
			return OpenId + " " + NickName;
		}
	}

	public class UserStatusInfo : IComparer<UserStatusInfo>
	{
		public string OpenId;
		public string NickName;

		public static UserStatusInfo JsonToUserStatusInfo(JsonData jd)
		{
			UserStatusInfo info = new UserStatusInfo();
			info.OpenId = UserInfo.Field(jd, "openId");
			info.NickName = UserInfo.Field(jd, "nickName");
			return info;
		}

		public int Compare(UserStatusInfo a, UserStatusInfo b)
		{
			return string.CompareOrdinal(a.NickName, b.NickName);
		}
	}

	public class UserAffirmInfo
	{
	}

	public class MsgInfo
	{
		public bool IsText;
		public bool IsLeft;
		public string text;
		public string playerName;
		public string TimeStamp;

		public MsgInfo(bool isText, bool isLeft)
		{
			IsText = isText;
			IsLeft = isLeft;
		}
	}

	public class P2PMessage
	{
		public JsonData Data;

		public static P2PMessage JsonToP2PMessage(string json)
		{
			P2PMessage message = new P2PMessage();
			message.Data = JsonMapper.ToObject(json);
			return message;
		}
	}

	public class WorldMessage
	{
	}

	public class ChatRecord
	{
		public List<MsgInfo> msgHistory = new List<MsgInfo>();
	}

	public class Session
	{
		static Session s_session = new Session();
		Dictionary<string, ChatRecord> m_conversations = new Dictionary<string, ChatRecord>();

		public UserInfo CurrentUser;

		public static Session Get()
		{
			return s_session;
		}

		public ChatRecord GetConversation(string openId)
		{
			ChatRecord record;
			if (!m_conversations.TryGetValue(openId ?? "", out record))
			{
				record = new ChatRecord();
				m_conversations[openId ?? ""] = record;
			}
			return record;
		}
	}
}
