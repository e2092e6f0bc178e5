/*
 * Makes a UISprite blink by tweening a value between 1 and 0 with iTween and writing it into the
 * sprite's alpha. Each tween's completion callback starts the next one in the opposite direction,
 * so the blink repeats until Init(false) stops the tweens.
 */
using System.Collections;
using UnityEngine;
public class IcToolsTwinkling : MonoBehaviour
{
    Color m_color;
    float m_alpha;
    float m_val;
    //twinkle time
    public float m_twinkTime = 0.5f;

    public void Init(bool isShow)
    {
        if (isShow)
        {
            SetTwinklingValue(1, 0);
        }
        else
        {
            // Stops only the tweens on this object.
            iTween.Stop(gameObject);
        }
    }

    /// <summary>
    /// Starts one tween lasting m_twinkTime; iTween calls OnUpdate with each value and
    /// ItweenColorFinished at the end.
    /// </summary>
    void SetTwinklingValue(float fro, float to)
    {
        Hashtable args = new Hashtable();
        args.Add("time", m_twinkTime);
        args.Add("from", fro);
        args.Add("to", to);
        args.Add("oncomplete", "ItweenColorFinished");
        args.Add("onupdate", "OnUpdate");
        iTween.ValueTo(gameObject, args);
    }

    //value change
    void OnUpdate(float val)
    {
        // Resets the colour to white on each step, so only the alpha comes from the tween.
        m_color = new Color(1.0f, 1.0f, 1.0f, val);
        GetComponent<UISprite>().color = m_color;
    }

    //itween complete
    void ItweenColorFinished()
    {
        // Picks the next direction from the alpha that was reached: near 0 tweens back up to 1,
        // otherwise down to 0, which gives an endless ping-pong.
        iTween.Stop(gameObject);
        m_alpha = 0;
        m_val = GetComponent<UISprite>().color.a;
        if (Mathf.Approximately(m_alpha, m_val))
        {
            SetTwinklingValue(m_val, 1);
        }
        else
        {
            SetTwinklingValue(m_val, m_alpha);
        }
    }
}
