/*
 * Keeps the live window objects under the UI root and creates, shows, hides or destroys them by
 * name. A window is built the first time it is opened, added to m_oWindows and found again by its
 * object name. Removing a window destroys it, so the next open builds a fresh copy. The ChangeTo
 * methods clear the windows and open the screen for a game state; the waiting and loading panels
 * are ordinary windows that survive the clear. The class also spawns the message queue in Awake
 * and holds chat and NPC task data shared by panels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 界面管理：按名字打开、隐藏、关闭界面（UI根节点上的组件）
/// A window is the object named after it under the UI root, made from its prefab "ui/name" with
/// its panel components; the table config/windows (name[Tab]panel classes, comma separated) gives them.
/// </summary>
public class IcUIManager : MonoBehaviour
{
	public enum AnimatorState
	{
		None,
		Open,
		Close
	}

	public const string WindowTablePath = "config/windows";
	public const string CREATE_ROLE_PANEL = "createrole";

	Dictionary<string, string> m_oWindowClass = null;
	/// <summary>
	/// Holds only the windows created by AddWindow; destroyed entries are pruned by GetWindow.
	/// </summary>
	List<GameObject> m_oWindows = new List<GameObject>();

	IcMessageQueue m_messageQueue;
	IcTaskForNpc m_npcTaskManage = new IcTaskForNpc();
	IcChatUIData m_chatUIData = new IcChatUIData();
	IcSendInfoData m_sendChatData = new IcSendInfoData();

	public IcMessageQueue MessageQueue
	{
		get { return m_messageQueue; }
	}

	void Awake()
	{
		m_messageQueue = CGameWorld.Spawn("ui/messagequeue", "messagequeue", transform).AddComponent<IcMessageQueue>();
		// The template gets an IcMessageQueueNode when its prefab lacks one, so each node cloned
		// from it carries the component.
		if (m_messageQueue.nodeTemplate != null && m_messageQueue.nodeTemplate.GetComponent<IcMessageQueueNode>() == null)
		{
			m_messageQueue.nodeTemplate.AddComponent<IcMessageQueueNode>();
		}
	}

	void LoadWindowTable()
	{
		m_oWindowClass = new Dictionary<string, string>();
		TextAsset asset = Resources.Load(WindowTablePath, typeof(TextAsset)) as TextAsset;
		if (asset == null)
		{
			IcLog.LogError(string.Format("{0} not found.", WindowTablePath));
			return;
		}
		// Line endings are normalized so that a trailing carriage return doesn't stay on the class
		// list.
		string[] lines = asset.text.Replace("\r\n", "\n").Split('\n');
		for (int i = 0; i < lines.Length; ++i)
		{
			string[] words = lines[i].Split('\t');
			// Rows with no tab or an empty name are skipped; a repeated name keeps the later class
			// list.
			if (words.Length >= 2 && words[0].Length > 0)
			{
				m_oWindowClass[words[0].Trim()] = words[1].Trim();
			}
		}
	}

	GameObject CreateWindow(string name)
	{
		if (m_oWindowClass == null)
		{
			LoadWindowTable();
		}
		string className;
		if (!m_oWindowClass.TryGetValue(name, out className))
		{
			IcLog.LogWarning(string.Format("window {0} not found.", name));
			return null;
		}
		GameObject go = null;
		UnityEngine.Object prefab = CGameWorld.GetResources().GetPrefab("ui/" + name);
		if (prefab != null)
		{
			go = UnityEngine.Object.Instantiate(prefab) as GameObject;
		}
		// A window whose prefab is missing is still built as an empty object, so its panel classes
		// can run on their own.
		if (go == null)
		{
			go = new GameObject();
		}
		go.name = name;
		// The window is made inactive before parenting and before panels are added, so the added
		// panels' Awake runs only when AddWindow activates it under the UI root.
		go.SetActive(false);
		CUtil.AddChild(transform, go.transform, false);
		string[] classes = className.Split(',');
		for (int i = 0; i < classes.Length; ++i)
		{
			string panel = classes[i].Trim();
			// Panels the prefab already has are not added twice; a class name that cannot be
			// resolved is logged and the window is returned without it.
			if (panel.Length > 0 && go.GetComponent(panel) == null && go.AddComponent(panel) == null)
			{
				IcLog.LogError(string.Format("window {0}: panel {1} not found.", name, panel));
			}
		}
		return go;
	}

	//打开界面（已打开的显示出来）
	public GameObject AddWindow(string name, EWindowOpenType type, float delay = 0f)
	{
		// An existing window is reused and only shown, so opening it twice never makes a second
		// copy.
		GameObject go = GetWindow(name);
		if (go == null)
		{
			go = CreateWindow(name);
			if (go == null)
			{
				return null;
			}
			m_oWindows.Add(go);
		}
		go.SetActive(true);
		return go;
	}

	//关闭界面
	public void RemoveWindow(string name)
	{
		GameObject go = GetWindow(name);
		if (go != null)
		{
			m_oWindows.Remove(go);
			go.SetActive(false);
			// At once: a window removed and shown again (ShowWindow clears the list first) must not have
			// the removed copy's OnDestroy clear what the new copy registered in its Awake.
			DestroyImmediate(go);
		}
	}

	//关闭全部界面；等待、加载界面（地图加载完时 HideLoading 关闭）和被面板盖住而隐藏的地图主界面（主城、战斗界面）留下，面板关闭时 SetWindow 再显示它
	public void RemoveAllWindow()
	{
		// Iterates over a copy because RemoveWindow removes entries from m_oWindows.
		List<GameObject> windows = new List<GameObject>(m_oWindows);
		string mapWindow = IcCommonUIManager.Instance.GetMapType();
		for (int i = 0; i < windows.Count; ++i)
		{
			// Example: with the main city window hidden behind a panel, activeSelf is false and
			// its name equals mapWindow, so it stays; while shown, it is removed like any other
			// window.
			if (windows[i] != null && windows[i].name != IcUIDefine.WAIT_PANEL && windows[i].name != IcUIDefine.LOADING_PANEL && (windows[i].activeSelf || windows[i].name != mapWindow))
			{
				RemoveWindow(windows[i].name);
			}
		}
	}

	public void HideAllWindow()
	{
		for (int i = 0; i < m_oWindows.Count; ++i)
		{
			// The waiting panel stays visible while every other window is hidden.
			if (m_oWindows[i] != null && m_oWindows[i].name != IcUIDefine.WAIT_PANEL)
			{
				m_oWindows[i].SetActive(false);
			}
		}
	}

	public void ShowWindow(string name, bool bShow)
	{
		GameObject go = GetWindow(name);
		// The map's own window, deleted (as by an expedition stage's win), opens again when shown.
		if (go == null && bShow && CGameWorld.GetMap() != null && name == IcCommonUIManager.Instance.GetMapType())
		{
			go = AddWindow(name, EWindowOpenType.EWT_None);
		}
		if (go != null)
		{
			go.SetActive(bShow);
		}
	}

	public GameObject GetWindow(string name)
	{
		// Destroyed windows compare equal to null in Unity, so they are dropped before the name
		// search; the first window with a matching name wins.
		m_oWindows.RemoveAll(w => w == null);
		for (int i = 0; i < m_oWindows.Count; ++i)
		{
			if (m_oWindows[i].name == name)
			{
				return m_oWindows[i];
			}
		}
		return null;
	}

	public bool IsHasWindow(string name)
	{
		return GetWindow(name) != null;
	}

	public bool IsWindowShow(string name)
	{
		GameObject go = GetWindow(name);
		// Uses activeSelf, so a window counts as shown even when a parent is inactive.
		return go != null && go.activeSelf;
	}

	//整个界面显示或隐藏
	public void ShowUI(bool bShow)
	{
		for (int i = 0; i < m_oWindows.Count; ++i)
		{
			if (m_oWindows[i] != null)
			{
				m_oWindows[i].SetActive(bShow);
			}
		}
	}

	//等待界面
	public void ShowWaiting(bool bShow)
	{
		if (bShow)
		{
			AddWindow(IcUIDefine.WAIT_PANEL, EWindowOpenType.EWT_None);
		}
		else
		{
			// Hiding the waiting panel destroys it, and the next ShowWaiting builds a new one.
			RemoveWindow(IcUIDefine.WAIT_PANEL);
		}
	}

	//加载界面
	public void ShowLoading()
	{
		AddWindow(IcUIDefine.LOADING_PANEL, EWindowOpenType.EWT_None);
	}

	//关闭加载界面，并显示其后的界面
	public void HideLoading(string nextWindow = null)
	{
		RemoveWindow(IcUIDefine.LOADING_PANEL);
		if (!string.IsNullOrEmpty(nextWindow))
		{
			// ShowWindow also rebuilds the map's window if it has been deleted.
			ShowWindow(nextWindow, true);
		}
	}

	public void ChangeToLogin()
	{
		RemoveAllWindow();
		AddWindow(IcUIDefine.m_loginAccountInput, EWindowOpenType.EWT_None);
	}

	public void ChangeToSelectRole()
	{
		RemoveAllWindow();
		AddWindow(IcUIDefine.SELECT_ACCOUNT_PANEL, EWindowOpenType.EWT_None);
	}

	public void ChangeToCreateRole()
	{
		RemoveAllWindow();
		AddWindow(CREATE_ROLE_PANEL, EWindowOpenType.EWT_None);
	}

	public void ChangeToMain(bool bClient)
	{
		RemoveAllWindow();
		// The map type is the name of the current map's window.
		AddWindow(IcCommonUIManager.Instance.GetMapType(), EWindowOpenType.EWT_None);
	}

	public IcTaskForNpc GetNpcTaskManage()
	{
		return m_npcTaskManage;
	}

	public IcChatUIData GetChatUIData()
	{
		return m_chatUIData;
	}

	public IcSendInfoData GetSendChatData()
	{
		return m_sendChatData;
	}
}
