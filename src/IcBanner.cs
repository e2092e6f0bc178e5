/*
 * Shows one transient message banner at a time through the static ShowMessage, which sets the rich
 * text and starts an animation that Update runs in phases. Fade-in moves the banner from appearPos
 * to the midpoint toward disappearPos over riseTime, with alpha climbing to 1 when fading is set.
 * It then holds for delayTime. Fade-out moves it from the midpoint to disappearPos while alpha
 * drops to 0, then deactivates the object. Positions are viewport coordinates that the UI camera
 * turns into world positions.
 */
using UnityEngine;

public class IcBanner : MonoBehaviour
{
	/// <summary>
	/// Set by Awake and cleared by OnDestroy only while it still points here, so ShowMessage does
	/// nothing when no banner exists.
	/// </summary>
	static IcBanner mInstance;
	
	public Vector2 appearPos = new Vector2(0.5f, 0.5f);
	
	public Vector2 disappearPos = new Vector2(0.5f,0.6f);
	
	public UISprite background;
	
	public IcRichText richtext;
	
	public int fontSize = 20;
	
	public float riseTime = 0.2f;
	
	public float delayTime = 2.0f;
	
	/// <summary>
	/// Seconds spent in the current phase; reset to 0 on each phase change and by Show.
	/// </summary>
	private float mAccumateTime = 0;
	
	public bool fading = true;
	
	enum Status
	{
		FadeIn,
		Delay,
		FadeOut,
		Hide
	}
	
	Status mStatus = Status.Hide;
	
	Camera uiCamera;
	
	UIWidget[] mWidgets;
	
	void Awake()
	{
		mInstance = this;
	}
	void OnDestroy()
	{
		if (mInstance == this)
		{
			mInstance = null;
		}
	}
	void Start()
	{
		if(background!=null)
		{
			background.pivot = UIWidget.Pivot.Center;
			Transform t = background.gameObject.transform;
			Vector3 v = t.localPosition;
			v.x = 0;
			v.y = 0;
			t.localPosition = v;
		}
		
		if(richtext == null)
		{
			IcLog.LogError("richtext of IcBanner must be asigned.");
		}
		else
		{
			richtext.pivot = UIWidget.Pivot.Center;
			Transform t = richtext.gameObject.transform;
			Vector3 v = t.localPosition;
			v.x = 0;
			v.y = 0;
			t.localPosition = v;
			
			UILabel lb = richtext.label;
			if(lb!=null)
			{
				lb.transform.localScale = new Vector3(fontSize, fontSize, 1);
			}
		}
		
		mWidgets = GetComponentsInChildren<UIWidget>();
		
		if (uiCamera == null)
			uiCamera = CGameWorld.GetCameraManager().uiCamera;
	}
	
	void Update()
	{
		if(!gameObject.activeSelf)
			return;
		
		if(mStatus == Status.Hide)
			return;
		
		Vector2 orient = disappearPos - appearPos;
		orient.Normalize();
		
		mAccumateTime += Time.deltaTime;
		switch(mStatus)
		{
		case Status.FadeIn:
			Vector2 mid = (appearPos + disappearPos)/2;
			// Mathf.Lerp clamps its fraction to 0..1. With the default positions the midpoint is
			// (0.5, 0.55), so 0.1 s into a 0.2 s rise y is 0.525 and alpha is 0.5.
			float px = Mathf.Lerp(appearPos.x, mid.x, mAccumateTime / riseTime);
			float py = Mathf.Lerp(appearPos.y, mid.y, mAccumateTime / riseTime);
			
			SetPosition(px,py);
			
			if(fading)
			{
				float alpha = Mathf.Lerp(0, 1, mAccumateTime / riseTime);
				SetAlpha(alpha);
			}
			
			if(mAccumateTime >= riseTime)
			{
				mAccumateTime = 0;
				mStatus = Status.Delay;
			}
			break;
		case Status.Delay:
			if(mAccumateTime >= delayTime)
			{
				mAccumateTime = 0;
				mStatus = Status.FadeOut;
			}
			break;
		case Status.FadeOut:
			Vector2 m = (appearPos + disappearPos)/2;
			float f = Mathf.Lerp(m.x, disappearPos.x, mAccumateTime / riseTime);
			float g = Mathf.Lerp(m.y, disappearPos.y, mAccumateTime / riseTime);
			
			SetPosition(f,g);
			
			if(fading)
			{
				float a = Mathf.Lerp(1, 0, mAccumateTime / riseTime);
				
				SetAlpha(a);
			}
			
			if(mAccumateTime >= riseTime)
			{
				mAccumateTime = 0;
				Hide();
			}
			break;
		default:
			break;
		}
	}
	
	
	void SetPosition(float x, float y)
	{
		Transform t = gameObject.transform;
		
		Vector3 pos = t.position;
		if(uiCamera!=null)
		{
			pos = uiCamera.ViewportToWorldPoint(new Vector3(x, y, pos.z));
		}
		else
		{
			pos.x = Screen.width*0.5f;
			pos.y = Screen.height*0.5f;
		}
		t.position = pos;
	}
	
	void SetAlpha(float val)
	{
		// mWidgets is filled in Start, so alpha changes reach only the widgets that were under the
		// banner at that time.
		for(int i=0, max=mWidgets.Length; i<max; ++i)
		{
			UIWidget widget = mWidgets[i];
			Color c = widget.color;
			c.a = val;
			widget.color = c;
		}
	}
	
	void Show()
	{
		mStatus = Status.FadeIn;
		mAccumateTime = 0;
		SetPosition(appearPos.x, appearPos.y);
		gameObject.SetActive(true);
	}
	
	void Hide()
	{
		mStatus = Status.Hide;
		gameObject.SetActive(false);
	}
	
	public static void ShowMessage(string text)
	{
		if(string.IsNullOrEmpty(text))
			return;
		
		if(mInstance!=null && mInstance.richtext!=null)
		{
			mInstance.richtext.text = text;
			
			mInstance.Show();
			
			mInstance.mStatus = Status.FadeIn;
		}
	}
}
