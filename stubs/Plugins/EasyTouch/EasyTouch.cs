// Stand-in for the EasyTouch plug-in: the swipe events that the code subscribes to. No finger touches
// a console, so they are raised by nothing.
using UnityEngine;

public class Gesture
{
	public int fingerIndex;
	public Vector2 position;
}

public static class EasyTouch
{
	public delegate void SwipeHandler(Gesture gesture);

	public static event SwipeHandler On_SwipeStart;
	public static event SwipeHandler On_Swipe;
	public static event SwipeHandler On_SwipeEnd;

	public static void SetEnabled(bool enable)
	{
	}
}
