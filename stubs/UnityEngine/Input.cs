// Stand-in for UnityEngine.Input (with Touch, TouchPhase and KeyCode): the state of the current frame,
// which the host feeds through Host.QueueTouches, Host.PressKey, Host.SetMouse and Host.Scroll.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled,
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27,
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		internal static Touch[] g_Touches = new Touch[0];
		internal static readonly HashSet<KeyCode> g_KeysUp = new HashSet<KeyCode>();
		internal static Vector3 g_MousePosition = Vector3.zero;
		internal static bool g_MouseHeld;
		internal static bool g_MouseDown;
		internal static bool g_MouseUp;
		internal static float g_Scroll;
		internal static bool g_MousePresent;

		public static int touchCount => g_Touches.Length;

		public static Touch GetTouch(int in_Index)
		{
			return g_Touches[in_Index];
		}

		public static bool GetKeyUp(KeyCode in_Key)
		{
			return g_KeysUp.Contains(in_Key);
		}

		public static Vector3 mousePosition => g_MousePosition;

		public static bool mousePresent => g_MousePresent;

		/// <summary>
		/// Any axis name other than the scroll wheel gives 0 in this stub, whereas Unity reads the
		/// axes set up in its input settings and throws for a name that is not set up.
		/// </summary>
		public static float GetAxis(string in_Axis)
		{
			return in_Axis == "Mouse ScrollWheel" ? g_Scroll : 0f;
		}

		// Only the left button (0) is fed.
		public static bool GetMouseButton(int in_Button)
		{
			return in_Button == 0 && g_MouseHeld;
		}

		public static bool GetMouseButtonDown(int in_Button)
		{
			return in_Button == 0 && g_MouseDown;
		}

		public static bool GetMouseButtonUp(int in_Button)
		{
			return in_Button == 0 && g_MouseUp;
		}
	}
}
