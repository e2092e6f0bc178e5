/*
 * Pairs one player servant item with one opponent item and a VS sprite between them. During
 * selection each UpdateInfo call refreshes one side and hides the sprite unless both items report
 * IsHave. After a fight both sides are refreshed at once, and the sprite always shows one of two
 * images chosen by bWin.
 */
using UnityEngine;

public class IcChallengeServant : MonoBehaviour
{
    [SerializeField]
    IcChallengeServantItem m_myServant;
    [SerializeField]
    IcChallengeServantItem m_tarServant;
    [SerializeField]
    UISprite m_spriteVS;

    public void UpdateInfo(CBaseCreature pRole, bool bMy, int iEndTime, bool bMySelect)
    {
        m_spriteVS.enabled = false;
        if (bMy)
        {
            m_myServant.UpdateInfo(pRole, bMy, iEndTime, bMySelect);
        }
        else
        {
            m_tarServant.UpdateInfo(pRole, bMy, iEndTime, bMySelect);
        }
        if (m_myServant.IsHave && m_tarServant.IsHave)
        {
            m_spriteVS.enabled = true;
        }
    }

    public void UpdateFightEndInfo(CBaseCreature pRole, CBaseCreature pTarRole, bool bWin)
    {
        m_spriteVS.enabled = true;
        m_myServant.UpdateInfo(pRole);
        m_tarServant.UpdateInfo(pTarRole);
        if (bWin)
        {
            m_spriteVS.spriteName = "icon_008";
        }
        else
        {
            m_spriteVS.spriteName = "icon_007";
        }
    }
}
