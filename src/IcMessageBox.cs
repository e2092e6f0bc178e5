/*
 * Runs a single shared message-box window. ShowMessage opens the "messagebox" window through the
 * UI manager and fills its component with text, button labels, callbacks and arguments. If the
 * window or its component can't be obtained, the text only goes to the warning log. Either button
 * removes the window first and then invokes its stored callback with the stored arguments.
 */
using UnityEngine;

/// <summary>
/// 消息框：界面 messagebox，文本加确定/取消两个按钮
/// </summary>
public class IcMessageBox : MonoBehaviour
{
	public delegate void Callback(params object[] args);

	public const string WINDOW_NAME = "messagebox";

	[SerializeField]
	UILabel m_text;
	[SerializeField]
	GameObject m_okButton;
	[SerializeField]
	UILabel m_okLabel;
	[SerializeField]
	GameObject m_cancelButton;
	[SerializeField]
	UILabel m_cancelLabel;

	Callback m_onOk;
	Callback m_onCancel;
	object[] m_args;

	void Awake()
	{
		if (m_okButton != null)
		{
			UIEventListener.Get(m_okButton).onClick = OnOk;
		}
		if (m_cancelButton != null)
		{
			UIEventListener.Get(m_cancelButton).onClick = OnCancel;
		}
	}

	/// <summary>
	/// An empty okText falls back to the localized "OK". The cancel button shows only when
	/// cancelText is non-empty, so the overloads that pass null cancel text show just the OK
	/// button.
	/// </summary>
	void Set(string text, string okText, string cancelText, Callback ok, Callback cancel, object[] args)
	{
		m_onOk = ok;
		m_onCancel = cancel;
		m_args = args;
		if (m_text != null)
		{
			m_text.text = text;
		}
		if (m_okLabel != null)
		{
			m_okLabel.text = string.IsNullOrEmpty(okText) ? Language.Get("OK") : okText;
		}
		if (m_cancelLabel != null)
		{
			m_cancelLabel.text = cancelText;
		}
		if (m_cancelButton != null)
		{
			m_cancelButton.SetActive(!string.IsNullOrEmpty(cancelText));
		}
	}

	void OnOk(GameObject go)
	{
		// The callback is read before the window is removed and runs after the close. This lets a
		// callback open a new message box.
		Callback cb = m_onOk;
		CloseMessageBox();
		if (cb != null)
		{
			cb(m_args);
		}
	}

	void OnCancel(GameObject go)
	{
		Callback cb = m_onCancel;
		CloseMessageBox();
		if (cb != null)
		{
			cb(m_args);
		}
	}

	public static void ShowMessage(string text)
	{
		ShowMessage(text, null, null, null, null);
	}

	public static void ShowMessage(string text, Callback ok)
	{
		ShowMessage(text, null, null, ok, null);
	}

	public static void ShowMessage(string text, string okText, string cancelText, Callback ok)
	{
		ShowMessage(text, okText, cancelText, ok, null);
	}

	public static void ShowMessage(string text, string okText, string cancelText, Callback ok, Callback cancel, params object[] args)
	{
		IcUIManager ui = CGameWorld.GetUIManager();
		// Each call asks for the same window name, so a second message fills the one box instead
		// of stacking.
		GameObject go = ui != null ? ui.AddWindow(WINDOW_NAME, EWindowOpenType.EWT_None) : null;
		IcMessageBox box = go != null ? go.GetComponent<IcMessageBox>() : null;
		if (box == null)
		{
			IcLog.LogWarning(text);
			return;
		}
		box.Set(text, okText, cancelText, ok, cancel, args);
	}

	public static void CloseMessageBox()
	{
		IcUIManager ui = CGameWorld.GetUIManager();
		if (ui != null)
		{
			ui.RemoveWindow(WINDOW_NAME);
		}
	}

	//服务器提示：只带确定按钮的消息框
	public static void PushMessage(string text)
	{
		ShowMessage(text);
	}
}
