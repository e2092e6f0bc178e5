using System;
using UnityEngine;

/// <summary>
/// 语音聊天录放。Stand-in for the voice SDK: there is no voice service here, so every upload and
/// download reports failure through the callers' events, without network.
/// </summary>
public class VoiceRecord : MonoBehaviour
{
	public static event Action<string, int> onUploadVCSuccess;
	public static event Action<string, int> onUploadVCFailed;
	public static event Action<int> onDownloading;
	public static event Action onDownloadSuccess;
	public static event Action onDownloadFailed;

	AudioSource m_audioSource;
	float m_fRecordStart = -1f;

	public AudioSource audioSource
	{
		get
		{
			if (m_audioSource == null)
			{
				m_audioSource = gameObject.AddComponent<AudioSource>();
			}
			return m_audioSource;
		}
	}

	public void StartRecord()
	{
		m_fRecordStart = Time.time;
	}

	public void CancelRecord()
	{
		m_fRecordStart = -1f;
	}

	public void Upload()
	{
		int time = m_fRecordStart < 0f ? 0 : (int)(Time.time - m_fRecordStart);
		m_fRecordStart = -1f;
		if (onUploadVCFailed != null)
		{
			onUploadVCFailed("no voice service", time);
		}
	}

	public void Download(string fileName)
	{
		if (onDownloadFailed != null)
		{
			onDownloadFailed();
		}
	}
}
