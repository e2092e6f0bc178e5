/*
 * A single message row: a rich text line over an optional background sprite, with a lifetime
 * counter that the owning queue advances, a fade alpha applied to both, and coroutines to slide or
 * fade it. Awake records the background's authored alpha, so later fades scale it instead of
 * overwriting it.
 */
using UnityEngine;
using System.Collections;

public class IcMessageQueueNode : MonoBehaviour
{
	public UISprite background;
	public IcRichText richtext;
	
	float mBGAlpha = 0.0f;
	float mAlpha = 1.0f;
	
	#region Properties
	public Transform cachedTrans
	{
		get;
		private set;
	}
	
	public float lifeTime
	{
		get;
		set;
	}
	
	public float alpha
	{
		get
		{
			return mAlpha;
		}
		set
		{
			// Only a changed value is pushed down; a fresh node starts at 1, so setting 1 again
			// does nothing.
			if(mAlpha != value)
			{
				//	apply value
				if(null != this.richtext)
				{
					this.richtext.alpha = value;
				}
				
				backgroundAlpha = value;
				
				mAlpha = value;
			}
		}
	}
	
	float backgroundAlpha
	{
		set
		{
			if(null != this.background)
			{
				// Scales by the alpha captured in Awake: authored 0.6 with node alpha 0.5 gives
				// 0.3.
				background.alpha = value * mBGAlpha;
			}
		}
	}
	
	public bool visible
	{
		get
		{
			return gameObject.activeSelf;
		}
		set
		{
			gameObject.SetActive(value);
		}
	}
	
	public string content
	{
		get
		{
			return richtext ? richtext.text : null;
		}
		set
		{
			if(richtext)
			{
				richtext.text = value;
			}
		}
	}
	#endregion
	
	#region Overrides
	void Awake()
	{
		cachedTrans = transform;
		
		mBGAlpha = background ? background.alpha : 0.0f;
	}
	
	/// <summary>
	/// Called once for each instantiated node: the label is created if missing, pivoted at the
	/// bottom, and scaled to fontSize on both axes.
	/// </summary>
	public void Initialize(float fontSize)
	{
		if(null != richtext)
		{
			richtext.CheckLabel();
			richtext.pivot = UIWidget.Pivot.Bottom;
			
			// must do, since this method is called before IcRichText::Start()
			richtext.label.MakePixelPerfect();
			
			richtext.label.cachedTransform.localScale = new Vector3(fontSize, fontSize, 1.0f);
	
			lifeTime = 0.0f;
		}
	}
	#endregion
	
	#region Coroutine
	public void CancelMove()
	{
		StopCoroutine("MoveCoroutine");
	}
	public void CancelFadeOut()
	{
		StopCoroutine("FadeCoroutine");
	}
	
	public void Move(Vector3 amount, float time)
	{
		StartCoroutine(MoveCoroutine(amount, time));
	}
	
	public void FadeOut(float time, OnFadeFinish callback)
	{
		StartCoroutine(FadeCoroutine(time, callback));
	}
	
	IEnumerator MoveCoroutine(Vector3 amount, float time)
	{
		// The start position is captured once, so the offset is relative to where the node was
		// when Move was called; a zero or negative time jumps straight to the end.
		Vector3 localPosition = cachedTrans.localPosition;
		if(time > 0)
		{
			float acTime = 0.0f;
			while(acTime<time)
			{
				yield return null;
				acTime += Time.deltaTime;
				float ratio = acTime/time;
				cachedTrans.localPosition = localPosition + ratio * amount;
			}
		}
		// Snaps exactly onto the target, since the last frame's ratio can pass 1; with amount 40
		// up and time 0.1, the node is 20 up after 0.05 s.
		cachedTrans.localPosition = localPosition + amount;
	}
	
	IEnumerator FadeCoroutine(float time, OnFadeFinish callback)
	{
		if(time > 0)
		{
			float acTime = 0.0f;
			while(acTime<time)
			{
				yield return null;
				acTime += Time.deltaTime;
				
				float ratio = acTime/time;
				alpha = 1.0f - ratio;
			}
		}
		
		// Ends at exactly zero before the callback, whatever the final frame's ratio was.
		alpha = 0.0f;
		if(null != callback)
		{
			callback(this);
		}
	}
	#endregion
	
	public delegate void OnFadeFinish(IcMessageQueueNode node);
}
