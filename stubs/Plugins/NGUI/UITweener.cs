// Stand-in for NGUI's tweens (UITweener, TweenPosition, TweenScale, TweenAlpha, TweenColor) and its
// text and sprite animations (TypewriterEffect, UISpriteAnimation): each is driven by its Update.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
	public enum Style { Once, Loop, PingPong }
	public delegate void OnFinished(UITweener tween);

	public Method method;
	public Style style;
	public float duration = 1f;
	public OnFinished onFinished;
	float m_time;

	// Applies the tween at factor 0 (from) to 1 (to).
	protected abstract void Sample(float factor);

	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T tween = go.GetComponent<T>();
		if (tween == null)
		{
			tween = go.AddComponent<T>();
		}
		// The component's existing style is kept; NGUI's Begin resets style to Once, so a reused
		// Loop or PingPong tween keeps repeating here.
		tween.duration = duration;
		tween.m_time = 0f;
		tween.enabled = true;
		return tween;
	}

	void Update()
	{
		// Uses scaled Time.deltaTime; NGUI tweens by default ignore the time scale and advance on
		// real time.
		m_time += Time.deltaTime;
		float t = duration > 0f ? m_time / duration : 1f;
		if (style == Style.Once && t >= 1f)
		{
			Sample(1f);
			enabled = false;
			if (onFinished != null)
			{
				onFinished(this);
			}
			return;
		}
		t = style == Style.Loop ? t % 1f : (style == Style.PingPong ? 1f - Mathf.Abs(t % 2f - 1f) : t);
		switch (method)
		{
			case Method.EaseIn: t = 1f - Mathf.Cos(t * Mathf.PI * 0.5f); break;
			case Method.EaseOut: t = Mathf.Sin(t * Mathf.PI * 0.5f); break;
			// NGUI eases in and out as t - sin(2πt)/2π rather than this cosine curve; both run
			// from 0 to 1.
			case Method.EaseInOut: t = (1f - Mathf.Cos(t * Mathf.PI)) * 0.5f; break;
		}
		Sample(t);
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;

	protected override void Sample(float factor)
	{
		transform.localPosition = Vector3.Lerp(from, to, factor);
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition tween = Begin<TweenPosition>(go, duration);
		tween.from = go.transform.localPosition;
		tween.to = pos;
		return tween;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;

	protected override void Sample(float factor)
	{
		transform.localScale = Vector3.Lerp(from, to, factor);
	}

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale tween = Begin<TweenScale>(go, duration);
		tween.from = go.transform.localScale;
		tween.to = scale;
		return tween;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;

	protected override void Sample(float factor)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
		{
			widget.alpha = Mathf.Lerp(from, to, factor);
		}
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha tween = Begin<TweenAlpha>(go, duration);
		UIWidget widget = go.GetComponent<UIWidget>();
		tween.from = widget != null ? widget.alpha : 1f;
		tween.to = alpha;
		return tween;
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white, to = Color.white;

	protected override void Sample(float factor)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
		{
			widget.color = Color.Lerp(from, to, factor);
		}
	}

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor tween = Begin<TweenColor>(go, duration);
		UIWidget widget = go.GetComponent<UIWidget>();
		tween.from = widget != null ? widget.color : Color.white;
		tween.to = color;
		return tween;
	}
}

// Types the label's text out, charsPerSecond at a time, then calls onWriteFinish and goes.
public class TypewriterEffect : MonoBehaviour
{
	public delegate void OnWriteFinish();

	public int charsPerSecond = 40;
	public OnWriteFinish onWriteFinish;
	UILabel m_label;
	string m_text;
	float m_shown;

	void Update()
	{
		if (m_label == null)
		{
			m_label = GetComponent<UILabel>();
			if (m_label == null)
			{
				return;
			}
			m_text = m_label.text ?? "";
		}
		m_shown += charsPerSecond * Time.deltaTime;
		int n = Mathf.Min(m_text.Length, (int)m_shown);
		m_label.text = m_text.Substring(0, n);
		if (n == m_text.Length)
		{
			Destroy(this);
			if (onWriteFinish != null)
			{
				onWriteFinish();
			}
		}
	}
}

// Plays the atlas's sprites whose names start with namePrefix; blank atlases have none.
public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public string namePrefix = "";
	public bool loop = true;
	float m_time;

	public void Reset()
	{
		m_time = 0f;
	}

	void Update()
	{
		UISprite sprite = GetComponent<UISprite>();
		if (sprite == null || sprite.atlas == null || framesPerSecond <= 0)
		{
			return;
		}
		System.Collections.Generic.List<UIAtlas.Sprite> frames = sprite.atlas.spriteList.FindAll(s => s.name.StartsWith(namePrefix));
		if (frames.Count == 0)
		{
			return;
		}
		m_time += Time.deltaTime;
		int frame = (int)(m_time * framesPerSecond);
		sprite.spriteName = frames[loop ? frame % frames.Count : Mathf.Min(frame, frames.Count - 1)].name;
	}
}
