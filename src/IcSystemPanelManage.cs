/// <summary>
/// IcSystemPanelManage.cs
/// </summary>
using UnityEngine;
using System.Collections.Generic;


public class IcSystemPanelManage : IcUIPanelInfoManager
{
	public Transform m_panels;
	public  Transform m_updatePanel;			//更新面板
	public  Transform m_performancePanel;		//性能面板
	public  Transform m_landPanel;				//切换线路面板
	public  Transform m_forumPanel;			//论坛面板
	public  Transform m_gmPanel;				//在线GM
	
	/// <summary>
	/// Index into the performance popup items; it starts at IcSystemConfig.Quality and
	/// OnSelectionChange moves it to the position of the chosen item.
	/// </summary>
	private int index = 0;

	void Start()
	{
		InitSoundData();
		SetUpdateSelection();
		
		//init index with performance panel
		index = IcSystemConfig.Quality;
	}
	
	/// <summary>
	/// Hands the name "systempanel" to the inherited ClosePanel and then writes the sound settings
	/// to PlayerPrefs.
	/// </summary>
	private void ClosePanel()
	{
		ClosePanel("systempanel");
		SavePlayerPref();
	}
	
	private void SS(string s)
	{
		IcLog.Log(s);
	}
	
	/// <summary>
	/// 设定更新 面板选项
	/// </summary>
	private void SetUpdateSelection()
	{
		SetUpdateSelection(null);
	}
	
	private void SetUpdateSelection(GameObject go)
	{
		if (m_updatePanel != null)
		{
			ShowCurrentPanel(m_updatePanel);
		}
		
		if (go != null)
		{
		}
	}
	
	private void SetPerformanceSelection(GameObject go)
	{
		if (m_performancePanel != null)
		{
			ShowCurrentPanel(m_performancePanel);
		}
	}
	
	private void SetLandSelection(GameObject go)
	{
		if (m_landPanel != null)
		{
			ShowCurrentPanel(m_landPanel);
		}
	}
	
	private void SetForumSelection(GameObject go)
	{
		if (m_forumPanel != null)
		{
			ShowCurrentPanel(m_forumPanel);
		}
	}
	
	private void SetGMSelection(GameObject go)
	{
		if (m_gmPanel != null)
		{
			ShowCurrentPanel(m_gmPanel);
		}
	}
	
	private void SetAllPanelClose()
	{
		if (null == m_panels)
			return;
		foreach (Transform t in m_panels)
		{
			t.gameObject.SetActive(false);
		}
	}
	
	 /// <summary>
	 /// Acts only when the target is inactive: every child of m_panels is deactivated first and
	 /// then the target is activated, so one panel shows at a time. An already active target is
	 /// left as it is.
	 /// </summary>
	 void ShowCurrentPanel(Transform t)
	{	
		if (!t.gameObject.activeSelf)
		{
			SetAllPanelClose();
			t.gameObject.SetActive(true);
		}
	}
	
	
	void SetCurrentShadow(GameObject go)
	{
	}
	
	/// <summary>
	/// Runs on each enable, so the performance popup is reset to the stored quality level every
	/// time the panel opens, before SS is attached to onSelectionChange.
	/// </summary>
	private void OnEnable()
	{
		SetOptionSelection();
		
		UIPopupList pl = m_performancePanel.GetComponentInChildren<UIPopupList>();
		
		if (null == pl)
			return;
		
		pl.onSelectionChange += SS;
		
	}
	
	/// <summary>
	/// 设定性能 选项选定
	/// </summary>
	void SetOptionSelection()
	{
		UIPopupList pl = m_performancePanel.GetComponentInChildren<UIPopupList>();
		
		if (null == pl)
			return;
		
		List < string > ll=GetPopupList();
		
		if(null == ll)
			return;
		
		int q=IcSystemConfig.Quality;

		// Selects the item whose index equals the quality level. For example, quality 2 with four
		// items selects the third item, while a quality outside the item range leaves the
		// selection unchanged.
		for (int i=0,imax= ll.Count; i<imax; i++ )
		{			
			if(i==q)
			{
				pl.selection = ll[i];
			}
		}

	}
	
	/// <summary>
	/// Gets the popup list. 获得性能选项列表
	/// </summary>
	/// <returns>
	/// The popup list.
	/// </returns>
	private List<string> GetPopupList()
	{
		UIPopupList pl = m_performancePanel.GetComponentInChildren<UIPopupList>();
		
		if (null == pl)
			return null;
		
		List<string> ll = new List<string>();
		ll = pl.items;
		
		return ll;
	}
	
	private void OnSelectionChange(string s)
	{
		List<string> ll = GetPopupList();
		
		if (null == ll)
			return;
		
		// When several items equal s, the last match wins because the loop does not stop; if none
		// match, index keeps its previous value.
		for (int i=0,imax=ll.Count; i<imax; i++)
		{
			if (s == ll[i])
				index = i;
		}
	}
	
	private void UpdatePerformanceOption()
	{
	}
	#region sound option
	
	/// <summary>
	/// These four values are filled only by the slider and checkbox handlers below and are what
	/// SavePlayerPref writes; mutes are kept as 1 or 0.
	/// </summary>
	private float m_musicVolume{ get; set; }
	
	private float m_effectVolume{ get; set; }
	
	private int m_musicMute{ get; set; }
	
	private int m_effectMute{ get;set;	}
	
	private void OnSliderChangeMusic(float val)
	{
		// The music slider covers five times the stored music volume: a slider value of 1.0 sets
		// volume 0.2, and InitSoundData reads 0.2 back as 0.2 × 5 = 1.0.
		IcAudioSystem.Instance.SetVolume(eAudioType.Music , val * 0.2f );
		
		m_musicVolume = val;
	}
	
	private void OnSliderChangeEffect(float val)
	{
		IcAudioSystem.Instance.SetVolume(eAudioType.SoundEffect , val);
		
		IcAudioSystem.Instance.SetVolume(eAudioType.SoundUI , val);
		
		// One effect slider drives both the SoundEffect and SoundUI volumes, and InitSoundData
		// reads it back from SoundUI.
		m_effectVolume = val;
	}
	
	private void OnActivateMusic(bool mChecked)
	{
		IcAudioSystem.Instance.SetMute(eAudioType.Music , mChecked);
		
		m_musicMute = mChecked ? 1 : 0;
		
	}
	
	private void OnActivateEffect(bool mChecked)
	{
		IcAudioSystem.Instance.SetMute(eAudioType.SoundEffect , mChecked);
		
		IcAudioSystem.Instance.SetMute(eAudioType.SoundUI , mChecked);
		
		m_effectMute = mChecked ? 1 : 0;
	}
	
	public UISlider m_musicVolumeSlider = null;	
	
	public UISlider m_effectVolumeSlider = null;
	
	public UICheckbox m_musicMuteChecked = null;
	
	public UICheckbox m_effectMuteChecked = null;
	
	private void InitSoundData()
	{
		if ( null == m_musicVolumeSlider 
		|| null == m_effectVolumeSlider 
		|| null == m_musicMuteChecked 
		|| null == m_effectMuteChecked )
			return;
		
		m_musicVolumeSlider.sliderValue = IcAudioSystem.Instance.GetVolume(eAudioType.Music) * 5.0f;
		
		m_effectVolumeSlider.sliderValue = IcAudioSystem.Instance.GetVolume(eAudioType.SoundUI);
		
		m_musicMuteChecked.isChecked = IcAudioSystem.Instance.GetMute(eAudioType.Music);
		
		m_effectMuteChecked.isChecked = IcAudioSystem.Instance.GetMute(eAudioType.SoundUI);
	}
	
	/// <summary>
	/// 保存 本地用户 数据文件.
	/// </summary>
	/// <returns>The player preference.</returns>
	private bool SavePlayerPref()
	{
		// Returns false and logs an error if any PlayerPrefs call throws; keys written before that
		// call keep their new values.
		try
		{
			//save data to player pref
		
			PlayerPrefs.SetFloat("musicVolume" , m_musicVolume);
		
			PlayerPrefs.SetFloat("effectVolume" , m_effectVolume);
		
			PlayerPrefs.SetInt("musicMute" , m_musicMute );
		
			PlayerPrefs.SetInt("effectMute" , m_effectMute);
		}
		catch(System.Exception)
		{
			IcLog.LogError("Failed to save player preference data.");
			return false;
		}
		
		return true;
		
	}
	
	#endregion
	
	/// <summary>
	/// 切换 手机号 到 角色列表面板
	/// </summary>
	private void ReturnToAccount()
	{
		// Going back to role selection is requested only while the game reports being online,
		// whereas ReturnToLogin calls LoginAgain without that check.
		if (CGameWorld.IsGameOnline())
		{
			CGameWorld.GetGameHandler().LoginSelectAgain();
		}
	}
	
	/// <summary>
	/// 切换 账号
	/// </summary>
	private void ReturnToLogin()
	{
		CGameWorld.GetGameHandler().LoginAgain();
	}
	

}
