/*
 * Reacts to boolean activation callbacks. OnActivate shows m_logPanel when the flag is false and
 * hides it when the flag is true. OnActivateUI passes the flag to the UI manager's ShowUI.
 */
using UnityEngine;

public class IcRegisterLogManage : MonoBehaviour {
	public GameObject m_logPanel;   
	void OnActivate(bool mCheck)
    {
          if(m_logPanel == null)
              return;
         if (!mCheck)
         {
             NGUITools.SetActive(m_logPanel, true);
         }
          else
         {
             NGUITools.SetActive(m_logPanel, false);
         }
       
    }

    void OnActivateUI(bool mCheck)
    {
        if (CGameWorld.GetUIManager() != null)
        {
            CGameWorld.GetUIManager().ShowUI(mCheck);
        }
    }
	  
}
