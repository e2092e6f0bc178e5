/*
 * Shows a boss damage ranking and the player's own damage figure. The component registers itself
 * as BossDpsRankUIManage on the common UI manager between Awake and OnDestroy. ReadRankInfo and
 * ReadMyDps each parse a packet into the label arrays. Clear blanks everything each time the
 * component is enabled.
 */
using UnityEngine;

public class IcBossDpsRankUI : MonoBehaviour
{
    public UILabel m_myDamage;
    public UILabel[] m_rankName;
    public UILabel[] m_rankDamage;

    void Awake()
    {
        IcCommonUIManager.Instance.BossDpsRankUIManage = this;
    }
    void OnDestroy()
    {
        IcCommonUIManager.Instance.BossDpsRankUIManage = null;
    }

    void OnEnable()
    {
        Clear();
    }

    public void ReadRankInfo(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return;
        }
        // Fields are read in a fixed order: an int, a byte count, then one string and one int per
        // entry. Every entry is read even when there are more entries than labels, so the packet
        // stays aligned.
        int i32MonsterId = pPacket.ReadInt();
        int t8Num = pPacket.ReadByte();
        for (int i = 0; i < t8Num; i++)
        {
            string name = pPacket.ReadString();
            int iScore = pPacket.ReadInt();

            if (i < m_rankName.Length && m_rankName[i] != null)
            {
                // Entries are numbered from 1, so the first name shows as "1." followed by the
                // name.
                m_rankName[i].text = (i + 1).ToString() + "." + name;
            }
            if (i < m_rankDamage.Length && m_rankDamage[i] != null)
            {
                m_rankDamage[i].text = (Language.Get("BossDps_Damage") + iScore.ToString());
            }
        }
        // Blanks the slots past the received count. If the count is at least the array length,
        // this loop does not run.
        for (int j = t8Num; j < m_rankName.Length; j++)
        {
            if (m_rankName[j] != null)
            {
                m_rankName[j].text = string.Empty;
            }
        }
        for (int j = t8Num; j < m_rankDamage.Length; j++)
        {
            if (m_rankDamage[j] != null)
            {
                m_rankDamage[j].text = string.Empty;
            }
        }
    }

    public void ReadMyDps(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return;
        }
        // The value arrives as a short scaled by 100, so 1234 shows as 12.34.
        int i32MyDps = pPacket.ReadShort();
        float fDps = (float)i32MyDps / 100;
        if (m_myDamage != null)
        {
            m_myDamage.text = string.Format(Language.Get("BossDps_MyDamage"), fDps);
        }
    }

    private void Clear()
    {
        if (m_myDamage != null)
        {
            // Shows the own-damage line formatted with 0 instead of leaving it empty.
            m_myDamage.text = string.Format(Language.Get("BossDps_MyDamage"), 0);
        }
        for (int j = 0; j < m_rankName.Length; j++)
        {
            if (m_rankName[j] != null)
            {
                m_rankName[j].text = string.Empty;
            }
        }
        for (int j = 0; j < m_rankDamage.Length; j++)
        {
            if (m_rankDamage[j] != null)
            {
                m_rankDamage[j].text = string.Empty;
            }
        }
    }
}
