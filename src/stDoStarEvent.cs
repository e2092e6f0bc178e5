/*
 * Holds one star event's progress and formats its display name.
 */
using UnityEngine;

public class stDoStarEvent
{
    public stStarEvent m_pEvent;//星级事件
    public bool m_bEvent;       //事件是否是完成
    public int m_DoEvent;
    public string m_strName = string.Empty;
    public stDoStarEvent()
    {
        
    }

    /// <summary>
    /// Returns the name wrapped in a color: green once m_bEvent is set, white otherwise, and an
    /// empty string colored the same way when m_pEvent is null.
    /// </summary>
    public string GetStateName()
    {
        string nameStr = string.Empty;
        if (this.m_pEvent != null)
        {
            nameStr = m_strName;
            switch (this.m_pEvent.m_eType)
            {
                case eStarEventType.EventKillMonster:
                case eStarEventType.EventHeroDead:
                case eStarEventType.EventJiGuanDamage:
                case eStarEventType.EventNpc:
                case eStarEventType.EventKillBox:
                    //如果需要做的次数大于> 1 需要进行 浮窗 显示进度
                    if (this.m_pEvent.m_iValue2 > 1)
                    {
                        nameStr = string.Format("{0}({1}/{2})", m_strName, m_DoEvent, m_pEvent.m_iValue2);
                    }
                    else
                    {
                        nameStr = m_strName;
                    }
                    break;
            }
        }
        return IcColorDB.GetColorFormatStr(m_bEvent ? Color.green : Color.white, nameStr);
    }
}
