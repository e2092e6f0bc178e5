/*
 * Draws one floor cell of the trial tower: the floor number, a background picture named by picId,
 * and a frame that marks the floor as passed, current or locked relative to selLvl. Passed and
 * current floors use the select frame, with the highlight effect on only for the current floor.
 * Locked floors use a box frame on every fifth floor.
 */
using UnityEngine;

public class IcTrialDesc : MonoBehaviour
{
    public const int ITEMS_NUM = 2;                 //物品个数直接设成2

    private const string m_unOpen = "icon_014";

    private const string m_selectFrameName = "icon_020";

    private const string m_lockFrameName = "icon_021";

    private const string m_boxLockFrameName = "icon_019";

    [SerializeField]
    private UILabel m_level;
    
    [SerializeField]
    private UILabel m_recommand;

    [SerializeField]
    private UISprite m_awardFirst;

    [SerializeField]
    private UISprite m_awardSecond;

    [SerializeField]
    private UISprite m_levelBackground;

    [SerializeField]
    private UISprite m_awardFirstPic;
    
    [SerializeField]
    private UISprite m_awardSecondPic;

    [SerializeField]
    private IcItemSlot m_awardFristItem;

    [SerializeField]
    private IcItemSlot m_awardSecondItem;

    private bool mTrigger;

    [SerializeField]
    private UISprite m_levelFrame;

    [SerializeField]
    private UISprite m_levelEffect;

    private Vector3 m_frameV3 = new Vector3(119, 125, 1);

    private Vector3 m_servantV3 = new Vector3(140, 140, 1);

    public bool trigger
    {
        get { return mTrigger; }
        // Assignments are discarded; the value comes only from mTrigger.
        set { }
    }

    /// <summary>
    /// Write-only switch for the highlight sprite; it does nothing when the sprite is missing.
    /// </summary>
    private bool LevelEffectEnable
    {
        set
        {
            if (m_levelEffect != null)
            {
                m_levelEffect.enabled = value;
            }
        }
    }

    public void Set(int level, int selLvl, int picId)
    {
        if (m_level != null)
        {
            m_level.text = string.Format(Language.Get("FormatCeng"), level + 1);
        }
        // Without a background or frame sprite, the method stops after the parts it has already
        // set.
        if (m_levelBackground == null)
        {
            return;
        }
        m_levelBackground.spriteName = picId.ToString();
        if (m_levelFrame == null)
        {
            return;
        }

        if (level < selLvl)                 //过关了
        {
            m_levelFrame.spriteName = m_selectFrameName;
            // A passed floor gets a fixed 119 x 125 frame and a pixel-perfect background, the
            // reverse of the current floor, which gets a pixel-perfect frame and a 140 x 140
            // background.
            m_levelFrame.cachedTransform.localScale = m_frameV3;
            m_levelBackground.MakePixelPerfect();
            LevelEffectEnable = false;
        }
        else if (level == selLvl)
        {
            m_levelFrame.spriteName = m_selectFrameName;
            m_levelFrame.MakePixelPerfect();
            m_levelBackground.cachedTransform.localScale = m_servantV3;
            LevelEffectEnable = true;
        }
        else
        {
            // Zero-based levels 4, 9, 14 and so on are floors 5, 10, 15 and take the box lock
            // frame.
            if ((level + 1) % 5 == 0)
            {
                m_levelFrame.spriteName = m_boxLockFrameName;
            }
            else
            {
                m_levelFrame.spriteName = m_lockFrameName;
            }
            m_levelFrame.MakePixelPerfect();
            m_levelBackground.MakePixelPerfect();
            LevelEffectEnable = false;
        }

        stTrialLvl trialLvl;
        if (!CGameWorld.GetTrialManager().GetTrialLevel(level, out trialLvl))
        {
            return;
        }
    }
}
