// Stand-in for the Unity engine: Input, Font and GUIStyle as holders of their state. No keyboard, mouse or sensor
// is read: the player program delivers clicks and typed text itself.
using System;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		LeftControl = 306
	}

	public static class Input
	{
		public static Vector3 mousePosition = Vector3.zero;
		public static Vector3 acceleration = Vector3.zero;
		public static bool GetKey(KeyCode key) { return false; }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static float GetAxis(string axisName) { return 0f; }
	}

	public class Font : Object
	{
		public void RequestCharactersInTexture(string characters) { }
	}

	public class GUIStyle { }
}
