/*
 * Builds one role entry by adding a copy of the given template under this object, binding the role
 * to that slot with interaction off, and showing the role's percentage as a slider and a death
 * sprite.
 */
using UnityEngine;

public class IcActivityYuanZhengRole : MonoBehaviour
{
    [SerializeField]
    private UISprite m_isDead;

    [SerializeField]
    private UISlider m_slider;

    private float Slider
    {
        set
        {
            this.m_slider.sliderValue = value;
        }
    }

    public void UpdateInfo(GameObject templateSlot, IcRole role)
    {
        GameObject gameObject = CUtil.AddChild(base.gameObject, templateSlot);
        if (null != gameObject)
        {
            IcSlot component = gameObject.GetComponent<IcSlot>();
            component.ServedObj = role;
            component.IsEnable = false;
        }
        if (this.m_slider != null)
        {
            this.Slider = Mathf.Clamp01((float)role.m_iYzHpPercentage / 100f);
        }
        // Values below 1, including negatives, show the sprite; for example, 0 shows it and 1
        // hides it.
        this.m_isDead.enabled = (role.m_iYzHpPercentage < 1);
    }
}
