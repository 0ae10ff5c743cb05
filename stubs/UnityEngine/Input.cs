// Stand-in for the engine's input: the host sets the mouse, keys, named buttons, axes and touches;
// a press or release is seen in the frame of the change only.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only two key codes exist in this stub, while Unity's KeyCode names every key and mouse or
	/// joystick button.
	/// </summary>
	public enum KeyCode { None, Escape }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		internal int id;
		internal Vector2 pos;
		internal TouchPhase touchPhase;

		public int fingerId { get { return id; } }
		public Vector2 position { get { return pos; } }
		public TouchPhase phase { get { return touchPhase; } }
	}

	public static class Input
	{
		internal static Vector3 mouse;
		internal static readonly bool[] held = new bool[3];
		static readonly bool[] wasHeld = new bool[3];
		static readonly bool[] seenHeld = new bool[3];
		internal static readonly HashSet<KeyCode> keysQueued = new HashSet<KeyCode>();
		internal static readonly HashSet<string> buttonsQueued = new HashSet<string>();
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static readonly HashSet<string> buttonsDown = new HashSet<string>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static readonly List<Touch> touches = new List<Touch>();

		internal static void Reset()
		{
			mouse = Vector3.zero;
			for (int i = 0; i < 3; i++) held[i] = wasHeld[i] = seenHeld[i] = false;
			keysQueued.Clear();
			buttonsQueued.Clear();
			keysDown.Clear();
			buttonsDown.Clear();
			axes.Clear();
			touches.Clear();
		}

		internal static void BeginFrame()
		{
			for (int i = 0; i < 3; i++) { wasHeld[i] = seenHeld[i]; seenHeld[i] = held[i]; }
			keysDown.Clear();
			keysDown.UnionWith(keysQueued);
			keysQueued.Clear();
			buttonsDown.Clear();
			buttonsDown.UnionWith(buttonsQueued);
			buttonsQueued.Clear();
		}

		public static Vector3 mousePosition { get { return mouse; } }
		public static bool GetMouseButton(int button) { return seenHeld[button]; }
		public static bool GetMouseButtonDown(int button) { return seenHeld[button] && !wasHeld[button]; }
		public static bool GetMouseButtonUp(int button) { return !seenHeld[button] && wasHeld[button]; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		/// <summary>
		/// A button name the host never pressed simply reads false here; Unity throws an
		/// ArgumentException for a button not defined in the input settings.
		/// </summary>
		public static bool GetButtonDown(string buttonName) { return buttonsDown.Contains(buttonName); }

		public static bool anyKeyDown
		{
			get { return keysDown.Count > 0 || buttonsDown.Count > 0 || GetMouseButtonDown(0) || GetMouseButtonDown(1) || GetMouseButtonDown(2); }
		}

		public static float GetAxis(string axisName)
		{
			float value;
			// An axis the host never set reads 0 here and a set value comes back unchanged; Unity
			// throws an ArgumentException for an axis not defined in the input settings.
			return axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
	}
}
