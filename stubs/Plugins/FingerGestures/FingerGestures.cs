// Stand-in for the FingerGestures plug-in: the global filter that each touch is asked about, and the tap that a
// finger's touch and release at one point make. No finger touches a console: the player program delivers a tap
// through Touch.
using UnityEngine;

public static class FingerGestures
{
	public delegate bool GlobalTouchFilterDelegate(int fingerIndex, Vector2 position);
	public delegate void TapDelegate(int fingerIndex, Vector2 position);

	public static GlobalTouchFilterDelegate GlobalTouchFilter;
	public static TapDelegate OnTap;

	// A finger touched the screen at position (pixels) and lifted: a touch that the filter refuses makes no tap.
	public static void Touch(int fingerIndex, Vector2 position)
	{
		if (GlobalTouchFilter != null && !GlobalTouchFilter(fingerIndex, position))
		{
			return;
		}
		if (OnTap != null)
		{
			OnTap(fingerIndex, position);
		}
	}
}
