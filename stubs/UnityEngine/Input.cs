// Stand-in for the Unity engine (UnityEngine): Input, whose keys, mouse, touches and acceleration the host sets.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), last = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static bool mouse, mouseLast, mouseDown, mouseUp;

		public static Vector3 mousePosition { get; private set; }
		public static Vector3 acceleration { get; private set; }
		public static Touch[] touches { get; private set; } = new Touch[0];
		public static int touchCount => touches.Length;

		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => up.Contains(key);
		/// <summary>
		/// Only button 0 is tracked, so buttons 1 and 2 always read as up in this stub, whereas
		/// Unity reports the right and middle mouse buttons for them.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && mouse;
		public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
		public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;

		// The host's side: the state holds until changed; Down/Up edges compare one frame with the one before.
		public static void SetKey(KeyCode key, bool pressed) { if (pressed) held.Add(key); else held.Remove(key); }
		public static void SetMouse(Vector3 position, bool button0) { mousePosition = position; mouse = button0; }
		public static void SetTouches(params Touch[] touches) => Input.touches = touches;
		public static void SetAcceleration(Vector3 value) => acceleration = value;

		internal static void NextFrame()
		{
			down.Clear(); down.UnionWith(held); down.ExceptWith(last);
			up.Clear(); up.UnionWith(last); up.ExceptWith(held);
			last.Clear(); last.UnionWith(held);
			mouseDown = mouse && !mouseLast;
			mouseUp = !mouse && mouseLast;
			mouseLast = mouse;
		}

		internal static void Reset()
		{
			held.Clear(); last.Clear(); down.Clear(); up.Clear();
			mouse = mouseLast = mouseDown = mouseUp = false;
			mousePosition = acceleration = Vector3.zero;
			touches = new Touch[0];
		}
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
		public int tapCount;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode
	{
		None = 0, Escape = 27, Space = 32,
		Alpha1 = 49, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, D = 100, S = 115, W = 119,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
	}
}
