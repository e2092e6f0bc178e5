/*
 * Shows the newest chat line in a small tip label, reading either the general list or the guild
 * list depending on m_isOnlyGuildTip. OnEnable refreshes at once; after that, Update refreshes
 * whenever the regulator built in Start with 0.5f reports ready. UpdateChatInfo reads entries from
 * the end of the list backward, one per label, and prefixes the sender name in blue, adding a
 * yellow VIP tag when the VIP level is positive.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcChatTipUI : MonoBehaviour 
{ 
    private IcUIManager pUiManage = null; 

    //每次只显示聊天固定条数
    private const int MAX_LABLE_NUM = 1;

    [SerializeField]
    private IcRichText[] m_chatLabs = new IcRichText[MAX_LABLE_NUM]; 

	private int m_listCount = 0; 

	// Use this for initialization
	void Start() 
    {
        m_regulator = new IcRegulator(0.5f);
	}
	
	// Update is called once per frame
	void Update() 
    { 
        UpdateChatList();
	}

    private IcChatUIData ChatUIData 
    { 
        get 
        {
            if (pUiManage == null)
            {
                pUiManage = CGameWorld.GetUIManager();
            }
            
            if (pUiManage != null)
            {
                return pUiManage.GetChatUIData();
            }
            return null;
        }
    } 

	private List<LogData> m_logList = new List<LogData>(); 
    private IcRegulator m_regulator = null;

	private void UpdateChatList()
    { 
        if (m_regulator!=null&&m_regulator.IsReady())
        {
            if (ChatUIData == null)
            {
                return;
            } 

            if (!m_isOnlyGuildTip)
            {
                m_logList = ChatUIData.GetChatList();
            }
            else
            {
                m_logList = ChatUIData.GetGuildChatList(); 
            }

            UpdateChatInfo();
        }        
    }


    private void UpdateChatInfo()
    {
        // Walks back from the newest entry. For example, with 4 entries and one label, label 0
        // shows entry 3. An empty list gives -1 on the first pass, so the loop breaks and labels
        // keep their old text.
        m_listCount = m_logList.Count;

        for (int i = 0; i < MAX_LABLE_NUM; i++)
        {
            --m_listCount;
            if (m_listCount > -1)
            {
                string vipStr = string.Empty;
                bool bIsShowVip = true;
                string strMsg = m_logList[m_listCount].m_msg;
                // A message ending in "|N" with at least three characters hides the VIP tag;
                // "hello|N" shows only the sender, then "hello" once cut at the separator below.
                if (strMsg.Length > 2 && strMsg[strMsg.Length - 2] == '|' && strMsg[strMsg.Length - 1] == 'N')
                {
                    bIsShowVip = false;
                }
                int iVipLvl = m_logList[m_listCount].m_vipLvl;
                if (iVipLvl > 0 && bIsShowVip)
                {
                    vipStr = IcColorDB.GetColorFormatStr(IcColorDB.blue, m_logList[m_listCount].m_sender);
                    vipStr = string.Format("[ffff00][VIP{0}][-]{1}", iVipLvl, vipStr);
                }
                else
                {
                    vipStr = IcColorDB.GetColorFormatStr(IcColorDB.blue, m_logList[m_listCount].m_sender);
                }

                // An empty message is replaced inside the list entry itself by the special object
                // name, when one is set.
                if (string.IsNullOrEmpty(m_logList[m_listCount].m_msg) && !string.IsNullOrEmpty(CGameWorld.GetUIDataManager().ChatSpecialObjName))
                {
                    m_logList[m_listCount].m_msg = CGameWorld.GetUIDataManager().ChatSpecialObjName;
                }

                // Messages starting with this marker show the fixed "#f16" text instead of their
                // content.
                if (m_logList[m_listCount].m_msg.StartsWith("$YvIm$"))
                { 
                    m_chatLabs[i].text = string.Format("{0}:{1}", vipStr, "#f16");
                }
                else
                {
                    // Everything from the first '|' onward is dropped from the displayed text.
                    int sepIndex = strMsg.IndexOf("|");
                    if (sepIndex >= 0)
                    {
                        strMsg = strMsg.Substring(0, sepIndex);
                    }
                    m_chatLabs[i].text = string.Format("{0}:{1}", vipStr, strMsg);
                }
            }
            else
            {
                break;
            }
        }
    }

    [SerializeField]
    private bool m_isOnlyGuildTip = false;

    void OnEnable()
    {
        if (!m_isOnlyGuildTip)
        {
            m_logList = ChatUIData.GetChatList();
        }
        else
        {
            m_logList = ChatUIData.GetGuildChatList();
        }

        UpdateChatInfo();
    }
}
