/*
 * Holds the most recent stick direction and, as a singleton component, relays on-screen skill and
 * attack button events to their handlers. The direction arrives as an "x,y" text string. Every
 * handler except attack release ignores input while a drama is playing.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class IcStickBinder : MonoBehaviour
{
    private static IcStickBinder sInstance;
    private Vector2 _direction = Vector2.zero;

    public void SetDirection(string dir)
    {
        if (String.IsNullOrEmpty(dir))
        {
            return;
        }

        // Only exactly two parseable parts are accepted, so "0.5,-1" gives (0.5,-1), while "1" or
        // "a,b" leaves the previous direction in place.
        string[] tmp = dir.Split(splitter);
        float x, y;
        if (tmp != null && tmp.Length == 2 && Single.TryParse(tmp[0], out x) && Single.TryParse(tmp[1], out y))
        {
            _direction.x = x;
            _direction.y = y;
        }
    }

    public Vector2 GetDirection()
    {
        return _direction;
    }

    public static IcStickBinder Instance
    {
        get { return sInstance; }
    }

    private void Awake()
    {
        sInstance = this;
    }

    private void OnDestroy()
    {
        // The static reference is cleared only if it still points here, so destroying an older
        // copy does not drop a newer one's registration.
        if (sInstance == this)
        {
            sInstance = null;
        }
    }

    public IcFightSkillUI skill0;
    public IcFightSkillUI skill1;
    public IcFightSkillUI skill2;
    public IcAttackOp attack;
    public UIButtonColor atkBtnColor;

    private char[] splitter = new char[] { ',' };

    void OnClickSkill0()
    {
		if(CGameWorld.GetApp().IsDrama())
		{
			return;
		}
		
        if (skill0 != null)
        {
            skill0.OnClick();
        }
    }

    void OnClickSkill1()
	{
		if(CGameWorld.GetApp().IsDrama())
		{
			return;
		}
		
        if (skill1 != null)
        {
            skill1.OnClick();
        }
    }

    void OnClickSkill2()
	{
		if(CGameWorld.GetApp().IsDrama())
		{
			return;
		}
		
        if (skill2 != null)
        {
            skill2.OnClick();
        }
    }

    void OnPressAttack()
	{
		if(CGameWorld.GetApp().IsDrama())
		{
			return;
		}
		
        if (attack != null)
        {
            attack.OnPressButton();
        }

        if (atkBtnColor != null)
        {
            atkBtnColor.OnPress(true);
        }
    }

    /// <summary>
    /// Because release skips the drama check, a press begun before a drama is still released.
    /// </summary>
    void OnReleaseAttack()
    {
        if (attack != null)
        {
            attack.OnReleaseButton();
        }

        if (atkBtnColor != null)
        {
            atkBtnColor.OnPress(false);
        }
    }
}
