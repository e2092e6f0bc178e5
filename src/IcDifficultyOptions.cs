/*
 * Turns one chosen UI event on this object into a message sent to a target, with the configured
 * dungeon difficulty as the argument. The trigger field picks hover in, hover out, press, release,
 * click or double click.
 */
using UnityEngine;


public class IcDifficultyOptions : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		OnDoubleClick,
	}

    public eDungeonDifficulty dungeon = eDungeonDifficulty.hard;
	
	public GameObject target;
	public string functionName;
	public Trigger trigger;
	public bool includeChildren = false;

	bool mStarted = false;
	bool mHighlighted = false;
	
	void Start () { mStarted = true; }

	/// <summary>
	/// When re-enabled while highlighted, it re-checks hover so a pointer that left in the meantime
	/// can still fire OnMouseOut.
	/// </summary>
	void OnEnable ()
	{
		if (mStarted && mHighlighted) OnHover(UICamera.IsHighlighted(gameObject));
	}

	void OnHover (bool isOver)
	{
		if (enabled)
		{
			if ((isOver && trigger == Trigger.OnMouseOver) ||
				(!isOver && trigger == Trigger.OnMouseOut)) Send();
			mHighlighted = isOver;
		}
	}

	void OnPress (bool isPressed)
	{
		if (enabled)
		{
			if ((isPressed && trigger == Trigger.OnPress) ||
				(!isPressed && trigger == Trigger.OnRelease)) Send();
		}
	}

	void OnClick () { if (enabled && trigger == Trigger.OnClick) Send(); }
	void OnDoubleClick () { if (enabled && trigger == Trigger.OnDoubleClick) Send(); }

	void Send ()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		// An unset target falls back to this object, and the fallback is stored.
		if (target == null) target = gameObject;
			
		if (includeChildren)
		{
			// The array includes the target's own transform, so the target gets the message too;
			// objects without a matching method are skipped silently.
			Transform[] transforms = target.GetComponentsInChildren<Transform>();

			for (int i = 0, imax = transforms.Length; i < imax; ++i)
			{
				Transform t = transforms[i];
				t.gameObject.SendMessage(functionName, dungeon, SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			target.SendMessage(functionName, dungeon, SendMessageOptions.DontRequireReceiver);
		}
	}
}
