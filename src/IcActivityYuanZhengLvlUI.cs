/*
 * Sets one level button to locked or unlocked, based on its index, the highest open index and
 * whether a chest is still pending. From that it chooses the sprite, the label text, the collider
 * state and the highlight effect.
 */
using UnityEngine;

public class IcActivityYuanZhengLvlUI : MonoBehaviour 
{
    /// <summary>
    /// 可开放的当前大关卡图标 00-14
    /// </summary>
    private const string UNLOCK_LVL_NAME = "bg_008";

    /// <summary>
    /// 可开放的当前大关卡boss图标
    /// </summary>
    private const string UNLOCK_LVL_BOSS_NAME = "bg_009";

    /// <summary>
    /// 不可开放的当前大关卡图标
    /// </summary>
    private const string LOCK_LVL_NAME = "bg_010";

    private BoxCollider m_collider;

    [SerializeField]
    private UISprite m_icon;

    [SerializeField]
    private UILabel m_lvlText;

    [SerializeField]
    private UILabel m_lvlNum;

    [SerializeField]
    private GameObject m_lock;

    [SerializeField]
    private GameObject m_unLock;

    [SerializeField]
    private UISprite m_effect;

    void Awake()
    {
        // The collider is fetched in Awake, so SetInfo must run after Awake for the enable setters
        // to reach it.
        m_collider = GetComponent<BoxCollider>();
    }

    #region ExternInterface
    private bool ColliderEnable
    {
        set
        {
            if (m_collider != null)
            {
                m_collider.enabled = value;
            }
        }
    }

    private string Icon
    {
        set
        {
            if (m_icon != null)
            {
                m_icon.spriteName = value;
            }
        }
    }

    private string LvlText
    {
        set
        {
            if (m_lvlText != null)
            {
                m_lvlText.text = value;
            }
        }
    }

    private string LvlNum
    {
        set
        {
            if (m_lvlNum != null)
            {
                m_lvlNum.text = value;
            }
        }
    }

    private bool LockEnable
    {
        set
        {
            if (m_lock != null)
            {
                m_lock.SetActive(value);
            }
        }
    }

    private bool UnLockEnable
    {
        set
        {
            if (m_unLock != null)
            {
                m_unLock.SetActive(value);
            }
        }
    }

    private bool EffectEnable
    {
        set
        {
            if (m_effect != null)
            {
                m_effect.enabled = value;
            }
        }
    }


    #endregion

    /// <summary>
    /// 根据宝箱等级更新
    /// </summary>
    /// <param name="currentIndex">大索引</param>
    /// <param name="maxIndex">当前可开放的等级</param>
    public void SetInfo(int currentIndex, int maxIndex, bool bHaveBox)
    {
        // A button is locked when its index is beyond the highest open one, or equal to it while
        // bHaveBox is true. For example, maxIndex 3 locks 4 and up, and locks 3 only when a chest
        // is pending.
        if (currentIndex > maxIndex || (bHaveBox && currentIndex == maxIndex))
        {
            ColliderEnable = false;
            UnLockEnable = false;
            LockEnable = true;
            Icon = LOCK_LVL_NAME;

            // Locked buttons set only the one-based number and unlocked ones set only the
            // formatted level text; neither branch clears the other label.
            LvlNum = (currentIndex + 1).ToString();
        }
        else
        {
            ColliderEnable = true;
            UnLockEnable = true;
            LockEnable = false;

            // Every fifth level uses the boss sprite: indexes 4, 9 and 14.
            if ((currentIndex + 1) %5 == 0)
            {
                Icon = UNLOCK_LVL_BOSS_NAME;
            }
            else
            {
                Icon = UNLOCK_LVL_NAME;
            }
            
            LvlText = string.Format(Language.Get("TextLvlText"), currentIndex + 1);
        }

        //当前可开放，并且不存在宝箱
        if (currentIndex == maxIndex && !bHaveBox)
        {
            // The highlight effect shows only on the open level with no pending chest; every other
            // call turns it off.
            ColliderEnable = true;
            UnLockEnable = true;
            LockEnable = false;
            EffectEnable = true;
        }
        else
        {
            EffectEnable = false;
        }
    }
    
}
