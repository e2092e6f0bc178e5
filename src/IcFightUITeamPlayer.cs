/*
 * Shows one team member in the boss fight list: the icon is looked up by type id through the role
 * manager, followed by the name, level and HP fill. UpdateInfo keeps the player so GetPlayerName
 * can return its name, or an empty string before any player is set. Each widget is null-checked,
 * and a missing one is skipped.
 */
using UnityEngine;

public class IcFightUITeamPlayer : MonoBehaviour
{
    [SerializeField]
    private UISprite m_playerIcons;
    [SerializeField]
    private UILabel m_playerLvls;
    [SerializeField]
    private UISprite m_playerHps;
    [SerializeField]
    private UILabel m_playerNames;

    private CBigBossPlayer m_pNowPlayer;

    public void UpdateInfo(CBigBossPlayer pRole)
    {
        if (pRole == null)
        {
            return;
        }
        m_pNowPlayer = pRole;

        IcRoleInfo pRoleInfo = CGameWorld.GetRoleManager().FindCreatureTP(pRole.m_iTypeId);
        if (pRoleInfo != null && m_playerIcons != null)
        {
            m_playerIcons.spriteName = pRoleInfo.IconSprite;
        }
        if (m_playerNames != null)
        {
            m_playerNames.text = pRole.m_szName;
        }
        if (m_playerLvls != null)
        {
            m_playerLvls.text = pRole.m_iLvl.ToString();
        }
    }

    public void UpdateHp(float iNum)
    {
        // Keeps the fill in range, so 1.3 shows as 1 and -0.2 shows as 0.
        iNum = Mathf.Clamp01(iNum);
        if (m_playerHps != null)
        {
            m_playerHps.fillAmount = iNum;
        }
    }

    public string GetPlayerName()
    {
        if (m_pNowPlayer != null)
        {
            return m_pNowPlayer.m_szName;
        }
        return string.Empty;
    }
}
