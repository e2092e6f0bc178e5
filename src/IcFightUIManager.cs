/*
 * Runs the chat area of the fight screen. Start lays out a grid of face sprites from faceAtlas,
 * caches IcFightUIMessage and marks chat as fight chat. Input text goes out on the world channel.
 * Finished chat log entries are appended as "sender:message" lines to a rich text label, which is
 * repositioned against the log panel's clip range. The chat button hides the current map window
 * and opens the city chat window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IcFightUIManager : MonoBehaviour
{
    public UIAtlas faceAtlas;
    public GameObject faceParent;
    public GameObject dialogButton;
    public UIDragPanelContents content;
    public IcRichText chatText;
    public IcInput _input;
    public UIPanel chatlogPanel;

    private string m_name = string.Empty;
    private string m_msg = string.Empty;
    private Vector3 chatTextPosition;
    private Vector3 chatlogPanelPosition;
    private Vector4 chatlogPanelClip;

    private IcFightUIMessage m_message;

    [SerializeField]
    private GameObject m_chatButton = null;     // 频道聊天界面按钮
    
    /// <summary>
    /// Returns dialogButton unchanged when set and null otherwise, so callers still go through
    /// SetGameObjectActive's null check.
    /// </summary>
    private GameObject _dialogButton
    {
        get
        {
            if (dialogButton != null)
            {
                return dialogButton;
            }
            return null;
        }
    }

    void Awake()
    {
        if (null != m_chatButton)
        {
            UIEventListener.Get(m_chatButton).onClick = OnTriggerChatButton;
        }
    }

    void Start()
    {
        ShowFaceSymple();

        // Taken from the same GameObject.
        m_message = GetComponent<IcFightUIMessage>();
        InitChat();
    }

    void Update()
    {
    }

    private void ClickDialogButton()
    {
        SetGameObjectActive(_dialogButton, false);
    }

    private void ClickBlankArea()
    {
        SetGameObjectActive(_dialogButton, true);
    }

    private void SetGameObjectActive(GameObject go, bool state)
    {
        if (go != null)
        {
            NGUITools.SetActive(go, state);
        }
    }

    private void ShowChatText()
    {
        // Non-empty text is sent, and the input is cleared either way.
        if (_input != null)
        {
            if (!string.IsNullOrEmpty(_input.text))
            {
                SendChat();
            }

            _input.text = string.Empty;
        }
    }

    private IcChatUIData ChatData
    {
        get 
        {
            if (null != CGameWorld.GetUIManager())
            {
                return CGameWorld.GetUIManager().GetChatUIData();
            }
            return null;
        }
    }

    private void SendChat()
    {
        // Always sends on the world channel, with an empty string as the third argument.
        CGameWorld.GetGameHandler().SendChat((int)E_CHAT_TYPE.E_WORLD, _input.text, string.Empty);
    }

    private void InitChat()
    {
        if (ChatData != null)
        {
            // Clearing IsFinishSend at start means only entries flagged after this point are
            // picked up by UpdateChatContent.
            ChatData.IsFinishSend = false;
        }
		IcCommonUIManager.Instance.IsFightChat = true;
    }

    private void UpdateChatContent()
    {
        if (!CGameWorld.IsGameOnline())
        {
            return;
        }

        if (ChatData != null && ChatData.IsFinishSend)
        {
            // The flag is consumed before displaying, so each flagged log entry is appended only
            // once.
            ChatData.IsFinishSend = false;
            UpdateCurrentChatInfo(ChatData.CurrentLogData);
        }
    }

    private void UpdateCurrentChatInfo(LogData data)
    {
        m_name = data.m_sender;
        m_msg = data.m_msg;

        // The first line is written without a leading newline. Later lines are appended after
        // "\n", and drag content is enabled once there is more than one line.
        if (chatText.text != string.Empty)
        {
            chatText.text += ("\n" + string.Format("{0}:{1}", m_name, m_msg));
            content.enabled = true;
        }
        else
        {
            chatText.text = string.Format("{0}:{1}", m_name, m_msg);
        }
        chatText.label.text = chatText.text;
        ChangeRichPosition();
    }

    private void ChangeRichPosition()
    {
        Vector4 chatRange = chatlogPanel.clipRange;
        // If the text height fits inside the clip height (clipRange.w), the label is placed at
        // chatTextPosition.y minus that height. Otherwise the panel's stored position and clip are
        // restored.
        if (chatText.size.y <= chatRange.w)
        {
            chatText.label.transform.localPosition = new Vector3(chatText.label.transform.localPosition.x, chatTextPosition.y - chatText.size.y, -1f);
        }
        else
        {
            chatlogPanel.transform.localPosition = chatlogPanelPosition;
            chatlogPanel.clipRange = chatlogPanelClip;
        }
    }

    private void ShowFaceSymple()
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        List<UIAtlas.Sprite> faceList = faceAtlas.spriteList;

        foreach (UIAtlas.Sprite e in faceList)
        {
            // Grouping key is the two characters after the first 'f', for example "f03_a" gives
            // "03". Only the first sprite per key is kept. A name without 'f' gives IndexOf -1, so
            // its first two characters are used.
            int len = e.name.IndexOf('f');
            string t = e.name.Substring(len + 1, 2);

            if (!dic.ContainsKey(t))
            {
                dic.Add(t, e.name);
            }
        }
        int num = 0;

        ICollection doc = dic.Values;
        foreach (string name in doc)
        {
            UISprite ee;
            if (faceParent == null)
            {
                break;
            }
            ee = NGUITools.AddSprite(faceParent, faceAtlas, name);
            ee.MakePixelPerfect();
            ee.pivot = UIWidget.Pivot.TopLeft;
            // Three-column grid with 40-unit cells. For example, num = 4 lands at (40, -40, -1).
            ee.transform.localPosition = new Vector3(40 * (num % 3), -40 * (num / 3), -1f);
            ee.gameObject.AddComponent<UIButtonColor>();
            ee.gameObject.AddComponent<UIDragPanelContents>();
            ee.gameObject.AddComponent<IcInsertFaceSymbol>();
            ee.name = name;
            BoxCollider collider = NGUITools.AddWidgetCollider(ee.gameObject);
            // Dividing by the local scale keeps the collider at 40 by 40 after scaling. The centre
            // is offset by half the size because the pivot is TopLeft.
            collider.size = new Vector3(40 / ee.transform.localScale.x, 40 / ee.transform.localScale.y, 0);
            collider.center = new Vector3(collider.size.x * 0.5f, -collider.size.y * 0.5f, 0);
            num++;
        }
    }

    private void OnTriggerChatButton(GameObject go)
    {
        // Hides the window for the current map type before opening citychat.
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        IcCommonUIManager.Instance.ShowWindow("citychat");
    }
}
