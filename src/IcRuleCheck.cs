/*
 * Shows a rule-explanation popup. CreateInstance destroys any open popup, adds a new instance of
 * the prefab under the common UI manager, and keeps it in current. On Start, the popup reads the
 * rule type from the UI data manager, so that type must be set beforehand. It then looks up the
 * rule's title and entries in the rule config and numbers the entries one per line. Closing
 * destroys the popup and resets the stored rule type to ERT_None.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class IcRuleCheck : MonoBehaviour
{
    public static IcRuleCheck current;

    private ERule_Type m_ruleType;

    // UI Serialized Fields.
    [SerializeField] GameObject m_closeButton;
    [SerializeField] UILabel m_title;
    [SerializeField] UILabel m_content;

    #region CREATE_INSTANCE
    public static IcRuleCheck CreateInstance()
    {
        if (current != null)
        {
            CUtil.Destroy(current.gameObject);
        }
        Object obj = Resources.Load("ui/control/RuleCheckPrefab");
        if (obj == null)
        {
            return null;
        }
        GameObject go = CUtil.AddChild(IcCommonUIManager.Instance.gameObject, obj);
        if (go == null)
        {
            return null;
        }
        go.transform.localPosition = new Vector3(0f, 0f, -300f);
        go.name = "RuleCheckInst";
        // The component may sit on the prefab root or any child, hence the search below go. When
        // none exists, current becomes null.
        current = go.GetComponentInChildren<IcRuleCheck>();
        return current;
    }
    #endregion

    #region INITIALIZATION
    void Start()
    {
        m_ruleType = CGameWorld.GetUIDataManager().ruleType;
        InitButtons();
        SetInfo();
    }

    void InitButtons()
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = TriggerCloseButton;
        }
    }
    #endregion

    #region EVENT_TRIGGERS
    void TriggerCloseButton(GameObject go)
    {
        // Resetting the shared rule type keeps it from carrying over to the next popup.
        CUtil.Destroy(gameObject);
        CGameWorld.GetUIDataManager().ruleType = ERule_Type.ERT_None;
    }
    #endregion

    #region UI_SETTERS
    string Title
    {
        set
        {
            if (m_title != null)
            {
                m_title.text = value;
            }
        }
    }

    string Content
    {
        set
        {
            if (m_content != null)
            {
                m_content.text = value;
            }
        }
    }
    #endregion

    // Helper method.
    void SetInfo()
    {
        // If the rule is not found, the labels keep their prefab text.
        stRuleData rule;
        if (CGameWorld.GetRuleConfig().GetRuleContents(m_ruleType, out rule))
        {
            Title = rule.m_strTitle;

            List<string> contents = rule.m_contents;
            StringBuilder sb = new StringBuilder();
            // Each entry becomes a "1.\tentry" line, and the lines are joined by newlines with
            // none after the last one.
            for (int i = 0; i < contents.Count; i++)
            {
                if (i == contents.Count - 1)
                {
                    sb.AppendFormat("{0}.\t{1}", i+1, contents[i]);
                }
                else
                {
                    sb.AppendFormat("{0}.\t{1}\n", i+1, contents[i]);
                }
            }
            if (sb != null)
            {
                Content = sb.ToString();
            }
        }
    }
}
