// Stand-in for the YunvaIM voice-chat SDK's API: no network. Like the SDK, it answers through messages
// sent, a frame later, to the object named at SDKInit: the start completes, the login fails (there is
// no voice server), and a playback ends at once.
using System.Collections.Generic;
using UnityEngine;

namespace YunvaIM
{
	public interface YunvaIMListener { }

	public class ImAPI
	{
		static ImAPI s_instance;
		List<YunvaIMListener> m_listeners = new List<YunvaIMListener>();
		List<KeyValuePair<string, string>> m_pending = new List<KeyValuePair<string, string>>();
		string m_receiver;

		public static ImAPI GetInstance()
		{
			if (s_instance == null)
			{
				s_instance = new ImAPI();
			}
			return s_instance;
		}

		public List<YunvaIMListener> Listeners
		{
			get { return m_listeners; }
		}

		public void AddListener(YunvaIMListener listener)
		{
			if (!m_listeners.Contains(listener))
			{
				m_listeners.Add(listener);
			}
		}

		public void RemoveListener(YunvaIMListener listener)
		{
			m_listeners.Remove(listener);
		}

		public void SDKInit(string appId, bool isTest, string receiverName)
		{
			m_receiver = receiverName;
			new GameObject("YunvaIM").AddComponent<Dispatcher>();
			Answer("initCompleteResp", "init ok");
		}

		public void autoLogin(string tt, string channel)
		{
			Answer("onLoginFailResp", "no voice server");
		}

		public void setupVoiceRecognition(int language, int outputType)
		{
		}

		public void PlayAudioWithFilePath(string filePath)
		{
			Answer("onPlayAudioFinishResp", filePath);
		}

		public void PlayAudioWithUrl(string url)
		{
			Answer("onPlayAudioFinishResp", url);
		}

		public void stopPlayAudio()
		{
			Answer("onStopPlayAudioResp", "stopped");
		}

		void Answer(string method, string msg)
		{
			m_pending.Add(new KeyValuePair<string, string>(method, msg));
		}

		// Delivers the answers queued before this frame to the receiver object.
		class Dispatcher : MonoBehaviour
		{
			void Update()
			{
				ImAPI api = GetInstance();
				List<KeyValuePair<string, string>> answers = new List<KeyValuePair<string, string>>(api.m_pending);
				api.m_pending.Clear();
				GameObject receiver = GameObject.Find(api.m_receiver);
				foreach (KeyValuePair<string, string> answer in answers)
				{
					if (receiver != null)
					{
						receiver.SendMessage(answer.Key, answer.Value, SendMessageOptions.DontRequireReceiver);
					}
				}
			}
		}
	}
}
