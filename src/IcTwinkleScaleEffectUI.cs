/*
 * Loops a UI sprite's alpha and scale back and forth with iTween. Start saves the sprite's local
 * scale as a base, builds four tween tables and starts the forward leg. Each leg's completion
 * callback launches the other leg, so the cycle keeps repeating. Alpha changes arrive through
 * update callbacks on this object, while the tweens run on the sprite's own object.
 */
using System.Collections;
using UnityEngine;
public class IcTwinkleScaleEffectUI : MonoBehaviour
{
	public UISprite twinkle;
	public float souAlpha = 1;
	public float desAlpha = 0;
	/// <summary>
	/// These are offsets added to the saved base scale, not absolute targets: with a base of
	/// (1,1,1) and souScale (2,2,0), the return leg scales to (3,3,1).
	/// </summary>
	public Vector3 souScale = new Vector3(2, 2, 0);
	public Vector3 desScale = Vector3.zero;
	public float time = 1;
	
	private Vector3 twinkleScale = Vector3.one;
	private Hashtable toDesValueHash;
	private Hashtable toDesScaleHash;
	private Hashtable toSouValueHash;
	private Hashtable toSouScaleHash;
	
	
	void Start()
	{
		if(twinkle != null)
		{
			twinkle.alpha = souAlpha;
			
			//保存大小
			twinkleScale = twinkle.cachedTransform.localScale;
			
			// The tables must exist before AlphaToDes hands them to iTween.
			RecalculateHash();
			
			AlphaToDes();
		}
	}
	
	public Vector3 TwinkleScale
	{
		// Stops the running tweens, then restarts them, so the hashes are rebuilt from the new
		// base.
		set
		{
			twinkleScale = value;
			//停止动画
			iTween.Stop(gameObject);
			if(twinkle != null)
				iTween.Stop(twinkle.gameObject);
			//重新开始动画
			RecalculateHash();
			if(twinkle != null)
			{
				twinkle.alpha = souAlpha;
				AlphaToDes();
			}
		}
		
		get
		{
			return twinkleScale;
		}
	}
	
	void AlphaToDes()
	{
		iTween.ValueTo(twinkle.gameObject, toDesValueHash);				
		iTween.ScaleTo(twinkle.gameObject, toDesScaleHash);		
	}
	
	void OnToDesUpdate(float val)
	{
		twinkle.alpha = val;
	}
	
	void OnToDesComplete()
	{
		AlphaToSou();
	}
	
	void AlphaToSou()
	{
		iTween.ValueTo(twinkle.gameObject, toSouValueHash);				
		iTween.ScaleTo(twinkle.gameObject, toSouScaleHash);		
	}
	
	void OnToSouUpdate(float val)
	{
		twinkle.alpha = val;
	}
	
	void OnToSouComplete()
	{
		AlphaToDes();
	}
	
	public void RecalculateHash()
	{
		toDesValueHash = iTween.Hash("time", time,
												   "from", souAlpha,
												   "to", desAlpha,
												   "onupdate", "OnToDesUpdate",
												   "onupdatetarget", gameObject,
												   "oncomplete", "OnToDesComplete",
												   "oncompletetarget", gameObject,
												   "easetype", iTween.EaseType.linear);
		
		// Scale tweens have no callbacks. They share time and linear easing with the alpha tweens
		// to stay in step, and the alpha completion starts the next leg.
		toDesScaleHash = iTween.Hash("scale", TwinkleScale + desScale,
												   "time", time,
												   "easetype", iTween.EaseType.linear);					
		
		toSouValueHash = iTween.Hash("time", time,
												   "from", desAlpha,
												   "to", souAlpha,
												   "onupdate", "OnToSouUpdate",
												   "onupdatetarget", gameObject,
												   "oncomplete", "OnToSouComplete",
												   "oncompletetarget", gameObject,
												   "easetype", iTween.EaseType.linear);
		
		toSouScaleHash = iTween.Hash("scale", TwinkleScale + souScale,
												   "time", time,
												   "easetype", iTween.EaseType.linear);
	}
}
