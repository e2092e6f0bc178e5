// Stand-in for the FingerGestures plug-in: the global filter that each touch would be asked about. No
// finger touches a console.
using UnityEngine;

public static class FingerGestures
{
	public delegate bool GlobalTouchFilterDelegate(int fingerIndex, Vector2 position);

	public static GlobalTouchFilterDelegate GlobalTouchFilter;
}
