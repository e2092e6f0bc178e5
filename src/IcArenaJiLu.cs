/*
 * Fills one row of the arena fight history from a record: win or loss text with its colour and
 * state sprite, the opponent's hero icon, name and level, a change number, and how long ago the
 * fight took place.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;

public class IcArenaJiLu : MonoBehaviour
{
    [SerializeField]
    UISprite m_pState;
    [SerializeField]
    UISprite m_pHeroIcon;
    [SerializeField]
    UILabel m_pResult;
    [SerializeField]
    UILabel m_pChangeNum;
    [SerializeField]
    UILabel m_pName;
    [SerializeField]
    UILabel m_pLevel;
    [SerializeField]
    UILabel m_pTime;

    public void UpdateInfo(stJiLuData pData)
    {
        // Clear hides the state sprite and empties most labels but leaves the result label and
        // hero icon, so with null data those keep their earlier values.
        Clear();

        if (pData == null)
        {
            return;
        }

        if (pData.m_bWin)
        {
            m_pResult.text = Language.Get("TextWin");
            m_pResult.color = Color.yellow;
            m_pState.spriteName = "icon_038";
        }
        else
        {
            m_pResult.text = Language.Get("TextFail");
            m_pResult.color = Color.green;
            m_pState.spriteName = "icon_037";
        }

        m_pHeroIcon.spriteName = pData.m_iTarTypeId.ToString();
        // The state sprite chosen above stays hidden unless the change number is positive.
        if(pData.m_iChangeNum > 0)
        {
            m_pState.enabled = true;
            m_pChangeNum.text = pData.m_iChangeNum.ToString();
        }
        
        m_pName.text = pData.m_szName;
        m_pLevel.text = string.Format(Language.Get("LvlFormat"), pData.m_iTarLevel);
        // Elapsed time is server time minus record time, e.g. 5000 - 1400 = 3600 goes to the
        // formatter.
        m_pTime.text = CUtil.GetBeginTime(CGameWorld.GetApp().serverTime - pData.m_iTime);
    }
    
    void Clear()
    {
        m_pState.enabled = false;
        m_pChangeNum.text = string.Empty;
        m_pName.text = string.Empty;
        m_pLevel.text = string.Empty;
        m_pTime.text = string.Empty;
    }
}
