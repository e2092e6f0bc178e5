/*
 * Receives callbacks from the YunvaIM SDK as raw strings, turns some of them into typed objects
 * (the logged-in user, friend lists, search results, peer-to-peer messages), and passes each
 * result on to the registered listeners. Every callback follows the same pattern: it reads
 * ImAPI.GetInstance().Listeners, skips null entries, and calls the matching method only on entries
 * that implement the interface for that callback. Awake records the component in a static field so
 * Get can return it. Init registers the caller's init listener and starts the SDK at most once per
 * component. Callbacks that are not parsed hand their string on unchanged, so listeners must
 * decode those payloads themselves.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;


namespace YunvaIM
{
	/// <summary>
	/// Main implementation of YunvaIM delegate methods.
	/// </summary>
	public class YvImDelegate : MonoBehaviour, IYvImDelegate
	{
        /// <summary>
        /// Passed as the second argument to ImAPI.SDKInit. As a public field on a MonoBehaviour it
        /// can be set in the Unity inspector.
        /// </summary>
        public bool isTest;
        /// <summary>
        /// Application id passed as the first argument to ImAPI.SDKInit. It must be set in the
        /// inspector or in code before Init runs, because Init reads it only once.
        /// </summary>
        public string appId = "YOUR_APP_ID";
        /// <summary>
        /// Guards Init so ImAPI.SDKInit runs at most once for this component. Nothing in this class
        /// ever resets it.
        /// </summary>
        private bool isInited = false;
        /// <summary>
        /// Set by Awake. If several of these components exist, the last one to wake replaces the
        /// earlier ones.
        /// </summary>
        private static YvImDelegate _instance;

        /// <summary>
        /// Unity calls Awake when the component loads, so Get works only after that point in the
        /// scene's startup.
        /// </summary>
        void Awake()
        {
            _instance = this;
        }

        /// <summary>
        /// Throws NullReferenceException, and never returns null, when no instance has woken yet.
        /// Callers in Awake-time code can therefore fail depending on the order in which scripts
        /// wake.
        /// </summary>
        public static YvImDelegate Get()
        {
            if (_instance == null)
                throw new System.NullReferenceException("_instance");
            return _instance;
        }

		/// <summary>
		/// SDK Initial method.
		/// </summary>
		/// <param name="listener">Listener for SDK initial state.Notify the initial result.</param>
		public void Init(InitListener listener)
		{
            // On the second and later calls the whole block is skipped. A listener passed to a
            // later call is therefore not registered here.
            if (!isInited)
            {
                ImAPI api = ImAPI.GetInstance();
                // The listener is added before SDKInit is called, so it is already in the list
                // when initCompleteResp dispatches. If it is a YunvaAppState, that is what sets
                // its IsInited flag and starts login.
                api.AddListener(listener);
                // The third argument is the name of the GameObject this component is attached to.
                api.SDKInit(appId, isTest, name);
                // The flag is set only after SDKInit returns. If that call throws, the flag stays
                // false and Init can be tried again.
                isInited = true;
            }
		}

		#region InitListener implement method

		/// <summary>
		/// Forwards the SDK's init result to every InitListener. For a YunvaAppState this marks it
		/// initialised and immediately calls YvSignIn.
		/// </summary>
		public void initCompleteResp(string msg)
		{
			List<YunvaIMListener> listeners = ImAPI.GetInstance().Listeners;
			foreach (YunvaIMListener subListener in listeners) {
				if (subListener != null && subListener is YunvaIM.InitListener) {
					((InitListener)subListener).initCompleteResp(msg);
				}
			}
		}

		#endregion InitListener implement method

		#region LoginListener implement method
		/// <summary>
		/// Parses the logged-in user and notifies the login listeners.
		/// </summary>
		/// <param name="usrInfoStr">User information as JSON.</param>
		public void onLoginSuccessResp(string usrInfoStr)
		{
            // The JSON is parsed once before the loop, so every LoginListener receives the same
            // UserInfo instance.
            UserInfo uInfo = UserInfo.JsonToUser(usrInfoStr);
            Debug.Log(string.Format("login success: {0}", uInfo));
			List<YunvaIMListener> listeners = ImAPI.GetInstance().Listeners;
			foreach (YunvaIMListener subListener in listeners) {
				// YunvaAppState reacts by storing the user in Session.Get().CurrentUser.
				if (subListener != null && subListener is YunvaIM.LoginListener) {
                    ((YunvaIM.LoginListener)subListener).onLoginSuccessResp(uInfo);
				}
			}
		}
		
		/// <summary>
		/// The failure text is passed on unparsed. YunvaAppState reacts by calling YvSignIn again
		/// while its own attempt counter is below five.
		/// </summary>
		public void onLoginFailResp(string msg)
		{
			List<YunvaIMListener> listeners = ImAPI.GetInstance().Listeners;
			foreach (YunvaIMListener subListener in listeners) {
				if (subListener != null && subListener is YunvaIM.LoginListener) {
                    ((YunvaIM.LoginListener)subListener).onLoginFailResp(msg);
				}
			}
		}
		#endregion LoginListener implement method

		#region UserListener implement method

		public void getFriendListResp(string msg)
		{
            Debug.Log(string.Format("getFriendList: {0}", msg));
            // The message is read as a JSON array. Each element becomes one UserStatusInfo in
            // array order, so an empty array yields an empty list, which is still delivered to
            // listeners.
            JsonData jd = JsonMapper.ToObject(msg);
            List<UserStatusInfo> userStatusInfoList = new List<UserStatusInfo>();
            for (int i = 0; i < jd.Count; i++)
            {
                UserStatusInfo info = UserStatusInfo.JsonToUserStatusInfo(jd[i]);
                userStatusInfoList.Add(info);
            }
            List<YunvaIMListener> listeners = ImAPI.GetInstance().Listeners;
            foreach (YunvaIMListener subListener in listeners)
            {
                // Only UserListener implementers receive the parsed list.
                if (subListener != null && subListener is YunvaIM.UserListener)
                {
                    ((YunvaIM.UserListener)subListener).getFriendListResp(userStatusInfoList);
                }
            }
		}
		#endregion UserListener implement method

		#region AffirmListener implement method

		public void getAffirmListResp(string msg)
		{
			List<UserAffirmInfo> userAffirmInfoList = new List<UserAffirmInfo>();

			List<YunvaIMListener> listeners = ImAPI.GetInstance().Listeners;
			foreach (YunvaIMListener subListener in listeners) {
				if (subListener != null && subListener is YunvaIM.AffirmListener) {
					((YunvaIM.AffirmListener)subListener).getAffirmListResp(userAffirmInfoList);
				}
			}
		}

		#endregion AffirmListener implement method

		#region P2PListener implement method
		/// <summary>
		/// The result of sending a peer-to-peer message is forwarded as a raw string, with no
		/// parsing here.
		/// </summary>
		public void onP2PChatSendMsgResp(string msg)
		{
			List<YunvaIMListener> listeners = ImAPI.GetInstance().Listeners;
			foreach (YunvaIMListener subListener in listeners) {
				if (subListener != null && subListener is YunvaIM.P2PListener) {
					((YunvaIM.P2PListener)subListener).onP2PChatSendMsgResp(msg);
				}
			}
		}
		#endregion P2PListener implement method

		#region P2PNotifyListener implement method

		public void onP2PMessageNotify(string msgStr)
		{
			Debug.Log("++++++" + msgStr + "@@@@@@@@");
			// A null or empty payload returns before parsing, so no P2PNotifyListener is notified
			// for it.
			if (string.IsNullOrEmpty(msgStr)) {
				return;
			}
			// Parsed once before the loop, so every listener shares the same P2PMessage object.
			P2PMessage p2pMsg = P2PMessage.JsonToP2PMessage(msgStr);
			List<YunvaIMListener> listeners = ImAPI.GetInstance().Listeners;
			foreach (YunvaIMListener subListener in listeners) {
				if (subListener != null && subListener is YunvaIM.P2PNotifyListener) {
					((YunvaIM.P2PNotifyListener)subListener).onP2PMessageNotify(p2pMsg);
				}
			}
			return;
		}
		#endregion P2PNotifyListener implement method

		#region SystemListener implement method

		/// <summary>
		/// System notifications are forwarded unparsed to SystemListener implementers.
		/// </summary>
		public void onSystemMessageNotify(string msg)
		{
			List<YunvaIMListener> listeners = ImAPI.GetInstance().Listeners;
			foreach (YunvaIMListener subListener in listeners) {
				if (subListener != null && subListener is YunvaIM.SystemListener) {
					((YunvaIM.SystemListener)subListener).onSystemMessageNotify(msg);
				}
			}
		}
		#endregion SystemListener implement method

		#region AudioRecordListener implement method
        /// <summary>
        /// The recording result is forwarded as a raw string. Any file path or duration inside it
        /// must be read by the listener.
        /// </summary>
        public void onRecordAudioFinishResp(string msg) 
		{
			List<YunvaIMListener> listeners = ImAPI.GetInstance().Listeners;
			foreach (YunvaIMListener subListener in listeners) {
				if (subListener != null && subListener is YunvaIM.AudioRecordListener) {
					((YunvaIM.AudioRecordListener)subListener).onRecordAudioFinishResp(msg);
				}
			}
		}
		#endregion AudioRecordListener implement method

		#region PlayListener implement method

		/// <summary>
		/// The playback-finished result is forwarded unparsed to PlayListener implementers.
		/// </summary>
		public void onPlayAudioFinishResp(string msg)
		{
			List<YunvaIMListener> listeners = ImAPI.GetInstance().Listeners;
			foreach (YunvaIMListener subListener in listeners) {
				if (subListener != null && subListener is YunvaIM.PlayListener) {
					((YunvaIM.PlayListener)subListener).onPlayAudioFinishResp(msg);
				}
			}
		}
		#endregion PlayListener implement method

		#region SearchListener implement method

		public void onSearchFriendResp(string SearchInfoStr)
		{
			Debug.Log("search result: " + SearchInfoStr);
			List<UserStatusInfo> searchInfo = new List<UserStatusInfo>();
            // Parsed the same way as the friend list: one UserStatusInfo per element of the
            // top-level JSON array.
            JsonData jd = JsonMapper.ToObject(SearchInfoStr);
            for (int i = 0; i < jd.Count; i++)
            {
                UserStatusInfo info = UserStatusInfo.JsonToUserStatusInfo(jd[i]);
                searchInfo.Add(info);
            }
            // A fresh UserStatusInfo is passed as the comparer to List.Sort, so the order comes
            // from its Compare method. Unlike getFriendListResp, search results reach listeners
            // already sorted.
            searchInfo.Sort(new UserStatusInfo());
			List<YunvaIMListener> listeners = ImAPI.GetInstance().Listeners;
			foreach (YunvaIMListener subListener in listeners) {
				if (subListener != null && subListener is YunvaIM.SearchListener) {
					((YunvaIM.SearchListener)subListener).onSearchFriendResp(searchInfo);
				}
			}
		}
		#endregion SearchListener implement method

		#region LogoutListener implement method
		/// <summary>
		/// Called by LogoutListener.onLogoutResp in SDK
		/// </summary>
		/// <param name="str">Message.</param>
		public void onLogoutResp(string str)
		{
			// The logout result is forwarded unparsed to LogoutListener implementers.
			List<YunvaIMListener> listeners = ImAPI.GetInstance().Listeners;
			foreach (YunvaIMListener subListener in listeners) {
				if (subListener != null && subListener is YunvaIM.LogoutListener) {
					((YunvaIM.LogoutListener)subListener).onLogoutResp(str);
				}
			}
		}
		#endregion LogoutListener implement method

		#region VoiceRecognitionListener implement method

		/// <summary>
		/// Called by VoiceRecognitionListener.onWillStartTextRecognizeResp in SDK
		/// </summary>
		/// <param name="str">Message.</param>
		public void onWillStartTextRecognizeResp(string str)
		{
			// The four voice-recognition callbacks all dispatch to the same
			// VoiceRecognitionListener interface. One listener receives the start, will-finish,
			// did-finish and error events in whatever order the SDK sends them.
			List<YunvaIMListener> listeners = ImAPI.GetInstance().Listeners;
			foreach (YunvaIMListener subListener in listeners) {
				if (subListener != null && subListener is YunvaIM.VoiceRecognitionListener) {
					((YunvaIM.VoiceRecognitionListener)subListener).onWillStartTextRecognizeResp(str);
				}
			}
		}

		/// <summary>
		/// Called by VoiceRecognitionListener.onWillFinishTextRecognizeResp in SDK
		/// </summary>
		/// <param name="str">Message.</param>
		public void onWillFinishTextRecognizeResp(string str)
		{
			List<YunvaIMListener> listeners = ImAPI.GetInstance().Listeners;
			foreach (YunvaIMListener subListener in listeners) {
				if (subListener != null && subListener is YunvaIM.VoiceRecognitionListener) {
					((YunvaIM.VoiceRecognitionListener)subListener).onWillFinishTextRecognizeResp(str);
				}
			}
		}

		/// <summary>
		/// Called by VoiceRecognitionListener.onDidFinishTextRecognizeResp in SDK
		/// </summary>
		/// <param name="str">Message.</param>
		public void onDidFinishTextRecognizeResp(string str)
		{
			// This log line is the only difference from the other voice-recognition callbacks. It
			// is written before any listener runs.
			Debug.Log("onDidFinish...");
			List<YunvaIMListener> listeners = ImAPI.GetInstance().Listeners;
			foreach (YunvaIMListener subListener in listeners) {
				if (subListener != null && subListener is YunvaIM.VoiceRecognitionListener) {
					((YunvaIM.VoiceRecognitionListener)subListener).onDidFinishTextRecognizeResp(str);
				}
			}
		}

		/// <summary>
		/// Called by VoiceRecognitionListener.onRecognitionErrorResp in SDK
		/// </summary>
		/// <param name="str">Message.</param>
		public void onRecognitionErrorResp(string str)
		{
			// A recognition error reaches listeners as a raw string. The matching did-finish
			// callback is a separate event, and this class does not link the two.
			List<YunvaIMListener> listeners = ImAPI.GetInstance().Listeners;
			foreach (YunvaIMListener subListener in listeners) {
				if (subListener != null && subListener is YunvaIM.VoiceRecognitionListener) {
					((YunvaIM.VoiceRecognitionListener)subListener).onRecognitionErrorResp(str);
				}
			}
		}
		#endregion VoiceRecognitionListener implement method

		#region FriendListener implement method

		/// <summary>
		/// Called by FriendListener.getBlacklistResp in SDK
		/// </summary>
		/// <param name="str">Message.</param>
		public void getBlacklistResp(string str)
		{
			// Every friend and blacklist callback below goes to the single FriendListener
			// interface with its string unparsed. A FriendListener implementer must therefore
			// provide all of these methods.
			List<YunvaIMListener> listeners = ImAPI.GetInstance().Listeners;
			foreach (YunvaIMListener subListener in listeners) {
				if (subListener != null && subListener is YunvaIM.FriendListener) {
					((YunvaIM.FriendListener)subListener).getBlacklistResp(str);
				}
			}
		}

		/// <summary>
		/// Called by FriendListener.onAddFriendResp in SDK
		/// </summary>
		/// <param name="str">Message.</param>
		public void onAddFriendResp(string str)
		{
			List<YunvaIMListener> listeners = ImAPI.GetInstance().Listeners;
			foreach (YunvaIMListener subListener in listeners) {
				if (subListener != null && subListener is YunvaIM.FriendListener) {
					((YunvaIM.FriendListener)subListener).onAddFriendResp(str);
				}
			}
		}

		/// <summary>
		/// Called by FriendListener.onDeleteFriendResp in SDK
		/// </summary>
		/// <param name="str">Message.</param>
		public void onDeleteFriendResp(string str)
		{
			List<YunvaIMListener> listeners = ImAPI.GetInstance().Listeners;
			foreach (YunvaIMListener subListener in listeners) {
				if (subListener != null && subListener is YunvaIM.FriendListener) {
					((YunvaIM.FriendListener)subListener).onDeleteFriendResp(str);
				}
			}
		}

		/// <summary>
		/// Called by FriendListener.onAcceptFriendResp in SDK
		/// </summary>
		/// <param name="str">Message.</param>
		public void onAcceptFriendResp(string str)
		{
			// Acceptance results are forwarded as-is. This class keeps no friend list of its own
			// to update.
			List<YunvaIMListener> listeners = ImAPI.GetInstance().Listeners;
			foreach (YunvaIMListener subListener in listeners) {
				if (subListener != null && subListener is YunvaIM.FriendListener) {
					((YunvaIM.FriendListener)subListener).onAcceptFriendResp(str);
				}
			}
		}

		/// <summary>
		/// Called by FriendListener.onRejectFriendResp in SDK
		/// </summary>
		/// <param name="str">Message.</param>
		public void onRejectFriendResp(string str)
		{
			List<YunvaIMListener> listeners = ImAPI.GetInstance().Listeners;
			foreach (YunvaIMListener subListener in listeners) {
				if (subListener != null && subListener is YunvaIM.FriendListener) {
					((YunvaIM.FriendListener)subListener).onRejectFriendResp(str);
				}
			}
		}

		/// <summary>
		/// Called by FriendListener.onAddFriendAgreeAffirmNotify in SDK
		/// </summary>
		/// <param name="str">Message.</param>
		public void onAddFriendAgreeAffirmNotify(string str)
		{
			// Agree and reject confirmations come through separate callbacks, both to
			// FriendListener.
			List<YunvaIMListener> listeners = ImAPI.GetInstance().Listeners;
			foreach (YunvaIMListener subListener in listeners) {
				if (subListener != null && subListener is YunvaIM.FriendListener) {
					((YunvaIM.FriendListener)subListener).onAddFriendAgreeAffirmNotify(str);
				}
			}
		}

		/// <summary>
		/// Called by FriendListener.onAddFriendRejectAffirmNotify in SDK
		/// </summary>
		/// <param name="str">Message.</param>
		public void onAddFriendRejectAffirmNotify(string str)
		{
			List<YunvaIMListener> listeners = ImAPI.GetInstance().Listeners;
			foreach (YunvaIMListener subListener in listeners) {
				if (subListener != null && subListener is YunvaIM.FriendListener) {
					((YunvaIM.FriendListener)subListener).onAddFriendRejectAffirmNotify(str);
				}
			}
		}

		/// <summary>
		/// Called by FriendListener.onRemoveFriendNotify in SDK
		/// </summary>
		/// <param name="str">Message.</param>
		public void onRemoveFriendNotify(string str)
		{
			List<YunvaIMListener> listeners = ImAPI.GetInstance().Listeners;
			foreach (YunvaIMListener subListener in listeners) {
				if (subListener != null && subListener is YunvaIM.FriendListener) {
					((YunvaIM.FriendListener)subListener).onRemoveFriendNotify(str);
				}
			}
		}

		/// <summary>
		/// Called by FriendListener.onAddFriendNotify in SDK
		/// </summary>
		/// <param name="str">Message.</param>
		public void onAddFriendNotify(string str)
		{
			List<YunvaIMListener> listeners = ImAPI.GetInstance().Listeners;
			foreach (YunvaIMListener subListener in listeners) {
				if (subListener != null && subListener is YunvaIM.FriendListener) {
					((YunvaIM.FriendListener)subListener).onAddFriendNotify(str);
				}
			}
		}

		/// <summary>
		/// Called by FriendListener.onAddBlackListResp in SDK
		/// </summary>
		/// <param name="str">Message.</param>
		public void onAddBlackListResp(string str)
		{
			// Adding to and removing from the blacklist each have their own callback with an
			// unparsed result string.
			List<YunvaIMListener> listeners = ImAPI.GetInstance().Listeners;
			foreach (YunvaIMListener subListener in listeners) {
				if (subListener != null && subListener is YunvaIM.FriendListener) {
					((YunvaIM.FriendListener)subListener).onAddBlackListResp(str);
				}
			}
		}

		/// <summary>
		/// Called by FriendListener.onDeleteBlackListResp in SDK
		/// </summary>
		/// <param name="str">Message.</param>
		public void onDeleteBlackListResp(string str)
		{
			List<YunvaIMListener> listeners = ImAPI.GetInstance().Listeners;
			foreach (YunvaIMListener subListener in listeners) {
				if (subListener != null && subListener is YunvaIM.FriendListener) {
					((YunvaIM.FriendListener)subListener).onDeleteBlackListResp(str);
				}
			}
		}
		#endregion FriendListener implement method

		#region WorldRespListener implement method

		/// <summary>
		/// Called by WorldRespListener.onWorldChatSendMsgResp in SDK
		/// </summary>
		/// <param name="str">Message.</param>
		public void onWorldChatSendMsgResp(string str)
		{
			// The world chat send result goes only to WorldRespListener implementers, a different
			// interface from the P2P send result.
			List<YunvaIMListener> listeners = ImAPI.GetInstance().Listeners;
			foreach (YunvaIMListener subListener in listeners) {
				if (subListener != null && subListener is YunvaIM.WorldRespListener) {
					((YunvaIM.WorldRespListener)subListener).onWorldChatSendMsgResp(str);
				}
			}
		}
		#endregion WorldRespListener implement method

		#region StopPlayAudioListener implement method

		/// <summary>
		/// Called by StopPlayAudioListener.onStopPlayAudioResp in SDK
		/// </summary>
		/// <param name="str">Message.</param>
		public void onStopPlayAudioResp(string str)
		{
			// The stop-playback result is dispatched to StopPlayAudioListener, not to
			// PlayListener, so a class must implement both interfaces to see both end-of-playback
			// events.
			List<YunvaIMListener> listeners = ImAPI.GetInstance().Listeners;
			foreach (YunvaIMListener subListener in listeners) {
				if (subListener != null && subListener is YunvaIM.StopPlayAudioListener) {
					((YunvaIM.StopPlayAudioListener)subListener).onStopPlayAudioResp(str);
				}
			}
		}
		#endregion StopPlayAudioListener implement method

		#region UploadVoiceListener implement method

		/// <summary>
		/// Called by UploadVoiceListener.onUploadVoiceMessageResp in SDK
		/// </summary>
		/// <param name="str">Message.</param>
		public void onUploadVoiceMessageResp(string str)
		{
			// The upload result is forwarded unparsed. Any file location inside it must be
			// extracted by the listener.
			List<YunvaIMListener> listeners = ImAPI.GetInstance().Listeners;
			foreach (YunvaIMListener subListener in listeners) {
				if (subListener != null && subListener is YunvaIM.UploadVoiceListener) {
					((YunvaIM.UploadVoiceListener)subListener).onUploadVoiceMessageResp(str);
				}
			}
		}
		#endregion UploadVoiceListener implement method

		#region LoginChannelListener implement method

		/// <summary>
		/// Called by LoginChannelListener.onLoginChannelResp in SDK
		/// </summary>
		/// <param name="str">Message.</param>
		public void onLoginChannelResp(string str)
		{
			// Only LoginChannelListener implementers receive channel-login results.
			List<YunvaIMListener> listeners = ImAPI.GetInstance().Listeners;
			foreach (YunvaIMListener subListener in listeners) {
				if (subListener != null && subListener is YunvaIM.LoginChannelListener) {
					((YunvaIM.LoginChannelListener)subListener).onLoginChannelResp(str);
				}
			}
		}

		/// <summary>
		/// Called by LogoutChannelListener.onLogoutChannelResp in SDK
		/// </summary>
		/// <param name="str">Message.</param>
		public void onLogoutChannelResp(string str)
		{
			// Although it sits in the same region as onLoginChannelResp, this tests for
			// LogoutChannelListener. A class that implements only LoginChannelListener does not
			// receive channel-logout results.
			List<YunvaIMListener> listeners = ImAPI.GetInstance().Listeners;
			foreach (YunvaIMListener subListener in listeners) {
				if (subListener != null && subListener is YunvaIM.LogoutChannelListener) {
					((YunvaIM.LogoutChannelListener)subListener).onLogoutChannelResp(str);
				}
			}
		}
		#endregion LoginChannelListener implement method

	}

}
