// Stand-in for NGUI's input side: UICamera delivers the player's clicks and typing as NGUI's messages
// (OnClick, OnPress, ...), and the controls that receive them (UIEventListener, the buttons, UICheckbox,
// UISlider, UIScrollBar, UIInput, UIPopupList) keep their state and call back what the code registered.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public GameObject current;
	}

	static List<UICamera> s_list = new List<UICamera>();

	public static UICamera current;
	public static MouseOrTouch currentTouch = new MouseOrTouch();
	public static int currentTouchID = -1;
	public static RaycastHit lastHit;

	public bool useMouse = true;
	public bool useTouch = true;
	public bool allowMultiTouch = true;
	public bool stickyPress = true;

	// The camera that draws the first UI layer.
	public static Camera mainCamera
	{
		get { return s_list.Count > 0 ? s_list[0].GetComponent<Camera>() : null; }
	}

	// Nothing hovers in a console.
	public static bool IsHighlighted(GameObject go)
	{
		return false;
	}

	// Sends an event to go as its touch would, to whatever component on go has the method.
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null)
		{
			current = s_list.Count > 0 ? s_list[0] : null;
			currentTouch.current = go;
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
			currentTouch.current = null;
		}
	}

	void Awake()
	{
		s_list.Add(this);
	}

	void OnDestroy()
	{
		s_list.Remove(this);
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void IndexDelegate(GameObject go, int index);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void StringDelegate(GameObject go, string text);

	public VoidDelegate onClick;
	public IndexDelegate onClickIndex;
	public BoolDelegate onPress;
	public BoolDelegate onSelect;
	public StringDelegate onInput;
	// Handed back to onClickIndex.
	public int index = -1;

	void OnClick() { if (onClick != null) onClick(gameObject); if (onClickIndex != null) onClickIndex(gameObject, index); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
	void OnSelect(bool selected) { if (onSelect != null) onSelect(gameObject, selected); }
	void OnInput(string text) { if (onInput != null) onInput(gameObject, text); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null)
		{
			listener = go.AddComponent<UIEventListener>();
		}
		return listener;
	}

	public static UIEventListener Get(GameObject go, int index)
	{
		UIEventListener listener = Get(go);
		listener.index = index;
		return listener;
	}
}

public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color hover = new Color(0.6f, 1f, 0.2f, 1f);
	public Color pressed = Color.grey;

	public virtual void OnPress(bool isPressed)
	{
	}
}

public class UIButton : UIButtonColor
{
	bool m_enabled = true;

	// A disabled button's collider is off, so touches pass it by.
	public bool isEnabled
	{
		get { return m_enabled; }
		set
		{
			m_enabled = value;
			Collider col = GetComponent<Collider>();
			if (col != null)
			{
				col.enabled = value;
			}
		}
	}
}

public class UIButtonScale : MonoBehaviour
{
	public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
	public float duration = 0.2f;
}

public class UIButtonSound : MonoBehaviour
{
}

public class UIButtonOffset : MonoBehaviour
{
}

public class UICheckbox : MonoBehaviour
{
	public delegate void OnStateChange(bool state);

	public bool startsChecked = true;
	public OnStateChange onStateChange;
	bool m_checked;
	bool m_started;

	public bool isChecked
	{
		get { return m_started ? m_checked : startsChecked; }
		set
		{
			if (!m_started)
			{
				startsChecked = value;
			}
			else if (m_checked != value)
			{
				m_checked = value;
				if (onStateChange != null)
				{
					onStateChange(value);
				}
			}
		}
	}

	void Start()
	{
		m_checked = !startsChecked;
		m_started = true;
		isChecked = startsChecked;
	}

	void OnClick()
	{
		if (enabled)
		{
			isChecked = !isChecked;
		}
	}
}

public class UISlider : MonoBehaviour
{
	public Transform foreground;
	float m_value = 1f;

	public float sliderValue
	{
		get { return m_value; }
		set { m_value = Mathf.Clamp01(value); }
	}
}

public class UIScrollBar : MonoBehaviour
{
	float m_value;
	float m_size = 1f;

	public float scrollValue
	{
		get { return m_value; }
		set { m_value = Mathf.Clamp01(value); }
	}

	public float barSize
	{
		get { return m_size; }
		set { m_size = Mathf.Clamp01(value); }
	}
}

public class UIInput : MonoBehaviour
{
	public delegate void OnSubmit(string inputString);

	public UILabel label;
	public string defaultText = "";
	public bool selected;
	public OnSubmit onSubmit;
	string m_text = "";

	// What was typed; the label shows it, or the default text while it is empty.
	public string text
	{
		get { return m_text; }
		set
		{
			m_text = value ?? "";
			if (label != null)
			{
				label.text = m_text.Length > 0 ? m_text : defaultText;
			}
		}
	}

	// The Enter key: hands the typed text to onSubmit.
	public void Submit()
	{
		if (onSubmit != null)
		{
			onSubmit(m_text);
		}
	}
}

public class UIPopupList : MonoBehaviour
{
	public delegate void OnSelectionChange(string item);

	public UIAtlas atlas;
	public UIFont font;
	public List<string> items = new List<string>();
	public OnSelectionChange onSelectionChange;
	string m_selection;

	public string selection
	{
		get { return m_selection; }
		set
		{
			if (m_selection != value)
			{
				m_selection = value;
				if (onSelectionChange != null)
				{
					onSelectionChange(value);
				}
			}
		}
	}
}
