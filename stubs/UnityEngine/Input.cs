// Stand-in for Unity's Input and KeyCode (UnityEngine), for running the game's scripts outside Unity.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Return = 13,
		Escape = 27,
		Space = 32,
		B = 98,
		C = 99,
		H = 104,
		J = 106,
		K = 107,
		L = 108,
		X = 120,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276
	}

	public class Input
	{
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> pressedPending = new HashSet<KeyCode>();
		internal static Vector3 mouse;
		internal static bool touch;

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static Vector3 mousePosition { get { return mouse; } }
		public static bool touchSupported { get { return touch; } }
		public static string[] GetJoystickNames() { return new string[0]; }

		// Start of a frame: the presses since the last frame become this frame's down keys.
		internal static void NextFrame()
		{
			down.Clear();
			down.UnionWith(pressedPending);
			pressedPending.Clear();
		}

		internal static void Reset()
		{
			held.Clear();
			down.Clear();
			pressedPending.Clear();
			mouse = default(Vector3);
			touch = false;
		}
	}
}
