// Stand-in for Unity 4's Input and immediate-mode GUI (headless): mouse, keys and touches as the host set
// them between frames; GUI.TextField/PasswordField record each drawn field in Host.fields and return what
// the host typed into it.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		public static Vector3 mousePosition { get; internal set; }
		/// <summary>
		/// Only button 0 is tracked here, so 1 and 2 are always false, while Unity reports the
		/// right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && Host.mouse;
		public static bool GetMouseButtonDown(int button) => button == 0 && Host.mouseDown;
		public static bool GetMouseButtonUp(int button) => button == 0 && Host.mouseUp;
		public static bool GetKey(KeyCode key) => Host.keys.Contains(key);
		public static bool GetKeyDown(KeyCode key) => Host.keysDown.Contains(key);
		public static bool GetKeyUp(KeyCode key) => Host.keysUp.Contains(key);
		public static int touchCount => Host.touches.Length;
		public static Touch[] touches => (Touch[])Host.touches.Clone();
		public static Touch GetTouch(int index) => Host.touches[index];
	}

	public class GUIStyleState { public Color textColor; }

	public class GUIStyle
	{
		public Font font;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState(), active = new GUIStyleState(), focused = new GUIStyleState();
	}

	public class GUISkin { public GUIStyle textField = new GUIStyle(); }

	public static class GUI
	{
		public static GUISkin skin = new GUISkin();
		internal static int drawn;
		/// <summary>
		/// The style is ignored and nothing is drawn, and PasswordField also ignores its mask
		/// character, unlike Unity's GUI.
		/// </summary>
		public static string TextField(Rect position, string text, int maxLength, GUIStyle style) => Field(position, text, maxLength, false);
		public static string PasswordField(Rect position, string password, char maskChar, int maxLength, GUIStyle style) => Field(position, password, maxLength, true);
		static string Field(Rect rect, string text, int maxLength, bool password)
		{
			if (Host.typed.TryGetValue(drawn++, out var typed)) text = typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
			Host.fields.Add(new Field { rect = rect, text = text, password = password });
			return text;
		}
	}
}
